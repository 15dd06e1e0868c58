/*
 * Switches which of two inspector-assigned GameObject arrays is active, with each Show method
 * hiding the other array before showing its own.
 */
using UnityEngine;

public class AnimationEventTest : MonoBehaviour {

	public GameObject[] feet1 = new GameObject[0];
	public GameObject[] feet2 = new GameObject[0];

	public void ShowFeet1 () {
		
		// Hiding first leaves any object listed in both arrays active.
		for (int i = 0; i < this.feet2.Length; i++) {
			feet2[i].SetActive(false);
		}
		
		for (int i = 0; i < this.feet1.Length; i++) {
			feet1[i].SetActive(true);
		}
		
	}
	
	public void ShowFeet2 () {
		
		for (int i = 0; i < this.feet1.Length; i++) {
			feet1[i].SetActive(false);
		}
		
		for (int i = 0; i < this.feet2.Length; i++) {
			feet2[i].SetActive(true);
		}
		
	}
	
}
