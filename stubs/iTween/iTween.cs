// Stand-in for the iTween plug-in: MoveTo (position or path), ScaleTo, RotateBy and ValueTo add an
// iTween component to the target that runs the tween on the frame loop (time or speed, delay, ease,
// islocal, ignoretimescale, name) and sends onstart / onupdate / oncomplete by SendMessage; Stop and
// StopByName end them. A newer move, scale or rotate tween on an object replaces a running one of
// the same kind.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// Only seven ease types exist here, where iTween's own EaseType has many more (easeInQuad,
	/// spring, punch and others).
	/// </summary>
	public enum EaseType { linear, easeOutQuad, easeOutSine, easeInOutSine, easeOutExpo, easeOutBack, easeInOutBounce }

	enum Kind { Move, Scale, Rotate, Value }

	Kind kind;
	Hashtable args;
	string tweenName;
	float duration, delay, elapsed, lastRealtime;
	EaseType ease;
	bool isLocal, ignoreTimeScale, running, stopped;
	Vector3[] path;
	Vector3 from, to;
	object valueFrom, valueTo;

	public static Hashtable Hash(params object[] args) {
		if (args.Length % 2 != 0) {
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

	public static void Stop(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	public static void StopByName(GameObject target, string name) {
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.tweenName == name) t.Dispose();
	}

	/// <summary>
	/// Only name, time, delay, easetype, islocal and ignoretimescale are read here; other iTween
	/// keys such as looptype or orienttopath stay in args but have no effect, unlike in iTween.
	/// </summary>
	static void Launch(GameObject target, Hashtable args, Kind kind) {
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = new Hashtable(args);
		t.tweenName = t.args["name"] as string;
		t.duration = t.args.Contains("time") ? Convert.ToSingle(t.args["time"]) : 1f;
		t.delay = t.args.Contains("delay") ? Convert.ToSingle(t.args["delay"]) : 0f;
		t.ease = t.args.Contains("easetype") ? (EaseType)t.args["easetype"] : EaseType.easeOutExpo;
		t.isLocal = t.args.Contains("islocal") && (bool)t.args["islocal"];
		t.ignoreTimeScale = t.args.Contains("ignoretimescale") && (bool)t.args["ignoretimescale"];
		t.lastRealtime = Time.realtimeSinceStartup;
	}

	void Dispose() {
		stopped = true;
		Destroy(this);
	}

	void Update() {
		if (stopped) return;
		if (args == null) { Dispose(); return; }
		float now = Time.realtimeSinceStartup;
		float dt = ignoreTimeScale ? now - lastRealtime : Time.deltaTime;
		lastRealtime = now;
		if (!running) {
			delay -= dt;
			if (delay > 0f) return;
			Begin();
			if (stopped) return;
		}
		elapsed += dt;
		float t = duration <= 0f ? 1f : Mathf.Clamp(elapsed / duration, 0f, 1f);
		object value = Apply(Ease(ease, t));
		Send("onupdate", "onupdatetarget", kind == Kind.Value ? value : args["onupdateparams"]);
		if (t < 1f || stopped) return;
		Dispose();
		Send("oncomplete", "oncompletetarget", args["oncompleteparams"]);
	}

	void Begin() {
		running = true;
		if (kind != Kind.Value)
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.running && other.kind == kind) other.Dispose();
		Transform tr = transform;
		switch (kind) {
		case Kind.Move:
			Vector3 current = isLocal ? tr.localPosition : tr.position;
			// A path is taken only as Vector3[] and a position only as Vector3, where iTween also
			// accepts Transform[] and Transform; any other path falls through to the Vector3
			// position cast.
			if (args["path"] is Vector3[] points) {
				bool moveToPath = !args.Contains("movetopath") || (bool)args["movetopath"];
				if (moveToPath || points.Length < 2) {
					path = new Vector3[points.Length + 1];
					path[0] = current;
					points.CopyTo(path, 1);
				} else {
					path = (Vector3[])points.Clone();
				}
			} else {
				from = current;
				to = (Vector3)args["position"];
				path = new[] { from, to };
			}
			if (args.Contains("speed")) duration = PathLength(path) / Convert.ToSingle(args["speed"]);
			break;
		case Kind.Scale:
			from = tr.localScale;
			to = (Vector3)args["scale"];
			break;
		case Kind.Rotate:
			from = tr.localEulerAngles;
			to = from + (Vector3)args["amount"] * 360f;
			break;
		case Kind.Value:
			valueFrom = args["from"];
			valueTo = args["to"];
			break;
		}
		Send("onstart", "onstarttarget", args["onstartparams"]);
	}

	object Apply(float p) {
		Transform tr = transform;
		switch (kind) {
		case Kind.Move:
			Vector3 position = PointOnPath(path, p);
			if (isLocal) tr.localPosition = position;
			else tr.position = position;
			return position;
		case Kind.Scale:
			return tr.localScale = from + (to - from) * p;
		case Kind.Rotate:
			Vector3 euler = from + (to - from) * p;
			tr.localRotation = Quaternion.Euler(euler);
			return euler;
		default:
			// Only Vector3 and numeric from and to values are handled, where iTween's ValueTo also
			// tweens Color, Vector2 and Rect.
			if (valueFrom is Vector3 a) return a + ((Vector3)valueTo - a) * p;
			float f = Convert.ToSingle(valueFrom);
			return f + (Convert.ToSingle(valueTo) - f) * p;
		}
	}

	void Send(string methodKey, string targetKey, object parameter) {
		if (!(args[methodKey] is string method)) return;
		GameObject target = args.Contains(targetKey) ? args[targetKey] as GameObject : gameObject;
		if (target != null) target.SendMessage(method, parameter, SendMessageOptions.DontRequireReceiver);
	}

	static float PathLength(Vector3[] points) {
		float length = 0f;
		for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
		return length;
	}

	// A Catmull-Rom curve through the points, the ends extended by mirroring their neighbours.
	static Vector3 PointOnPath(Vector3[] points, float t) {
		int n = points.Length;
		var pts = new Vector3[n + 2];
		points.CopyTo(pts, 1);
		pts[0] = points[0] + (points[0] - points[1]);
		pts[n + 1] = points[n - 1] + (points[n - 1] - points[n - 2]);
		int sections = n - 1;
		int i = Math.Min((int)Math.Floor(t * sections), sections - 1);
		float u = t * sections - i;
		Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	static float Ease(EaseType type, float t) {
		switch (type) {
		case EaseType.easeOutQuad: return -t * (t - 2f);
		case EaseType.easeOutSine: return MathF.Sin(t * MathF.PI / 2f);
		case EaseType.easeInOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
		case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
		case EaseType.easeOutBack:
			const float s = 1.70158f;
			t -= 1f;
			return t * t * ((s + 1f) * t + s) + 1f;
		case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) * 0.5f : BounceOut(2f * t - 1f) * 0.5f + 0.5f;
		default: return t;
		}
	}

	static float BounceOut(float t) {
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
