using UnityEngine;

public class MenuInputController : ControlScheme {

	public GameObject gestureObject;

	// Sets the ability for the player to drag/swipe across the gesture object.
	private bool _canSwipe = false;
	/// <summary>
	/// Only stored by the setters; nothing in this class reads it.
	/// </summary>
	private bool _canDrag = true;

	public void SetCanDrag(bool canDrag) {
		this._canDrag = canDrag;
	}

	public void SetCanSwipe(bool canSwipe) {
		this._canSwipe = canSwipe;
	}
	
	public override void Initialize ()	{
		base.Initialize ();
		Logger.Log ("Initialized...");

		// Menu input is turned on as soon as this scheme is initialised.
		InputManager.SceneInstance.EnableInput (true, 0);
	}

	public override void Deinitialize ()	{
		base.Deinitialize ();
	}

	#region Events
	
	/// <summary>
	/// Receives FingerGestures swipe messages and passes them to subscribers of onSwipe.
	/// </summary>
	private void OnSwipe(SwipeGesture gesture) {
		// send the event to the subscribers, if any
		OnSwipeEvent (gesture);
	}


	#endregion

}
