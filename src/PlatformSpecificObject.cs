using UnityEngine;

/// <summary>
/// Platform specific object.
/// Use this to enable/disable an object depending
/// on whether or not the user is using an Android or an iOS device
/// </summary>
public class PlatformSpecificObject : MonoBehaviour {

	public bool isIOS = true;

	// Use this for initialization
	void Start () {
		// The object is active only when isIOS is false; when it is true the object is deactivated
		// on Start.
		if (isIOS) {
			gameObject.SetActive (false);
		} else {
			gameObject.SetActive (true);
		}
	}
}
