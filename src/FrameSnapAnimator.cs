using UnityEngine;
using System;

/// <summary>
/// ASM's animation back-end: holds the actor's clips and their speeds, which ASM reads by name.
/// There is no rig to pose here, so playing, stopping and frame fidelity change nothing.
/// </summary>
public class FrameSnapAnimator : MonoBehaviour {
	[Serializable]
	public class FSA_Clip {
		public AnimationClip clip;
		public float speed = 1.0f;
	}

	public FSA_Clip[] clips = new FSA_Clip[0];

	public void Play(string clipName) {
	}

	public void Stop(string clipName) {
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
	}
}
