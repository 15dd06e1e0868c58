// Stand-in for NGUI's NGUITools helpers the game and the stand-ins use, and for NGUI's RealTime
// (unscaled time, taken from the frame loop).
using System;
using UnityEngine;

public static class NGUITools {
	/// The components of type T on active objects of the scene.
	public static T[] FindActive<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>(); }

	/// The first T on the object or one of its parents.
	public static T FindInParents<T>(GameObject go) where T : Component {
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent) {
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

internal static class RealTime {
	static int frame = -1;
	static float last;
	static float delta;

	public static float time { get { return Time.realtimeSinceStartup; } }

	/// This frame's unscaled step: the real time since the previous frame, or (when the last
	/// query was longer ago) the scaled step undone.
	public static float deltaTime {
		get {
			if (Time.frameCount != frame) {
				delta = frame == Time.frameCount - 1 ? Time.realtimeSinceStartup - last : (Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : 0f);
				if (delta < 0f) delta = 0f;
				frame = Time.frameCount;
				last = Time.realtimeSinceStartup;
			}
			return delta;
		}
	}
}
