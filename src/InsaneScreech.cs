/*
 * Stuns the player for two seconds and then removes the stun, but only after any InsaneRage on the
 * parent has set screechActivated. Blocked attempts report completion right away, so a paused AI
 * can resume.
 */
using UnityEngine;
using System.Collections;

public class InsaneScreech : ZombieAbility 
{
	public override void ActivateAbility()
	{
		if(abilityDeactivated || cooldownTimer > 0 || parent.IsDead)
		{
			parent.AbilityComplete(this);
			return;
		}
		
		InsaneRage rage = parent.GetComponentInChildren<InsaneRage>();
		
		if(rage != null && !rage.screechActivated)
		{
			parent.AbilityComplete(this);
			return;
		}
		
		CoroutineManager.Instance.StartCoroutine(Screech());
		
		cooldownTimer = cooldown;
	}
	
	public override void DeactivateAbility ()
	{
		// The stun is removed by name here as well, so the player is not left stunned if the
		// zombie dies in the middle of a screech.
		GameManager.SceneInstance.playerController.RemoveStatusEffect("Insane_Screech");
		base.DeactivateAbility ();
	}
	
	public IEnumerator Screech()
	{
		GameManager.SceneInstance.playerController.ApplyStatusEffect("Insane_Screech", MovableActor.ActorStatusEffectType.STUN, 2f, 1f);
		yield return new WaitForSeconds(2f);
		GameManager.SceneInstance.playerController.RemoveStatusEffect("Insane_Screech");
	}
}
