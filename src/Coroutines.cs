/*
 * Coroutine that yields every frame until the given unscaled real-time seconds elapse.
 */
using UnityEngine;
using System.Collections;

public static class Coroutines {
	public static IEnumerator WaitForRealSeconds(float seconds) {

		float start = Time.realtimeSinceStartup;

		while (Time.realtimeSinceStartup < start + seconds) {
			yield return null;
		}
	}
}
