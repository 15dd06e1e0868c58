// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: lookups forwarded to the
// GameObject, enabled state, coroutines and Invoke run by the frame loop (Engine).
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject gameObjectRef;
		internal bool awoken;

		public GameObject gameObject { get { return gameObjectRef; } }

		/// A new component of the type. One with no parameterless constructor is made as Unity's
		/// serializer makes it: its base's constructor runs and its fields come from the data.
		internal static Component Create(Type type) {
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			if (type.GetConstructor(any, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(type, true);
			object c = RuntimeHelpers.GetUninitializedObject(type);
			Type b = type.BaseType;
			while (b.GetConstructor(any, null, Type.EmptyTypes, null) == null) b = b.BaseType;
			b.GetConstructor(any, null, Type.EmptyTypes, null).Invoke(c, null);
			return (Component)c;
		}

		public Transform transform { get { return gameObjectRef.transform; } }

		public override string name {
			get { return gameObjectRef != null ? gameObjectRef.name : base.name; }
			set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; }
		}

		public string tag {
			get { return gameObjectRef.tag; }
			set { gameObjectRef.tag = value; }
		}

		/// <summary>
		/// A plain string comparison here, so a tag that is not defined just gives false, while
		/// Unity reports an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string tag) { return gameObjectRef.tag == tag; }

		public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return gameObjectRef.GetComponents(type); }
		public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObjectRef.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return gameObjectRef.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return gameObjectRef.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObjectRef.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { gameObjectRef.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObjectRef.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObjectRef.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (awoken && !destroyed && gameObjectRef.activeInHierarchy)
					Engine.SendLifecycle(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value) {
			var method = Engine.FindMethod(GetType(), methodName, value);
			if (method == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.Runs(routine)); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
	}
}
