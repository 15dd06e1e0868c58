using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
#if UNITY_EDITOR
using UnityEditor;
#endif
public class SkillStoreElementUGUI : UIElement
{
	public Image selectedOutline;
	public Image deselectedOutline;

	public GameObject lockParent;
	public GameObject comingSoonParent;
	public Text lockedKills;
	public Text lockedKillsRequired;
	public Image skillIcon;
	public Text skillName;
	public Text description;
	public RankBarSpritesUGUI rankControl;
	public GameObject purchaseButton;
	public GameObject equipButton;
	public GameObject unequipButton;
	public CenterWidget[] centerWidgets;
	
	[System.NonSerialized]
	public SkillData _pData = null;
	
	private int _perkRank = 0;
	private bool _didComeFromLoadout = false;
	
	public List<ImageColorSwap> imagesToSwap = new List<ImageColorSwap>();
	public List<FontColorSwap> fontsToSwap = new List<FontColorSwap>();
	
	public override void Refresh()
	{
		base.Refresh();
		
		if (_pData != null)
		{
			if (_pData.isComingSoon)
			{
				comingSoonParent.SetActive(true);
			}
			else if (_pData.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
			{
				lockParent.SetActive(false);
				comingSoonParent.SetActive(false);
				description.gameObject.SetActive(true);
			}
			else
			{
				lockedKills.text = DataManager.PlayerData.PlayerLevel.ToString();
				lockedKillsRequired.text = _pData.progressionData.levelRequired.ToString();
				lockParent.SetActive(true);
				comingSoonParent.SetActive(false);
				
				rankControl.gameObject.SetActive(false);
				description.gameObject.SetActive(false);

				equipButton.SetActive(false);
				unequipButton.SetActive(false);
				
			}
			
			_perkRank = DataManager.PlayerData.ActiveCharacter.GetSkillRank(_pData.skillType);
			
			skillName.text = _pData.displayName.ToUpper();
			
			int rank = _perkRank;
			if (_perkRank == -1)
			{
				// Display the first level representation
				rank = 0;
			}
			description.text = _pData.GetFormattedDescription(rank);
			
			rankControl.SetRankMax(2);
			rankControl.SetRank(_perkRank);
			
			if (_perkRank == -1)
			{
				selectedOutline.gameObject.SetActive(false);
				deselectedOutline.gameObject.SetActive(true);
				// set locked skill icon to unselected
				string iconName = string.IsNullOrEmpty(_pData.spriteNameLarge) ? string.Empty : _pData.spriteNameLarge;
				if(iconName != string.Empty)
				{
					skillIcon.sprite = Resources.Load<Sprite>(iconName + "_Unequipped");
				}
				
				rankControl.gameObject.SetActive(false);

				equipButton.SetActive(false);
				unequipButton.SetActive(false);

				if (_pData.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
				{
					purchaseButton.SetActive(true);
				}
				else
				{
					purchaseButton.SetActive(false);
				}
			}
			else
			{
				rankControl.gameObject.SetActive(true);
				
				if(_perkRank + 1 < _pData.perkRanks.Length)
				{
					purchaseButton.SetActive(true);
				}
				else
				{
					purchaseButton.SetActive(false);
				}
				
				int equippedAt = DataManager.PlayerData.ActiveCharacter.IsSkillEquipped(_pData.skillType);
				if(equippedAt == -1)
				{
					equipButton.SetActive(true);
					unequipButton.SetActive(false);
					foreach (FontColorSwap fcs in fontsToSwap) {
						fcs.SetSelected(false);
					}
					foreach (ImageColorSwap ics in imagesToSwap) {
						ics.SetSelected(false);
					}
					selectedOutline.gameObject.SetActive(false);
					deselectedOutline.gameObject.SetActive(true);
					// set skill icon to unselected
					string iconName2 = string.IsNullOrEmpty(_pData.spriteNameLarge) ? string.Empty : _pData.spriteNameLarge;
					if(iconName2 != string.Empty)
					{
						skillIcon.sprite = Resources.Load<Sprite>(iconName2 + "_Unequipped");
					}
				}
				else
				{
					equipButton.SetActive(false);
					unequipButton.SetActive(true);
					foreach (FontColorSwap fcs in fontsToSwap) {
						fcs.SetSelected(true);
					}
					foreach (ImageColorSwap ics in imagesToSwap) {
						ics.SetSelected(true);
					}
					selectedOutline.gameObject.SetActive(true);
					deselectedOutline.gameObject.SetActive(false);
					// set skill icon to selected
					string iconName2 = string.IsNullOrEmpty(_pData.spriteNameLarge) ? string.Empty : _pData.spriteNameLarge;
					if(iconName2 != string.Empty)
					{
						skillIcon.sprite = Resources.Load<Sprite>(iconName2);
					}
				}

				if(_pData.progressionData.levelRequired > DataManager.PlayerData.PlayerLevel)
				{
					equipButton.SetActive(false);
					unequipButton.SetActive(false);
					purchaseButton.SetActive(false);
				}
			}
		}
		
		foreach (CenterWidget cw in centerWidgets)
		{
			cw.Center();
		}
	}
	
	override protected void _Show(string parameters)
	{
		_didComeFromLoadout = parameters.Contains("fromloadout");
		if (_didComeFromLoadout)
		{
			parameters = parameters.Replace("fromloadout", string.Empty);
		}
		base._Show(parameters);
	}
	
	public void SetData(SkillData pData)
	{
		_pData = pData;
		Refresh();
	}
	
	public void UnequipPerk()
	{
		DataManager.PlayerData.ActiveCharacter.UnequipSkill();
		
		if (_didComeFromLoadout)
		{
			// This screen should no longer go back to the Loadout if it originated from there.
		}
		
		UIController.SceneInstance.RefreshElement("Element_Armory");
		UIController.SceneInstance.RefreshElement("LoadOut"); // refreshes the weapon list "skills equipped/unequipped" toggle
	}
	
	public void EquipPerk()
	{
		DataManager.PlayerData.ActiveCharacter.EquipSkill(_pData.skillType);
		
		Dictionary<string, string> log = new Dictionary<string, string>();
		log.Add("skill_name", _pData.skillType.ToString());
		log.Add("skill_level", DataManager.PlayerData.ActiveCharacter.GetSkillRank(_pData.skillType).ToString());
		CustomUpsightManager.CustomEvent("equip_skill", log);
		
		if (_didComeFromLoadout)
		{
			// This screen should no longer go back to the Loadout if it originated from there.
		}
		
		UIController.SceneInstance.RefreshElement("Element_Armory");
		UIController.SceneInstance.RefreshElement("LoadOut"); // refreshes the weapon list "skills equipped/unequipped" toggle
	}
	
	public void PurchasePerk()
	{
		SkillUpgradeElementUGUI element = UIController.SceneInstance.GetElement("SkillUpgrade") as SkillUpgradeElementUGUI;
		if (element != null)
		{
			UIController.SceneInstance.HideGroup("Armory");
			UIController.SceneInstance.ShowGroup("SkillUpgrade");
			if(!DataManager.PlayerData.flags_ftue.GetValue<bool>("FTUE Complete"))
			{
				GameObject.Find("MainTutorial").GetComponent<MainMenuTutorialUGUI>().NotifyInputRecievedFull();
			}
			element.SetData(this, _pData, _perkRank);
			element.Show();

			UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Skill Upgrade to Skill Armory"));
		}
	}
	
	public IEnumerator _PurchaseSkill()
	{
		bool isAffordable = true;
		
		SkillEntry pUnlock = DataManager.PlayerData.ActiveCharacter.unlockedSkills.GetValue<SkillEntry>(_pData.skillType.ToString());
		
		int cost = -1;
		bool unlocking = false;
		
		// TRUE when we need to ask user to confirm purchase
		bool showPrompt = true;
		
		// Figure out what will happen if we confirm
		// If there's not sufficient gold, this will change 
		// the confirmation prompt to a message urging the
		// player to purchase gold
		if (_pData != null)
		{
			if (pUnlock != null)
			{
				if (_pData.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
				{
					if (pUnlock.Rank >= 0 && pUnlock.Rank < _pData.PerkRanks.Count - 1)
					{
						if (DataManager.PlayerData.CanSpendGold(_pData.PerkRanks[pUnlock.Rank + 1].goldCost)) 
						{
							// Affordable, do upgrade
							cost = _pData.PerkRanks[pUnlock.Rank + 1].goldCost;
							UIController.SceneInstance.ConfirmationPrompt.SetPrompt("UPGRADE " + _pData.displayName + " FOR " + _pData.PerkRanks[pUnlock.Rank + 1].goldCost.ToString() + "?", null, null, "UPGRADE", "CANCEL", "Weapon");

							showPrompt = true;
						}
						else 
						{
							// Not affordable
							UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Insufficient gold. Earn gold faster by getting an Adrenaline Boost!",
							                                                        new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"),
							                                                        null, "STORE", "CANCEL", "Boost");
						}
					}
					else
					{
						UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("MAX RANK.", null, "OK");
					}
				}
				else
				{
					UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("EARN MORE KILLS TO UNLOCK.", null, "OK");
				}
			}
			else
			{
				if (_pData.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
				{
					if (DataManager.PlayerData.CanSpendGold(_pData.PerkRanks[0].goldCost))
					{
						// Affordable, do unlock
						cost = _pData.PerkRanks[0].goldCost;
						unlocking = true;
						UIController.SceneInstance.ConfirmationPrompt.SetPrompt("PURCHASE " + _pData.displayName + " FOR " + _pData.PerkRanks[0].goldCost.ToString() + "?", null, null, "PURCHASE", "CANCEL", "Weapon");

						showPrompt = true;
					}
					else
					{
						// Not affordable
						UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Insufficient gold. Earn gold faster by getting an Adrenaline Boost!",
						                                                        new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"),
						                                                        null, "STORE", "CANCEL", "Boost");
					}
				}
				else
				{
					UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("EARN MORE KILLS TO UNLOCK.", null, "OK");
				}
			}
		}
		
		if (showPrompt)
		{
			UIController.SceneInstance.PopupOverlay.Show();
			UIController.SceneInstance.ConfirmationPrompt.Show();
			while (UIController.SceneInstance.ConfirmationPrompt.Result == null)
			{
				yield return null;
			}
			UIController.SceneInstance.PopupOverlay.Hide();
			UIController.SceneInstance.ConfirmationPrompt.Hide();
		}
		else
		{
			UIController.SceneInstance.ConfirmationPrompt.ReplyYes();
		}
		UIController.SceneInstance.PopupOverlay.Hide();
		if (UIController.SceneInstance.ConfirmationPrompt.Result == false)
		{
			// Not good
		}
		else if (cost == -1)
		{
			UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store to Loadout"));
		}
		else
		{
			if (UIController.SceneInstance.ConfirmationPrompt.Result == isAffordable)
			{
				if (unlocking)
				{
					if (DataManager.PlayerData.SpendGold(cost))
					{
						if (!DataManager.PlayerData.ActiveCharacter.UnlockSkill(_pData.skillType))
						{
							Logger.LogError("Failed to unlock perk.");
							DataManager.PlayerData.RefundGold(cost);
						}
						else
						{
							int rank = DataManager.PlayerData.ActiveCharacter.GetSkillRank(_pData.skillType);
							
							Dictionary<string, string> log = new Dictionary<string, string>();
							log.Add("skill_name", _pData.skillType.ToString());
							log.Add("skill_level", DataManager.PlayerData.ActiveCharacter.GetSkillRank(_pData.skillType).ToString());
							log.Add("gold_cost", _pData.perkRanks[DataManager.PlayerData.ActiveCharacter.GetSkillRank(_pData.skillType)].goldCost.ToString());
							log.Add("total_gold", DataManager.PlayerData.Gold.ToString());
							CustomUpsightManager.CustomEvent("purchase_skill", log);
						}
					}
				}
				else
				{
					if (DataManager.PlayerData.SpendGold(cost))
					{
						if (!DataManager.PlayerData.ActiveCharacter.LevelUpSkill(_pData.skillType))
						{
							Logger.LogError("Failed to level up perk.");
							DataManager.PlayerData.RefundGold(cost);
						}
						else
						{
							int rank = DataManager.PlayerData.ActiveCharacter.GetSkillRank(_pData.skillType);
						}
					}
				}
			}
		}
		
		UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
		
		UIController.SceneInstance.RefreshElement("Element_Coins");
		
		Refresh();
	}
	
	void OnDisable()
	{
		_didComeFromLoadout = false;
	}
}
