/*
 * Pressing B pans the scene camera manager to this object's position.
 */
using UnityEngine;

public class PanTest : MonoBehaviour {
	
	void Update () {
        if(Input.GetKeyDown(KeyCode.B))
        {
            CameraManager.SceneInstance.Pan(transform.position);
        }
	}
}
