// Stand-in for the Unity player's frame loop. Not a Unity type: the host and the tests drive it
// with Engine.Step / Engine.Run. It calls the Unity messages by reflection (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, ...), runs coroutines and
// Invoke, destroys objects at the end of the frame and loads scenes through the SceneLoader
// that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		/// Builds the named scene's objects; registered by the host (or a test).
		public static Action<string> SceneLoader;
		/// Scene names in build order (Application.LoadLevel(int) and OnLevelWasLoaded's index).
		public static readonly List<string> Scenes = new List<string>();
		/// The step Run uses, in seconds.
		public static float FixedStep = 1f / 30f;
		public static bool QuitRequested { get; internal set; }

		internal static int creatingAssets;
		static int loadingScene;
		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static string pendingScene;

		class InvokeEntry {
			public MonoBehaviour owner;
			public string methodName;
			public float due;
		}

		internal static IEnumerable<GameObject> SceneObjects() {
			return sceneObjects.Where(go => !go.destroyed).ToArray();
		}

		internal static void Register(GameObject go) { sceneObjects.Add(go); }

		/// Starts over with an empty scene, time 0 and no pending work (for tests).
		/// Every object gets OnDisable and OnDestroy, as when the player quits.
		public static void Reset() {
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parentRef == null).ToArray()) DestroyNow(go);
			sceneObjects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			QuitRequested = false;
			Time.Reset();
			Random.Reset();
			Social.Reset();
			Input.Reset();
			Physics.Reset();
			Application.loadedLevelName = "";
		}

		// ---- types and reflection ----

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		/// Finds a class by its name (or full name) among the loaded assemblies.
		public static Type FindType(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			lock (typeCache) {
				if (typeCache.TryGetValue(name, out Type cached)) return cached;
				// The game's and the stand-ins' own classes come before any other assembly's.
				Assembly stubs = typeof(Engine).Assembly;
				var own = AppDomain.CurrentDomain.GetAssemblies().Where(a => a == stubs || a.GetName().Name == "Game").ToList();
				Type found = own.Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null)
					?? stubs.GetType("UnityEngine." + name, false)
					?? own.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && !t.IsNested)
					?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null);
				typeCache[name] = found;
				return found;
			}
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		/// A method of any access level, searched up the class chain, taking no argument or one
		/// that fits the value (as Unity's messages are found).
		internal static MethodInfo FindMethod(Type type, string name, object arg) {
			var key = (type, name, arg == null ? 0 : 1);
			if (methodCache.TryGetValue(key, out MethodInfo cached) && (arg == null || cached == null || Fits(cached, arg))) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 1 && (arg == null || Fits(m, arg))) { found = m; break; }
					if (n == 0 && found == null) found = m;
				}
			}
			methodCache[key] = found;
			return found;
		}

		static bool Fits(MethodInfo m, object arg) {
			ParameterInfo[] p = m.GetParameters();
			return p.Length == 0 || p[0].ParameterType.IsInstanceOfType(arg);
		}

		/// Calls a message on one object; a method returning IEnumerator starts as a coroutine.
		/// Exceptions are logged and swallowed, as Unity does.
		internal static bool Call(Object target, string name, object arg) {
			MethodInfo m = FindMethod(target.GetType(), name, arg);
			if (m == null) return false;
			try {
				object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
				object result = m.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		internal static void SendLifecycle(Object target, string name) { Call(target, name, null); }

		internal static void Message(GameObject[] targets, string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach (GameObject go in targets) {
				if (go == null || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && Call(c, methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver && targets.Length > 0)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- lifecycle ----

		/// Awake, then OnEnable for enabled behaviours, on every component of the active part of a
		/// tree that has not been woken yet.
		internal static void AwakeTree(GameObject root) {
			if (root.isAsset || !root.activeInHierarchy) return;
			foreach (GameObject go in root.Subtree(false).ToArray()) {
				foreach (Component c in go.components.ToArray()) {
					if (c.awoken || c.destroyed || !go.activeInHierarchy) continue;
					c.awoken = true;
					Call(c, "Awake", null);
					if (c is Behaviour b && b.enabled && !c.destroyed && go.activeInHierarchy) Call(c, "OnEnable", null);
				}
			}
		}

		internal static void ComponentAdded(Component c) {
			GameObject go = c.gameObject;
			if (go.isAsset || loadingScene > 0 || !go.activeInHierarchy) return;
			c.awoken = true;
			Call(c, "Awake", null);
			if (c is Behaviour b && b.enabled && !c.destroyed && go.activeInHierarchy) Call(c, "OnEnable", null);
		}

		internal static void Activate(GameObject go) {
			if (loadingScene > 0) return;
			foreach (GameObject g in go.Subtree(false).ToArray())
				foreach (Component c in g.components.ToArray()) {
					if (c.destroyed || !g.activeInHierarchy) continue;
					if (!c.awoken) {
						c.awoken = true;
						Call(c, "Awake", null);
						if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable", null);
					} else if (c is Behaviour b && b.enabled) {
						Call(c, "OnEnable", null);
					}
				}
		}

		internal static void Deactivate(GameObject go) {
			var tree = new List<GameObject> { go };
			tree.AddRange(go.transform.children.SelectMany(t => t.gameObject.Subtree(false)));
			foreach (GameObject g in tree) {
				coroutines.RemoveAll(co => co.owner.gameObject == g);
				foreach (Component c in g.components.ToArray())
					if (c.awoken && !c.destroyed && c is Behaviour b && b.enabled) Call(c, "OnDisable", null);
			}
		}

		internal static void ParentChanged(GameObject go, bool wasActive) {
			bool isActive = go.activeInHierarchy;
			if (go.isAsset || wasActive == isActive) return;
			if (isActive) Activate(go);
			else Deactivate(go);
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay) {
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay <= 0 ? -1f : Time.time + delay));
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				bool active = go.activeInHierarchy;
				GameObject[] tree = go.Subtree(true).ToArray();
				foreach (GameObject g in tree) {
					if (active && g.activeInHierarchy) coroutines.RemoveAll(co => co.owner.gameObject == g);
					foreach (Component c in g.components.ToArray()) {
						if (c.destroyed) continue;
						if (c.awoken && c is Behaviour b && b.enabled && g.activeInHierarchy) Call(c, "OnDisable", null);
					}
				}
				foreach (GameObject g in tree) {
					foreach (Component c in g.components.ToArray()) {
						if (c.destroyed) continue;
						if (c.awoken) Call(c, "OnDestroy", null);
						c.destroyed = true;
						ForgetOwner(c);
					}
					g.destroyed = true;
				}
				if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
				sceneObjects.RemoveAll(g => g.destroyed);
			} else if (obj is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			} else if (obj is Component c) {
				if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable", null);
				if (c.awoken) Call(c, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				ForgetOwner(c);
			} else {
				Call(obj, "OnDisable", null);
				Call(obj, "OnDestroy", null);
				obj.destroyed = true;
			}
		}

		static void ForgetOwner(Component c) {
			if (!(c is MonoBehaviour mb)) return;
			coroutines.RemoveAll(co => co.owner == mb);
			invokes.RemoveAll(i => i.owner == mb);
		}

		static void FlushDestroyQueue() {
			var due = destroyQueue.Where(e => e.Value <= Time.time).ToList();
			destroyQueue.RemoveAll(e => e.Value <= Time.time);
			foreach (var e in due) DestroyNow(e.Key);
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) return null;
			var co = new Coroutine(owner, routine, methodName);
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			co.Advance();
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match) {
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && match(c)).ToArray()) {
				co.done = true;
				coroutines.Remove(co);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time) {
			invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, due = Time.time + time });
		}

		static void RunInvokes() {
			foreach (InvokeEntry i in invokes.Where(e => e.due <= Time.time).ToArray()) {
				if (!invokes.Contains(i)) continue;
				invokes.Remove(i);
				if (i.owner != null && i.owner.gameObject.activeInHierarchy) Call(i.owner, i.methodName, null);
			}
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done || co.owner == null) { coroutines.Remove(co); continue; }
				if (co.Ready(endOfFrame)) co.Advance();
				if (co.done) coroutines.Remove(co);
			}
		}

		// ---- scenes ----

		internal static void RequestLoad(string sceneName) { pendingScene = sceneName; }

		/// Builds a scene now (as a load does at the end of the frame): destroys what is not kept
		/// with DontDestroyOnLoad, runs the SceneLoader, wakes the new objects and sends
		/// OnLevelWasLoaded.
		public static void LoadScene(string sceneName) {
			pendingScene = null;
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parentRef == null && !g.dontDestroyOnLoad).ToArray())
				DestroyNow(go);
			destroyQueue.RemoveAll(e => e.Key.destroyed);
			var before = new HashSet<GameObject>(sceneObjects);
			loadingScene++;
			try {
				if (SceneLoader == null) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no scene loader is registered.");
				else SceneLoader(sceneName);
			} finally {
				loadingScene--;
			}
			Application.loadedLevelName = sceneName;
			Time.levelLoadTime = Time.time;
			Debug.Log("Loaded level " + sceneName);
			foreach (GameObject go in SceneObjects().Where(g => !before.Contains(g) && g.transform.parentRef == null).ToArray())
				if (!go.destroyed) AwakeTree(go);
			int index = Scenes.IndexOf(sceneName);
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy) Message(new[] { go }, "OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
		}

		// ---- the frame loop ----

		static IEnumerable<MonoBehaviour> ActiveBehaviours() {
			foreach (GameObject go in SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed) yield return mb;
			}
		}

		static void Broadcast(string message) {
			foreach (MonoBehaviour mb in ActiveBehaviours().ToArray())
				if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, message, null);
		}

		static void RunStarts() {
			for (int round = 0; round < 10; round++) {
				var pending = ActiveBehaviours().Where(mb => !mb.started).ToArray();
				if (pending.Length == 0) return;
				foreach (MonoBehaviour mb in pending) {
					if (mb.started || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
					mb.started = true;
					Call(mb, "Start", null);
				}
			}
		}

		/// Runs one frame of dt seconds (unscaled; Time.timeScale applies).
		public static void Step(float dt) {
			Time.BeginFrame(dt);
			RunStarts();
			Broadcast("FixedUpdate");
			Physics.Step(SceneObjects());
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(false);
			RunStarts();
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			RunCoroutines(true);
			FlushDestroyQueue();
			Input.EndFrame();
			if (pendingScene != null) LoadScene(pendingScene);
		}

		public static void Step() { Step(FixedStep); }

		/// Runs frames of FixedStep until the given (unscaled) seconds have passed or the game quits.
		public static void Run(float seconds) {
			int frames = Mathf.CeilToInt(seconds / FixedStep - 1e-4f);
			for (int i = 0; i < frames && !QuitRequested; i++) Step(FixedStep);
		}

		internal static void Quit() {
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy) Message(new[] { go }, "OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
			QuitRequested = true;
		}

		/// Sends OnApplicationPause(paused) to the scene, as the device does on leaving / returning.
		public static void Pause(bool paused) {
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy) Message(new[] { go }, "OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
		}
	}
}
