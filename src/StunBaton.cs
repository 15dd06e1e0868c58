/*
 * Stun baton melee attack. Like the spear, it strikes up to maxTargets on-screen zombies
 * overlapping its collider, nearest first, but it skips dead ones, zaps them, slows each hit for
 * stunDuration and points any player companion at it. OnEnable reads the Baton rank for the slow
 * length, rescales rateOfFire by the Speed Freak skill and falls back to the scene's player
 * controller when no actor is assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StunBaton : PlayerWeapon 
{
	public float stunDuration = 0.5f;
	
	private float speedFreakMod = 1f;
		
	override protected void OnEnable()
	{
		base.OnEnable();
		
		// Ranks 0 to 5 give 0.5, 0.75, 0.75, 1.0, 1.0 and 1.25 seconds; other ranks keep the
		// current duration.
		switch (DataManager.PlayerData.ActiveCharacter.GetWeaponRank("Baton"))
		{
			case 0:
				stunDuration = 0.5f;
				break;
			case 1:
				stunDuration = 0.75f;
				break;
			case 2:
				stunDuration = 0.75f;
				break;
			case 3:
				stunDuration = 1.0f;
				break;
			case 4:
				stunDuration = 1.0f;
				break;
			case 5:
				stunDuration = 1.25f;
				break;
		}
		
		// The modifier of the last enable is divided out first, so repeated enables do not compound
		// it. A rank above 2 applies none.
		rateOfFire /= speedFreakMod;
		speedFreakMod = 1f;
		if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPEED_FREAK) == 0)
		{
			speedFreakMod = SkillConstants.speedFreakRank0Mod;
		}
		else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPEED_FREAK) == 1)
		{
			speedFreakMod = SkillConstants.speedFreakRank1Mod;
		}
		else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPEED_FREAK) == 2)
		{
			speedFreakMod = SkillConstants.speedFreakRank2Mod;
		}
		// Example: with a rate of 10 and a modifier of 1.2 the rate becomes 12; on the next enable
		// it is first divided back to 10 and then scaled again.
		rateOfFire *= speedFreakMod;
		// SetData replaces a rate scaled before the data was set.
		if (!_dataIsSet)
		{
			// Resetting to 1 makes the next enable divide by 1, which leaves the replaced rate
			// untouched.
			speedFreakMod = 1f;
		}
		
		if(actor == null)
		{
			// DoAttack reads actor for position, sorting and facing, so it must be set before an
			// attack runs.
			actor = GameManager.SceneInstance.playerController;
		}	
	}
	
    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
		yield return new WaitForSeconds(delay);
		
		AudioController.Play("Whoosh");
		
		GameObject[] hits = new GameObject[0];
		//get list of all zombies in range
		Vector3 origin = new Vector3(actor.transform.position.x, transform.position.y, actor.transform.position.z);
		GameObject[] activeZombies = ZombieManager.SceneInstance.GetZombiesOnScreen();
		
		hits = CameraManager.CheckOverlap(GetComponent<Collider>().bounds, CameraManager.OverlapType.X, activeZombies);
                
        //sort by closeness to attack origin
        Array.Sort(hits, new GameObjectDistanceSorter(actor.gameObject));
		
		int targets = maxTargets;
		for (int i = 0; i < targets; ++i)
		{
			//make sure we're coping with a zombie here
			if(hits.Length > i)
			{
				if(Tools.IsInLayerMask(hits[i], layerMask))
				{
					MovableActor target = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
					// IsDead is checked so that a corpse still in the overlap is not hit, zapped
					// or made a companion target.
					if (target != null && target.gameObject.activeSelf && !target.IsDead)
					{
						DoHitEffect(target, Actor.AimType.TORSO);
                        AudioController.Play("Zap");
						
						if (PController != null && actor != null && DataManager.PlayerData.ActiveCharacter != null)
						{
							// Knockout
							if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 0) // Rank 0
							{
								target.KnockBack(_knockBack.Value * SkillConstants.knockoutRank0Mod, actor.FacingDirection);
								target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
								// The slow and companion targeting happen in every knockout
								// branch; only the knockback scale differs between them.
								target.ApplyStatusEffect("SLOW", MovableActor.ActorStatusEffectType.SLOW, stunDuration, 1.0f);
								
								if (GameManager.SceneInstance.playerCompanion != null)
								{
									GameManager.SceneInstance.playerCompanion.SetAttackTarget(target);
								}
							}
							else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 1) // Rank 1
							{
								target.KnockBack(_knockBack.Value * SkillConstants.knockoutRank1Mod, actor.FacingDirection);
								target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
								target.ApplyStatusEffect("SLOW", MovableActor.ActorStatusEffectType.SLOW, stunDuration, 1.0f);
								
								if (GameManager.SceneInstance.playerCompanion != null)
								{
									GameManager.SceneInstance.playerCompanion.SetAttackTarget(target);
								}
							}
							else // Rank 2
							{
								target.KnockBack(_knockBack.Value, actor.FacingDirection);
								target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
								target.ApplyStatusEffect("SLOW", MovableActor.ActorStatusEffectType.SLOW, stunDuration, 1.0f);
								
								if (GameManager.SceneInstance.playerCompanion != null)
								{
									GameManager.SceneInstance.playerCompanion.SetAttackTarget(target);
								}
							}
						}
						else
						{
							// This fallback applies no slow and sets no companion target, only
							// knockback and damage.
							target.KnockBack(_knockBack.Value, actor.FacingDirection);
							target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
						}
					}
				}
			}
			else
			{
				//we failed to find a zombie, give us another couple of tries if we've got them.
				targets ++;
				
				// Once i passes the last hit, targets is already past hits.Length, so the loop
				// breaks on the first such pass.
				if(targets >= hits.Length)
				{
					break;
				}
			}
		}
    }
}
