/*
 * Zombie that uses abilities. Start instantiates each ability prefab as a child and sorts the
 * copies into melee, ranged and passive lists, activating passives right away. Update ticks every
 * ability and the global cooldown, and runs the base AI only while AIActive. Attack picks a random
 * melee ability when the player is within meleeRange or the zombie cannot move, and otherwise a
 * random ranged one. It can pause the AI until AbilityComplete or DelayAI turns it back on. With
 * no abilities it falls back to NormalAttack, which drives the attack state and the active weapon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialZombie : Zombie
{
	public ZombieAbility[] abilities;
	protected List<ZombieAbility> meleeAbilities;
	protected List<ZombieAbility> rangedAbilities;
	protected List<ZombieAbility> passiveAbilities;

	public PixelUnit meleeRange = new PixelUnit(50);
	public bool AIActive = true;
	public bool overrideGlobalCooldown = true;
	public float globalCooldown = 0.5f;
	protected float globalCooldownTimer = 0f;
	public float moveSpeedModifier = 1;

	protected override void Start ()
	{
		base.Start ();
		
		InitAbilities();
		
		// With the override on, the global cooldown follows the weapon's fire rate, so a
		// rateOfFire of 2 gives 0.5 seconds between attacks.
		if(overrideGlobalCooldown)
			globalCooldown = 1/activeWeapon.rateOfFire;
	}
	
	public override int MoveSpeed {
		get {
			// The modifier scales the base speed and the result is floored, so base 5 with
			// modifier 1.5 gives 7.
			return Mathf.FloorToInt(base.MoveSpeed * moveSpeedModifier);
		}
	}
	
	protected override void Update ()
	{
		foreach(ZombieAbility ab in meleeAbilities)
		{
			ab.AbilityUpdate();
		}
		foreach(ZombieAbility ab in rangedAbilities)
		{
			ab.AbilityUpdate();
		}
		foreach(ZombieAbility ab in passiveAbilities)
		{
			ab.AbilityUpdate();
		}
		
		// The timer stops decreasing once it is negative, so it settles just below zero, where
		// Attack treats it as ready.
		if (globalCooldownTimer >= 0)
			globalCooldownTimer -= Time.deltaTime;

		// Abilities keep updating while the AI is paused; only the base AI step is skipped.
		if(!AIActive)
			return;
		
		base.Update ();
	}
	
	public override void Initialize ()
	{
		base.Initialize ();
	}
	
	public override void Attack()
	{
		if(!AIActive)
			return;
		
		if(globalCooldownTimer > 0)
			return;
		
		if(abilities.Length > 0)
		{
			bool closeAttack = false;
			
			ZombieAbility ab = null;
			
			//prefer melee attacks if they exist and can be used
			if(Mathf.Abs(transform.position.x - GameManager.SceneInstance.playerController.transform.position.x) < meleeRange.Value ||
				(MoveSpeed == 0))
			{
				if(meleeAbilities.Count > 0)
				{
					// The random value times the count, floored, gives the index, so with 3
					// abilities a roll of 0.5 picks index 1.
					ab = meleeAbilities[Mathf.FloorToInt(meleeAbilities.Count * Random.value)];
					closeAttack = true;
				}
			}
			//otherwise use a ranged attack if possible
			if(!closeAttack && rangedAbilities.Count > 0 )
			{
				ab = rangedAbilities[Mathf.FloorToInt(rangedAbilities.Count * Random.value)];
			}
			
			// check if something actually got rolled
			if(ab != null)
			{
				// pauseAI stops the AI until AbilityComplete for this ability. When
				// waitForCompletion is false, DelayAI also turns it back on after the ability's
				// delay, whichever happens first.
				if(ab.pauseAI)
					AIActive = false;
				if(!ab.waitForCompletion)
					CoroutineManager.Instance.StartCoroutine(DelayAI(ab.delay));
				
				ab.ActivateAbility();
			}
		}
		else
		{
			NormalAttack();
		}
		
		
		
		// The global cooldown restarts after any attempt that gets past the checks, even when no
		// ability was rolled.
		globalCooldownTimer = globalCooldown;
	}
	
	public void AbilityComplete(ZombieAbility ability)
	{
		if(ability.pauseAI)
			AIActive = true;
	}
	
	public IEnumerator DelayAI(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		AIActive = true;
	}
	
	/// <summary>
	/// Works like NormalAttack, but the animation speed modifier comes from the caller instead of
	/// the started attack state.
	/// </summary>
	public void TimedAttack(float animTimeMod)
	{
		if(asm.IsActive(ASM.ASM_ActorStateType.OVERRIDE) || asm.IsActive(ASM.ASM_ActionStateType.ATTACK))
			return;

		if(asm.StartState(ASM.ASM_ActionStateType.ATTACK, activeWeapon.CooldownDuration, new string[] { activeWeapon.AnimName }))
		{
			ASM.ASM_State attackState = asm.GetState(ASM.ASM_ActionStateType.ATTACK);
			
			if(attackState != null)
			{
				activeWeapon.animSpeedMod = animTimeMod;
			}

			if(activeWeapon.Attack())
				StartCoroutine(PlayConditionalEffect(activeWeapon.name, activeWeapon.AttackEffectDelay, activeWeapon.animSpeedMod));
		}
		else
		{
			// null means the action system is overriding, or an attack is in progress
			activeWeapon.ReverseAnimNameIndexCount();
		}
	}
	
	public virtual void NormalAttack()
	{
		// Does nothing while an override or an attack state is already active, so repeated
		// triggers during one attack have no effect.
		if(asm.IsActive(ASM.ASM_ActorStateType.OVERRIDE) || asm.IsActive(ASM.ASM_ActionStateType.ATTACK))
			return;

		if(asm.StartState(ASM.ASM_ActionStateType.ATTACK, activeWeapon.CooldownDuration, new string[] { activeWeapon.AnimName }))
		{
			ASM.ASM_State attackState = asm.GetState(ASM.ASM_ActionStateType.ATTACK);
			
			if(attackState != null)
			{
				activeWeapon.animSpeedMod = attackState.SpeedMod;
			}

			// The conditional effect plays only when the weapon reports that an attack happened.
			if(activeWeapon.Attack())
				StartCoroutine(PlayConditionalEffect(activeWeapon.name, activeWeapon.AttackEffectDelay, activeWeapon.animSpeedMod));
		}
		else
		{
			// null means the action system is overriding, or an attack is in progress
			activeWeapon.ReverseAnimNameIndexCount();
		}
	}
	
	protected override void DoKill()
	{
		// Every ability is deactivated before the base death handling, so abilities such as the
		// pounce and the lunge can remove their effects from the player.
		foreach(ZombieAbility ab in meleeAbilities)
		{
			ab.DeactivateAbility();
		}
		foreach(ZombieAbility ab in rangedAbilities)
		{
			ab.DeactivateAbility();
		}
		foreach(ZombieAbility ab in passiveAbilities)
		{
			ab.DeactivateAbility();
		}
		
		base.DoKill();
	}
	
	protected void InitAbilities()
	{
		meleeAbilities = new List<ZombieAbility>();
		rangedAbilities = new List<ZombieAbility>();
		passiveAbilities = new List<ZombieAbility>();
		
		foreach(ZombieAbility ab in abilities)
		{
			if(ab != null)
			{
				// Each entry is a prefab, so a copy is made at the zombie and parented to it, and
				// the lists hold these instances. Null entries and copies without a ZombieAbility
				// are skipped.
				ZombieAbility activeAbility = (Instantiate(ab.gameObject, transform.position, transform.rotation) as GameObject).GetComponent<ZombieAbility>();
				
				if(activeAbility != null)
				{
					activeAbility.transform.parent = transform;
					activeAbility.parent = this;
					
					// isPassive is checked before rangedTrigger. Passives are activated once here
					// and after that only get per-frame updates.
					if(activeAbility.isPassive)
					{
						passiveAbilities.Add(activeAbility);
						activeAbility.ActivateAbility();
					}
					else if(activeAbility.rangedTrigger)
						rangedAbilities.Add(activeAbility);
					else
						meleeAbilities.Add(activeAbility);
				}
			}
		}
	}
	
	public void AddAbility(ZombieAbility abilityObj)
	{
		// Sorts a later-added ability the same way InitAbilities does. It needs the lists that
		// InitAbilities creates in Start.
		if(abilityObj != null)
		{
			ZombieAbility activeAbility = (Instantiate(abilityObj.gameObject, transform.position, transform.rotation) as GameObject).GetComponent<ZombieAbility>();
			
			if(activeAbility != null)
			{
				activeAbility.transform.parent = transform;
				activeAbility.parent = this;
				
				if(activeAbility.isPassive)
				{
					passiveAbilities.Add(activeAbility);
					activeAbility.ActivateAbility();
				}
				else if(activeAbility.rangedTrigger)
					rangedAbilities.Add(activeAbility);
				else
					meleeAbilities.Add(activeAbility);
			}
		}
	}
	
	public void ChangeMoveSpeed(float modifier)
	{
		// Replaces the modifier instead of multiplying it, so callers such as InsaneRage add to
		// the current value themselves.
		moveSpeedModifier = modifier;
	}
}
