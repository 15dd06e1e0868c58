/*
 * Passive ability that splits the parent's max health into numIncrements bands. Each time health
 * falls below the next band, it raises move speed and weapon damage by an equal share of the
 * totals, and it sets screechActivated once enough bands have been passed.
 */
using UnityEngine;

public class InsaneRage : ZombieAbility 
{
	public ZombieAbility unlockedRageAbility;
	public int numIncrements = 2;

	public float speedMultiplierTotal = 50f;
	public int damageIncreaseTotal = 10;
	
	private int increment;
	private int currentRage = 1;
	
	
	public bool screechActivated = false;
	
	public override void ActivateAbility()
	{
		// With maxHealth 100 and 2 increments, increment is 50, so the first boost comes when
		// health drops below 50.
		increment = Mathf.FloorToInt((float)(parent.maxHealth / numIncrements));
		currentRage = 1;
	}
	
	public override void AbilityUpdate()
	{
		if(parent.Health < parent.maxHealth - increment * currentRage)
		{
			currentRage++;
			parent.ChangeMoveSpeed(parent.moveSpeedModifier + (speedMultiplierTotal / numIncrements));
			parent.activeWeapon.minDamage += Mathf.FloorToInt((float)(damageIncreaseTotal/numIncrements));
			parent.activeWeapon.maxDamage += Mathf.FloorToInt((float)(damageIncreaseTotal/numIncrements));
		}
		if(!screechActivated && unlockedRageAbility != null && currentRage >= numIncrements)
		{
            Debug.Log("Screech Activated");
			screechActivated = true;
		}
		
	}
}
