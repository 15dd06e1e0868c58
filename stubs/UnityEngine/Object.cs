// Stand-in for UnityEngine.Object and ScriptableObject: Unity's fake null (a destroyed object
// equals null and is false), Instantiate, Destroy at the end of the frame, DontDestroyOnLoad, Find*.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int nextInstanceID = 1;
		readonly int instanceID = nextInstanceID++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name {
			get { return objectName; }
			set { objectName = value ?? ""; }
		}

		public int GetInstanceID() { return instanceID; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) {
			if (other == null) return IsNull(this);
			return other is Object o && this == o;
		}

		public override int GetHashCode() { return instanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// allowDestroyingAssets is ignored and assets are destroyed like scene objects, unlike
		/// Unity, which refuses to destroy an asset unless this argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
			if (IsNull(obj)) return;
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (IsNull(go)) return;
			// Kept when it is a root at the load (a child goes with its root).
			go.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		/// Objects of the scene (active GameObjects and their components), as Unity returns them.
		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			// An array of the asked type, as Unity's (so "as Weapon[]" works).
			var result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
	}

	public class ScriptableObject : Object {
		public static ScriptableObject CreateInstance(string className) {
			Type type = Engine.FindType(className);
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type)) {
				Debug.LogWarning("Instance of " + className + " couldn't be created because there is no script with that name.");
				return null;
			}
			return CreateInstance(type);
		}

		public static ScriptableObject CreateInstance(Type type) {
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.SendLifecycle(so, "Awake");
			Engine.SendLifecycle(so, "OnEnable");
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
