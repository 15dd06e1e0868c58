// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction): Invoke calls the
// listeners added in code and the persistent ones a prefab wires (a target object, a method name
// and, if set, the string argument the call passes instead of the event's own; called as a Unity
// message is).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class PersistentCall {
		public Object target;
		public string methodName;
		public string argument;
	}

	[Serializable]
	public abstract class UnityEventBase {
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		internal void InvokePersistent(object arg) {
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
				if (call.target != null && !string.IsNullOrEmpty(call.methodName)) Engine.Call(call.target, call.methodName, call.argument ?? arg);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke() {
			InvokePersistent(null);
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase {
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0) {
			InvokePersistent(arg0);
			foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
		}
	}
}
