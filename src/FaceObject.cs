/*
 * Each LateUpdate it turns toward target and applies the offset rotation, then restores each
 * locked Euler axis to its pre-turn value, so only unlocked axes follow.
 */
using UnityEngine;

public class FaceObject : MonoBehaviour {

	public GameObject target;

	public Vector3 offset;

	public bool lockRotationX;
	public bool lockRotationY;
	public bool lockRotationZ;
	
	void LateUpdate () {

		Vector3 temp = transform.rotation.eulerAngles;
		transform.LookAt(target.transform.position);
		transform.Rotate(offset);

		transform.rotation = Quaternion.Euler (
			lockRotationX ? temp.x : transform.rotation.eulerAngles.x, 
			lockRotationY ? temp.y : transform.rotation.eulerAngles.y, 
			lockRotationZ ? temp.z : transform.rotation.eulerAngles.z); 
	}
}
