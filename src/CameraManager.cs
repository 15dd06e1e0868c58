using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Single manager for all global camera and map access

public class CameraManager : MonoBehaviour
{
	#region Variables (private,static)
	// singleton
	private static CameraManager _sceneInstance;
	#endregion
	
	#region Variables (public)
	public Camera mainCamera;
	public Camera mainCameraAlt;
	
	public Transform cameraLeftEdge;  // cached bounds of camera
	public Transform cameraRightEdge;
	public Transform levelLeftBound;  // cached bounds of background
	public Transform levelRightBound;

	// these sets of cameras are to enable a shake between two sets
	// the sets are interchanged rapidly for a strong shake effect
	// main cameras always follow the player
	// alt cameras do not and are moved during a shake
	public Camera[] mainCameras = new Camera[]{};
	public Camera[] alternateCameras = new Camera[]{};
	#endregion
	
	#region Variables (private)
	[SerializeField]
	private CameraManagerState _state; // CURRENT CameraManager state
	
	private MovableActor _actorTarget; // the current target to follow (on anchoring)
	
	// the offset from the target that the camera should move to, at the target
	[System.NonSerialized]
	private float lerpSpeed = 7.5f;		   // camera following speed

	[System.NonSerialized]
	private PixelUnit panSpeed = new PixelUnit(40);
	[System.NonSerialized]
	private float autoPanSpeed = 40f;

	[System.NonSerialized]
	private Vector2 offset = new Vector2(250f, 0);
	private GameObject _offsetObj;
	private Vector3 _targetPos = Vector3.zero;
	private Vector3 _movement = Vector3.zero;
	private Vector2 _storedOffset = Vector2.zero;
	private Vector3 _prevPanTarget = Vector3.zero;
	
	private int _levelWidth;		// level width
	private int _cameraWidth;		// camera view width
	
	private int _screenLeftBound;	// leftmost bound (in pixels) for camera
	private int _screenRightBound;	// rightmost bound (in pixels) for camera
	#endregion
	
	#region Methods (Static)
	// Check for Collider overlaps -- NOTE: By default, ignores z difference
	public enum OverlapType
	{
		NONE=0,
		BOTH,
		X,
		Y
	}
	#endregion

	#region Variables (public)
	public enum CameraManagerState
	{
		NONE,		// no state (initial)
		ANCHORED,	// attached to target (movableActor)
		FREE,		// free to move (FreeCam)
		AUTOPAN,	// on a "leash" but in autopan mode (nudge locked)
	};
	public int shakeFidelity = 10;
	public float maxShakeStrength = 50f;
	public iTween.EaseType shakeEaseType = iTween.EaseType.easeInOutBounce;
	public ParallaxSet[] parallaxSets = new ParallaxSet[]{};
	#endregion

	#region Properties (Static)
	// singleton accessors
	public static CameraManager SceneInstance
	{
		get
		{
			if(_sceneInstance==null)
			{
				GameObject camObj = GameObject.FindGameObjectWithTag("MainCamera");
				if(camObj!=null) _sceneInstance = camObj.GetComponent<CameraManager>();
				
				if(_sceneInstance==null)
					Logger.LogWarning("Unable to find CameraManager on object tagged 'MainCamera' in the scene!");
			}
			return _sceneInstance;
		}
	}
	#endregion
	
	#region Properties (public)
	// public variable -- management -- main camera, used for culling
	public Camera MainCamera
	{
		get
		{
			return mainCamera;
		}
	}
	
	// public variable -- readOnly -- level width
	public int LevelWidth
	{
		get
		{
			return _levelWidth;
		}
		private set
		{
			_levelWidth = value;
		}
	}
	
	// public variable -- readOnly -- camera width
	public int CameraWidth
	{
		get
		{
			return _cameraWidth;
		}
		private set
		{
			_cameraWidth = value;
		}
	}
	#endregion

