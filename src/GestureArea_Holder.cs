using UnityEngine;

/// <summary>
/// Start and Update are empty; this component holds no state or logic.
/// </summary>
public class GestureArea_Holder : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
