/*
 * Holds an uberName string and checks every frame for the U key.
 */
using UnityEngine;

public class UberUnlocker : MonoBehaviour {

	public string uberName;

	void Update() {
		
		if (Input.GetKeyDown(KeyCode.U)) {
			
		}
		
	}
	
	
}
