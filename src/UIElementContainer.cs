/*
 * Shows and hides a UI object with a slide, fade or instant transition, using iTween and NGUI
 * panels. Show and Hide stop any running tween, mark the container as working and start the
 * transition. The tween's completion callbacks set panel alpha, update IsShown, clear the working
 * flag, apply the hide enable rule and, for slides and fade-out, send onCompleteMessage. With
 * lockWhileWorking set, calls made while working are ignored; a coroutine started in Start also
 * clears the working flag every two transition times. The show enable rule runs inside Show
 * itself, but the hide rule waits for completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIElementContainer : MonoBehaviour
{
	/// <summary>
	/// Sets what Show and Hide do to onShowBehaviours: ENABLE, DISABLE and TOGGLE set each
	/// behaviour's enabled flag, the _GLOBAL values switch this layer's UI camera instead, and NONE
	/// changes nothing.
	/// </summary>
	public enum BehaviourEnableType
	{
		NONE,
		ENABLE,
		DISABLE,
		TOGGLE,
		ENABLE_GLOBAL,
		DISABLE_GLOBAL,
	}
	
	/// <summary>
	/// SLIDE moves between anchor objects, FADE tweens every panel's alpha, and ENABLE just
	/// activates or deactivates the object; NONE starts no transition, so the working flag stays
	/// set until CheckWorking clears it.
	/// </summary>
	public enum UIElementTransitionType
	{
		NONE,
		SLIDE,
		FADE,
		ENABLE,
	}
	public UIElementTransitionType transitionType = UIElementTransitionType.NONE;
	
	public iTween.EaseType easeType = iTween.EaseType.easeOutBack;
	
	public float transitionTime = 1f;
	
	public GameObject anchorOffScreen;
	public GameObject anchorOnScreen;
	/// <summary>
	/// Optional slide-out target; when it is null, Hide slides back to anchorOffScreen.
	/// </summary>
	public GameObject anchorOffScreenExit;

	/// <summary>
	/// When set, Show and Hide return at once while the container is marked as working.
	/// </summary>
	public bool lockWhileWorking = false;

	public UIPanel[] panels = new UIPanel[0];

	public StringMessage onCompleteMessage = new StringMessage();

	public MonoBehaviour[] onShowBehaviours = new MonoBehaviour[0];

	public BehaviourEnableType onShowEnableType = BehaviourEnableType.ENABLE;

	public BehaviourEnableType onHideEnableType = BehaviourEnableType.DISABLE;

	private bool _isShown = false;
	public bool IsShown { get { return _isShown; } }

	private bool _working = false;
	public bool Working { get { return _working; } }
	
	void Start()
	{
		// The period is twice the transition time, so a 1 second transition has the flag cleared
		// every 2 seconds, even while a transition is running.
		CoroutineManager.Instance.StartCoroutine(CheckWorking(transitionTime * 2f));
	}

	IEnumerator CheckWorking(float waitDuration)
	{
		yield return new WaitForSeconds(waitDuration);
		
		_working = false;
		
		// Each run starts the next, so the clearing repeats indefinitely.
		CoroutineManager.Instance.StartCoroutine(CheckWorking(waitDuration));
	}
	
	public virtual void Show()
	{
		if(_working == true && lockWhileWorking == true)
			return;
		
		// Stopping tweens first keeps an unfinished hide tween from completing after this show and
		// running its own callback.
		iTween.Stop(this.gameObject);
		
		_working = true;
		
		if (transitionType == UIElementTransitionType.SLIDE)
		{
			this.gameObject.SetActive(true);
			
			Hashtable moveArgs = iTween.Hash("time", 			transitionTime,
			              			  "easetype", 		easeType,
			                          "position", 		anchorOnScreen.transform.position,
			              			  "oncompletetarget", 	this.gameObject, 
			              			  "oncomplete", 		"OnShowSlideComplete",
			              			  "ignoretimescale",   true);
			
			// The object jumps to the off-screen anchor before the move, so every slide-in starts
			// from the same place.
			transform.position = anchorOffScreen.transform.position;
			
			// This move calls OnShowSlideComplete when it finishes.
			iTween.MoveTo(this.gameObject, moveArgs);
			
			// Panels are made fully opaque as the slide begins, not only when it ends.
			for (int i = 0; i < panels.Length; ++i)
			{
				if (panels[i] != null)
					panels[i].alpha = 1f;
			}
		}
		
		if (transitionType == UIElementTransitionType.FADE)
		{
			this.gameObject.SetActive(true);
			
			iTween.ValueTo(this.gameObject, 
			    	       iTween.Hash ("time", 				transitionTime, 
			               				"easetype",				easeType,
			               				"from", 					0f,
			               				"to",  					1f, 
			               				"onupdatetarget", 		gameObject, 
			               				"onupdate", 				"OnFadeUpdate",
			               				"oncompletetarget", 		gameObject, 
			               				"oncomplete", 			"OnFadeInComplete",
			              				"ignoretimescale",		true));             
		}
		
		if (transitionType == UIElementTransitionType.ENABLE)
		{
			this.gameObject.SetActive(true);
			// The instant transition completes inside Show, so IsShown is already true when Show
			// returns.
			OnShowComplete();
		}

		if (onShowEnableType == BehaviourEnableType.ENABLE_GLOBAL)
		{
			GlobalInputEnable();
		}
		else if (onShowEnableType == BehaviourEnableType.DISABLE_GLOBAL)
		{
			GlobalInputDisable();
		}
		else
		{
			// Each entry is used without a null check, so every slot must hold a behaviour.
			for (int i = 0; i < onShowBehaviours.Length; ++i)
			{
				if (onShowEnableType == BehaviourEnableType.ENABLE)
				{
					onShowBehaviours[i].enabled = true;
				}
				else if (onShowEnableType == BehaviourEnableType.DISABLE)
				{
					onShowBehaviours[i].enabled = false;
				}
				else if (onShowEnableType == BehaviourEnableType.TOGGLE)
				{
					onShowBehaviours[i].enabled = !onShowBehaviours[i].enabled;
				}
			}
		}
	}
	
	public virtual void Hide()
	{
		if(_working == true && lockWhileWorking == true)
			return;
		
		iTween.Stop(this.gameObject);
		
		_working = true;
		
		if (transitionType == UIElementTransitionType.SLIDE)
		{
			
			Hashtable moveArgs = iTween.Hash("time", 			transitionTime,
			              			  "easetype", 		easeType,
			                          "position",  		anchorOffScreenExit != null ? 
			              							anchorOffScreenExit.transform.position : 
			              							anchorOffScreen.transform.position, 
			              			  "oncompletetarget", 	this.gameObject, 
			              			  "oncomplete", 		"OnHideSlideComplete",
									  "ignoretimescale", 	true);
			
			// Starting from the on-screen anchor makes a hide slide begin there even if a show
			// slide was cut off partway.
			transform.position = anchorOnScreen.transform.position;
			
			iTween.MoveTo(this.gameObject, moveArgs);
		}
		
		if (transitionType == UIElementTransitionType.FADE)
		{
			iTween.ValueTo(this.gameObject, 
			    	       iTween.Hash ("time", 				transitionTime,
			               				"easetype", 			easeType,
			               				"from", 				1f,
			               				"to", 				0f, 
			               				"onupdatetarget", 	gameObject, 
			               				"onupdate", 			"OnFadeUpdate",
			               				"oncompletetarget", 	gameObject, 
			               				"oncomplete", 		"OnFadeOutComplete",
										"ignoretimescale", 	true));                
		}

		if (transitionType == UIElementTransitionType.ENABLE)
		{
			// An instant hide deactivates the object first, then runs the completion rules.
			this.gameObject.SetActive(false);
			OnHideComplete();
		}
	}
	
	public void OnShowComplete()
	{
		_isShown = true;
		
		_working = false;
	}

	public void OnHideComplete()
	{
		_isShown = false;

		_working = false;

		// The hide rule acts on the same onShowBehaviours list, so ENABLE on show with DISABLE on
		// hide keeps them on only while shown.
		if (onHideEnableType == BehaviourEnableType.ENABLE_GLOBAL)
		{
			GlobalInputEnable();
		}
		else if (onHideEnableType == BehaviourEnableType.DISABLE_GLOBAL)
		{
			GlobalInputDisable();
		}
		else
		{
			for (int i = 0; i < onShowBehaviours.Length; ++i)
			{
				if (onHideEnableType == BehaviourEnableType.ENABLE)
				{
					onShowBehaviours[i].enabled = true;
				}
				else if (onHideEnableType == BehaviourEnableType.DISABLE)
				{
					onShowBehaviours[i].enabled = false;
				}
				else if (onHideEnableType == BehaviourEnableType.TOGGLE)
				{
					onShowBehaviours[i].enabled = !onShowBehaviours[i].enabled;
				}
			}
		}
	}

	public void GlobalInputEnable()
	{
		// Finds the UI camera for this object's layer; when none is found, nothing changes.
		UICamera camera = Tools.FindUICamera(gameObject.layer);
		if (camera != null)
			camera.enabled = true;
	}
	public void GlobalInputDisable()
	{
		UICamera camera = Tools.FindUICamera(gameObject.layer);
		if (camera != null)
			camera.enabled = false;
	}

	public void OnShowSlideComplete()
	{
		// Panels are set opaque on show completion.
		for (int i = 0; i < panels.Length; ++i)
		{
			if (panels[i] != null)
				panels[i].alpha = 1f;
		}

		OnShowComplete();
		onCompleteMessage.Call();
	}
	
	public void OnHideSlideComplete()
	{
		for (int i = 0; i < panels.Length; ++i)
		{
			if (panels[i] != null)
				panels[i].alpha = 0f;
		}

		OnHideComplete();
		onCompleteMessage.Call();

		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// iTween calls this each update with the tweened value, rising 0 to 1 on show and falling 1 to
	/// 0 on hide, and it applies the value to every non-null panel.
	/// </summary>
	public void OnFadeUpdate(float alpha)
	{
		for (int i = 0; i < panels.Length; ++i)
		{
			if (panels[i] != null)
				panels[i].alpha = alpha;
		}
	}
	
	public void OnFadeInComplete()
	{
		// Unlike slide-in, fade-in sends no onCompleteMessage.
		OnShowComplete();
	}

	public void OnFadeOutComplete()
	{
		// Fade-out deactivates the object before the completion rules and message, the reverse of
		// the slide-out order.
		this.gameObject.SetActive(false);
		OnHideComplete();
		onCompleteMessage.Call();
	}
}
