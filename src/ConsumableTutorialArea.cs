/*
 * Forwards a press on this object to the tutorial manager's consumable step.
 */
using UnityEngine;

public class ConsumableTutorialArea : MonoBehaviour {
	public MainTutorialSequence tutorialManager;
	
	void OnPress()
	{
		tutorialManager.ConsumablePressed();
	}
}
