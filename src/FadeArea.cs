/*
 * Fades the listed sprites to full alpha while an object tagged Player is inside this trigger, and
 * back to zero when it leaves, over fadeDuration seconds.
 */
using UnityEngine;

public class FadeArea : MonoBehaviour {

	public GameObject[] sprites;

	public float fadeDuration = 0.5f;

	private void OnTriggerEnter(Collider other) {

		if (other.gameObject.tag == "Player") {
			FadeSpritesIn ();
		}
	}

	private void OnTriggerExit (Collider other) {
		if (other.gameObject.tag == "Player") {
			FadeSpritesOut ();
		}
	}


	private void FadeSpritesOut () {

		for(int i = 0; i < sprites.Length; i++) {
			// Null entries are skipped, so empty slots in the array are allowed.
			if(sprites[i] != null) {
				TweenAlpha.Begin(sprites[i], fadeDuration, 0);
			}
		}
	}

	private void FadeSpritesIn () {
		for(int i = 0; i < sprites.Length; i++) {
			if(sprites[i] != null) {
				TweenAlpha.Begin(sprites[i], fadeDuration ,1f);
			}
		}
	}

}
