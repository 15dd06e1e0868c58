/*
 * Tracks the player's horizontal position from the point where Init is called. Once the player is
 * requiredDistance away, it reports to the tutorial manager and deactivates itself. Until then, a
 * player standing still after one second gets a prompt to move further left.
 */
using UnityEngine;

public class LeftMovementArea : MonoBehaviour {
	public MainTutorialSequence tutorialManager;
	public PixelUnit requiredDistance = new PixelUnit(200);
	public PixelUnit thresholdDistance = new PixelUnit(20);
	
	/// <summary>
	/// Init must run before Update uses this value; until then it is zero.
	/// </summary>
	private float initialPosition;
	/// <summary>
	/// The timer is never reset, so the one-second wait applies only once.
	/// </summary>
	private float timer;
	private float previousPosition;
	
	public void Init()
	{
		initialPosition = GameManager.SceneInstance.playerController.transform.position.x;
		previousPosition = initialPosition;
	}
	
	void Update()
	{
		timer += Time.deltaTime;
		// The distance is absolute, so either direction counts. For example, starting at 50 and
		// standing at -150 gives 200, which meets a requiredDistance.Value of 200.
		if(Mathf.Abs(GameManager.SceneInstance.playerController.transform.position.x - initialPosition) >= requiredDistance.Value)
		{
			tutorialManager.LeftToRight();
			// disable this particular gameObject
			gameObject.SetActive(false);
		}
		else if(previousPosition == GameManager.SceneInstance.playerController.transform.position.x && timer >= 1.0f)
		{
			// if not moving, remind player to move left
			if(Mathf.Abs(GameManager.SceneInstance.playerController.transform.position.x - initialPosition) >= thresholdDistance.Value)
			{
				// This is reached when x has not changed since the last frame and the player has
				// already moved at least thresholdDistance, so it can repeat on every still frame.
				tutorialManager.MoveMoreLeft();
			}
		}
		// The position is kept for the next frame's check for standing still.
		previousPosition = GameManager.SceneInstance.playerController.transform.position.x;
	}
}
