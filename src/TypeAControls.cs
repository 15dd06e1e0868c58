/*
 * Game control scheme with a left move sprite, a right move sprite and a gesture sprite.
 * Initialize resizes their UIStretch widths from the chosen preset and turns off auto-fire on the
 * player's default weapon; Deinitialize also turns off autoLoot. The gesture handlers match on the
 * touched object: held or dragged touches on the move sprites call Move, and swipes, holds and
 * drags on the gesture sprite call Attack.
 */
using UnityEngine;

public class TypeAControls : ControlScheme {
	
	public UISprite moveLeftObject;
	public UISprite moveRightObject;
	public UISprite gestureObject;

	public int preset = 1;
	/// <summary>
	/// Each preset packs the left width in x, the right width in y and the gesture width in z.
	/// </summary>
	public Vector3[] movementPresets = new Vector3[] { new Vector3(0.05f, 0.05f, 0.5f), new Vector3(0.1f,0.1f,0.5f), new Vector3(0.15f,0.15f,0.5f) };

	#region Overridden_Methods

	public override void Initialize ()
	{
		base.Initialize ();

		// preset must index movementPresets, 0 to 2 with the defaults, or this throws; the default
		// preset 1 gives left 0.1, right 0.1 and gesture 0.5.
		Vector3 buttonsSize = movementPresets[preset];

		UIStretch left = moveLeftObject.GetComponent<UIStretch>();
		UIStretch right = moveRightObject.GetComponent<UIStretch>();
		UIStretch attack = gestureObject.GetComponent<UIStretch>();

		// Only relativeSize.x is set, so heights keep their inspector values.
		left.relativeSize.x = buttonsSize.x;
		right.relativeSize.x = buttonsSize.y;
		attack.relativeSize.x = buttonsSize.z;

		// A missing player is logged and skipped; a player without a PlayerController or a default
		// weapon is skipped silently.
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

		// Same lookups as Initialize, but a missing player is not logged, and autoLoot is cleared
		// as well.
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

	private void OnSwipe(SwipeGesture gesture) {

		// Swipes on other objects are ignored. Every direction on the gesture sprite attacks, and
		// Down loots first, then attacks.
		if (gesture.Selection == gestureObject.gameObject) {
			if(gesture.Direction == FingerGestures.SwipeDirection.Left) {
				InputManager.SceneInstance.Attack();
			}

			else if(gesture.Direction == FingerGestures.SwipeDirection.Up) {
				InputManager.SceneInstance.Attack();
			}

			else {
				if ( gesture.Direction == FingerGestures.SwipeDirection.Down) {
					InputManager.SceneInstance.Loot();
				}
				InputManager.SceneInstance.Attack ();
			}

		}
	}

	/// <summary>
	/// A double tap on either move sprite attacks rather than moving.
	/// </summary>
	private void OnDoubleTap( TapGesture gesture) {
		
		if(gesture.Selection == moveLeftObject.gameObject) {
			InputManager.SceneInstance.Attack();
		}

		else if(gesture.Selection == moveRightObject.gameObject) {
			InputManager.SceneInstance.Attack();
		}
	}

	/// <summary>
	/// An event in the Started, Updated or Ended phase attacks once on the gesture sprite; the move
	/// sprites move whatever the phase.
	/// </summary>
	private void OnFingerStationary( FingerMotionEvent e) {

		if (e.Selection == gestureObject.gameObject) {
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
	/// Dragging on a move sprite keeps moving, and dragging on the gesture sprite attacks.
	/// </summary>
	private void OnFingerMove( FingerMotionEvent e) {

		if(e.Selection == moveLeftObject.gameObject) {
			InputManager.SceneInstance.Move(Actor.FacingType.LEFT);
		}
		
		if(e.Selection == moveRightObject.gameObject) {
			InputManager.SceneInstance.Move(Actor.FacingType.RIGHT);
		}

		if(e.Selection == gestureObject.gameObject) {
			InputManager.SceneInstance.Attack();
		}

	}

	#endregion

}
