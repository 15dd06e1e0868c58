// Stand-in for NGUI's EventDelegate: a target behaviour and a method name (or a plain callback)
// that widgets and tweens call; serialized, so prefabs and their clones keep it.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate {
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName) {
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; } }

	/// Calls the callback, or the named method on the target (any access level).
	public bool Execute() {
		if (mCallback != null) {
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		if (Engine.Call(mTarget, mMethodName, null)) return true;
		Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method '" + mMethodName + "'");
		return false;
	}

	/// Runs every delegate of the list; a delegate may change the list while it runs.
	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}
}
