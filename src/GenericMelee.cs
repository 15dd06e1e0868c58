using UnityEngine;

public class GenericMelee : ZombieAbility
{
	public override void ActivateAbility ()
	{
		if(abilityDeactivated)
			return;
		
		if(cooldownTimer > 0)
			return;
		
		if(parent.IsDead)
			return;
		
		// doesn't use the built in logic. Everything's piped through NormalAttack now.
		parent.NormalAttack();
		
		cooldownTimer = cooldown;
	}
	
	public override void DeactivateAbility ()
	{
		base.DeactivateAbility ();
	}
	
	
	
}
