/*
 * At start, sets local position to scalingPos times camera aspect, negated when isLeft is set.
 */
using UnityEngine;

public class CameraLeftRightAnchors : MonoBehaviour {

	public bool isLeft = false;

	public Camera camera;
	public Vector3 scalingPos;

	// Use this for initialization
	void Start () {

		if (isLeft) {
			transform.localPosition = camera.aspect * scalingPos * -1;
		} else {
			transform.localPosition = camera.aspect * scalingPos;
		}
	}
}
