/*
 * Drives a two-gun weapon. Each Attack fires the main gun at once and starts a delayed coroutine
 * that fires the second gun, and each gun has its own ammo count, which NormalizeAmmo splits
 * evenly after SetData and AddAmmo. Both shots run the same DoAttack, which picks a random aim
 * zone, sorts overlapping on-screen zombies by distance and rolls accuracy, knockback and crits
 * for each target. DoAttack flips _lastWeaponFired after every shot, and DoAttackEffect reads it
 * to choose the main or secondary effect set. Update keeps both gun objects on the actor's anchors
 * each frame.
 */
using System;
using System.Collections;
using UnityEngine;
using static ASM;

public class DualWeapon : PlayerWeapon
{
    public GameObject mainWeaponObj;
    public GameObject dualWeaponObj;

	/// <summary>
	/// Rounds left in the second gun. -1 means unlimited in DualAttack, and OnActorStateEndDual
	/// checks it for exactly 0.
	/// </summary>
	protected int _dualAmmo;

	public GameObject effectAnchorSecondary;

    public CustomizableEffect[] onAttackEffectsSecondary = new CustomizableEffect[0];

    public CustomizableEffect[] onHitEffectsSecondary = new CustomizableEffect[0];

	/// <summary>
	/// The right and left z offsets become the second gun's local z, chosen by the actor's facing,
	/// as zOffsetRight and zOffsetLeft are for the main gun.
	/// </summary>
	public int zOffsetRightSecondary = 100;

	public int zOffsetLeftSecondary = 200;

    /// <summary>
    /// Gap in seconds between the main and second shot, before it is divided by animSpeedMod in
    /// Attack.
    /// </summary>
    public float dualWeaponDelay = 0.1f;
    
    /// <summary>
    /// Holds 0 or 1 and is toggled at the end of each DoAttack. When it is 0, DoAttackEffect plays
    /// the main effects; any other value plays the secondary ones.
    /// </summary>
    protected int _lastWeaponFired = 1;

    public virtual int DualAmmo
	{
		get
		{
			return this._dualAmmo;
		}
		set
		{
			this._dualAmmo = value;
			
            // Every write refreshes the HUD, so each assignment in NormalizeAmmo and SetData
            // already updates the display.
            HUDControl.SceneInstance.UpdateAmmo();
		}
	}
    
    protected override void Update()
    {
        // base.Update is not called, so the cooldown countdown is done here.
        if (this._cooldownTimer > 0f)
            this._cooldownTimer -= Time.deltaTime;
            
        // World x and y come from the anchor and the object's own z is kept. The local z is then
        // overwritten by facing, and a facing that is neither LEFT nor RIGHT leaves it as it is.
        this.mainWeaponObj.transform.position = new Vector3(this.actor.weaponAnchor.transform.position.x, this.actor.weaponAnchor.transform.position.y, this.mainWeaponObj.transform.position.z);
    
        if (this.actor.Facing == Actor.FacingType.LEFT)
            this.mainWeaponObj.transform.localPosition = new Vector3(this.mainWeaponObj.transform.localPosition.x, this.mainWeaponObj.transform.localPosition.y, this.zOffsetLeft);
        else if (this.actor.Facing == Actor.FacingType.RIGHT)
            this.mainWeaponObj.transform.localPosition = new Vector3(this.mainWeaponObj.transform.localPosition.x, this.mainWeaponObj.transform.localPosition.y, this.zOffsetRight);
        // Only the y rotation follows the anchor. The x and z angles are kept from the object's
        // current world rotation.
        this.mainWeaponObj.transform.localRotation = Quaternion.Euler(new Vector3(this.mainWeaponObj.transform.rotation.eulerAngles.x, this.actor.weaponAnchor.transform.rotation.eulerAngles.y, this.mainWeaponObj.transform.rotation.eulerAngles.z));
        
        this.dualWeaponObj.transform.position = new Vector3(this.actor.dualWeaponAnchor.transform.position.x, this.actor.dualWeaponAnchor.transform.position.y, this.dualWeaponObj.transform.position.z);
    
        if (this.actor.Facing == Actor.FacingType.LEFT)
            this.dualWeaponObj.transform.localPosition = new Vector3(this.dualWeaponObj.transform.localPosition.x, this.dualWeaponObj.transform.localPosition.y, this.zOffsetLeftSecondary);
        else if (this.actor.Facing == Actor.FacingType.RIGHT)
            this.dualWeaponObj.transform.localPosition = new Vector3(this.dualWeaponObj.transform.localPosition.x, this.dualWeaponObj.transform.localPosition.y, this.zOffsetRightSecondary);
        // The second gun takes its y rotation from weaponAnchor, not dualWeaponAnchor, so both
        // guns turn together.
        this.dualWeaponObj.transform.localRotation = Quaternion.Euler(new Vector3(this.dualWeaponObj.transform.rotation.eulerAngles.x, this.actor.weaponAnchor.transform.rotation.eulerAngles.y, this.dualWeaponObj.transform.rotation.eulerAngles.z));
    }

