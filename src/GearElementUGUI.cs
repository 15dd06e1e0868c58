/*
 * Fills the gear panel's three kill-combo icons, the skill icon and the skin icon from the active
 * character's equipped data. Each combo, and the skill, resolves a sprite name (the default name,
 * or the large name when the default is empty) and loads it with Resources.Load. When a sprite
 * loads, the slot shows it at the large size; when anything on that path is missing, it shows the
 * fallback sprite at the small size. The skin icon only swaps its sprite and keeps its current
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearElementUGUI : UIElement 
{
	public Image combo1;
	public Image combo2;
	public Image combo3;
	public Image skill;
	public Image skin;
	public Sprite defaultSprite;
	public Sprite defaultSkillSprite;
	public Sprite defaultSkinSprite;
    /// <summary>
    /// Side lengths in UI units written to each combo image's sizeDelta: square 80x80 for a loaded
    /// icon, 40x40 for the fallback sprite.
    /// </summary>
    public float smallSpriteSize = 40.0f;
    public float largeSpriteSize = 80.0f;
    /// <summary>
    /// The skill slot uses its own pair, 60 for the fallback skill sprite and 80 for a loaded one.
    /// </summary>
    public float smallSkillSpriteSize = 60.0f;
    public float largeSkillSpriteSize = 80.0f;
    
	public override void Refresh()
	{
		KillComboData killCombo = null;
		Sprite mySprite = null;
		string spriteName = string.Empty;
	
		//Combo 1		
		if(DataManager.PlayerData.ActiveCharacter.EquippedCombo1 != null)
		{
			// The equipped combo is looked up by name; a null result from the database is shown
			// the same way as an empty combo slot.
			killCombo = KillComboDatabase.Asset.GetKillComboData(DataManager.PlayerData.ActiveCharacter.EquippedCombo1.Name);
			if(killCombo != null)
			{
				if(string.IsNullOrEmpty(killCombo.spriteNameDefault))
				{
					spriteName = killCombo.spriteNameLarge;
				}
				else
				{
					spriteName = killCombo.spriteNameDefault;
				}
				// An empty name skips the load, which leaves mySprite null so the fallback branch
				// runs.
				if(spriteName != string.Empty)
					mySprite = Resources.Load<Sprite>(spriteName);
				if(mySprite != null)
				{
    	            combo1.sprite = mySprite;
    	            combo1.rectTransform.sizeDelta = new Vector2(largeSpriteSize, largeSpriteSize);
				}
				else
				{
                    combo1.sprite = defaultSprite;
                    combo1.rectTransform.sizeDelta = new Vector2(smallSpriteSize, smallSpriteSize);
				}
			}
			else
			{
                combo1.sprite = defaultSprite;
                combo1.rectTransform.sizeDelta = new Vector2(smallSpriteSize, smallSpriteSize);
			}
		}
		else
		{
            combo1.sprite = defaultSprite;
            combo1.rectTransform.sizeDelta = new Vector2(smallSpriteSize, smallSpriteSize);
		}
		
		
		//Combo 2
		killCombo = null;
		// These resets are needed because mySprite is only assigned when a name is found; without
		// them a combo that resolves to an empty name would show the previous slot's icon at the
		// large size.
		mySprite = null;
		spriteName = string.Empty;
		if(DataManager.PlayerData.ActiveCharacter.EquippedCombo2 != null)
		{
			killCombo = KillComboDatabase.Asset.GetKillComboData(DataManager.PlayerData.ActiveCharacter.EquippedCombo2.Name);
			if(killCombo != null)
			{
				if(string.IsNullOrEmpty(killCombo.spriteNameDefault))
				{
					spriteName = killCombo.spriteNameLarge;
				}
				else
				{
					spriteName = killCombo.spriteNameDefault;
				}
				if(spriteName != string.Empty)
					mySprite = Resources.Load<Sprite>(spriteName);
				if(mySprite != null)
				{
    	            combo2.sprite = mySprite;
    	            combo2.rectTransform.sizeDelta = new Vector2(largeSpriteSize, largeSpriteSize);
				}
				else
				{
                    combo2.sprite = defaultSprite;
                    combo2.rectTransform.sizeDelta = new Vector2(smallSpriteSize, smallSpriteSize);
				}
			}
			else
			{
                combo2.sprite = defaultSprite;
                combo2.rectTransform.sizeDelta = new Vector2(smallSpriteSize, smallSpriteSize);
			}
		}
		else
		{
            combo2.sprite = defaultSprite;
            combo2.rectTransform.sizeDelta = new Vector2(smallSpriteSize, smallSpriteSize);
		}
		
		//Combo 3
        killCombo = null;
        // The same reset before combo 3, for the same reason.
        mySprite = null;
        spriteName = string.Empty;
        if(DataManager.PlayerData.ActiveCharacter.EquippedCombo3 != null)
        {
        	killCombo = KillComboDatabase.Asset.GetKillComboData(DataManager.PlayerData.ActiveCharacter.EquippedCombo3.Name);
        	if(killCombo != null)
        	{
				if(string.IsNullOrEmpty(killCombo.spriteNameDefault))
				{
					spriteName = killCombo.spriteNameLarge;
				}
				else
				{
					spriteName = killCombo.spriteNameDefault;
				}
				if(spriteName != string.Empty)
					mySprite = Resources.Load<Sprite>(spriteName);
				if(mySprite != null)
				{
    	            combo3.sprite = mySprite;
    	            combo3.rectTransform.sizeDelta = new Vector2(largeSpriteSize, largeSpriteSize);
				}
				else
				{
                    combo3.sprite = defaultSprite;
                    combo3.rectTransform.sizeDelta = new Vector2(smallSpriteSize, smallSpriteSize);
				}
			}
			else
			{
                combo3.sprite = defaultSprite;
                combo3.rectTransform.sizeDelta = new Vector2(smallSpriteSize, smallSpriteSize);
			}
		}
		else
		{
            combo3.sprite = defaultSprite;
            combo3.rectTransform.sizeDelta = new Vector2(smallSpriteSize, smallSpriteSize);
		}

		// The skill slot uses separate locals, so the state left over from the combo slots cannot
		// affect it.
		SkillData skillData = null;
		Sprite mySkillSprite = null;
		string skillSpriteName = string.Empty;
		skillData = SkillDatabase.Asset.GetSkillData(DataManager.PlayerData.ActiveCharacter.EquippedSkill);
		if(skillData != null)
		{
			if(string.IsNullOrEmpty(skillData.spriteNameDefault))
			{
				skillSpriteName = skillData.spriteNameLarge;
			}
			else
			{
				skillSpriteName = skillData.spriteNameDefault;
			}
			if(skillSpriteName != string.Empty)
				mySkillSprite = Resources.Load<Sprite>(skillSpriteName);
			if(mySkillSprite != null)
			{
				skill.sprite = mySkillSprite;
                skill.rectTransform.sizeDelta = new Vector2(largeSkillSpriteSize, largeSkillSpriteSize);
			}
			else
			{
                skill.sprite = defaultSkillSprite;
                skill.rectTransform.sizeDelta = new Vector2(smallSkillSpriteSize, smallSkillSpriteSize);
			}
		}
		else
		{
            skill.sprite = defaultSkillSprite;
            skill.rectTransform.sizeDelta = new Vector2(smallSkillSpriteSize, smallSkillSpriteSize);
		}
		
		Sprite mySkinSprite = null;
		// The key is built from the character's name and skin, so a character named Hero on skin 2
		// loads "Icon_Hero_2".
		string skinSpriteName = "Icon_" + DataManager.PlayerData.ActiveCharacter.Name + "_" + DataManager.PlayerData.ActiveCharacter.Skin;
		if(!string.IsNullOrEmpty(skinSpriteName))
		{
			mySkinSprite = Resources.Load<Sprite>(skinSpriteName);
			if(mySkinSprite != null)
			{
				skin.sprite = mySkinSprite;
			}
			else
			{
				// A missing skin icon falls back to defaultSkinSprite, and the image's size is
				// left as it was.
				skin.sprite = defaultSkinSprite;
			}
		}
		else
		{
			skin.sprite = defaultSkinSprite;
		}
	}
}
