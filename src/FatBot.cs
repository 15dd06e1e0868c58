/*
 * A companion melee bot whose stats come from the player's weapon rank and skills. Start first
 * lets CompanionAI register it and pick a target, then shows the normal sprite and applies the
 * FatBot rank table. After that it scales damage, rate of fire and health by the DESTROYER,
 * SPEED_FREAK and CARETAKER skill ranks. Update runs the companion logic and ties animation speed
 * to whether the bot moved, while Attack plays a sound and a brief sprite swap.
 */
using UnityEngine;
using System.Collections;

public class FatBot : DirectAttackBot
{
	public UnityEngine.GameObject attackSprite;
	public UnityEngine.GameObject normalSprite;

	public UISpriteAnimation spriteAnimator;
	/// <summary>
	/// Captured in Start from the animator so Update can restore it after freezing playback at 0.
	/// </summary>
	private int animationInitialFPS;

	#region Cute syntactic sugar

	/// <summary>
	/// Plays the sound, runs the base attack, fires the weapon with no target and swaps to the
	/// attack sprite for 0.2 s. The coroutine runs on CoroutineManager.Instance, so its life
	/// follows that object rather than this bot.
	/// </summary>
	public override void Attack()
	{
		AudioController.Play("FatBotAttack");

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
		
		// Ranks outside 0..5 fall through and keep the inspector values, as does a bot with no
		// active character or weapon.
		if(DataManager.PlayerData.ActiveCharacter != null && activeWeapon != null)
		switch(DataManager.PlayerData.ActiveCharacter.GetWeaponRank("FatBot"))
		{
			case 0:
				maxHealth = 35;
				_health = 35;
				activeWeapon.minDamage = 8;
				activeWeapon.maxDamage = 8;
				break;
			case 1:
				maxHealth = 35;
				_health = 35;
				activeWeapon.minDamage = 12;
				activeWeapon.maxDamage = 12;
				break;
			case 2:
				maxHealth = 45;
				_health = 45;
				activeWeapon.minDamage = 12;
				activeWeapon.maxDamage = 12;
				break;
			case 3:
				maxHealth = 45;
				_health = 45;
				activeWeapon.minDamage = 16;
				activeWeapon.maxDamage = 16;
				break;
			case 4:
				maxHealth = 55;
				_health = 55;
				activeWeapon.minDamage = 16;
				activeWeapon.maxDamage = 16;
				break;
			case 5:
				maxHealth = 55;
				_health = 55;
				activeWeapon.minDamage = 22;
				activeWeapon.maxDamage = 22;
				break;
		}

		// Skill modifiers run after the rank table, so they scale the rank values, and damage and
		// health are floored; e.g. rank 3 damage 16 under a modifier of 1.25 becomes 20. Skill
		// ranks other than 0..2 leave values unchanged.
		if (DataManager.PlayerData.ActiveCharacter != null)
		{
			if (activeWeapon != null)
			{
				if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.DESTROYER) == 0)
				{
					activeWeapon.minDamage = Mathf.FloorToInt(activeWeapon.minDamage * SkillConstants.destroyerRank0Mod);
					activeWeapon.maxDamage = Mathf.FloorToInt(activeWeapon.maxDamage * SkillConstants.destroyerRank0Mod);
				}
				else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.DESTROYER) == 1)
				{
					activeWeapon.minDamage = Mathf.FloorToInt(activeWeapon.minDamage * SkillConstants.destroyerRank1Mod);
					activeWeapon.maxDamage = Mathf.FloorToInt(activeWeapon.maxDamage * SkillConstants.destroyerRank1Mod);
				}
				else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.DESTROYER) == 2)
				{
					activeWeapon.minDamage = Mathf.FloorToInt(activeWeapon.minDamage * SkillConstants.destroyerRank2Mod);
					activeWeapon.maxDamage = Mathf.FloorToInt(activeWeapon.maxDamage * SkillConstants.destroyerRank2Mod);
				}

				if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPEED_FREAK) == 0)
				{
					activeWeapon.rateOfFire *= SkillConstants.speedFreakRank0Mod;
				}
				else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPEED_FREAK) == 1)
				{
					activeWeapon.rateOfFire *= SkillConstants.speedFreakRank1Mod;						
				}
				else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPEED_FREAK) == 2)
				{
					activeWeapon.rateOfFire *= SkillConstants.speedFreakRank2Mod;
				}

				
			}

			// Caretaker applies even with no weapon, and scales _health along with maxHealth so a
			// fresh bot starts at full health.
			if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.CARETAKER) == 0)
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

		if (spriteAnimator != null)
		{
			animationInitialFPS = spriteAnimator.framesPerSecond;
		}
	}

	protected override void Update()
	{
		base.Update();

		// Animate me thoroughly
		if (spriteAnimator != null)
		{
			// moving was set during base.Update this frame, so the walk animation plays only while
			// the bot actually steps and freezes on its current frame otherwise.
			if (moving)
			{
				spriteAnimator.framesPerSecond = animationInitialFPS;
			}
			else
			{
				spriteAnimator.framesPerSecond = 0;
			}
		}
	}

	// Play the attack sprite for our bot
	private IEnumerator PlayAttackSprites(float delay)
	{
		if (normalSprite != null)
		{
			normalSprite.SetActive(false);
		}
		
		if (attackSprite != null)
		{
			attackSprite.SetActive(true);
		}
			
		// Sprites swap back after delay seconds; a second Attack within that window starts another
		// coroutine whose restore lands later.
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