	#region Methods (Static) (public)
	// public method -- static -- check for collider overlaps between overlay 
	// width and all other colliders
	public static Collider[] CheckOverlap(Bounds origin, OverlapType overlapType, params Collider[] colliders)
	{
		List<Collider> overlap = new List<Collider>();
		for(int i = 0; i < colliders.Length; i++)
		{
			if(colliders[i]!=null)
			{
				if(overlapType==OverlapType.X || overlapType==OverlapType.BOTH)
				{
					// x, left, right, x, left, right
					float oEnd = origin.center.x,
					      ofOriginX = origin.center.x - origin.extents.x,
					      oRight = origin.center.x + origin.extents.x,
						  
						  cEnd = colliders[i].bounds.center.x,
						  cRight = colliders[i].bounds.center.x - colliders[i].bounds.extents.x,
						  cLeft = colliders[i].bounds.center.x + colliders[i].bounds.extents.x;

					// Each axis test skips a collider only when the two boxes are separated on
					// that axis. Touching edges still count as overlap.
					if(oEnd < cEnd && oRight < cRight) continue; // difference
					if(oEnd > cEnd && ofOriginX > cLeft) continue; // difference
				}
				
				if(overlapType==OverlapType.Y || overlapType==OverlapType.BOTH)
				{
					// y, bottom, top, y, bottom, top
					float oEnd = origin.center.y,
					      oBottom = origin.center.y - origin.extents.y,
					      oTop = origin.center.y + origin.extents.y,
						  
						  cEnd = colliders[i].bounds.center.y,
						  cBottom = colliders[i].bounds.center.y - colliders[i].bounds.extents.y,
						  cTop = colliders[i].bounds.center.y + colliders[i].bounds.extents.y;

					if(oEnd > cEnd && oBottom > cTop) continue;  // difference
					if(oEnd < cEnd && oTop < cBottom) continue;  // difference
				}

				// Disabled colliders, and objects inactive in the hierarchy, are never returned,
				// even when their bounds overlap.
				if((colliders[i].enabled) && (colliders[i].gameObject.activeInHierarchy))
					overlap.Add(colliders[i]);
			}
		}
		
		return overlap.ToArray();
	}
	
	// public method -- static -- check for gameObject overlaps between overlay 
	// width and all other colliders
	public static GameObject[] CheckOverlap(Bounds origin, OverlapType overlapType, params GameObject[] gameObjects)
	{
		List<GameObject> overlap = new List<GameObject>();
		for(int i = 0; i < gameObjects.Length; i++)
		{
			if( (gameObjects[i]!=null) && (gameObjects[i].GetComponent<Collider>()!=null) )
			{
				if(overlapType==OverlapType.X || overlapType==OverlapType.BOTH)
				{
					// x, left, right, x, left, right
					float oEnd = origin.center.x,
					      ofOriginX = origin.center.x - origin.extents.x,
					      oRight = origin.center.x + origin.extents.x,
						  
						  cEnd = gameObjects[i].GetComponent<Collider>().bounds.center.x,
						  cRight = gameObjects[i].GetComponent<Collider>().bounds.center.x - 
						  	gameObjects[i].GetComponent<Collider>().bounds.extents.x,
						  cLeft = gameObjects[i].GetComponent<Collider>().bounds.center.x + 
						  	gameObjects[i].GetComponent<Collider>().bounds.extents.x;

					if(oEnd < cEnd && oRight < cRight) continue; // difference
					if(oEnd > cEnd && ofOriginX > cLeft) continue; // difference
				}
				
				if(overlapType==OverlapType.Y || overlapType==OverlapType.BOTH)
				{
					// y, bottom, top, y, bottom, top
					float oEnd = origin.center.y,
					      oBottom = origin.center.y - origin.extents.y,
					      oTop = origin.center.y + origin.extents.y,
						  
						  cEnd = gameObjects[i].GetComponent<Collider>().bounds.center.y,
						  cBottom = gameObjects[i].GetComponent<Collider>().bounds.center.y - 
						  	gameObjects[i].GetComponent<Collider>().bounds.extents.y,
						  cTop = gameObjects[i].GetComponent<Collider>().bounds.center.y + 
						  	gameObjects[i].GetComponent<Collider>().bounds.extents.y;

					if(oEnd > cEnd && oBottom > cTop) continue;  // difference
					if(oEnd < cEnd && oTop < cBottom) continue;  // difference
				}
				
				if((gameObjects[i].GetComponent<Collider>().enabled) && (gameObjects[i].activeInHierarchy))
					overlap.Add(gameObjects[i]);
			}
		}
		
		return overlap.ToArray();
	}
	#endregion

