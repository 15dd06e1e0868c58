/*
 * A ranged companion bot configured from the player's StingerBot weapon rank and skills. Start
 * lets CompanionAI set range and target and resets the sprites. It then applies a rank table that
 * also sets weapon range and attackRange, followed by the DESTROYER, SPEED_FREAK and CARETAKER
 * modifiers. It has no sprite animator, so idle and moving look the same, and targeting and firing
 * come from the inherited Update.
 */
using UnityEngine;
using System.Collections;

public class StingerBot : DirectAttackBot 
{
	public UnityEngine.GameObject attackSprite;
	public UnityEngine.GameObject normalSprite;


	#region Cute syntactic sugar

	/// <summary>
	/// Same sequence as FatBot's Attack with its own sound: the weapon fires with no target and the
	/// attack sprite shows for 0.2 s.
	/// </summary>
	public override void Attack()
	{
		AudioController.Play("StingerBotAttack");

		base.Attack();

		activeWeapon.Attack(null);
		
		CoroutineManager.Instance.StartCoroutine(PlayAttackSprites(.2f));
	}

	#endregion

	protected override void Start()
	{
		base.Start();

		if (normalSprite != null)
		{
			normalSprite.SetActive(true);
		}

		if (attackSprite != null)
		{
			attackSprite.SetActive(false);
		}

		// Ranks outside 0..5 keep the inspector values, as does a bot with no active character or
		// weapon.
		if(DataManager.PlayerData.ActiveCharacter != null && activeWeapon != null)
		switch(DataManager.PlayerData.ActiveCharacter.GetWeaponRank("StingerBot"))
		{
			case 0:
				maxHealth = 15;
				_health = 15;
				activeWeapon.minDamage = 12;
				activeWeapon.maxDamage = 36;
				activeWeapon.Range = 100;
				// attackRange.Count tracks the weapon Range at each rank, so the distance at which
				// DirectAttackBot fires matches weapon reach; e.g. rank 5 sets both to 400.
				attackRange.Count = 100;
				break;
			case 1:
				maxHealth = 20;
				_health = 20;
				activeWeapon.minDamage = 12;
				activeWeapon.maxDamage = 36;
				activeWeapon.Range = 100;
				attackRange.Count = 100;
				break;
			case 2:
				maxHealth = 20;
				_health = 20;
				activeWeapon.minDamage = 12;
				activeWeapon.maxDamage = 36;
				activeWeapon.Range = 200;
				attackRange.Count = 200;
				break;
			case 3:
				maxHealth = 20;
				_health = 20;
				activeWeapon.minDamage = 24;
				activeWeapon.maxDamage = 48;
				activeWeapon.Range = 200;
				attackRange.Count = 200;
				break;
			case 4:
				maxHealth = 25;
				_health = 25;
				activeWeapon.minDamage = 24;
				activeWeapon.maxDamage = 48;
				activeWeapon.Range = 200;
				attackRange.Count = 200;
				break;
			case 5:
				maxHealth = 25;
				_health = 25;
				activeWeapon.minDamage = 24;
				activeWeapon.maxDamage = 48;
				activeWeapon.Range = 400;
				attackRange.Count = 400;
				break;
		}
		

		// Order matters: skill modifiers scale the rank values just set, with damage floored; e.g.
		// min 24 and max 48 at rank 3 under a modifier of 1.5 become 36 and 72.
		if(DataManager.PlayerData.ActiveCharacter != null)
		{
			if(activeWeapon != null)
			{
				if(DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.DESTROYER) == 0)
				{
					activeWeapon.minDamage = Mathf.FloorToInt(activeWeapon.minDamage * SkillConstants.destroyerRank0Mod);
					activeWeapon.maxDamage = Mathf.FloorToInt(activeWeapon.maxDamage * SkillConstants.destroyerRank0Mod);
				}
				else if(DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.DESTROYER) == 1)
				{
					activeWeapon.minDamage = Mathf.FloorToInt(activeWeapon.minDamage * SkillConstants.destroyerRank1Mod);
					activeWeapon.maxDamage = Mathf.FloorToInt(activeWeapon.maxDamage * SkillConstants.destroyerRank1Mod);
				}
				else if(DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.DESTROYER) == 2)
				{
					activeWeapon.minDamage = Mathf.FloorToInt(activeWeapon.minDamage * SkillConstants.destroyerRank2Mod);
					activeWeapon.maxDamage = Mathf.FloorToInt(activeWeapon.maxDamage * SkillConstants.destroyerRank2Mod);
				}

				
				// SPEED_FREAK only touches rateOfFire; ranks outside 0..2 leave it as is.
				if(DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPEED_FREAK) == 0)
				{
					activeWeapon.rateOfFire *= SkillConstants.speedFreakRank0Mod;

				}
				else if(DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPEED_FREAK) == 1)
				{
					activeWeapon.rateOfFire *= SkillConstants.speedFreakRank1Mod;						
				}
				else if(DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPEED_FREAK) == 2)
				{
					activeWeapon.rateOfFire *= SkillConstants.speedFreakRank2Mod;
				}
			}
			
			// Runs even without a weapon; _health is scaled with maxHealth so the bot starts full,
			// e.g. 25 at rank 4 under a modifier of 1.2 floors to 30 for both.
			if(DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.CARETAKER) == 0)
			{
				maxHealth = Mathf.FloorToInt((float)maxHealth * SkillConstants.caretakerRank0Mod);
				_health = Mathf.FloorToInt((float)_health * SkillConstants.caretakerRank0Mod);
			}
			else if(DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.CARETAKER) == 1)
			{
				maxHealth = Mathf.FloorToInt((float)maxHealth * SkillConstants.caretakerRank1Mod);
				_health = Mathf.FloorToInt((float)_health * SkillConstants.caretakerRank1Mod);
			}
			else if(DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.CARETAKER) == 2)
			{
				maxHealth = Mathf.FloorToInt((float)maxHealth * SkillConstants.caretakerRank2Mod);
				_health = Mathf.FloorToInt((float)_health * SkillConstants.caretakerRank2Mod);
			}
		}
	}

	// Play the attack sprite for our bot
	private IEnumerator PlayAttackSprites(float delay)
	{
		// The two sprites are toggled as a pair; either may be unassigned and is then skipped.
		if (normalSprite != null)
		{
			normalSprite.SetActive(false);
		}
		
		if (attackSprite != null)
		{
			attackSprite.SetActive(true);
		}
			
		yield return new WaitForSeconds(delay);
		
		if (normalSprite != null)
		{
			normalSprite.SetActive(true);
		}		
		
		if (attackSprite != null)
		{
			attackSprite.SetActive(false);
		}
	}
}
