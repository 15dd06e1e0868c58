using UnityEngine;

/// <summary>
/// NGUI version of the gear panel. Every slot is either its icon or its plus placeholder, never
/// both, so each branch must set the pair together.
/// </summary>
public class GearElement : TabElement
{
	public UISprite weapon1;
	public UISprite weapon2;
	public UISprite weapon3;
	public UISprite skill;

	public UISprite combo1;
	public UISprite combo2;
	public UISprite combo3;

	public UISprite item1;
	public UISprite item2;
	public UISprite item3;

	public GameObject weapon1Plus;
	public GameObject weapon2Plus;
	public GameObject weapon3Plus;
	public GameObject skillPlus;

	public GameObject combo1Plus;
	public GameObject combo2Plus;
	public GameObject combo3Plus;
	
	public GameObject item1Plus;
	public GameObject item2Plus;
	public GameObject item3Plus;
	
	public LevelReportElement highScoreElement;
	public UILabel lifetimeScore;
	
	/// <summary>
	/// Refreshes from the active character on each call. Items come from PlayerData itself rather
	/// than from the character, so they stay the same when the character changes.
	/// </summary>
	public override void Refresh()
	{
		base.Refresh();

		lifetimeScore.text = DataManager.PlayerData.Kills.ToString();
		// The high score is read as a LevelReport stored under the "High Score" attribute key, so
		// the key string must match wherever it is saved.
		highScoreElement.SetScore(DataManager.PlayerData.attributes.GetValue<LevelReport>("High Score"));

		// These locals are reused across slots. Each slot overwrites its local before reading it,
		// so no value carries over from an earlier slot.
		WeaponEntry weapon = null;
		KillComboData killCombo = null;
		ItemData item = null;
		SkillData skillData = null;
	
		weapon = DataManager.PlayerData.ActiveCharacter.EquippedWeapon1;
		
		if(weapon != null)
		{
			// The atlas is set before the sprite name so the name is looked up in the new atlas.
			weapon1.atlas = weapon.Data.atlas;
			weapon1.spriteName = weapon.Data.spriteNameDefault;
			
			//check null string before calling MakePixelPerfect so that we don't get a console error message about it.
			if(string.IsNullOrEmpty(weapon.Data.spriteNameDefault))
			{	
				// A weapon with no default sprite falls back to the large sprite, sized to its
				// native pixels and then halved. For example, a 128x96 large sprite ends up 64x48.
				// Integer division drops odd pixels, so 75 becomes 37.
				weapon1.spriteName = weapon.Data.spriteNameLarge;
				weapon1.MakePixelPerfect();
				// Halving must come after MakePixelPerfect, which would otherwise reset the size.
				weapon1.width /= 2;
				weapon1.height /= 2;
			}
			else
			{
				weapon1.MakePixelPerfect();
			}
			
			// The icon is shown and the plus hidden only after the sprite and size are final.
			weapon1.gameObject.SetActive(true);
			weapon1Plus.SetActive(false);
		}
		else
		{
			weapon1.gameObject.SetActive(false);
			weapon1Plus.SetActive(true);
		}
		
		weapon = DataManager.PlayerData.ActiveCharacter.EquippedWeapon2;
		
		if(weapon != null)
		{
			weapon2.atlas = weapon.Data.atlas;
			weapon2.spriteName = weapon.Data.spriteNameDefault;

			//check null string before calling MakePixelPerfect so that we don't get a console error message about it.
			if(string.IsNullOrEmpty(weapon.Data.spriteNameDefault))
			{	
				weapon2.spriteName = weapon.Data.spriteNameLarge;
				weapon2.MakePixelPerfect();
				weapon2.width /= 2;
				weapon2.height /= 2;
			}
			else
			{
				weapon2.MakePixelPerfect();
			}
			
			weapon2.gameObject.SetActive(true);
			weapon2Plus.SetActive(false);
		}
		else
		{
			weapon2.gameObject.SetActive(false);
			weapon2Plus.SetActive(true);
		}
		
		weapon = DataManager.PlayerData.ActiveCharacter.EquippedWeapon3;
		
		if(weapon != null)
		{
			weapon3.atlas = weapon.Data.atlas;
			weapon3.spriteName = weapon.Data.spriteNameDefault;

			//check null string before calling MakePixelPerfect so that we don't get a console error message about it.
			if(string.IsNullOrEmpty(weapon.Data.spriteNameDefault))
			{	
				weapon3.spriteName = weapon.Data.spriteNameLarge;
				weapon3.MakePixelPerfect();
				weapon3.width /= 2;
				weapon3.height /= 2;
			}
			else
			{
				weapon3.MakePixelPerfect();
			}
			
			weapon3.gameObject.SetActive(true);
			weapon3Plus.SetActive(false);
		}
		else
		{
			weapon3.gameObject.SetActive(false);
			weapon3Plus.SetActive(true);
		}
		
		if(DataManager.PlayerData.ActiveCharacter.EquippedCombo1 != null)
		{
			// An equipped combo is resolved by name through the database. A name with no entry is
			// treated like an empty slot and shows the plus.
			killCombo = KillComboDatabase.Asset.GetKillComboData(DataManager.PlayerData.ActiveCharacter.EquippedCombo1.Name);
			if(killCombo != null)
			{
				combo1.atlas = killCombo.atlas;
				combo1.spriteName = killCombo.spriteNameDefault;

				//check null string before calling MakePixelPerfect so that we don't get a console error message about it.
				if(string.IsNullOrEmpty(killCombo.spriteNameDefault))
				{	
					// Same fallback as the weapons: the large sprite is halved after pixel-perfect
					// sizing.
					combo1.spriteName = killCombo.spriteNameLarge;
					combo1.MakePixelPerfect();
					combo1.width /= 2;
					combo1.height /= 2;
				}
				else
				{
					combo1.MakePixelPerfect();
				}
				
				combo1.gameObject.SetActive(true);
				combo1Plus.SetActive(false);
			}
			else
			{
				combo1.gameObject.SetActive(false);
				combo1Plus.SetActive(true);
			}
		}
		else
		{
			combo1.gameObject.SetActive(false);
			combo1Plus.SetActive(true);
		}
		
		if(DataManager.PlayerData.ActiveCharacter.EquippedCombo2 != null)
		{
			killCombo = KillComboDatabase.Asset.GetKillComboData(DataManager.PlayerData.ActiveCharacter.EquippedCombo2.Name);
			if(killCombo != null)
			{
				combo2.atlas = killCombo.atlas;
				combo2.spriteName = killCombo.spriteNameDefault;

				//check null string before calling MakePixelPerfect so that we don't get a console error message about it.
				if(string.IsNullOrEmpty(killCombo.spriteNameDefault))
				{	
					combo2.spriteName = killCombo.spriteNameLarge;
					combo2.MakePixelPerfect();
					combo2.width /= 2;
					combo2.height /= 2;
				}
				else
				{
					combo2.MakePixelPerfect();
				}
				
				combo2.gameObject.SetActive(true);
				combo2Plus.SetActive(false);
			}
			else
			{
				combo2.gameObject.SetActive(false);
				combo2Plus.SetActive(true);
			}
		}
		else
		{
			combo2.gameObject.SetActive(false);
			combo2Plus.SetActive(true);
		}
		
		if(DataManager.PlayerData.ActiveCharacter.EquippedCombo3 != null)
		{
			killCombo = KillComboDatabase.Asset.GetKillComboData(DataManager.PlayerData.ActiveCharacter.EquippedCombo3.Name);
			if(killCombo != null)
			{
				combo3.atlas = killCombo.atlas;
				combo3.spriteName = killCombo.spriteNameDefault;

				//check null string before calling MakePixelPerfect so that we don't get a console error message about it.
				if(string.IsNullOrEmpty(killCombo.spriteNameDefault))
				{	
					combo3.spriteName = killCombo.spriteNameLarge;
					combo3.MakePixelPerfect();
					combo3.width /= 2;
					combo3.height /= 2;
				}
				else
				{
					combo3.MakePixelPerfect();
				}
				
				combo3.gameObject.SetActive(true);
				combo3Plus.SetActive(false);
			}
			else
			{
				combo3.gameObject.SetActive(false);
				combo3Plus.SetActive(true);
			}
		}
		else
		{
			combo3.gameObject.SetActive(false);
			combo3Plus.SetActive(true);
		}

		// Item data carries its atlas and sprite names directly, with no database lookup.
		item = DataManager.PlayerData.EquippedItem1;
		if(item != null)
		{
			item1.atlas = item.atlas;
			item1.spriteName = item.spriteNameDefault;

			//check null string before calling MakePixelPerfect so that we don't get a console error message about it.
			if(string.IsNullOrEmpty(item.spriteNameDefault))
			{	
				item1.spriteName = item.spriteNameLarge;
				item1.MakePixelPerfect();
				item1.width /= 2;
				item1.height /= 2;
			}
			else
			{
				item1.MakePixelPerfect();
			}
			
			item1.gameObject.SetActive(true);
			item1Plus.SetActive(false);
		}
		else
		{
			item1.gameObject.SetActive(false);
			item1Plus.SetActive(true);
		}
		
		item = DataManager.PlayerData.EquippedItem2;
		if(item != null)
		{
			item2.atlas = item.atlas;
			item2.spriteName = item.spriteNameDefault;

			//check null string before calling MakePixelPerfect so that we don't get a console error message about it.
			if(string.IsNullOrEmpty(item.spriteNameDefault))
			{	
				item2.spriteName = item.spriteNameLarge;
				item2.MakePixelPerfect();
				item2.width /= 2;
				item2.height /= 2;
			}
			else
			{
				item2.MakePixelPerfect();
			}
			
			item2.gameObject.SetActive(true);
			item2Plus.SetActive(false);
		}
		else
		{
			item2.gameObject.SetActive(false);
			item2Plus.SetActive(true);
		}
		
		item = DataManager.PlayerData.EquippedItem3;
		if(item != null)
		{
			item3.atlas = item.atlas;
			item3.spriteName = item.spriteNameDefault;

			//check null string before calling MakePixelPerfect so that we don't get a console error message about it.
			if(string.IsNullOrEmpty(item.spriteNameDefault))
			{	
				item3.spriteName = item.spriteNameLarge;
				item3.MakePixelPerfect();
				item3.width /= 2;
				item3.height /= 2;
			}
			else
			{
				item3.MakePixelPerfect();
			}
			
			item3.gameObject.SetActive(true);
			item3Plus.SetActive(false);
		}
		else
		{
			item3.gameObject.SetActive(false);
			item3Plus.SetActive(true);
		}
		
		// The skill is looked up even when nothing is equipped. A null result shows the skill
		// plus.
		skillData = SkillDatabase.Asset.GetSkillData(DataManager.PlayerData.ActiveCharacter.EquippedSkill);
		if(skillData != null)
		{
			skill.atlas = skillData.atlas;
			skill.spriteName = skillData.spriteNameDefault;

			//check null string before calling MakePixelPerfect so that we don't get a console error message about it.
			if(string.IsNullOrEmpty(skillData.spriteNameDefault))
			{	
				// Same large-sprite fallback, halved after MakePixelPerfect.
				skill.spriteName = skillData.spriteNameLarge;
				skill.MakePixelPerfect();
				skill.width /= 2;
				skill.height /= 2;
			}
			else
			{
				skill.MakePixelPerfect();
			}
			
			skill.gameObject.SetActive(true);
			skillPlus.SetActive(false);
		}
		else
		{
			skill.gameObject.SetActive(false);
			skillPlus.SetActive(true);
		}
	}
}