    public override void Initialize()
    {
        // Only null fields are filled, so values set in the inspector survive. Main effects bind
        // to effectAnchor and mainWeaponObj.
        for (int i = 0; i < this.onHitEffects.Length; i++)
        {
            if (this.onHitEffects[i].anchor == null)
            {
                this.onHitEffects[i].anchor = this.effectAnchor;
            }
            if (this.onHitEffects[i].parent == null)
            {
                this.onHitEffects[i].parent = this.mainWeaponObj;
            }
            if (this.onHitEffects[i].actor == null)
            {
                this.onHitEffects[i].actor = this.actor;
            }
        }
        for (int i = 0; i < this.onAttackEffects.Length; i++)
        {
            if (this.onAttackEffects[i].anchor == null)
            {
                this.onAttackEffects[i].anchor = this.effectAnchor;
            }
            if (this.onAttackEffects[i].parent == null)
            {
                this.onAttackEffects[i].parent = this.mainWeaponObj;
            }
            if (this.onAttackEffects[i].actor == null)
            {
                this.onAttackEffects[i].actor = this.actor;
            }
        }
        
        // Secondary effects bind to effectAnchorSecondary and dualWeaponObj. All four sets share
        // the same actor.
        for (int i = 0; i < this.onHitEffectsSecondary.Length; i++)
        {
            if (this.onHitEffectsSecondary[i].anchor == null)
            {
                this.onHitEffectsSecondary[i].anchor = this.effectAnchorSecondary;
            }
            if (this.onHitEffectsSecondary[i].parent == null)
            {
                this.onHitEffectsSecondary[i].parent = this.dualWeaponObj;
            }
            if (this.onHitEffectsSecondary[i].actor == null)
            {
                this.onHitEffectsSecondary[i].actor = this.actor;
            }
        }
        for (int i = 0; i < this.onAttackEffectsSecondary.Length; i++)
        {
            if (this.onAttackEffectsSecondary[i].anchor == null)
            {
                this.onAttackEffectsSecondary[i].anchor = this.effectAnchorSecondary;
            }
            if (this.onAttackEffectsSecondary[i].parent == null)
            {
                this.onAttackEffectsSecondary[i].parent = this.dualWeaponObj;
            }
            if (this.onAttackEffectsSecondary[i].actor == null)
            {
                this.onAttackEffectsSecondary[i].actor = this.actor;
            }
        }        
    }

    /// <summary>
    /// Pools both ammo counts and splits them evenly. On odd totals the main gun gets the extra
    /// round, so 7 gives 4 and 3.
    /// </summary>
    public void NormalizeAmmo()
    {
        int totalAmmo = this.Ammo + this.DualAmmo;
        this.Ammo = totalAmmo - totalAmmo / 2;
        this.DualAmmo = totalAmmo / 2;
        HUDControl.SceneInstance.UpdateAmmo();
    }