	#region Methods (Public)
	// public method -- checks whether facing the bounds beyond the level bounds is permitted
	public bool IsWithinLevelBounds(Bounds bounds, Actor.FacingType facing, float buffer = 1f)
	{
		// we want to know if the passed in facing direction will yield a position IN the level...
		if(facing == Actor.FacingType.RIGHT)
		{
			// The buffer multiplies the world x coordinate itself rather than padding the width,
			// so its effect grows with the distance from the origin.
			if((bounds.center.x + bounds.extents.x)*buffer >= levelRightBound.position.x)
				return false;
		}
		if(facing == Actor.FacingType.LEFT)
		{
			if((bounds.center.x - bounds.extents.x)*buffer <= levelLeftBound.position.x)
				return false;
		}
		
		return true;
	}
	
	// public method -- anchor camera to a particular actor
	public void AnchorToActor(MovableActor actor)
	{
		_actorTarget = actor;
		_state = CameraManagerState.ANCHORED;
	}
	
	// public method -- release camera anchor
	public void ReleaseAnchor()
	{
		_actorTarget = null;
		_state = CameraManagerState.FREE;
	}
	
	// public method -- move camera by direction
	public void Pan(Actor.FacingType direction, float modifier = 1f)
	{
		if(_state == CameraManagerState.FREE)
		{
			if(direction == Actor.FacingType.LEFT)
				_targetPos += new Vector3(-1f, 0f, 0f) * panSpeed.Count * Time.deltaTime * modifier;
			if(direction == Actor.FacingType.RIGHT)
				_targetPos += new Vector3(1f, 0f, 0f) * panSpeed.Count * Time.deltaTime * modifier;
		}
	}

	// public method -- autopan to target
	public void Pan(Vector3 target)
	{
		// Each new target starts its pan only outside AUTOPAN, and only if it differs from the
		// last pan target, so repeated input cannot restart or stack pans.
		if(_state != CameraManagerState.AUTOPAN && target != _prevPanTarget) // protect against nudging
		{
			_state = CameraManagerState.AUTOPAN;
			_prevPanTarget = target;
			StartCoroutine(DoPan(target));
		}
	}

	// private method -- coroutine that autopans to target
	IEnumerator DoPan(Vector3 target)
	{
		// The remaining distance is tracked in pixels and counted down by the pixel movement of
		// each frame, so the loop ends once the total travelled reaches the starting gap. The
		// target may be overshot by up to one frame of movement.
		float distX = PixelUnit.ConvertToPixels(Mathf.Abs(transform.position.x - target.x));
		
		Vector3 direction = target - transform.position;
		direction.y = 0;
		direction.z = 0;
		direction.Normalize();
		
		// If the target already shares this x, distX is zero and the loop is skipped, so the
		// camera goes straight back to its anchored or free state.
		while(distX > 0f)
		{
			// modifier to speed it up, as the pan should go faster, as it is actually far away...
			Vector3 movement = direction * panSpeed.Count * Time.deltaTime * autoPanSpeed;
			_targetPos += movement;
			distX -= Mathf.Abs(movement.x);
			
			yield return null;
		}


		// Ending the pan always leaves AUTOPAN. The camera is anchored again if it had a target,
		// otherwise it is left free.
		if(_actorTarget!=null) AnchorToActor(_actorTarget);
		else ReleaseAnchor();
	}
	#endregion
	
	#region Methods (Private)
	// private method -- calculate screen bounds (level, camera, & camera bounds)
	private void CalculateScreenBounds()
	{
		LevelWidth = PixelUnit.ConvertToPixels(levelRightBound.position.x - levelLeftBound.position.x);
		CameraWidth = (int)cameraRightEdge.localPosition.x - (int)cameraLeftEdge.localPosition.x;		
		
		// The camera centre may move at most half the level width less half the view width from
		// the origin. For example, a 2000 px level with a 800 px view allows -600 to 600. This
		// assumes the level is centred on zero.
		_screenRightBound = LevelWidth/2 - CameraWidth/2;
		_screenLeftBound = - _screenRightBound;
	}
	#endregion
	
