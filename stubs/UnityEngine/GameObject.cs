// Stand-in for UnityEngine.GameObject: components, active state, tags and layers, Find*,
// SendMessage / BroadcastMessage by reflection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAsset;
		internal bool dontDestroyOnLoad;
		Transform transformComponent;

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, where assigning a tag that is not
		/// defined in the project throws a UnityException.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept as the layer in this stub, whereas Unity accepts only the range 0 to 31
		/// and reports an error for values outside it.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			isAsset = Engine.creatingAssets > 0;
			transformComponent = new Transform();
			Attach(transformComponent);
			if (!isAsset) Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return transformComponent; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = transformComponent; t != null; t = t.parent)
					if (!t.gameObject.activeSelfFlag) return false;
				return true;
			}
		}

		public void SetActive(bool value) {
			if (activeSelfFlag == value) return;
			bool wasActive = activeInHierarchy;
			activeSelfFlag = value;
			bool isActive = activeInHierarchy;
			if (isAsset || wasActive == isActive) return;
			if (isActive) Engine.Activate(this);
			else Engine.Deactivate(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		internal void Attach(Component c) {
			c.gameObjectRef = this;
			components.Add(c);
		}

		internal void ReplaceTransform(Transform t) {
			Transform old = transformComponent;
			t.CopyFrom(old);
			components[components.IndexOf(old)] = t;
			t.gameObjectRef = this;
			transformComponent = t;
			old.destroyed = true;
		}

		public Component AddComponent(Type componentType) {
			if (typeof(Transform).IsAssignableFrom(componentType)) {
				if (componentType != transformComponent.GetType()) ReplaceTransform((Transform)Activator.CreateInstance(componentType, true));
				return transformComponent;
			}
			var c = Component.Create(componentType);
			Attach(c);
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Engine.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		internal IEnumerable<GameObject> Subtree(bool includeInactive) {
			if (!includeInactive && !activeSelfFlag) yield break;
			yield return this;
			foreach (Transform child in transformComponent.children.ToArray())
				foreach (GameObject go in child.gameObject.Subtree(includeInactive))
					yield return go;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return new Component[0];
			return Subtree(includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			Engine.Message(new[] { this }, methodName, value, options);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			Engine.Message(Subtree(false).ToArray(), methodName, parameter, options);
		}

		/// Finds an active scene object by name, or by a path such as "Parent/Child".
		public static GameObject Find(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--) {
					t = t.parent;
					match = t != null && t.name == parts[i];
				}
				if (match && (!rooted || t.parent == null)) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException for it; the match is a plain string comparison against the tag field.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.SceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
