/*
 * Fills a score detail popup with the player name, kill total and uppercased level display name.
 * It also shows up to ten icons: three weapons, three kill combos, three consumables and one
 * skill. SetData stores the Score and level name and calls Refresh, which looks each id up in its
 * database asset and shows or hides the matching sprite. _Show picks which of two buy buttons is
 * visible from the loaded scene name. A null Score hides every icon and returns early.
 */
using UnityEngine;

public class LeaderboardScoreInfoElement : UIElement
{
	public UISprite playerSprite;
	public UILabel playerName;
	public UILabel levelName;
	public UILabel kills;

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
	
	public GameObject mainMenuBuyButton;
	public GameObject altMenuBuyButton;
	
	private Score _score;
	/// <summary>
	/// Placeholder text used until SetData supplies the real level name.
	/// </summary>
	private string _levelName = "Level Name";
	
	protected override void _Show (string parameters)
	{
		base._Show(parameters);
		// The main menu scene gets one buy button, and every other scene gets the other.
		if(Application.loadedLevelName == "Menu_Main")
		{
			mainMenuBuyButton.SetActive(true);
			altMenuBuyButton.SetActive(false);
		}
		else
		{
			mainMenuBuyButton.SetActive(false);
			altMenuBuyButton.SetActive(true);
		}
	}
	