	public override void SetData(WeaponData wData, int rankIndex = 0, int ammoOverride = 0)
	{
        base.SetData(wData, rankIndex, ammoOverride);
        // A rank of -1 (a dual weapon the character does not own) reads rank 0, as in the base.
        if (rankIndex == -1)
        {
            rankIndex = 0;
        }
        // An override replaces the main ammo only when it is positive. A value of 0 keeps whatever
        // base.SetData set.
        if(ammoOverride > 0)
		{
			this.Ammo = ammoOverride;
		}
		// A rank ammo of -1 is copied straight to the second gun. Other values are scaled by
		// Commando skill rank, but only when a player controller and an active character exist;
		// otherwise DualAmmo keeps its previous value.
		if (wData.WeaponRanks[rankIndex].ammo != -1)
		{
			if (this.PController != null && DataManager.PlayerData.ActiveCharacter != null)
            {
				if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.COMMANDO) == 0)
				{
					// The int cast truncates, so 12.5 becomes 12. Commando ranks above 1 get the
					// full rank ammo.
					this.DualAmmo = (int)((float)wData.WeaponRanks[rankIndex].ammo * SkillConstants.commandoRank0Mod);
				}
				else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.COMMANDO) == 1)
				{
					this.DualAmmo = (int)((float)wData.WeaponRanks[rankIndex].ammo * SkillConstants.commandoRank1Mod);
				}
				else
				{
					this.DualAmmo = wData.WeaponRanks[rankIndex].ammo;
				}
			}
		}
		else
		{
			this.DualAmmo = wData.WeaponRanks[rankIndex].ammo;
		}
        // The two counts are pooled and split so both guns start even: 20 main and 15 second give
        // a total of 35, then 18 and 17.
        NormalizeAmmo();
	}

	public override void AddAmmo(int ammo)
	{
		base.AddAmmo(ammo);
        // Whatever base.AddAmmo changed is pooled with the other gun and split again, so counts of
        // 9 and 3 become 6 and 6.
        NormalizeAmmo();
	}

	public override bool Attack(GameObject other = null)
	{
		if (this._cooldownTimer > 0f)
		{
			return false;
		}
		// The cooldown restarts before the ammo check, so an attempt with an empty gun still
		// starts the cooldown.
		this._cooldownTimer = this.cooldownDuration;

		// An ammo count of -1 means unlimited and is never decremented.
		if (this.Ammo != -1)
		{
			if (this.Ammo <= 0)
			{
				return false;
			}
			this.Ammo--;
		}
        
        this.StartCoroutine(this.DoAttack(this.AttackEffectDelay, Actor.AimType.TORSO));
		if (base.gameObject.activeSelf)
		{
			this.StartCoroutine(this.DoAttackEffect(this.AttackEffectDelay));
		}
        
        // The second shot waits dualWeaponDelay / animSpeedMod seconds, so 0.1 at double animation
        // speed gives 0.05. Attack returns true whatever the second gun's ammo.
        this.StartCoroutine(this.DualAttack(this.dualWeaponDelay / this.animSpeedMod, other));
        
		return true;
	}

	protected virtual IEnumerator DualAttack(float delay, GameObject target = null)
	{
        // The second gun's ammo is checked only after the delay, so changes made during the wait
        // count.
        yield return new WaitForSeconds(delay);

		if (this.DualAmmo != -1)
		{
			if (this.DualAmmo <= 0)
			{
				// An empty second gun skips its shot without any notice.
				yield break;
			}
			this.DualAmmo--;
		}
        
        this.StartCoroutine(this.DoAttack(this.AttackEffectDelay, Actor.AimType.TORSO));
		if (base.gameObject.activeSelf)
		{
			this.StartCoroutine(this.DoAttackEffect(this.AttackEffectDelay));
		}
    }
    
    protected override IEnumerator DoAttack(float delay = 0f, Actor.AimType aim = Actor.AimType.TORSO)
	{
		yield return new WaitForSeconds(delay);

		// A roll of 0.15 or less aims at the head (about 15%), a roll of 0.35 or less aims at the
		// legs (about 20%), and any other roll keeps the passed aim, which both callers set to
		// TORSO.
		float aimRoll = UnityEngine.Random.value;
		if (aimRoll <= 0.15f)
		{
			aim = Actor.AimType.HEAD;
		}
		else if (aimRoll <= 0.35f)
		{
			aim = Actor.AimType.LEGS;
		}
		GameObject[] hits = new GameObject[0];
		Vector3 origin = new Vector3(this.actor.transform.position.x, base.transform.position.y, this.actor.transform.position.z);
		GameObject[] activeZombies = ZombieManager.SceneInstance.GetZombiesOnScreen();
		Collider activeCollider = null;
		if (this.useActorCollider)
		{
			activeCollider = this.actor.GetComponent<Collider>();
		}
		else
		{
			activeCollider = base.GetComponent<Collider>();
		}
		// Overlap is tested along X between the chosen collider's bounds and the zombies on
		// screen, and the hits are sorted so the one nearest the actor comes first.
		hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, activeZombies);
		Array.Sort(hits, new GameObjectDistanceSorter(this.actor.gameObject));
		// Up to maxTargets of the nearest hits are processed. A hit that fails the layer mask
		// still uses up a slot.
		int targets = this.maxTargets;
		for (int i = 0; i < targets; i++)
		{
			if (hits.Length > i)
			{
				if (!Tools.IsInLayerMask(hits[i], this.layerMask))
				{
					continue;
				}
				
				MovableActor target = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
				if (target != null)
				{
					if(target.gameObject.activeSelf && !target.IsDead)
					{
						// The hit effect plays before the accuracy roll, so misses show it too,
						// and it always uses TORSO.
						this.DoHitEffect(target, Actor.AimType.TORSO);

						float zombieAccuracyModifier = 0f;
						switch (aim)
						{
							case Actor.AimType.HEAD:
							{
								zombieAccuracyModifier = target.headAccuracyModifier;
								break;
							}
							case Actor.AimType.TORSO:
							{
								zombieAccuracyModifier = target.torsoAccuracyModifier;
								break;
							}
							case Actor.AimType.LEGS:
							{
								zombieAccuracyModifier = target.legsAccuracyModifier;
								break;
							}
						}
						// With accuracy 80 and a zone modifier of -10, accuracyRoll is 1 - 70/100
						// = 0.3, and a hit needs a random value above 0.3, about 70%. Because of
						// Abs, a sum of -80 behaves like 80.
						float accuracyRoll = 1f - Mathf.Abs(this.accuracy + zombieAccuracyModifier) / 100f;
						
						// With a player controller and an active character, Knockout rank 0 and
						// rank 1 scale knockback by their modifiers, and higher ranks use the full
						// value. Without them, knockback is always full. A crit happens when a
						// second roll is at or below critRate.
						if (this.PController != null && this.actor != null && DataManager.PlayerData.ActiveCharacter != null)
						{
							if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 0)
							{
								if (UnityEngine.Random.value > accuracyRoll)
								{
									target.KnockBack(this._knockBack.Value * SkillConstants.knockoutRank0Mod, this.actor.FacingDirection);
									if (UnityEngine.Random.value <= this.critRate)
									{
										target.DealDamage(this.CritDamage, this, true, aim);
									}
									else
									{
										target.DealDamage(this.Damage, this, false, aim);
									}
								}
								else
								{
									// A miss still calls DealDamage, but with 0 damage.
									target.DealDamage(0, this, false, aim);
								}
							}
							else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 1)
							{
								if (UnityEngine.Random.value > accuracyRoll)
								{
									target.KnockBack(this._knockBack.Value * SkillConstants.knockoutRank1Mod, this.actor.FacingDirection);
									if (UnityEngine.Random.value <= this.critRate)
									{
										target.DealDamage(this.CritDamage, this, true, aim);
									}
									else
									{
										target.DealDamage(this.Damage, this, false, aim);
									}
								}
								else
								{
									target.DealDamage(0, this, false, aim);
								}
							}
							else
							{
								if (UnityEngine.Random.value > accuracyRoll)
								{
									target.KnockBack(this._knockBack.Value, this.actor.FacingDirection);
									if (UnityEngine.Random.value <= this.critRate)
									{
										target.DealDamage(this.CritDamage, this, true, aim);
									}
									else
									{
										target.DealDamage(this.Damage, this, false, aim);
									}
								}
								else
								{
									target.DealDamage(0, this, false, aim);
								}
							}
						}
						else if (UnityEngine.Random.value > accuracyRoll)
						{
							target.KnockBack(this._knockBack.Value, this.actor.FacingDirection);
							if (UnityEngine.Random.value <= this.critRate)
							{
								target.DealDamage(this.CritDamage, this, true, aim);
							}
							else
							{
								target.DealDamage(this.Damage, this, false, aim);
							}
						}
						else
						{
                            target.DealDamage(0, this, false, aim);
						}
					}
				}
			}
			else
			{
				// This branch runs once i passes the last hit. Raising targets above hits.Length
				// breaks the loop: with maxTargets 3 and 2 hits, i = 2 makes targets 4, and 4 >= 2
				// ends it.
				targets++;
				if (targets >= hits.Length)
				{
					break;
				}
			}
		}
        
        // The toggle runs after every DoAttack, for the main and second shot alike.
        if(this._lastWeaponFired == 0)
            this._lastWeaponFired = 1;
        else
            this._lastWeaponFired = 0;
    }
    
    protected override IEnumerator DoAttackEffect(float delay = 0f)
	{
		yield return new WaitForSeconds(delay);

        if(this._lastWeaponFired == 0)
        {
            int i = 0;
            while (i < this.onAttackEffects.Length)
            {
                if (this.onAttackEffects[i] != null)
                {
                    // Each array slot is passed by ref, so PlayEffect can write back into the
                    // stored effect.
                    GameManager.SceneInstance.PlayEffect(ref this.onAttackEffects[i], null);
                }
                i++;
            }
        }
        else
        {
            int i = 0;
            while (i < this.onAttackEffectsSecondary.Length)
            {
                if (this.onAttackEffectsSecondary[i] != null)
                {
                    GameManager.SceneInstance.PlayEffect(ref this.onAttackEffectsSecondary[i], null);
                }
                i++;
            }
        }
        
        // The sound plays once per effect call, keyed by this object's name.
        AudioController.Play(this.name);

		yield return new WaitForSeconds(0.25f);
	}

    protected void OnActorStateEndDual(ASM.ASM_State state)
    {
        // Acts only when an attack action state ends and the second gun holds exactly 0 (not -1).
        // It notifies the player and then unsubscribes itself, so it runs once per subscription.
        if (state.stateType == ASM.ASM_ActorStateType.ACTION && state.actionStateType == ASM.ASM_ActionStateType.ATTACK && this._dualAmmo == 0)
        {
            PlayerController player = this.actor as PlayerController;
            if (player != null)
            {
                player.NotifyOutOfAmmo(this);
            }
            this.actor.asm.onStateEnd -= this.OnActorStateEndDual;
        }
    }
}
