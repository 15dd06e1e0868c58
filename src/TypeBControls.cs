/*
 * Game control scheme with a move sprite and an attack sprite on each side. Initialize splits
 * height between them from the preset, so that each side's move and attack heights sum to 1, and
 * turns off auto-fire on the default weapon; Deinitialize also turns off autoLoot. Swipes act by
 * direction alone: left and right swap weapon toward that side, up uses the killstreak, and down
 * loots. Holds on the attack sprites attack, holds and drags on the move sprites move, and double
 * taps on them call MoveAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypeBControls : ControlScheme {
	
	public UISprite moveLeftObject;
	public UISprite moveRightObject;

	public UISprite attackLeftObject;
	public UISprite attackRightObject;

	public int preset = 0;
	public float[] movementPresets = new float[] { 0.3f, 0.4f, 0.5f };

	#region Overridden_Methods

	public override void Initialize ()
	{
		base.Initialize ();

		// preset must be 0 to 2 with the defaults; preset 0 gives the move sprites 0.3 of the
		// height and the attack sprites 1 - 0.3 = 0.7.
		float buttonsSize = movementPresets[preset];

		UIStretch left = moveLeftObject.GetComponent<UIStretch>();
		UIStretch right = moveRightObject.GetComponent<UIStretch>();

		UIStretch leftAttack = attackLeftObject.GetComponent<UIStretch>();
		UIStretch rightAttack = attackRightObject.GetComponent<UIStretch>();

		left.relativeSize.y = buttonsSize;
		right.relativeSize.y = buttonsSize;

		leftAttack.relativeSize.y = 1.0f - buttonsSize;
		rightAttack.relativeSize.y = 1.0f - buttonsSize;

		// A missing player is logged; a missing controller or weapon is skipped silently.
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		if (player != null) {
			PlayerController playerController = player.GetComponent<PlayerController> ();
			if (playerController != null) {
				Weapon defaultWeapon = playerController.defaultWeapon;
				if (defaultWeapon != null) {
					defaultWeapon.AutoFire = false;
				}
			}
		} else {
			Logger.Log ("Could not find player.");
		}
	}

	public override void Deinitialize ()
	{
		base.Deinitialize ();

		// Mirrors Initialize's lookup without logging, and clears autoLoot as well as auto-fire.
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		if (player != null) {
			PlayerController playerController = player.GetComponent<PlayerController> ();
			if (playerController != null) {
				playerController.autoLoot = false;
				Weapon defaultWeapon = playerController.defaultWeapon;
				if (defaultWeapon != null) {
					defaultWeapon.AutoFire = false;
				}
			}
		}
	}

	#endregion

	#region Gesture_Event_Methods


	/// <summary>
	/// The selected object is not checked, so a swipe anywhere acts, and at most one branch runs
	/// because a swipe has one direction.
	/// </summary>
	private void OnSwipe(SwipeGesture gesture) {
		if(gesture.Direction == FingerGestures.SwipeDirection.Left) {
			InputManager.SceneInstance.SwapWeapon(Actor.FacingType.LEFT);
		}
		
		if(gesture.Direction == FingerGestures.SwipeDirection.Up) {
			// use killstreak
			InputManager.SceneInstance.UseKillstreak();
		}
		
		if ( gesture.Direction == FingerGestures.SwipeDirection.Down) {
			InputManager.SceneInstance.Loot();
		}
		
		if(gesture.Direction == FingerGestures.SwipeDirection.Right) {
			InputManager.SceneInstance.SwapWeapon(Actor.FacingType.RIGHT);
		}
	}
	
	/// <summary>
	/// A double tap on a move sprite calls MoveAction toward that side instead of Move.
	/// </summary>
	private void OnDoubleTap( TapGesture gesture) {
		
		if(gesture.Selection == moveLeftObject.gameObject) {
			InputManager.SceneInstance.MoveAction(Actor.FacingType.LEFT);
		}
		
		else if(gesture.Selection == moveRightObject.gameObject) {
			InputManager.SceneInstance.MoveAction(Actor.FacingType.RIGHT);
		}
	}

	private void OnFingerStationary( FingerMotionEvent e) {
		
		// Either attack sprite attacks once per event in the Started, Updated or Ended phase.
		if (e.Selection == attackLeftObject.gameObject || e.Selection == attackRightObject.gameObject) {
			if(e.Phase == FingerMotionPhase.Started) {
				InputManager.SceneInstance.Attack();
			}
			if(e.Phase == FingerMotionPhase.Updated) {
				InputManager.SceneInstance.Attack();
			} 
			if(e.Phase == FingerMotionPhase.Ended) {
				InputManager.SceneInstance.Attack();
			}
		}
		
		if(e.Selection == moveLeftObject.gameObject) {
			InputManager.SceneInstance.Move(Actor.FacingType.LEFT);
		}
		
		if(e.Selection == moveRightObject.gameObject) {
			InputManager.SceneInstance.Move(Actor.FacingType.RIGHT);
		}
	}
	
	/// <summary>
	/// Drags only move; a drag on an attack sprite does nothing here.
	/// </summary>
	private void OnFingerMove( FingerMotionEvent e) {
		
		if(e.Selection == moveLeftObject.gameObject) {
			InputManager.SceneInstance.Move(Actor.FacingType.LEFT);
		}
		
		if(e.Selection == moveRightObject.gameObject) {
			InputManager.SceneInstance.Move(Actor.FacingType.RIGHT);
		}
	}
	#endregion

}
