// Stand-in for NGUI's UITweener and the tweens the game uses (TweenPosition, TweenRotation,
// TweenScale, TweenAlpha, TweenColor): each runs over its duration after its delay on the frame
// loop (unscaled time when ignoreTimeScale), applies its value to the transform or widget, and
// when a Once tween ends it disables itself and calls its onFinished delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mStartTime;
	float mDuration;
	float mAmountPerDelta = 1000f;
	float mFactor;

	// Factor change per second; its sign is the direction.
	float amountPerDelta {
		get {
			if (mDuration != duration) {
				mDuration = duration;
				mAmountPerDelta = (duration > 0f ? 1f / duration : 1000f) * (mAmountPerDelta < 0f ? -1f : 1f);
			}
			return mAmountPerDelta;
		}
	}

	void Start() { Update(); }

	void Update() {
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? RealTime.time : Time.time;
		if (!mStarted) {
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;
		mFactor += amountPerDelta * delta;
		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) {
				mFactor = 1f - (mFactor - (float)Math.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			} else if (mFactor < 0f) {
				mFactor = -mFactor;
				mFactor -= (float)Math.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f)) {
			mFactor = Mathf.Clamp(mFactor, 0f, 1f);
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		} else {
			Sample(mFactor, false);
		}
	}

	void OnDisable() { mStarted = false; }

	/// Applies the value at the given point of the tween (0 = from, 1 = to).
	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp(factor, 0f, 1f), isFinished); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward) {
		mAmountPerDelta = Math.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	/// Back to the start of the current direction (restarting the delay), applying that value.
	public void ResetToBeginning() {
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// The tween of type T on the object (added if missing), set to run once forward from now.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Math.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }
}

public class TweenRotation : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) {
		transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }
}

/// Fades the widget or panel on its object.
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	public float value {
		get {
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set {
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

/// Tints the widget on its object (an object without one keeps only the tween's values).
public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value {
		get {
			UIWidget w = GetComponent<UIWidget>();
			return w != null ? w.color : Color.white;
		}
		set {
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
