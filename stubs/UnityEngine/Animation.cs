// Stand-in for Unity's legacy animation (Animation, AnimationState, AnimationClip, WrapMode,
// PlayMode), Animator and AnimationCurve: nothing is posed. Animation keeps which clips play;
// a playing state's time runs on the frame loop's scaled time, and a clip that does not loop
// stops once its length (AnimationClip.length, from data) has passed. An Animation's clips are
// its serialized m_Animations (and clip).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object {
		public float length;
		public WrapMode wrapMode;
	}

	public sealed class AnimationState {
		readonly Animation owner;
		readonly List<Transform> mixingTransforms = new List<Transform>();
		internal bool playing;
		float stateTime;
		float synced;

		internal AnimationState(Animation owner, AnimationClip clip) {
			this.owner = owner;
			this.clip = clip;
			wrapMode = clip.wrapMode;
			synced = Time.time;
		}

		public AnimationClip clip { get; private set; }
		public float length { get { return clip.length; } }
		public float speed = 1f;
		public float weight = 1f;
		public int layer;
		public WrapMode wrapMode;
		public bool enabled { get { Sync(); return playing; } set { Sync(); playing = value; } }
		public float time { get { Sync(); return stateTime; } set { Sync(); stateTime = value; } }

		public void AddMixingTransform(Transform mix, bool recursive) { if (!mixingTransforms.Contains(mix)) mixingTransforms.Add(mix); }
		public void RemoveMixingTransform(Transform mix) { mixingTransforms.Remove(mix); }

		/// Runs the state's time up to now; a clip that does not loop stops (and rewinds) at its end.
		internal void Sync() {
			float now = Time.time;
			if (playing && now > synced) {
				stateTime += (now - synced) * speed;
				WrapMode mode = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
				if ((mode == WrapMode.Default || mode == WrapMode.Once) && stateTime >= length) {
					playing = false;
					stateTime = 0f;
				}
			}
			synced = now;
		}
	}

	public class Animation : Behaviour {
		[SerializeField] AnimationClip m_Animation;
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		public WrapMode wrapMode;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

		public AnimationState this[string name] {
			get {
				if (name == null) return null;
				if (!states.TryGetValue(name, out AnimationState state)) {
					AnimationClip found = m_Animations.FirstOrDefault(c => c != null && c.name == name);
					if (found == null && m_Animation != null && m_Animation.name == name) found = m_Animation;
					if (found == null) return null;
					states[name] = state = new AnimationState(this, found);
				}
				state.Sync();
				return state;
			}
		}

		public bool isPlaying { get { return states.Values.Any(s => s.enabled); } }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// Starts the clip (from where it is, if it already plays) and stops the others of its layer
		/// (or all of them).
		public bool Play(string animation, PlayMode mode) {
			AnimationState state = this[animation];
			if (state == null) {
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in states.Values)
				if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer)) Stop(other);
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		/// Plays the clip beside the others, at the given weight.
		public void Blend(string animation, float targetWeight, float fadeLength) {
			AnimationState state = this[animation];
			if (state == null) return;
			state.enabled = true;
			state.weight = targetWeight;
		}

		static void Stop(AnimationState state) {
			state.enabled = false;
			state.time = 0f;
		}

		public void Stop() { foreach (AnimationState s in states.Values) Stop(s); }

		public void Stop(string name) {
			AnimationState state = this[name];
			if (state != null) Stop(state);
		}

		public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0f; }

		/// Poses nothing: there is no rig to pose.
		public void Sample() { }
	}

	public class Animator : Behaviour {
		internal string stateName;

		public void Play(string stateName) { this.stateName = stateName; }

		/// Ends playback of recorded frames; there are none.
		public void StopPlayback() { }
	}

	[Serializable]
	public struct Keyframe {
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
	}

	/// Evaluated as Unity does: a Hermite spline through the keys, clamped outside them.
	[Serializable]
	public class AnimationCurve {
		public Keyframe[] keys = new Keyframe[0];

		public float Evaluate(float time) {
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
			int i = 0;
			while (keys[i + 1].time < time) i++;
			Keyframe a = keys[i], b = keys[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
				+ (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}
}
