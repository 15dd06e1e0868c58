/*
 * Extends Actor with horizontal movement, knockback, timed status effects and weapon attacks that
 * trigger delayed particle and customizable effects. Update ticks status timers down, shows the
 * stun icon and drops back to IDLE on any frame where Move did not run, because Move sets
 * _isMoving and Update clears it afterwards. SetModifiers turns the SLOW magnitude into
 * _speedModifier, which MoveSpeed reads. Knockback and LerpTo share a single lerp coroutine, so a
 * new move cancels the one in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static ASM;

/// <summary>
/// One effect group that PlayConditionalEffect fires when its enabler matches the attacking
/// weapon's name and the weapon rank allows it.
/// </summary>
[System.Serializable]
public class PersistentAttackEffect {
	/// <summary>
	/// Rank gate: the group plays when the character's rank for the enabler is at least this, or
	/// when that rank is negative.
	/// </summary>
	public int minRank = 0;
	public string enabler = string.Empty;
	public ParticleSystem[] persistentAttackEffects = new ParticleSystem[0];
	/// <summary>
	/// Matched by index to persistentAttackEffects; a missing entry or a zero leaves that system's
	/// start speed unscaled.
	/// </summary>
	public float[] particleDirectionMultiplier = new float[0];
	public bool playLighting = true;
}

public class MovableActor : Actor {
	public enum ActorStatusEffectType {
		NONE,
		SLOW,
		STUN,
		FIRE,
		ICE,
		POISON,
		BLEEDING
	}
	
	public GameObject			weaponAnchor;
	public GameObject			dualWeaponAnchor;
	public Weapon				activeWeapon;
	public GameObject			stunIconFX;
	public bool					pauseAI = false;
	public ConditionalCustomizableEffect[]	conditionalWeaponEffects = new ConditionalCustomizableEffect[0];
	public PersistentAttackEffect[] persistentAttackEffects = new PersistentAttackEffect[0];
	public GameObject[]			lightingFX = new GameObject[0];
	
	[SerializeField]
	protected PixelUnit			_runSpeed = new PixelUnit(100);
	[SerializeField]
	protected PixelUnit			_walkSpeed = new PixelUnit(100);
	protected bool				_isRunning = false;
	/// <summary>
	/// Set by Move each frame and cleared at the end of Update, so it only means the actor moved
	/// during the current frame.
	/// </summary>
	protected bool				_isMoving = false;
	protected bool				_isLerping = false;
	protected float				_bossKnockback = 0.1f;
	protected Vector3			_knockbackDirection = Vector3.zero;

	protected Transform			_transform;
	protected List<StatusEffect> statusEffects = new List<StatusEffect>();
	protected float _speedModifier = 1;
	/// <summary>
	/// Handle of the running LerpToPos so that LerpTo can stop it before starting another.
	/// </summary>
	private IEnumerator _lerpRoutine;
	/// <summary>
	/// Caches each particle system's absolute start speed the first time it is used, so the sign
	/// flips made for facing never compound.
	/// </summary>
	private Dictionary<ParticleSystem, float> _baseStartSpeeds = new Dictionary<ParticleSystem, float>();
	
	public bool					canAttack = true;
	
	/// <summary>
	/// Lazily caches the transform, so this works even if it is read before Start runs.
	/// </summary>
	public Transform Transform {
		get{
			if (_transform == null) {
				_transform = transform;
			}
			return _transform;
		}
	}
	
	/// <summary>
	/// Truncates to int, e.g. a walk speed of 100 with a 0.7 modifier gives 70.
	/// </summary>
	public virtual int MoveSpeed {
		get {
			return _isRunning ? (int)(_runSpeed.Count * _speedModifier) : (int)(_walkSpeed.Count * _speedModifier);
		}
	}
	
	protected override void Start() {
		base.Start();
		_transform = transform;
		if(stunIconFX != null)
			stunIconFX.SetActive(false);
	}

	protected override void Update() {
		base.Update();
		bool isStunned = false;
		// Walks backwards so that Remove does not skip the next entry. SLOW also lights the stun
		// icon, and an effect that expires this frame still counts toward it.
		for(int i = statusEffects.Count-1; i >= 0; i--) {
			statusEffects[i].statusTimer -= Time.deltaTime;
			if (statusEffects[i].statusType == ActorStatusEffectType.STUN || statusEffects[i].statusType == ActorStatusEffectType.SLOW) {
				isStunned = true;
			}
			if (statusEffects[i].statusTimer <= 0) {
				statusEffects.Remove(statusEffects[i]);
				SetModifiers();
			}
		}
		if (stunIconFX != null) {
			if (isStunned) {
				stunIconFX.SetActive(true);
			}
			else {
				stunIconFX.SetActive(false);
			}
		}
		// Move did not run this frame, so fall back to the idle state.
		if (!_isMoving && !asm.IsActive(ASM_MovementStateType.IDLE)) {
			asm.StartState(ASM_MovementStateType.IDLE, activeWeapon.name);
		}
		_isMoving = false;
	}

	protected override void DoKill() {
		base.DoKill();		
 		// Points the camera at this actor when bullet-time is enabled, spawning has ended and this
 		// is the last active zombie.
 		if (ExperimentManager.EnableBulletTimeCamera && ZombieManager.SceneInstance.SpawnsExhausted &&
			ZombieManager.SceneInstance.ActiveZombies.Length == 1) {
			CameraFocus.SceneInstance.focusObject = this;			
		}
	}
	
	public override void Initialize() {		
		base.Initialize();
		// Fills in any unset anchor, parent or actor on the conditional effects so
		// PlayConditionalEffect can play them relative to this actor.
		for (int i = 0; i < conditionalWeaponEffects.Length; i++) {
			foreach (CustomizableEffect customeffect in conditionalWeaponEffects[i].customizeableEffects) {
				if(customeffect.anchor == null) {
					customeffect.anchor = this.weaponAnchor;
				} 
				if(customeffect.parent == null) {
					customeffect.parent = this.gameObject;
				} 
				if(customeffect.actor == null) {
					customeffect.actor = this;
				} 
			}
		}
	}

	public virtual void Attack() {
		if (pauseAI || !canAttack) {
			return;
		}
		if (!asm.IsActive(ASM_ActorStateType.OVERRIDE)) {
			// animSpeedMod is copied from the attack state before weapon.Attack, so
			// PlayConditionalEffect receives the same speed mod for scaling its delays.
			if (asm.StartState(ASM_ActionStateType.ATTACK, activeWeapon.CooldownDuration, activeWeapon.AnimName)) {
				ASM_State attackState = asm.GetState(ASM_ActionStateType.ATTACK);
				if (attackState != null) {
					activeWeapon.animSpeedMod = attackState.SpeedMod;
				}
				if (activeWeapon.Attack()) {
					StartCoroutine(PlayConditionalEffect(activeWeapon.name, activeWeapon.AttackEffectDelay, activeWeapon.animSpeedMod));
				}
			} else {
				activeWeapon.ReverseAnimNameIndexCount();
			}
		}
	}

	protected virtual void Move(FacingType direction) {
		if (pauseAI) {
			return;
		}
		// Proceeds when FREEMOVE is already running without an OVERRIDE, or when FREEMOVE can be
		// started now. Facings other than LEFT or RIGHT update Facing but do not translate.
		if ((asm.IsActive(ASM_MovementStateType.FREEMOVE) && !asm.IsActive(ASM_ActorStateType.OVERRIDE)) ||
			asm.StartState(ASM_MovementStateType.FREEMOVE, activeWeapon.name)) {
			Facing = direction;
			if (direction == FacingType.LEFT) {
				Transform.Translate(new Vector3(-1, 0, 0) * PixelUnit.ConvertToWorldUnit(MoveSpeed) * Time.deltaTime, Space.World);
			}
			if (direction == FacingType.RIGHT) {
				Transform.Translate(new Vector3(1, 0, 0) * PixelUnit.ConvertToWorldUnit(MoveSpeed) * Time.deltaTime, Space.World);
			}
			_isMoving = true;
		}
	}

	public virtual void KnockBack(float force, Vector3 direction) {
		// Requires the runtime type to be exactly Zombie, so subclasses do not match, and a score
		// other than 4.
		if (gameObject.activeInHierarchy && GetType() == typeof(Zombie) && ((Zombie)this).score != 4) {
			StartCoroutine(DoKnockBackInterrupt(force, direction));
		}
	}

	protected virtual void DoKnockBackDefault(float force, Vector3 direction) {
		if ((_isActive && !IsDead) || _wasRevived) {
			// Duration is force/(force+1), which stays below 1 for positive force: force 3 gives
			// 0.75.
			if (asm.StartState(ASM_OverrideStateType.KNOCKBACK, force / (force + 1), activeWeapon.name)) {
				_knockbackDirection = direction;
				Hashtable tween = new Hashtable();
				tween.Add("name", "knockback-" + gameObject.GetInstanceID().ToString());
				tween.Add("target", gameObject);
				tween.Add("amount", force * direction);
				tween.Add("time", force / (force + 1));
				tween.Add("easetype", iTween.EaseType.easeOutQuad);
				tween.Add("space", Space.World);
				tween.Add("onupdatetarget", gameObject);
				tween.Add("onupdate", "OnKnockbackUpdate");
				tween.Add("oncompletetarget", gameObject);
				tween.Add("oncomplete", "OnKnockbackComplete");
				LerpTo(gameObject, transform.position + force * direction, force / (force + 1));
			}
		}
	}

	protected virtual System.Collections.IEnumerator DoKnockBackInterrupt(float force, Vector3 direction) {
		if ((_isActive && !IsDead) || _wasRevived) {
			// Same state duration as the default path, but the lerp below runs for half of it,
			// e.g. 0.375 seconds for force 3.
			if (asm.StartState(ASM_OverrideStateType.KNOCKBACK, force / (force + 1), activeWeapon.name)) {
				_knockbackDirection = direction;
				//remove currently running knockback to avoid stacking effect
				iTween.StopByName(gameObject, "knockback-" + gameObject.GetInstanceID().ToString());
				//Hack: 'wait a second' before adding a new knockback so the pos doesn't snap
				yield return new WaitForSeconds(0.01f);
				Hashtable tween = new Hashtable();
				tween.Add("name", "knockback-" + gameObject.GetInstanceID().ToString());
				tween.Add("target", gameObject);
				tween.Add("amount", force * direction);
				tween.Add("time", force / (force + 1));
				tween.Add("easetype", iTween.EaseType.easeOutSine);
				tween.Add("space", Space.World);
				tween.Add("onupdatetarget", gameObject);
				tween.Add("onupdate", "OnKnockbackUpdate");
				tween.Add("oncompletetarget", gameObject);
				tween.Add("oncomplete", "OnKnockbackComplete");
				LerpTo(gameObject, transform.position + force * direction, (force / (force + 1)) / 2);
			}
		}
	}
	
	public void LerpTo(GameObject target, Vector3 dest, float time) {
		Vector3 start = target.transform.position;
		// Only one lerp may run; a new target cancels the old one from wherever it stopped.
		if (_isLerping) {
			StopCoroutine(_lerpRoutine);
		}
		_isLerping = true;
		_lerpRoutine = LerpToPos(target, start, dest, time);
		StartCoroutine(_lerpRoutine);
	}
	
	private System.Collections.IEnumerator LerpToPos(GameObject target, Vector3 start, Vector3 dest, float time) {
		float lerpAmt = 0;
		float lerpTimer = 0;
		// Stops once the time is used up or the destination is reached. Because the timer is
		// checked before it is advanced, one extra frame may run with lerpAmt clamped at 1, e.g.
		// time 0.5 with 0.1 second frames.
		while (lerpTimer <= time && target.transform.position != dest) {
			lerpAmt += Time.deltaTime/time;
			if (lerpAmt > 1) {
				lerpAmt = 1;
			}
			lerpTimer += Time.deltaTime;
			target.transform.position = Vector3.Lerp(start, dest, lerpAmt);
			yield return null;
		}
		_isLerping = false;
	}

	protected virtual void OnKnockbackUpdate() {

	}

	protected virtual void OnKnockbackComplete() {

	}

	protected virtual void OnMovementStateComplete() {

	}

	protected virtual void OnActionStateComplete() {

	}

	protected virtual void OnActorStateComplete() {

	}
	
	/// <summary>
	/// Ignored unless the actor is active and alive, or has been revived.
	/// </summary>
	public virtual void ApplyStatusEffect(string id, ActorStatusEffectType statusType, float duration, float magnitude) {
		if ((this._isActive && !this.IsDead) || this._wasRevived) {
			bool checkMagnitude = true;
			// At most one entry per type: a repeated type overwrites id, timer and magnitude
			// instead of stacking.
			for(int i = 0; i < statusEffects.Count; i++) {
				if (statusEffects[i].statusType == statusType) {
					statusEffects[i].id = id;
					statusEffects[i].statusTimer = duration;
					statusEffects[i].magnitude = magnitude;
					checkMagnitude = false;
					break;
				}
			}
			if(checkMagnitude) {
				statusEffects.Add(new StatusEffect(id, statusType, duration, magnitude));
			}
			// A SLOW of magnitude 1 or more also stuns for the full duration, unless a stun is
			// already running.
			if(statusType == ActorStatusEffectType.STUN || (statusType == ActorStatusEffectType.SLOW && magnitude >= 1.0f)) {
				if(!asm.IsActive(ASM_OverrideStateType.STUN)) {
					asm.StartState(ASM_OverrideStateType.STUN, duration);				
				}
			}
			SetModifiers();
		}
	}
	
	/// <summary>
	/// Returns the magnitude of the first entry of that type, or -1 when there is none.
	/// </summary>
	public float GetStatusEffect(ActorStatusEffectType statusType) {
		for(int i = 0; i < statusEffects.Count; i++) {
			if(statusEffects[i].statusType == statusType) {
				return statusEffects[i].magnitude;
			}
		}
		return -1;
	}
	
	public void SetModifiers() {
		float slow = GetStatusEffect(ActorStatusEffectType.SLOW);
		// Only a magnitude in (0, 1] slows: 0.3 gives a modifier of 0.7 and 1 gives 0, while any
		// other value restores full speed.
		if(slow != -1 && slow > 0 && slow <= 1) {
			_speedModifier = 1 - slow;
		}
		else {
			_speedModifier = 1;
		}
	}
	
	/// <summary>
	/// Removes only the first entry with this id, then recomputes the speed modifier.
	/// </summary>
	public void RemoveStatusEffect(string id) {
		for(int i = 0; i < statusEffects.Count; i++) {
			if(statusEffects[i].id == id) {
				statusEffects.Remove(statusEffects[i]);
				SetModifiers();
				break;
			}
		}
	}

	protected override void DoRevive() {
		base.DoRevive();

		// Reuses the actor-state completion hook so that subclasses can reset after a revive.
		OnActorStateComplete();
	}

	protected override void ReverseFacing() {
		// Facing is locked during OVERRIDE states; after a flip the weapon collider is rebuilt for
		// the new side.
		if (!asm.IsActive(ASM_ActorStateType.OVERRIDE)) {
			base.ReverseFacing();
			activeWeapon.GenerateCollider();
		}
	}
	
	/// <summary>
	/// Per-type status entry; Update counts statusTimer down and removes the entry once it reaches
	/// zero.
	/// </summary>
	protected class StatusEffect {
		public string	id = string.Empty;
		public ActorStatusEffectType statusType;
		public float	statusTimer;
		public float	magnitude;
		public StatusEffect(string id, ActorStatusEffectType statusType, float duration, float magnitude) {
			this.id = id;
			this.statusType = statusType;
			this.statusTimer = duration;
			this.magnitude = magnitude;
		}
	}

	/// <summary>
	/// Waits the weapon's effect delay, emits one particle from each system in the qualifying
	/// persistent groups, then plays the matching customizable effects one after another.
	/// </summary>
	protected virtual System.Collections.IEnumerator PlayConditionalEffect(string enabler, float delay, float mod = 1) {
		yield return new WaitForSeconds(delay);

		for(int i = 0; i < persistentAttackEffects.Length; i++) {
			int weaponRankCheck = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(enabler);
			if(persistentAttackEffects[i].enabler == enabler && (weaponRankCheck < 0 || weaponRankCheck >= persistentAttackEffects[i].minRank)) {
				if (persistentAttackEffects[i].playLighting) {
					foreach (GameObject go in lightingFX) {
						// Each lighting object is shown for 0.1 seconds.
						StartCoroutine(PLayLightingFX(go, 1.0f / 10.0f));
					}
				}
				for(int j = 0; j < persistentAttackEffects[i].persistentAttackEffects.Length; j++) {
					if(!_baseStartSpeeds.ContainsKey(persistentAttackEffects[i].persistentAttackEffects[j])) {
						// E.g. a start speed of -5 is stored as 5; facing left it is set back to
						// -5, and a multiplier of 2 then makes it -10.
						_baseStartSpeeds[persistentAttackEffects[i].persistentAttackEffects[j]] = Mathf.Abs(persistentAttackEffects[i].persistentAttackEffects[j].startSpeed);
					}
					if(Facing == FacingType.RIGHT) {
						persistentAttackEffects[i].persistentAttackEffects[j].startSpeed = _baseStartSpeeds[persistentAttackEffects[i].persistentAttackEffects[j]];
					} else {
						persistentAttackEffects[i].persistentAttackEffects[j].startSpeed = -_baseStartSpeeds[persistentAttackEffects[i].persistentAttackEffects[j]];
					}
					if(persistentAttackEffects[i].particleDirectionMultiplier.Length > j && persistentAttackEffects[i].particleDirectionMultiplier[j] != 0) {
						persistentAttackEffects[i].persistentAttackEffects[j].startSpeed *= persistentAttackEffects[i].particleDirectionMultiplier[j];
					}
					persistentAttackEffects[i].persistentAttackEffects[j].Emit(1);
				}
			}
		}

		for(int i = 0; i < conditionalWeaponEffects.Length; i++) {
			if(conditionalWeaponEffects[i].enabler == enabler) {
				for(int j = 0; j < conditionalWeaponEffects[i].customizeableEffects.Length; j++) {
					// The delays add up in sequence and are divided by mod: delays of 0.2 and 0.3
					// with mod 2 play at 0.1 and 0.25 seconds.
					yield return new WaitForSeconds(conditionalWeaponEffects[i].customizeableEffects[j].customDelay / mod);
					GameManager.SceneInstance.PlayEffect(ref conditionalWeaponEffects[i].customizeableEffects[j]);
				}
			}
		}
	}

	/// <summary>
	/// Shows the object for timeVisible seconds and then hides it; a null object is skipped.
	/// </summary>
	protected IEnumerator PLayLightingFX(GameObject go, float timeVisible) {
		if (go != null) {
			go.SetActive(true);
			yield return new WaitForSeconds(timeVisible);
			go.SetActive(false);
		}
		yield break;
	}
}
