using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the scene's sound emitters: plays the Audio Toolkit item subItem once, on a loop every
/// loopInterval seconds, or once and stopped again after stopAfterSeconds.
/// </summary>
public class SceneAudio : MonoBehaviour {
	public string subItem = string.Empty;
	public float loopInterval = 10f;
	public bool isStopAfterSeconds = false;
	public float stopAfterSeconds = 5f;

	public void PlaySound() {
		AudioController.Play(subItem);
	}

	/// <summary>
	/// Waits before each play, so a caller that also plays at once does not play twice. Disabling
	/// the component ends the loop (coroutines outlive a disabled component).
	/// </summary>
	public IEnumerator SoundLoop() {
		yield return new WaitForSeconds(loopInterval);
		while (enabled) {
			PlaySound();
			yield return new WaitForSeconds(loopInterval);
		}
	}

	public void StopAfterSeconds() {
		StartCoroutine(StopSound(stopAfterSeconds));
	}

	private IEnumerator StopSound(float delay) {
		yield return new WaitForSeconds(delay);
		AudioController.Stop(subItem);
	}
}
