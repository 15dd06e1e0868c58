/*
 * Base class for zombie abilities. The owning SpecialZombie sets parent, calls ActivateAbility,
 * runs AbilityUpdate every frame, and calls DeactivateAbility on death. The base update only
 * counts the cooldown down, and deactivation sets a flag that subclasses check.
 */
using UnityEngine;

[System.Serializable]
public class ZombieAbility : MonoBehaviour {

	public string name;
	public float cooldown = 5f;
	public bool isPassive = false;
	
	public bool rangedTrigger = false;
	public bool pauseAI = false;
	public bool waitForCompletion = false;
	public float delay = 0;
	
	public SpecialZombie parent;
	
	public bool abilityInProgress = false;
	protected float cooldownTimer = 0f;
	
	protected bool abilityDeactivated = false;
	
	public virtual void ActivateAbility()
	{
		Logger.Log("Abstract Ability Used.");
	}
	
	public virtual void DeactivateAbility()
	{
		abilityDeactivated = true;
	}
	
	public virtual void AbilityUpdate()
	{
		if(cooldownTimer > 0)
		{
			cooldownTimer -= Time.deltaTime;
		}
		if(!abilityInProgress)
			return;
	}
}
