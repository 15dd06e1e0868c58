/*
 * Runs a dropped gold coin. The coin can be launched with a random upward force, and its collider
 * is enabled shortly after Start. On touching the player it credits its amount once. Pickup starts
 * an iTween value from 1 to 0 whose updates set the label and sprite alpha, while Update raises
 * the coin along a curve. Completion of the tween marks the object for destruction.
 */
using UnityEngine;
using System.Collections;

public class GoldDrop : MonoBehaviour
{
	#region variables
	public UISprite goldSprite;
	public UILabel goldLabel;
	public float moveTime=2f;
	public float particleTime = 1.25f;
	public AnimationCurve moveTimeCurve = new AnimationCurve();
	public int[] amountThresholds = new int[] {0, 5, 15 };
	public int coinVerticalMovementDistance = 5;
	public string[] iconSprites;
	public UISpriteAnimation animationController;
	public int goldIconSize;
	public int framerateIncreaseAfterPickup = 30;
	public float audioDelay = 5f;

	float audioDelayTimer = 0;
	bool audioPlayed = false;
	float _timer;
	bool _playedParticle=false;
	bool _started;
	int _gold;
	#endregion
	#region events
	/// <summary>
	/// Shared by every coin. With these limits Start draws x from -50 to 50, y from 225 to 300 (75%
	/// to 100% of y), and z is always 0.
	/// </summary>
	public static Vector3 explosionLimits=new Vector3(50,300,0);
	[HideInInspector]
	public Vector3 startPos=Vector3.zero;

	void OnCollisionEnter(Collision info)
	{
		if (info.gameObject.layer == LayerMask.NameToLayer("LevelMiddleground"))
		{
		}


	}

	// The player touching the coin picks it up once: its gold is credited and it rises and fades.
	void OnTriggerEnter(Collider other)
	{
		if (!_started && other.gameObject == GameManager.SceneInstance.playerController.gameObject)
		{
			GameManager.SceneInstance.NotifyGoldLooted(_gold);
			BeginTween();
		}
	}
	#endregion
	#region methods

	void BeginTween()
	{
		// Gravity is switched off so it no longer pulls the coin down during the rise and fade.
		GetComponent<Rigidbody>().useGravity=false;
		startPos = transform.position;
		if (ExperimentManager.CoinLootAnimation && animationController != null)
		{
			animationController.framesPerSecond = animationController.framesPerSecond + framerateIncreaseAfterPickup;
		} 
		
		// With moveTime 2, the value holds at 1 for 1 s, then falls linearly to 0 over 1 s, so the
		// fade ends just as Update's rise reaches moveTime.
		Hashtable fadeIn = new Hashtable();
		fadeIn.Add("delay", moveTime / 2f);
		fadeIn.Add("from", 1f); 
		fadeIn.Add("to", 0f);
		fadeIn.Add("time", moveTime / 2f);
		fadeIn.Add("easetype", iTween.EaseType.linear);
		fadeIn.Add("onupdatetarget", gameObject);
		fadeIn.Add("onupdate", "OnFadeUpdate");
		fadeIn.Add("oncompletetarget", gameObject);
		fadeIn.Add("oncomplete", "OnFadeComplete");
		iTween.ValueTo(gameObject, fadeIn);        
        _started = true;
	}

    void Start()
    {
        if (ExperimentManager.CoinLootExplosion && gameObject.GetComponent<Rigidbody>() != null)
        {
            gameObject.GetComponent<Rigidbody>().AddForce(
                Random.Range(-explosionLimits.x, explosionLimits.x),
                Random.Range(explosionLimits.y * 0.75f, explosionLimits.y),
                Random.Range(-explosionLimits.z, explosionLimits.z)
                );

        }
        // The collider comes on 0.1 s after Start, so if it starts disabled no pickup can register
        // before then.
        Invoke("EnableCollider", 0.1f);
    }
    
    void EnableCollider()
    {
        GetComponent<Collider>().enabled = true;
    }

    void Update()
    {
        if (_started && _timer < moveTime)
        {
            if (ExperimentManager.CoinLootAnimation)
            {
                // The curve is sampled at the elapsed fraction of moveTime, from 0 to 1. The
                // target is coinVerticalMovementDistance, converted to world units, above the
                // pickup point.
                transform.position = Vector3.Slerp(
                    startPos,
                    startPos + new Vector3(0, PixelUnit.ConvertToWorldUnit(coinVerticalMovementDistance, false), 0),
                    moveTimeCurve.Evaluate(_timer / moveTime));
            }
			_timer += Time.deltaTime;
			
			if(!_playedParticle && _timer >= particleTime)
			{
				_playedParticle=true;
			}
		}
	}

	public void SetGold(int gold)
	{
		// The amount is stored even without a label, since pickup credits it.
		_gold = gold;
        if (goldLabel == null)
        {
            return;
        }
        goldLabel.text = gold.ToString();
	}

	void OnFadeUpdate(float alpha)
	{
        if (goldLabel == null || goldSprite == null)
        {
            return;
        }
        goldLabel.alpha = alpha;
		goldSprite.alpha = alpha;
	}
	
	void OnFadeComplete()
	{
        DestructionManager.Instance.MarkForDestruction(gameObject);
	}	
	#endregion
}
