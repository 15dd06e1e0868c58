// Stand-in for the FingerGestures plug-in: the host or a test injects touches (Swipe, Tap,
// FingerDown / FingerMove / FingerUp); each passes the global touch filter, then the gesture goes
// as a message (OnSwipe, OnTap / OnDoubleTap, OnFingerMove, OnFingerStationary) to the objects that
// carry the matching recognizer component, with Selection set to the collider under the finger.
// Finger motion is judged once a frame by a hidden FingerGestures object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FingerGestures : MonoBehaviour {
	public enum SwipeDirection { Right = 1, Left = 2, Up = 4, Down = 8 }

	public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

	public static GlobalTouchFilterDelegate GlobalTouchFilter;

	class Finger {
		public Vector2 position;
		public bool moved;
		public FingerMotionPhase stationary, moving;
	}

	static FingerGestures instance;
	readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();

	static FingerGestures Instance {
		get {
			if (instance == null) {
				var go = new GameObject("FingerGestures");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FingerGestures>();
			}
			return instance;
		}
	}

	static bool Accepts(int finger, Vector2 position) {
		return GlobalTouchFilter == null || GlobalTouchFilter(finger, position);
	}

	/// A swipe from start to end (screen pixels) with finger 0.
	public static void Swipe(Vector2 start, Vector2 end) {
		if (!Accepts(0, start)) return;
		Vector2 d = new Vector2(end.x - start.x, end.y - start.y);
		SwipeDirection direction = Mathf.Abs(d.x) >= Mathf.Abs(d.y)
			? (d.x >= 0 ? SwipeDirection.Right : SwipeDirection.Left)
			: (d.y >= 0 ? SwipeDirection.Up : SwipeDirection.Down);
		var gesture = new SwipeGesture { Direction = direction, Selection = PickObject(start) };
		foreach (SwipeRecognizer r in Recognizers<SwipeRecognizer>()) r.SendMessage(r.EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
	}

	/// A tap of finger 0 repeated taps times at one place (2 = a double tap).
	public static void Tap(Vector2 position, int taps) {
		if (!Accepts(0, position)) return;
		var gesture = new TapGesture { Selection = PickObject(position) };
		foreach (TapRecognizer r in Recognizers<TapRecognizer>())
			if (r.RequiredTaps == taps) r.SendMessage(r.EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
	}

	/// A finger touches the screen; while it stays down it is stationary or moving, judged each frame.
	public static void FingerDown(int finger, Vector2 position) {
		if (!Accepts(finger, position)) return;
		Instance.fingers[finger] = new Finger { position = position };
	}

	public static void FingerMove(int finger, Vector2 position) {
		if (instance == null || !instance.fingers.TryGetValue(finger, out Finger f)) return;
		if (position == f.position) return;
		f.position = position;
		f.moved = true;
	}

	public static void FingerUp(int finger, Vector2 position) {
		if (instance == null || !instance.fingers.TryGetValue(finger, out Finger f)) return;
		instance.fingers.Remove(finger);
		f.position = position;
		if (f.moving != FingerMotionPhase.None) Motion(f, false, FingerMotionPhase.Ended);
		if (f.stationary != FingerMotionPhase.None) Motion(f, true, FingerMotionPhase.Ended);
	}

	void Update() {
		foreach (Finger f in fingers.Values.ToArray()) {
			if (f.moved) {
				if (f.stationary != FingerMotionPhase.None) Motion(f, true, FingerMotionPhase.Ended);
				Motion(f, false, f.moving == FingerMotionPhase.None ? FingerMotionPhase.Started : FingerMotionPhase.Updated);
			} else {
				if (f.moving != FingerMotionPhase.None) Motion(f, false, FingerMotionPhase.Ended);
				Motion(f, true, f.stationary == FingerMotionPhase.None ? FingerMotionPhase.Started : FingerMotionPhase.Updated);
			}
			f.moved = false;
		}
	}

	static void Motion(Finger f, bool stationary, FingerMotionPhase phase) {
		if (stationary) f.stationary = phase == FingerMotionPhase.Ended ? FingerMotionPhase.None : phase;
		else f.moving = phase == FingerMotionPhase.Ended ? FingerMotionPhase.None : phase;
		var e = new FingerMotionEvent { Phase = phase, Selection = PickObject(f.position) };
		foreach (FingerMotionDetector d in Recognizers<FingerMotionDetector>())
			d.SendMessage(stationary ? d.StationaryMessageName : d.MoveMessageName, e, SendMessageOptions.DontRequireReceiver);
	}

	static T[] Recognizers<T>() where T : Behaviour {
		return FindObjectsOfType<T>().Where(r => r.enabled).ToArray();
	}

	// The nearest collider under the screen point, tried through the cameras, overlay cameras
	// before the main camera.
	static GameObject PickObject(Vector2 screen) {
		Camera main = Camera.main;
		foreach (Camera cam in FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c == main)) {
			Ray ray = cam.ScreenPointToRay(screen);
			RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, cam.farClipPlane, ~(1 << LayerMask.NameToLayer("Ignore Raycast")));
			if (hits.Length > 0) return hits.OrderBy(h => h.distance).First().collider.gameObject;
		}
		return null;
	}
}

public enum FingerMotionPhase { None, Started, Updated, Ended }

public class SwipeGesture {
	public FingerGestures.SwipeDirection Direction;
	public GameObject Selection;
}

public class TapGesture {
	public GameObject Selection;
}

public class FingerMotionEvent {
	public FingerMotionPhase Phase;
	public GameObject Selection;
}

// The recognizer components a scene object carries to receive the gestures as messages.
public class SwipeRecognizer : MonoBehaviour {
	public string EventMessageName = "OnSwipe";
}

public class TapRecognizer : MonoBehaviour {
	public int RequiredTaps = 1;
	public string EventMessageName = "OnTap";
}

public class FingerMotionDetector : MonoBehaviour {
	public string MoveMessageName = "OnFingerMove";
	public string StationaryMessageName = "OnFingerStationary";
}
