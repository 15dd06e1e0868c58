/*
 * Flame variant of the minigun attack. It hits up to maxTargets on-screen zombies overlapping its
 * collider, nearest first, with knockback and damage, then sets each one burning. Every target hit
 * takes damage over time at dotDps for dotDuration seconds and gets a copy of dotEffect that is
 * destroyed after the same span, so the visual lasts as long as the burn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TurnNBurn : Minigun 
{
	public float dotDuration = 5.0f;
	public float dotDps = 1.0f;
	
	public CustomizableEffect dotEffect = new CustomizableEffect();
	
    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
		// The sound plays before the delay, so it starts as soon as the attack does rather than
		// when the hits land.
		AudioController.Play("TurnNBurn");
		
		yield return new WaitForSeconds(delay);
		
		GameObject[] hits = new GameObject[0];
		//get list of all zombies in range
		Vector3 origin = new Vector3(actor.transform.position.x, transform.position.y, actor.transform.position.z);
		GameObject[] activeZombies = ZombieManager.SceneInstance.GetZombiesOnScreen();

		hits = CameraManager.CheckOverlap(GetComponent<Collider>().bounds, CameraManager.OverlapType.X, activeZombies);
                
        //sort by closeness to attack origin
        Array.Sort(hits, new GameObjectDistanceSorter(actor.gameObject));
		
		// Passes beyond the last hit end the loop at once, because targets already exceeds
		// hits.Length by then.
		int targets = maxTargets;
		for (int i = 0; i < targets; ++i)
		{
			//make sure we're coping with a zombie here
			if(hits.Length > i)
			{
				if(Tools.IsInLayerMask(hits[i], layerMask))
				{
					MovableActor target = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
					if (target != null && target.gameObject.activeSelf)
					{
						DoHitEffect(target, Actor.AimType.TORSO);
						
						if (PController != null && actor != null && DataManager.PlayerData.ActiveCharacter != null)
						{
							// Knockout
							if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 0) // Rank 0
							{
								target.KnockBack(_knockBack.Value * SkillConstants.knockoutRank0Mod, actor.FacingDirection);
								target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
								target.ApplyDOT(dotDuration, dotDps);
								// The object PlayEffect returns is handed to Destroy with a delay
								// of dotDuration, so with the default 5 seconds the flame effect
								// is removed 5 seconds after the hit.
								Destroy(GameManager.SceneInstance.PlayEffect(ref dotEffect, target), dotDuration);
							}
							else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 1) // Rank 1
							{
								target.KnockBack(_knockBack.Value * SkillConstants.knockoutRank1Mod, actor.FacingDirection);
								target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
								target.ApplyDOT(dotDuration, dotDps);
								Destroy(GameManager.SceneInstance.PlayEffect(ref dotEffect, target), dotDuration);
							}
							else // Rank 2
							{
								target.KnockBack(_knockBack.Value, actor.FacingDirection);
								target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
								target.ApplyDOT(dotDuration, dotDps);
								Destroy(GameManager.SceneInstance.PlayEffect(ref dotEffect, target), dotDuration);
							}
						}
						else
						{
							target.KnockBack(_knockBack.Value, actor.FacingDirection);
							target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
							target.ApplyDOT(dotDuration, dotDps);
							Destroy(GameManager.SceneInstance.PlayEffect(ref dotEffect, target), dotDuration);
						}
					}
				}
			}
			else
			{
				//we failed to find a zombie, give us another couple of tries if we've got them.
				targets ++;
				
				if(targets >= hits.Length)
				{
					break;
				}
			}
		}
    }
}
