/*
 * Reports a press on this zone as a failed left move, finding the tutorial manager in the scene if
 * none is assigned.
 */
using UnityEngine;
using InControl;

public class LeftMovementNoZone : MonoBehaviour {
	
	public MainTutorialSequence tutorialManager;
	
	void Start()
	{
		if(tutorialManager == null)
		{
			tutorialManager = FindObjectOfType<MainTutorialSequence>();
		}
	}
	
	void OnPress()
	{
		tutorialManager.FailLeft();
	}
}