	public override void Refresh ()
	{
		base.Refresh ();
		
		Debug.Log("Refreshing...");
		
		
		// Without a score every icon sprite is hidden, but the text labels keep whatever they
		// showed before.
		if(_score == null)
		{
			weapon1.gameObject.SetActive(false);
			weapon2.gameObject.SetActive(false);
			weapon3.gameObject.SetActive(false);
			
			combo1.gameObject.SetActive(false);
			combo2.gameObject.SetActive(false);
			combo3.gameObject.SetActive(false);
			
			item1.gameObject.SetActive(false);
			item2.gameObject.SetActive(false);
			item3.gameObject.SetActive(false);
			skill.gameObject.SetActive(false);
			
			Logger.Log("Returning: Score == null!");
			return;
		}
		
		LevelData levelData = LevelDatabase.Asset.GetLevelData(_levelName);
		// An unknown level leaves the level label unchanged.
		if(levelData != null)
			levelName.text = levelData.displayName.ToUpper();
		playerName.text = _score.Name; 
		kills.text = _score.ScoreAmount.ToString ();
		
		// These are reassigned for each slot, and every slot either fills its sprite or hides it,
		// so no icon from a previous score survives a refresh.
		WeaponData wData = null;
		KillComboData comboData = null;
		ItemData iData = null;
		SkillData sData = null;
		
		//Weapons
		wData = WeaponDatabase.Asset.GetWeaponData(_score.Weapon1);
		if(wData != null)
		{
			weapon1.atlas = wData.atlas;
			weapon1.spriteName = wData.spriteNameDefault;
			weapon1.gameObject.SetActive(true);
			
			// When the data has no default sprite name, the large sprite is used, sized to its
			// native pixels and then halved. For example, 128x96 becomes 64x48; integer halving
			// drops odd pixels, so 75 becomes 37.
			if(string.IsNullOrEmpty(wData.spriteNameDefault))
			{
				weapon1.spriteName = wData.spriteNameLarge;
				weapon1.MakePixelPerfect();
				weapon1.width /= 2;
				weapon1.height /= 2;
			}
			else
			{
				weapon1.MakePixelPerfect ();
			}
		}
		else
		{
			weapon1.gameObject.SetActive(false);
		}
		
		// The same default-or-halved-large rule repeats for every slot below.
		wData = WeaponDatabase.Asset.GetWeaponData(_score.Weapon2);
		if(wData != null)
		{
			weapon2.atlas = wData.atlas;
			weapon2.spriteName = wData.spriteNameDefault;	
			weapon2.gameObject.SetActive(true);
			
			if(string.IsNullOrEmpty(wData.spriteNameDefault))
			{
				weapon2.spriteName = wData.spriteNameLarge;
				weapon2.MakePixelPerfect();
				weapon2.width /= 2;
				weapon2.height /= 2;
			}
			else
			{
				weapon2.MakePixelPerfect ();
			}
		}
		else
		{
			weapon2.gameObject.SetActive(false);
		}
		
		wData = WeaponDatabase.Asset.GetWeaponData(_score.Weapon3);
		if(wData != null)
		{
			weapon3.atlas = wData.atlas;
			weapon3.spriteName = wData.spriteNameDefault;
			weapon3.gameObject.SetActive(true);
			
			if(string.IsNullOrEmpty(wData.spriteNameDefault))
			{
				weapon3.spriteName = wData.spriteNameLarge;
				weapon3.MakePixelPerfect();
				weapon3.width /= 2;
				weapon3.height /= 2;
			}
			else
			{
				weapon3.MakePixelPerfect ();
			}
		}
		else
		{
			weapon3.gameObject.SetActive(false);
		}

		//Combo
		comboData = KillComboDatabase.Asset.GetKillComboData(_score.Combo1);
		// Combo ids resolve through the kill combo database; a null result hides the slot.
		if(comboData != null)
		{
			combo1.atlas = comboData.atlas;
			combo1.spriteName = comboData.spriteNameDefault;
			combo1.gameObject.SetActive(true);
			
			if(string.IsNullOrEmpty(comboData.spriteNameDefault))
			{
				combo1.spriteName = comboData.spriteNameLarge;
				combo1.MakePixelPerfect();
				combo1.width /= 2;
				combo1.height /= 2;
			}
			else
			{
				combo1.MakePixelPerfect ();
			}
		}
		else
		{
			combo1.gameObject.SetActive(false);
		}
		
		comboData = KillComboDatabase.Asset.GetKillComboData(_score.Combo2);
		if(comboData != null)
		{
			combo2.atlas = comboData.atlas;
			combo2.spriteName = comboData.spriteNameDefault;
			combo2.gameObject.SetActive(true);
			
			if(string.IsNullOrEmpty(comboData.spriteNameDefault))
			{
				combo2.spriteName = comboData.spriteNameLarge;
				combo2.MakePixelPerfect();
				combo2.width /= 2;
				combo2.height /= 2;
			}
			else
			{
				combo2.MakePixelPerfect ();
			}
		}
		else
		{
			combo2.gameObject.SetActive(false);
		}
		
		comboData = KillComboDatabase.Asset.GetKillComboData(_score.Combo3);
		if(comboData != null)
		{
			combo3.atlas = comboData.atlas;
			combo3.spriteName = comboData.spriteNameDefault;
			combo3.gameObject.SetActive(true);
			
			if(string.IsNullOrEmpty(comboData.spriteNameDefault))
			{
				combo3.spriteName = comboData.spriteNameLarge;
				combo3.MakePixelPerfect();
				combo3.width /= 2;
				combo3.height /= 2;
			}
			else
			{
				combo3.MakePixelPerfect ();
			}
		}
		else
		{
			combo3.gameObject.SetActive(false);
		}
		
		//Items
		iData = ItemDatabase.Asset.GetItemData(_score.Consumable1);
		// Consumable ids from the score fill the three item sprites.
		if(iData != null)
		{
			item1.atlas = iData.atlas;
			item1.spriteName = iData.spriteNameDefault;
			item1.gameObject.SetActive(true);
			
			if(string.IsNullOrEmpty(iData.spriteNameDefault))
			{
				item1.spriteName = iData.spriteNameLarge;
				item1.MakePixelPerfect();
				item1.width /= 2;
				item1.height /= 2;
			}
			else
			{
				item1.MakePixelPerfect ();
			}
			
		}
		else
		{
			item1.gameObject.SetActive(false);
		}
		
		iData = ItemDatabase.Asset.GetItemData(_score.Consumable2);
		if(iData != null)
		{
			item2.atlas = iData.atlas;
			item2.spriteName = iData.spriteNameDefault;
			item2.gameObject.SetActive(true);
			
			if(string.IsNullOrEmpty(iData.spriteNameDefault))
			{
				item2.spriteName = iData.spriteNameLarge;
				item2.MakePixelPerfect();
				item2.width /= 2;
				item2.height /= 2;
			}
			else
			{
				item2.MakePixelPerfect ();
			}
			
		}
		else
		{
			item2.gameObject.SetActive(false);
		}
		
		iData = ItemDatabase.Asset.GetItemData(_score.Consumable3);
		if(iData != null)
		{
			item3.atlas = iData.atlas;
			item3.spriteName = iData.spriteNameDefault;
			item3.gameObject.SetActive(true);

			if(string.IsNullOrEmpty(iData.spriteNameDefault))
			{
				item3.spriteName = iData.spriteNameLarge;
				item3.MakePixelPerfect();
				item3.width /= 2;
				item3.height /= 2;
			}
			else
			{
				item3.MakePixelPerfect ();
			}
			
		}
		else
		{
			item3.gameObject.SetActive(false);
		}
		
		//Skill
		if(!string.IsNullOrEmpty(_score.Perk) && _score.Perk != "None")
		{
			// The perk string must exactly match a SkillType member name, because this Enum.Parse
			// overload is case-sensitive; other text throws and is caught below.
			try 
			{
				sData = SkillDatabase.Asset.GetSkillData((SkillType)System.Enum.Parse(typeof(SkillType),_score.Perk));
			}
			catch (System.Exception ex)
			{
				// A bad perk name only logs and hides the skill icon; the rest of the popup has
				// already been filled.
				Logger.LogError("Exception caught for LeaderboardScoreInfoElement. Exception: " + ex.Message.ToString() +"\nSource: " + ex.Source.ToString() + "\nTrace: \n" + ex.StackTrace.ToString());
				sData = null;
			}
		}
		else
		{
			// An empty perk or the literal "None" means no skill icon.
			sData = null;
		}
		
		if(sData != null)
		{
			skill.atlas = sData.atlas;
			skill.spriteName = sData.spriteNameDefault;
			skill.gameObject.SetActive(true);
			
			if(string.IsNullOrEmpty(sData.spriteNameDefault))
			{
				skill.spriteName = sData.spriteNameLarge;
				skill.MakePixelPerfect();
				skill.width /= 2;
				skill.height /= 2;
			}
			else
			{
				skill.MakePixelPerfect ();
			}
		}
		else
		{
			skill.gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// The leaderboard row calls this just before Show, and the immediate Refresh means the content
	/// is ready by then.
	/// </summary>
	public void SetData(Score score, string levelName)
	{
		_score = score;
		_levelName = levelName;
		Refresh();
	}
}
