/*
 * Tutorial step in which Init must run first to record the player's x. After that, each frame
 * checks whether the player is at least requiredDistance from that x in either direction; once so,
 * right movement is disabled and the tutorial is told.
 */
using UnityEngine;

public class RightMovementArea : MonoBehaviour {

	public MainTutorialSequence tutorialManager;

	private float initialPosition;
	private float previousPosition;

	public PixelUnit requiredDistance = new PixelUnit(200);
	public PixelUnit thresholdDistance = new PixelUnit(20);

	public void Init() {
		initialPosition = GameManager.SceneInstance.playerController.transform.position.x;
	}

	void Update () {
		if(Mathf.Abs(GameManager.SceneInstance.playerController.transform.position.x - initialPosition) >= requiredDistance.Value) {
			InputManager.SceneInstance.enableRightMove = false;
			tutorialManager.FirstContact();
		}
	}
}
