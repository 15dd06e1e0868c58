/*
 * Forwards OnPress on this object to the tutorial's ShootNoZone step.
 */
using UnityEngine;

public class ShootingNoZone : MonoBehaviour {

	public MainTutorialSequence tutorialManager;
	void OnPress () {
		tutorialManager.ShootNoZone();
	}
}
