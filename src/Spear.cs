/*
 * Spear melee attack that hits up to maxTargets zombies overlapping the weapon's collider on x,
 * nearest first, and rewards streaks of predicted kills. OnEnable sets killsToBonus from the
 * character's Spear rank. DoAttack keeps killCount across attacks and adds one to the scene's
 * killStreakCount each time that count reaches killsToBonus, then starts the count over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Spear : PlayerWeapon 
{
	private int killCount = 0;
	public int killsToBonus = 5;
		
	override protected void OnEnable()
	{
		base.OnEnable();
		
		// Ranks 0 to 5 map to 5, 5, 4, 3, 2 and 1 kills; any other rank keeps the current value.
		switch (DataManager.PlayerData.ActiveCharacter.GetWeaponRank("Spear"))
		{
			case 0:
				killsToBonus = 5;
				break;
			case 1:
				killsToBonus = 5;
				break;
			case 2:
				killsToBonus = 4;
				break;
			case 3:
				killsToBonus = 3;
				break;
			case 4:
				killsToBonus = 2;
				break;
			case 5:
				killsToBonus = 1;
				break;
		}
	}
	
    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
		yield return new WaitForSeconds(delay);
		
		AudioController.Play("Spear");
		
		GameObject[] hits = new GameObject[0];
		//get list of all zombies in range
		Vector3 origin = new Vector3(actor.transform.position.x, transform.position.y, actor.transform.position.z);
		GameObject[] activeZombies = ZombieManager.SceneInstance.GetZombiesOnScreen();
		
		hits = CameraManager.CheckOverlap(GetComponent<Collider>().bounds, CameraManager.OverlapType.X, activeZombies);
                
        //sort by closeness to attack origin
        Array.Sort(hits, new GameObjectDistanceSorter(actor.gameObject));
		
		int targets = maxTargets;
		// The loop ends soon after it runs out of hits: once i reaches hits.Length, targets grows
		// by one and the break fires because targets is already at least hits.Length. With 2 hits
		// and maxTargets of 3, two targets are struck and the third pass breaks.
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
								// Health is read before DealDamage, so the check predicts whether
								// this hit kills; for example, 8 health and 10 damage give -2,
								// which counts as a kill.
								if (target.Health - Damage <= 0.0f) // Killed the target
								{
									killCount++;
									
									if (killCount >= killsToBonus)
									{
										GameManager.SceneInstance.killStreakCount += 1;
										killCount = 0;
									}
								}
								target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
							}
							else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 1) // Rank 1
							{
								target.KnockBack(_knockBack.Value * SkillConstants.knockoutRank1Mod, actor.FacingDirection);
								if (target.Health - Damage <= 0.0f) // Killed the target
								{
									killCount++;
									
									if (killCount >= killsToBonus)
									{
										GameManager.SceneInstance.killStreakCount += 1;
										killCount = 0;
									}
								}
								target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
							}
							else // Rank 2
							{
								// Any knockout rank other than 0 or 1 uses the unscaled knockback.
								target.KnockBack(_knockBack.Value, actor.FacingDirection);
								if (target.Health - Damage <= 0.0f) // Killed the target
								{
									killCount++;
									
									if (killCount >= killsToBonus)
									{
										GameManager.SceneInstance.killStreakCount += 1;
										killCount = 0;
									}
								}
								target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
							}
						}
						else
						{
							// Without a player controller, actor or active character, the hit
							// still lands but no kill is counted toward the bonus.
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
				
				if(targets >= hits.Length)
				{
					break;
				}
			}
		}
    }
}
