/*
 * Gives a scene character health, an optional shield, damage-over-time, facing and a life cycle in
 * Unity. Damage normally enters through DealDamage, which stores crit and aim state and then
 * subtracts from the Health property. The Health setter applies immunity, shield absorption,
 * floating text, hit effects and clamping, and calls Kill when health reaches zero. Update counts
 * down immunity and feeds damage-over-time ticks into the same setter each frame. Initialize must
 * run before play so that effects get anchors, hit-reaction objects start hidden, health starts at
 * maxHealth and front renderers are cached for the material swap done when facing changes.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent (typeof(ASM))]
public class Actor : MonoBehaviour
{
	public enum FacingType
	{
		NONE,
		RIGHT,
		LEFT
	}

	/// <summary>
	/// Hit zone that picks where floating text appears; only HEAD allows decapitation on death.
	/// </summary>
	public enum AimType
	{
		HEAD,
		TORSO,
		LEGS
	}

	/// <summary>
	/// State machine required by the class attribute; IsDead reads its DEAD override state and
	/// DoRevive ends that state.
	/// </summary>
	public ASM asm;
	
	// SET ME BEFORE RUNTIME
	public bool reverseFacing = false;
	public bool isBossMob = false;
	public bool isBug = false;
	
	/// <summary>
	/// Backing value for Health; Initialize sets it to maxHealth directly, and otherwise the Health
	/// setter writes it and clamps it to maxHealth.
	/// </summary>
	protected float   _health = 100.0f;
	
	/// <summary>
	/// True from ApplyDOT until Update finds the damage-over-time timer has run out.
	/// </summary>
	public bool Onfire
	{
		get
		{
			return _hasDot;
		}
	}
	
	/// <summary>
	/// Unit X vector for LEFT or RIGHT; NONE logs an error and yields Vector3.zero.
	/// </summary>
	public Vector3 FacingDirection
	{
		get
		{
			switch (Facing)
			{
			case FacingType.LEFT:
				return new Vector3(-1.0f,0.0f,0.0f);
			case FacingType.RIGHT:
				return new Vector3(1.0f,0.0f,0.0f);
			default:
				Logger.LogError("Facing not set!");
				break;
			}
			
			return Vector3.zero;
		}
	}
	
	public Weapon killedBy;
	public int   maxHealth = 100;
	public float immunityTime = 1.0f;
	public float headAccuracyModifier = -100.0f;
	public float torsoAccuracyModifier = -100.0f;
	public float legsAccuracyModifier = -100.0f;
	
	/// <summary>
	/// Absorbs damage before health: while positive, a hit is taken from here first and only the
	/// overflow below zero reaches health.
	/// </summary>
	public float shield = 0.0f;
	
	public CustomizableEffect[] onDeathEffects = new CustomizableEffect[0];
	public CustomizableEffect[] onDamageEffects = new CustomizableEffect[0];
	public GameObject[] onDamageActiveObjects = new GameObject[0];
	public GameObject[] onGunDamageActiveObjects = new GameObject[0];
	public GameObject[] onMeleeDamageActiveObjects = new GameObject[0];
	public RendererList[] onDeathDisableRenderersLists = new RendererList[0];
	public GameObjectList[] onDeathEnableGameObjectsLists = new GameObjectList[0];

	public GameObject actorObject;
	public GameObject rigObject;

	public Material forwardMaterial;
	public Material reverseMaterial;

	public GameObject frontRoot;

	// this goes on top of the legs
	public GameObject effectAnchor;

	public GameObject effectAnchorHead;
	public GameObject effectAnchorLegs;

	public bool enableDecapitation = false;
	public GameObject onDecapitationDisable;
	public CustomizableEffect onDecapitationEffect = new CustomizableEffect();

	protected bool _isActive = true;
	
	/// <summary>
	/// Seconds left before another ordinary hit can lower health; Update counts it down and the
	/// Health setter restarts it from immunityTime.
	/// </summary>
	protected float _immunityTimer;
	protected bool _wasRevived;
	
	/// <summary>
	/// Per-hit context set by DealDamage and read by the Health setter for text placement and
	/// decapitation; the setter puts it back to TORSO after every assignment.
	/// </summary>
	protected AimType attackAim = AimType.TORSO;
	
	protected bool _hasDot = false;
	/// <summary>
	/// Set by Update just before each damage-over-time tick so the Health setter lets the tick
	/// through immunity and OnTookDamage skips hit feedback; the setter clears it again after the
	/// tick.
	/// </summary>
	protected bool _takingPersistentDamage = false;
	protected float _dotDps = 0.0f;
	protected float _dotTimer = 0.0f;
	
	
	/// <summary>
	/// Set by DealDamage for one hit only; the Health setter resets it to false after every
	/// assignment.
	/// </summary>
	protected bool critAttack = false;
	
	[SerializeField]
	private FacingType _facing = FacingType.RIGHT;
	
	/// <summary>
	/// Renderers under frontRoot, cached by Initialize for the forward and reverse material swap;
	/// null until Initialize runs with a frontRoot set.
	/// </summary>
	private Renderer[] _renderers;
	
	public FacingType Facing
	{
		get
		{
			return _facing;
		}
		set
		{
			// ReverseFacing toggles between LEFT and RIGHT and moves the transforms, so it runs
			// only on a real change; the assignment afterwards stores the requested value.
			if (_facing != value)
			{
				ReverseFacing();
			}
			_facing = value;
		}
	}
	
	[ExposeProperty]
	public virtual float Health
	{
		get
		{
			return _health;
		}
		set
		{

			// only do health calculations when playing
			// during an active game
			if (Application.isPlaying && GameManager.SceneInstance.GameDidEnd == false)
			{
				// A lower or equal value is treated as damage; a higher one goes to the healing
				// branch below.
				if (value <= _health)
				{
					// While immune, ordinary damage is dropped and health stays the same; only
					// damage-over-time ticks get through. Example: with immunityTime 1, a hit at 0
					// s lands and starts the timer, and a second hit at 0.5 s changes nothing.
					if (_immunityTimer <= 0.0f || _takingPersistentDamage)
					{
						if (_immunityTimer <= 0.0f) // don't want to reset immunity timer on dot ticks, want the immunity to decay to get hurt again.
						{
							_immunityTimer = immunityTime;
						}
						
						// Example: health 100, shield 30, value 50 gives damage 50, so shield
						// becomes -20, rem is 20, shield is clamped to 0 and health drops to 80.
						// With shield 60 the same hit leaves shield at 10, health at 100 and calls
						// OnTookDamage(0).
						if (shield > 0.0f)
						{
							float damage = _health - value;
							shield -= damage;

							// The absorbed amount is shown as SHIELD text, even when part of the
							// hit overflows into health.
							if (damage > 0.0f)
							{
								FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.SHIELD, 
								                                                         damage.ToString(),GetEffectAnchorPosition(attackAim));
							}

							if (shield < 0.0f)
							{
								float rem = shield * -1.0f;
								shield = 0.0f;
								
								OnTookDamage(_health - rem);

								_health -= rem;

								if (damage > 0.0f)
								{									
									if (critAttack)
									{
										FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.CRITICAL, 
										                                                         rem.ToString(),GetEffectAnchorPosition(attackAim));
									}
									else
									{
										FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.DAMAGE, 
										                                                         rem.ToString(),GetEffectAnchorPosition(attackAim));
									}
								}
								else
								{
									FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.DAMAGE, 
									                                                         "MISS",effectAnchor.transform.position);
								}

								OnShieldDown();
							}
							else
							{
								OnTookDamage(0.0f);
							}

						}
						else
						{
							// A hit that removes nothing shows MISS instead of a number.
							if (_health - value > 0.0f)
							{
								if (critAttack)
								{
									FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.CRITICAL, 
									                                                         (_health - value).ToString(),GetEffectAnchorPosition(attackAim));
								}
								else
								{
									FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.DAMAGE, 
									                                                         (_health - value).ToString(),GetEffectAnchorPosition(attackAim));
								}
							}
							else
							{
								FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.DAMAGE, 
								                                                         "MISS",GetEffectAnchorPosition(attackAim));
							}

							OnTookDamage(_health - value);
							
							_health = value;
						}
						
						// Clearing here means one tick gets past immunity for exactly one
						// assignment; Update sets the flag again before the next tick.
						if (_takingPersistentDamage)
						{
							_takingPersistentDamage = false;
						}
					}
				}
				else
				{
					// Healing shows the gained amount as text; the immunity timer plays no part in
					// raising health.
					if (value - _health > 0.0f)
					{
						FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.HEALING, 
						                                                         (value - _health).ToString(),effectAnchor.transform.position);
					}
					
					_health = value;
				}
			}
			else
			{
				// Outside play mode, or once the game has ended, the value is stored as it is,
				// with no immunity, shield, text or effects; the clamp and the death check below
				// still run.
				_health = value;
			}
			
			// Applies on every path, so healing beyond maxHealth is capped.
			if (_health > maxHealth)
			{
				_health = maxHealth;
			}
			
			if (Application.isPlaying == true)
			{
				// Kill does nothing for an actor already in the DEAD state, so further lethal
				// assignments do not replay death effects.
				if (_health <= 0.0f)
				{
					// Decapitation only triggers on deaths from a head hit.
					if (enableDecapitation &&
					    onDecapitationDisable != null && 
					    attackAim == AimType.HEAD)
					{
						// Decapitate rig.
						onDecapitationDisable.SetActive(false);

						// Play effect when decapitated.
						if (onDecapitationEffect.prefab != null)
						{
							GameManager.SceneInstance.PlayEffect(ref onDecapitationEffect, null);
						}
					}

					Kill();
				}
			}
			
			// Crit and aim describe only the hit that was just applied, so both go back to their
			// defaults here.
			if (critAttack)
			{
				critAttack = false;
			}
			
			if (attackAim != AimType.TORSO)
			{
				attackAim = AimType.TORSO;
			}
		}
	}
	
	public bool IsDead
	{
		get
		{
			return asm.IsActive(ASM.ASM_OverrideStateType.DEAD);
		}
	}
	
	/// <summary>
	/// Overrides the remaining immunity directly: 0 or less lets the next hit land at once, and a
	/// larger value blocks ordinary hits for that many seconds.
	/// </summary>
	public void SetImmunityTimer(float time)
	{
		_immunityTimer = time;
	}
	
	protected virtual void Start()
	{
	}
	
	protected virtual void Update()
	{
		if (_immunityTimer > 0.0f)
		{
			_immunityTimer -= Time.deltaTime;
		}
		
		// Each frame removes dps times deltaTime, so ApplyDOT(3, 10) takes about 30 health over
		// three seconds whatever the frame rate.
		if (_dotTimer > 0.0f)
		{
			_dotTimer -= Time.deltaTime;
			_takingPersistentDamage = true;
			
			Health -= _dotDps * Time.deltaTime;
		}
		else
		{
			// With no running damage-over-time, all of its state is reset, which also turns Onfire
			// false.
			_dotTimer = 0.0f;
			_dotDps = 0.0f;
			
			_hasDot = false;
			_takingPersistentDamage = false;
		}
		
	}
	
	/// <summary>
	/// During a damage-over-time tick the persistent flag is still set when the setter calls this,
	/// so ticks give no per-frame feedback. Ordinary hits show one random entry of
	/// onDamageActiveObjects and play every onDamageEffects entry.
	/// </summary>
	protected virtual void OnTookDamage(float amount)
	{
		if (! _takingPersistentDamage)
		{
			if (onDamageActiveObjects.Length > 0)
			{
				// Random.value can return exactly 1, which gives ind equal to the length; the
				// bound check below drops that case.
				int ind = Mathf.FloorToInt(onDamageActiveObjects.Length * UnityEngine.Random.value);
				
				if (ind < onDamageActiveObjects.Length)
				{
					if (onDamageActiveObjects[ind] != null)
					{
						onDamageActiveObjects[ind].SetActive (true);
					}
				}
			}
			
			for (int i=0;i<onDamageEffects.Length;i++)
			{
				if (onDamageEffects[i] != null)
				{
					GameManager.SceneInstance.PlayEffect(ref onDamageEffects[i], null);
				}
			}
		}
	}
	
	protected virtual void OnShieldDown()
	{
		
	}
	
	/// <summary>
	/// Crit and aim must be stored before Health is assigned, because the setter reads them and
	/// then resets them.
	/// </summary>
	public virtual void DealDamage(int damage, Weapon source = null, bool crit = false, AimType aim = AimType.TORSO)
	{
		if (crit)
		{
			critAttack = true;
		}
		
		attackAim = aim;
		
		if (source != null)
		{
			// killedBy is recorded and the forceful hit effect played when current health minus
			// damage would be zero or below.
			if ((Health - damage) <= 0)
			{
				killedBy = source;
				source.DoForcefulHitEffect(this);
			}
		}
		
		Health -= damage;
		
		
		// The hit-reaction objects below run only for positive damage.
		if (damage > 0)
		{
			// Melee sources pick one random entry from the melee list; gun sources, and damage
			// with no source, pick one from the gun list.
			if (source != null)
			{
				if (source.isMeleeWeapon == false)
				{
					if (onGunDamageActiveObjects.Length > 0)
					{
						int ind = Mathf.FloorToInt(onGunDamageActiveObjects.Length * UnityEngine.Random.value);
						
						if (ind < onGunDamageActiveObjects.Length)
						{
							if (onGunDamageActiveObjects[ind] != null)
							{
								onGunDamageActiveObjects[ind].SetActive (true);
							}
						}
					}
				}
				else
				{
					if (onMeleeDamageActiveObjects.Length > 0)
					{
						int ind = Mathf.FloorToInt(onMeleeDamageActiveObjects.Length * UnityEngine.Random.value);
						
						if (ind < onMeleeDamageActiveObjects.Length)
						{
							if (onMeleeDamageActiveObjects[ind] != null)
							{
								onMeleeDamageActiveObjects[ind].SetActive (true);
							}
						}
					}
				}
			}
			else
			{
				if (onGunDamageActiveObjects.Length > 0)
				{
					int ind = Mathf.FloorToInt(onGunDamageActiveObjects.Length * UnityEngine.Random.value);
					
					if (ind < onGunDamageActiveObjects.Length)
					{
						if (onGunDamageActiveObjects[ind] != null)
						{
							onGunDamageActiveObjects[ind].SetActive (true);
						}
					}
				}
			}
		}
		
	}
	
	/// <summary>
	/// Replaces any running damage-over-time instead of stacking: both duration and rate are
	/// overwritten.
	/// </summary>
	public virtual void ApplyDOT(float duration,float dps)
	{
		_dotTimer = duration;
		_dotDps = dps;
		
		_hasDot = true;
	}
	
	public virtual void Initialize()
	{

		// Effects with no anchor, parent or actor set default to this actor; the decapitation
		// effect prefers the head anchor.
		if (onDecapitationEffect != null)
		{
			if (onDecapitationEffect.anchor == null)
			{
				if (effectAnchorHead != null)
				{
					onDecapitationEffect.anchor = effectAnchorHead;
				}
				else
				{
					onDecapitationEffect.anchor = effectAnchor;
				}
			}
			
			if (onDecapitationEffect.parent == null)
			{
				onDecapitationEffect.parent = gameObject;
			}
			
			if (onDecapitationEffect.actor == null)
			{
				onDecapitationEffect.actor = this;
			}
		}
		
		for (int i=0;i<onDamageEffects.Length;i++)
		{
			if (onDamageEffects[i].anchor == null)
			{
				onDamageEffects[i].anchor = effectAnchor;
			}
		
			if (onDamageEffects[i].parent == null)
			{
				onDamageEffects[i].parent = gameObject;
			}
		
			if (onDamageEffects[i].actor == null)
			{
				onDamageEffects[i].actor = this;
			}

		}
		
		for (int i=0;i<onDeathEffects.Length;i++)
		{
			if (onDeathEffects[i].anchor == null)
			{
				onDeathEffects[i].anchor = effectAnchor;
			}
			
			if (onDeathEffects[i].parent == null)
			{
				onDeathEffects[i].parent = gameObject;
			}
			
			if (onDeathEffects[i].actor == null)
			{
				onDeathEffects[i].actor = this;
			}
		}
		
		// Hit-reaction objects start hidden; the damage paths in this class only switch them on.
		for (int i=0;i<onDamageActiveObjects.Length;i++)
		{
			if (onDamageActiveObjects[i] != null)
			{
				onDamageActiveObjects[i].SetActive(false);
			}
		}

		for (int i=0;i<onMeleeDamageActiveObjects.Length;i++)
		{
			if (onMeleeDamageActiveObjects[i] != null)
			{
				onMeleeDamageActiveObjects[i].SetActive(false);
			}
		}

		for (int i=0;i<onGunDamageActiveObjects.Length;i++)
		{
			if (onGunDamageActiveObjects[i] != null)
			{
				onGunDamageActiveObjects[i].SetActive(false);
			}
		}


		// Only the yaw of each hit-reaction object is set from the current facing; its X and Z
		// rotation are kept.
		if (Facing == FacingType.LEFT)
		{
			foreach (GameObject go in onGunDamageActiveObjects)
			{
				if (go != null)
				{
					go.transform.rotation = Quaternion.Euler(new Vector3(
						go.transform.rotation.eulerAngles.x,
						0.0f,
						go.transform.rotation.eulerAngles.z));
				}
			}

			foreach (GameObject go in onMeleeDamageActiveObjects)
			{
				if (go != null)
				{
					go.transform.rotation = Quaternion.Euler(new Vector3(
						go.transform.rotation.eulerAngles.x,
						0.0f,
						go.transform.rotation.eulerAngles.z));
				}
			}
		}
		else
		{
			foreach (GameObject go in onGunDamageActiveObjects)
			{
				if (go != null)
				{
					go.transform.rotation = Quaternion.Euler(new Vector3(
						go.transform.rotation.eulerAngles.x,
						180.0f,
						go.transform.rotation.eulerAngles.z));
				}
			}

			foreach (GameObject go in onMeleeDamageActiveObjects)
			{
				if (go != null)
				{
					go.transform.rotation = Quaternion.Euler(new Vector3(
						go.transform.rotation.eulerAngles.x,
						180.0f,
						go.transform.rotation.eulerAngles.z));
				}
			}
		}

		// Written through the field, not the property, so no healing text or immunity logic runs.
		_health = maxHealth;
		if (frontRoot != null)
		{
			_renderers = frontRoot.GetComponentsInChildren<Renderer>();
		}

	    // Without a reverse material the method returns here, after everything above has already
	    // been applied.
	    if (reverseMaterial == null)
		{
            Logger.Log(this.gameObject.name + " has no reverse material. ");
            return;
        }

        if (_renderers != null && _renderers.Length > 0)
        {
            foreach (Renderer renderer in _renderers)
            {
                // Only renderers already using one of the two materials are swapped; RIGHT gets
                // reverseMaterial and LEFT gets forwardMaterial, as in ReverseFacing.
                if (renderer.sharedMaterial == reverseMaterial || renderer.sharedMaterial == forwardMaterial)
                {
                    if (_facing == FacingType.RIGHT)
                    {
                        renderer.sharedMaterial = reverseMaterial;
                    }
                    else if (_facing == FacingType.LEFT)
                    {
                        renderer.sharedMaterial = forwardMaterial;
                    }
                }
            }
        }
	}

	/// <summary>
	/// Activate and Deactivate call their Do method only when _isActive changes, so repeated calls
	/// do nothing.
	/// </summary>
	public void Activate()
	{
		if (_isActive == false)
		{
			_isActive = true;
			
			DoActivate();
		}
	}

	public void Deactivate()
	{
		if (_isActive)
		{
			_isActive = false;
			
			DoDeactivate();
		}
	}
	
	public void Kill()
	{
		if (IsDead == false)
		{
			DoKill();
		}
	}
	
	/// <summary>
	/// _wasRevived is set here and nothing in this class clears it.
	/// </summary>
	public void Revive()
	{
		if (IsDead)
		{
			_wasRevived = true;
			
			DoRevive();
		}
	}
	
	/// <summary>
	/// Plays every death effect and then deactivates, which by default disables the whole
	/// GameObject.
	/// </summary>
	protected virtual void DoKill()
	{
		for (int i=0;i<onDeathEffects.Length;i++)
		{
			if (onDeathEffects[i] != null)
			{
				GameManager.SceneInstance.PlayEffect(ref onDeathEffects[i], null);
			}
		}
		
		Deactivate();
	}
	
	/// <summary>
	/// Death visuals are undone for every list whatever its enabler. DEAD is ended before health is
	/// restored, and Activate runs last because DoKill left _isActive false.
	/// </summary>
	protected virtual void DoRevive()
	{
		for (int i=0;i<onDeathDisableRenderersLists.Length;i++)
		{
			for (int j=0;j<onDeathDisableRenderersLists[i].renderers.Length;j++)
			{
				onDeathDisableRenderersLists[i].renderers[j].enabled = true;
			}
		}
		
		for (int i=0;i<onDeathEnableGameObjectsLists.Length;i++)
		{
			for (int j=0;j<onDeathEnableGameObjectsLists[i].gameObjects.Length;j++)
			{
				onDeathEnableGameObjectsLists[i].gameObjects[j].SetActive(false);
			}
		}
		
		asm.EndState(ASM.ASM_OverrideStateType.DEAD);
		Health = maxHealth;
		
		// Only when this actor is the player's own object is the HUD damage effect called, with
		// zero and no direction.
		if (GameManager.SceneInstance.playerController.gameObject == gameObject)
		{
			HUDControl.SceneInstance.PlayDamageFX(0,Actor.FacingType.NONE);
		}
		
		Activate();
	}
	
	protected virtual void DoActivate()
	{
		gameObject.SetActive(true);
	}
	
	protected virtual void DoDeactivate()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Enables the objects of every list whose enabler string matches exactly, so several lists can
	/// share one enabler; DoRevive hides them again.
	/// </summary>
	protected void SetDeathObjectsEnabled(string enabler)
	{
		for (int i=0;i<onDeathEnableGameObjectsLists.Length;i++)
		{
			if (onDeathEnableGameObjectsLists[i].enabler == enabler)
			{
				for (int j=0;j<onDeathEnableGameObjectsLists[i].gameObjects.Length;j++)
				{
					onDeathEnableGameObjectsLists[i].gameObjects[j].SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Disables the renderers of every list with a matching enabler; DoRevive turns them back on.
	/// </summary>
	protected void SetDeathObjectsDisabled(string enabler)
	{
		for (int i=0;i<onDeathDisableRenderersLists.Length;i++)
		{
			if (onDeathDisableRenderersLists[i].enabler == enabler)
			{
				for (int j=0;j<onDeathDisableRenderersLists[i].renderers.Length;j++)
				{
					onDeathDisableRenderersLists[i].renderers[j].enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Needs to be started with StartCoroutine; after delay seconds it hands off to
	/// DoReleaseAfterDeath.
	/// </summary>
	protected IEnumerator ReleaseAfterDeath(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		DoReleaseAfterDeath();
	}
	
	protected virtual void DoReleaseAfterDeath()
	{
		// Unity's overloaded bool is false once this component is destroyed, so nothing is marked
		// if the actor was destroyed during the wait.
		if (this)
			DestructionManager.Instance.MarkForDestruction(gameObject);
	}

	protected Vector3 GetEffectAnchorPosition(AimType aim)
	{
		// The head and legs anchors fall back to effectAnchor when unset, so effectAnchor must
		// always be assigned.
		switch (aim)
		{
		case AimType.HEAD:
			if (effectAnchorHead != null)
			{
				return effectAnchorHead.transform.position;
			}
			else
			{
				return effectAnchor.transform.position;
			}

		case AimType.TORSO:
			return effectAnchor.transform.position;

		case AimType.LEGS:
			if (effectAnchorLegs != null)
			{
				return effectAnchorLegs.transform.position;
			}
			else
			{
				return effectAnchor.transform.position;
			}
		default:
			return effectAnchor.transform.position;
		}
	}

	//
	// Misc
	//

	protected virtual void ReverseFacing()
	{
		// Switches between LEFT and RIGHT and mirrors the actor: yaw 0 for RIGHT and 180 for LEFT
		// on actorObject and the hit-reaction objects, then the rig X scale sign, the front
		// materials and the collider center.
		if (_facing == FacingType.LEFT)
		{
			_facing = FacingType.RIGHT;

			actorObject.transform.rotation =
				Quaternion.Euler(new Vector3 (actorObject.transform.rotation.eulerAngles.x,
				                              0.0f,
				                              actorObject.transform.rotation.eulerAngles.z));

			foreach (GameObject go in onGunDamageActiveObjects)
			{
				if (go != null)
				{
					go.transform.rotation = Quaternion.Euler(new Vector3(
						go.transform.rotation.eulerAngles.x,
						0.0f,
						go.transform.rotation.eulerAngles.z));
				}
			}

			foreach (GameObject go in onMeleeDamageActiveObjects)
			{
				if (go != null)
				{
					go.transform.rotation = Quaternion.Euler(new Vector3(
						go.transform.rotation.eulerAngles.x,
						0.0f,
						go.transform.rotation.eulerAngles.z));
				}
			}

			// Turning RIGHT gives rig X scale +1, or -1 when reverseFacing is set, and turning
			// LEFT gives the opposite; Abs keeps the magnitude so repeated flips do not compound.
			int rDirection = 1;
			if (reverseFacing == false)
			{
				rDirection = 1;
			}
			else
			{
				rDirection = -1;
			}

			rigObject.transform.localScale = new Vector3(rDirection * Mathf.Abs(rigObject.transform.localScale.x),
			                                             rigObject.transform.localScale.y,
			                                             rigObject.transform.localScale.z);
		}
		else if (_facing == FacingType.RIGHT)
		{
			_facing = FacingType.LEFT;

			actorObject.transform.rotation =
				Quaternion.Euler(new Vector3 (actorObject.transform.rotation.eulerAngles.x,
				                              180.0f,
				                              actorObject.transform.rotation.eulerAngles.z));

			foreach (GameObject go in onGunDamageActiveObjects)
			{
				if (go != null)
				{
					go.transform.rotation = Quaternion.Euler(new Vector3(
						go.transform.rotation.eulerAngles.x,
						180.0f,
						go.transform.rotation.eulerAngles.z));
				}
			}
			
			foreach (GameObject go in onMeleeDamageActiveObjects)
			{
				if (go != null)
				{
					go.transform.rotation = Quaternion.Euler(new Vector3(
						go.transform.rotation.eulerAngles.x,
						180.0f,
						go.transform.rotation.eulerAngles.z));
				}
			}

			int rDirection = 1;
			if (reverseFacing == false)
			{
				rDirection = -1;
			}
			else
			{
				rDirection = 1;
			}

			rigObject.transform.localScale = new Vector3(rDirection * Mathf.Abs(rigObject.transform.localScale.x),
				rigObject.transform.localScale.y,
				rigObject.transform.localScale.z);
		}
		
        // Skipped until Initialize has cached _renderers, or when either material is missing.
        if (forwardMaterial != null && reverseMaterial != null && _renderers != null)
        {
            foreach (Renderer renderer in _renderers)
            {
                if (renderer.sharedMaterial == reverseMaterial || renderer.sharedMaterial == forwardMaterial)
                {
                    if (_facing == FacingType.RIGHT)
                    {
                        renderer.sharedMaterial = reverseMaterial;
                    }
                    else if(_facing == FacingType.LEFT)
                    {
                        renderer.sharedMaterial = forwardMaterial;
                    }
                }
            }
        }

		// Mirrors the collider center on X, so 0.3 becomes -0.3 and the hitbox follows the flipped
		// body; the Collider on this object is expected to be a BoxCollider.
		BoxCollider bxCol = GetComponent<Collider> () as BoxCollider;
		bxCol.center = new Vector3 (-bxCol.center.x,
		                            bxCol.center.y,
		                            bxCol.center.z);
	}
}
