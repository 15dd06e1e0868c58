/*
 * Applies damage over time to the player, choosing the longer and stronger variant with
 * probability superChance. A Space key press also triggers it.
 */
using UnityEngine;

public class PatientVomit : ZombieAbility
{
	public float superChance = 0.2f;
	public int basicDamage = 5;
	public int superDamage = 10;
	public float basicDuration = 3f;
	public float superDuration = 5f;
	
	
	public override void ActivateAbility()
	{
		if(cooldownTimer > 0)
			return;
		
		if(abilityInProgress)
			return;
		
		abilityInProgress = true;
		
		// A roll below superChance picks the super variant, so with 0.2 about one roll in five
		// does.
		if(Random.value >= superChance)
			GameManager.SceneInstance.playerController.ApplyDOT(basicDuration, basicDamage);
		else
			GameManager.SceneInstance.playerController.ApplyDOT(superDuration, superDamage);
		
		cooldownTimer = cooldown;
		abilityInProgress = false;
	}
	
	public override void AbilityUpdate ()
	{
		base.AbilityUpdate ();
		
		if(Input.GetKeyDown(KeyCode.Space))
			ActivateAbility();
		
		if(!abilityInProgress)
			return;
	}
}
