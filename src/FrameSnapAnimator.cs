using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ASM's animation back-end: holds the actor's clips and plays them by name. Each playing clip's
/// time runs at its speed, and the time it is sampled at snaps down to whole frames of the
/// fidelity (seconds a frame), so poses step from frame to frame instead of blending. SetFidelity
/// uses another frame length for a while (a weapon swap asks for fine frames so the new pose shows
/// at once). There is no rig to pose here; the sampled times are kept.
/// </summary>
public class FrameSnapAnimator : MonoBehaviour {
	[Serializable]
	public class FSA_Clip {
		public AnimationClip clip;
		public float speed = 1.0f;
	}

	private class Playback {
		public FSA_Clip fsaClip;
		public float time;
		public float sampledTime;
	}

	public FSA_Clip[] clips = new FSA_Clip[0];
	public float fidelity = 1.0f / 24.0f;

	private List<Playback> _playing = new List<Playback>();
	private float _tempFidelity;
	private float _tempFidelityTimer;

	private float FrameLength {
		get { return _tempFidelityTimer > 0.0f ? _tempFidelity : fidelity; }
	}

	/// <summary>
	/// Starts the clip from its first frame, also when it already plays. Clips play beside each
	/// other; ASM stops the ones it no longer wants.
	/// </summary>
	public void Play(string clipName) {
		FSA_Clip fsaClip = GetClip(clipName);
		if (fsaClip == null) {
			return;
		}
		Playback playback = _playing.Find(p => p.fsaClip == fsaClip);
		if (playback == null) {
			playback = new Playback();
			playback.fsaClip = fsaClip;
			_playing.Add(playback);
		}
		playback.time = 0.0f;
		playback.sampledTime = 0.0f;
	}

	public void Stop(string clipName) {
		_playing.RemoveAll(p => p.fsaClip.clip.name == clipName);
	}

	public FSA_Clip GetClip(string clipName) {
		for (int i = 0; i < clips.Length; i++) {
			if (clips[i] != null && clips[i].clip != null && clips[i].clip.name == clipName) {
				return clips[i];
			}
		}
		return null;
	}

	public void SetFidelity(float frameLength, float duration) {
		_tempFidelity = frameLength;
		_tempFidelityTimer = duration;
	}

	/// <summary>
	/// A looping clip wraps at its length; any other clip holds its last frame until stopped.
	/// </summary>
	private void Update() {
		float frameLength = FrameLength;
		if (_tempFidelityTimer > 0.0f) {
			_tempFidelityTimer -= Time.deltaTime;
		}
		foreach (Playback playback in _playing) {
			AnimationClip clip = playback.fsaClip.clip;
			playback.time += Time.deltaTime * playback.fsaClip.speed;
			if (clip.wrapMode == WrapMode.Loop && clip.length > 0.0f) {
				playback.time %= clip.length;
			} else if (playback.time > clip.length) {
				playback.time = clip.length;
			}
			playback.sampledTime = frameLength > 0.0f ? Mathf.FloorToInt(playback.time / frameLength) * frameLength : playback.time;
		}
	}
}
