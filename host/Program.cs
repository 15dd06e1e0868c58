// The start: does Unity's part for the game and no more. Registers the scene loader, loads the
// first scene and runs the frame loop, reading device input from standard input, one command a
// line, until the game quits or the input ends:
//   wait N                 run the loop for N seconds
//   key NAME               press and release a key (UnityEngine.KeyCode name)
//   tap X Y [TAPS]         tap the screen at pixel X,Y (TAPS 2 = double tap)
//   swipe X1 Y1 X2 Y2      swipe across the screen
//   down F X Y / move F X Y / up F X Y   finger F touches, moves, lifts
//   shake S                shake the device for S seconds
//   click NAME             click the active UI object of that name (uGUI button or NGUI widget),
//                          else the OnGUI button showing that text
//   slide NAME VALUE       move the named uGUI slider to VALUE
//   type NAME TEXT         type TEXT into the named NGUI input and submit it
//   play LEVEL [MODE]      load a level, as the menu's level buttons do, sending GameMode_Package
//                          with MODE (DAY_TIMED or NIGHT_SURVIVAL) first when given
//   screen                 print the texts of the active UI widgets, the camera's x and each
//                          player's, zombie's and boss's position and health
//   quit                   quit the application
// and the editor's inspector, for the developer tools (COMPONENT GameObject: the object itself):
//   add COMPONENT [OBJECT]                    add a component to the object (new if none has the name)
//   set OBJECT COMPONENT MEMBER VALUE         set a field or property (number, bool, string, enum name;
//                                             an object reference: a scene object's name, else an asset path)
//   call OBJECT COMPONENT METHOD [ARG...]     run a method or [ContextMenu] item
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		Scenes.Register();
		Engine.LoadScene(Scenes.Boot);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try {
				Run(words);
			} catch (Exception e) {
				Console.WriteLine("? " + line + ": " + e.Message);
			}
		}
		return 0;
	}

	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	static Vector2 Point(string[] words, int at) { return new Vector2(Number(words[at]), Number(words[at + 1])); }

	/// Runs one command; true if it was understood.
	public static bool Run(string[] words) {
		switch (words[0]) {
			case "wait":
				Engine.Run(Number(words[1]));
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
				Input.PressKey(key);
				Engine.Step();
				Input.ReleaseKey(key);
				break;
			case "tap":
				FingerGestures.Tap(Point(words, 1), words.Length > 3 ? int.Parse(words[3]) : 1);
				Engine.Step();
				break;
			case "swipe":
				FingerGestures.Swipe(Point(words, 1), Point(words, 3));
				Engine.Step();
				break;
			case "down":
				FingerGestures.FingerDown(int.Parse(words[1]), Point(words, 2));
				Engine.Step();
				break;
			case "move":
				FingerGestures.FingerMove(int.Parse(words[1]), Point(words, 2));
				Engine.Step();
				break;
			case "up":
				FingerGestures.FingerUp(int.Parse(words[1]), Point(words, 2));
				Engine.Step();
				break;
			case "shake":
				Input.gyro.userAcceleration = new Vector3(0f, 3f, 0f);
				Engine.Run(Number(words[1]));
				Input.gyro.userAcceleration = Vector3.zero;
				break;
			case "click":
				Click(string.Join(" ", words, 1, words.Length - 1));
				Engine.Step();
				break;
			case "play":
				if (words.Length > 2) {
					StringsPackage mode = PackageManager.Instance.CreatePackage<StringsPackage>("GameMode_Package");
					mode.strings.Add(words[2]);
					PackageManager.Instance.SendPackage(mode);
				}
				LoadingManager.LoadLevel(words[1]);
				Engine.Step();
				break;
			case "slide":
				Find(words[1])?.GetComponent<UnityEngine.UI.Slider>().value = Number(words[2]);
				Engine.Step();
				break;
			case "type":
				Find(words[1])?.GetComponent<UIInput>().Type(string.Join(" ", words, 2, words.Length - 2));
				Engine.Step();
				break;
			case "add":
				Add(words[1], words.Length > 2 ? words[2] : words[1]);
				Engine.Step();
				break;
			case "set":
				Set(Target(words[1], words[2]), words[3], string.Join(" ", words, 4, words.Length - 4));
				Engine.Step();
				break;
			case "call":
				Call(Target(words[1], words[2]), words[3], words.Skip(4).ToArray());
				Engine.Step();
				break;
			case "screen":
				Screen();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("? unknown command: " + words[0]);
				return false;
		}
		return true;
	}

	/// A uGUI button is clicked through its onClick; anything else gets NGUI's click messages; with
	/// no such object, the OnGUI button showing that text is pressed.
	static void Click(string name) {
		GameObject target = GameObject.Find(name);
		if (target == null) {
			GUI.Click(name);
			return;
		}
		UnityEngine.UI.Button button = target.GetComponent<UnityEngine.UI.Button>();
		if (button != null) button.onClick.Invoke();
		else UICamera.Click(target);
	}

	/// The stand-in for looking at the screen: the texts of the active labels, where the camera
	/// looks and where the actors are.
	static void Screen() {
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			if (label.enabled && label.text.Length > 0) Console.WriteLine(label.name + ": " + label.text);
		foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
			if (text.enabled && text.text.Length > 0) Console.WriteLine(text.name + ": " + text.text);
		if (Camera.main != null) Console.WriteLine("Camera: x " + Camera.main.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture));
		foreach (PlayerController player in UnityEngine.Object.FindObjectsOfType<PlayerController>()) Actor("Player", player, player.Health);
		foreach (Zombie zombie in UnityEngine.Object.FindObjectsOfType<Zombie>()) Actor("Zombie", zombie, zombie.Health);
		foreach (Boss boss in UnityEngine.Object.FindObjectsOfType<Boss>()) Actor("Boss", boss, boss.Health);
	}

	static void Actor(string kind, Component actor, float health) {
		Vector3 p = actor.transform.position;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}: x {2:0.00} y {3:0.00} health {4:0}", kind, actor.name, p.x, p.y, health));
	}

	// ---- the editor's part: the scene hierarchy and the inspector ----

	/// An object of the open scene by name or path; an inactive one too, as the hierarchy lists it.
	static GameObject Find(string name) {
		GameObject found = Named(name);
		if (found == null) Console.WriteLine("? no object named " + name);
		return found;
	}

	static GameObject Named(string name) {
		return GameObject.Find(name) ?? Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(go => go.name == name);
	}

	/// A reference, as dragged into the inspector: the named object of the open scene (or its
	/// component of that type), else the asset at that path under Resources/.
	static UnityEngine.Object Reference(string word, Type type) {
		GameObject go = Named(word);
		UnityEngine.Object found = go == null ? Resources.Load(word, type) : type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
		return found ?? throw new ArgumentException("no " + type.Name + " named " + word);
	}

	/// The named component of the object (GameObject: the object itself), or null.
	static object Target(string objectName, string componentName) {
		GameObject go = Find(objectName);
		if (go == null) return null;
		Type type = Engine.FindType(componentName);
		object target = componentName == "GameObject" ? go : type != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		if (target == null) Console.WriteLine("? " + objectName + " has no component " + componentName);
		return target;
	}

	/// Drops the game's component on the object, as into the open scene: its public arrays and
	/// [Serializable] class fields are filled as Unity's serializer fills them (on a new object,
	/// before it wakes).
	static void Add(string componentName, string objectName) {
		Type type = Engine.FindType(componentName);
		if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type) || type.IsAbstract) {
			Console.WriteLine("? no component " + componentName);
			return;
		}
		GameObject go = GameObject.Find(objectName);
		bool created = go == null;
		if (created) {
			go = new GameObject(objectName);
			go.SetActive(false);
		}
		Component component = go.AddComponent(type);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			Type t = field.FieldType;
			if (field.GetValue(component) != null || field.IsInitOnly) continue;
			if (t.IsArray) field.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
			else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null) field.SetValue(component, Activator.CreateInstance(t));
		}
		Scenes.UseOnlineSettings(go);
		if (created) go.SetActive(true);
	}

	static object Value(string word, Type type) {
		if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return Reference(word, type);
		return type.IsEnum ? Enum.Parse(type, word) : type == typeof(string) ? word : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
	}

	const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static void Set(object target, string member, string value) {
		if (target == null) return;
		FieldInfo field = target.GetType().GetField(member, AnyMember);
		PropertyInfo property = target.GetType().GetProperty(member, AnyMember);
		if (field != null) field.SetValue(target, Value(value, field.FieldType));
		else if (property != null && property.CanWrite) property.SetValue(target, Value(value, property.PropertyType));
		else Console.WriteLine("? " + target.GetType().Name + " has no member " + member);
	}

	static void Call(object target, string method, string[] args) {
		if (target == null) return;
		MethodInfo m = null;
		for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
			m = t.GetMethods(AnyMember | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
		if (m == null) {
			Console.WriteLine("? " + target.GetType().Name + " has no method " + method + " taking " + args.Length);
			return;
		}
		object[] values = m.GetParameters().Select((p, i) => Value(args[i], p.ParameterType)).ToArray();
		try {
			if (m.Invoke(target, values) is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
		} catch (TargetInvocationException e) {
			Debug.LogException(e.InnerException);
		}
	}
}
