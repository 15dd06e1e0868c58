using UnityEngine;
using System;

/// <summary>
/// ControlScheme encapsulates all specific inputs associated
/// such as touches on the screen, swipes, device tilt etc. 
/// Each specific control scheme should inherit from this class and
/// manage their own specific behaviours and outputs. This class is
/// responsible for triggering the overarching input manager.
/// </summary>
public class ControlScheme : MonoBehaviour {

	public enum ControlSchemeType {
		GAME,
		MENU,
	}
	public ControlSchemeType schemeType;

	protected bool _initialized;
	protected bool _denitialized;
	
	public string name = "New ControlScheme";

	/// <summary>
	/// Raised through OnSwipeEvent so that subclasses can forward swipes to listeners.
	/// </summary>
	public event Action<SwipeGesture> onSwipe;

	protected virtual void Awake() {
		// Every pauseGame event flips this scheme between active and inactive.
		InputManager.SceneInstance.pauseGame += ToggleControls;
	}

	protected virtual void OnDestroy()
	{
		// The InputManager may already be gone during teardown, so unsubscribing is skipped in
		// that case.
		if(InputManager.SceneInstance != null) {
			InputManager.SceneInstance.pauseGame -= ToggleControls;
		}
	}

	public virtual void Initialize() {
		_initialized = true;
	}

	public virtual void Deinitialize() {
		_denitialized = true;
	}

	protected virtual void ToggleControls() {
		gameObject.SetActive(!gameObject.activeSelf);
	}

	/// <summary>
	/// Does nothing when there are no subscribers.
	/// </summary>
	protected void OnSwipeEvent(SwipeGesture gesture) {
		if (onSwipe != null) {
			onSwipe (gesture);
		}
	}

}
