// The start: does Unity's part for the game and no more. Registers the scene loader, loads the
// first scene and runs the frame loop, reading device input from standard input, one command a
// line, until the game quits or the input ends:
//   wait N                 run the loop for N seconds
//   key NAME               press and release a key (UnityEngine.KeyCode name)
//   tap X Y [TAPS]         tap the screen at pixel X,Y (TAPS 2 = double tap)
//   swipe X1 Y1 X2 Y2      swipe across the screen
//   down F X Y / move F X Y / up F X Y   finger F touches, moves, lifts
//   shake S                shake the device for S seconds
//   click NAME             click the active UI object of that name (uGUI button or NGUI widget)
//   play LEVEL [MODE]      load a level, as the menu's level buttons do, sending GameMode_Package
//                          with MODE (DAY_TIMED or NIGHT_SURVIVAL) first when given
//   screen                 print the texts of the active UI widgets
//   quit                   quit the application
using System;
using System.Globalization;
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

	/// A uGUI button is clicked through its onClick; anything else gets NGUI's click messages.
	static void Click(string name) {
		GameObject target = GameObject.Find(name);
		if (target == null) {
			Console.WriteLine("? no active object named " + name);
			return;
		}
		UnityEngine.UI.Button button = target.GetComponent<UnityEngine.UI.Button>();
		if (button != null) button.onClick.Invoke();
		else UICamera.Click(target);
	}

	/// The stand-in for looking at the screen: the texts of the active labels.
	static void Screen() {
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			if (label.enabled && label.text.Length > 0) Console.WriteLine(label.name + ": " + label.text);
		foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
			if (text.enabled && text.text.Length > 0) Console.WriteLine(text.name + ": " + text.text);
	}
}