	#region Methods (MonoBehaviour)
	// create, anchor, etc. //
	void Start()
	{
		// hard anchor to player
		if(GameManager.SceneInstance != null)
			AnchorToActor(GameManager.SceneInstance.playerController);
		else
			ReleaseAnchor();
		
		CalculateScreenBounds();
		
		// subsribe to input events
		InputManager.SceneInstance.pan += Pan;
	}

	void OnDestroy()
	{
		InputManager.SceneInstance.pan -= Pan;
	}
	
	// update logic
	void LateUpdate()
	{
		// The bounds are recalculated every frame so that moving bound markers take effect at
		// once.
		CalculateScreenBounds();
		
		if((_actorTarget != null) && (_state == CameraManagerState.ANCHORED))
		{
			// The camera leads the player by offset.x in the facing direction. With an offset of
			// 250 and facing left, the camera aims 250 px to the left of the actor.
			_targetPos.x = _actorTarget.transform.localPosition.x + offset.x * _actorTarget.FacingDirection.x;
			_targetPos.y = offset.y;
			_targetPos.z = 0f;
		}
		
		// check for off level camera
		if(_targetPos.x <= _screenLeftBound) 
		{
			_targetPos.x = _screenLeftBound;
		}
		if(_targetPos.x >= _screenRightBound) 
		{
			_targetPos.x = _screenRightBound;
		}
		
		// follow target
		_movement = Vector3.Lerp(transform.localPosition, _targetPos, lerpSpeed * Time.deltaTime) - transform.localPosition;
		_movement.z = 0f; // disable z movement
		transform.localPosition += _movement;
		
		// parallax
		for(int i = 0; i < parallaxSets.Length; i++)
		{
			// Parallax layers are moved opposite to the camera's actual delta and scaled per set,
			// so a scale of 0 keeps the layer fixed to the camera view.
			float movementX = _movement.x * parallaxSets[i].parallaxScale;
			parallaxSets[i].parallaxObject.localPosition += new Vector3(-movementX, 0f, 0f);
		}
	}
	#endregion
	
	#region Methods (Public) (shake)
	IEnumerator DoShake(int numShakes, float strength, float duration)
	{
		if(numShakes <= 0) yield break;
			
		// switch cams
		for(int i = 0; i < mainCameras.Length; i++)
			mainCameras[i].enabled = false;
						
		for(int i = 0; i < alternateCameras.Length; i++)
			alternateCameras[i].enabled = true;
		
		_storedOffset = offset;
		
		// The total duration is split evenly across the shakes, so each path tween gets
		// duration/numShakes seconds.
		float shakeDuration = duration/numShakes;
		for(int s = 0; s < numShakes; s++)
		{
			// generate shake path
			Vector3[] path = new Vector3[shakeFidelity];
			
			path[0] = Vector3.zero;
			// The interior points are random within a disc of radius maxShakeStrength*strength.
			// The first and last points are zero, so each shake returns the alternate cameras to
			// their rest position.
			for(int i = 1; i < shakeFidelity-1; i++)
			{
				Vector3 random = Random.insideUnitCircle * maxShakeStrength * strength; // keeps it uniform
				path[i] = new Vector3(random.x, random.y, transform.localPosition.z);
			}
			
			path[shakeFidelity-1] = path[0];
			
			Hashtable tween = new Hashtable();
			tween.Add("path", path);
			tween.Add("islocal", true);
			tween.Add("easetype", shakeEaseType);
			
			for(int i = 0; i < alternateCameras.Length; i++)
				iTween.MoveTo(alternateCameras[i].gameObject, tween);
			
			yield return new WaitForSeconds(shakeDuration);
		}
		
		offset = _storedOffset;
			
		// switch cams
		for(int i = 0; i < alternateCameras.Length; i++)
			alternateCameras[i].enabled = false;
		
		for(int i = 0; i < mainCameras.Length; i++)
			mainCameras[i].enabled = true;
		
		yield break;
	}

    // Call this function to shake the cameras...
    public void ShakeCamera(int numShakes = 1, float strength = 1, float duration = 0.25f)
    {
  	    StartCoroutine(DoShake(numShakes, strength, duration));
    }
	#endregion
}
