/*
 * Shows one skill in the store and runs its purchase, upgrade, equip and unequip actions. SetData
 * stores the SkillData and calls Refresh. Refresh reads the player's level and the active
 * character's rank for the skill, then picks which lock overlay, rank bar, buttons and prices are
 * visible. PurchasePerk hands this element, the data and the cached rank to an upgrade popup,
 * whose purchase coroutine yields on _PurchaseSkill; that method checks kills, rank and gold, may
 * wait on the shared confirmation prompt, spends gold and refreshes. _Show sets a flag for arrival
 * from the loadout, and OnDisable resets it.
 */
using UnityEngine;
using System.Collections;

public class SkillStoreElement : UIElement
{
	public GameObject lockParent;
	public GameObject comingSoonParent;
	public UILabel lockedKills;
	public UILabel lockedKillsRequired;
	public UISprite skillIcon;
	public UILabel skillName;
	public UILabel description;
	public UILabel upgradePrice;
	public UILabel purchasePrice;
	public RankBarSprites rankControl;
	public GameObject upgradeButton;
	public GameObject purchaseButton;
	public GameObject equipButton;
	public GameObject unequipButton;
	public CenterWidget[] centerWidgets;

	[System.NonSerialized]
	public SkillData _pData = null;

	/// <summary>
	/// Rank cached by Refresh; a value of -1 leads to the purchase layout, and PurchasePerk passes
	/// this value on to the popup.
	/// </summary>
	private int _perkRank = 0;
	/// <summary>
	/// Set by _Show when its parameters contain "fromloadout", and cleared again in OnDisable.
	/// </summary>
	private bool _didComeFromLoadout = false;

	public override void Refresh()
	{
		base.Refresh();

		if (_pData != null)
		{
			// Coming-soon only turns its own overlay on; lockParent keeps whatever state an
			// earlier Refresh left it in.
			if (_pData.isComingSoon)
			{
				comingSoonParent.SetActive(true);
			}
			else if (_pData.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
			{
				lockParent.SetActive(false);
				comingSoonParent.SetActive(false);
			}
			else
			{
				// The lock overlay shows the player's level against the level the skill requires,
				// for example 4 against 7.
				lockedKills.text = DataManager.PlayerData.PlayerLevel.ToString();
				lockedKillsRequired.text = _pData.progressionData.levelRequired.ToString();
                lockParent.SetActive(true);
                comingSoonParent.SetActive(false);
			}

			_perkRank = DataManager.PlayerData.ActiveCharacter.GetSkillRank(_pData.skillType);

			skillIcon.atlas = _pData.atlas;
			// Skills without a large sprite name fall back to the lock icon.
			skillIcon.spriteName = string.IsNullOrEmpty(_pData.spriteNameLarge) ? "icon_lock" : _pData.spriteNameLarge;
			skillIcon.MakePixelPerfect();

			skillName.text = _pData.displayName.ToUpper();

			int rank = _perkRank;
			if (_perkRank == -1)
			{
				// Display the first level representation
				rank = 0;
			}
			description.text = _pData.GetFormattedDescription(rank);

			// The rank bar has a maximum of 2 and is given the raw rank, -1 included; the branch
			// below hides the bar for -1.
			rankControl.SetRankMax(2);
			rankControl.SetRank(_perkRank);

			if (_perkRank == -1)
			{
				rankControl.gameObject.SetActive(false);

				equipButton.SetActive(false);
				unequipButton.SetActive(false);

				upgradeButton.SetActive(false);

				// An unowned skill can only be bought once the level requirement is met, but its
				// price label is set from the first rank either way.
				if (_pData.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
				{
					purchaseButton.SetActive(true);
				}
				else
				{
					purchaseButton.SetActive(false);
				}

				purchasePrice.text = _pData.PerkRanks[rank].goldCost.ToString();
			}
			else
			{
				rankControl.gameObject.SetActive(true);

				// A return of -1 offers Equip; any other value offers Unequip.
				int equippedAt = DataManager.PlayerData.ActiveCharacter.IsSkillEquipped(_pData.skillType);
				if(equippedAt == -1)
				{
					equipButton.SetActive(true);
					unequipButton.SetActive(false);
				}
				else
				{
					equipButton.SetActive(false);
					unequipButton.SetActive(true);
				}

				upgradeButton.SetActive(true);
				purchaseButton.SetActive(false);
				
				// The next rank's cost is shown only if that rank exists. With three perk ranks,
				// rank 1 shows the cost of rank 2, while rank 2 hides the upgrade button.
				if(rank + 1 < _pData.perkRanks.Length)
				{
					upgradePrice.text = _pData.PerkRanks[rank + 1].goldCost.ToString();
				}
				else
				{
					upgradeButton.SetActive(false);
				}
			}
		}

		// Re-centering runs last, after labels and visibility have changed, and runs even when no
		// skill is set.
		foreach (CenterWidget cw in centerWidgets)
		{
			cw.Center();
		}
	}

	override protected void _Show(string parameters)
	{
		// The flag is removed from the parameters, so the base element never sees it.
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

		// The armory element is refreshed after the change so that its display follows the new
		// equip state.
		UIController.SceneInstance.RefreshElement("Element_Armory");
	}

	public void EquipPerk()
	{
		DataManager.PlayerData.ActiveCharacter.EquipSkill(_pData.skillType);

		if (_didComeFromLoadout)
		{
			// This screen should no longer go back to the Loadout if it originated from there.
		}

		UIController.SceneInstance.RefreshElement("Element_Armory");
	}

	public void PurchasePerk()
	{
		// Nothing happens if no element has this name or it is not a SkillUpgradeElement. The
		// popup receives the rank cached by the last Refresh.
		SkillUpgradeElement element = UIController.SceneInstance.GetElement("Info_Upgrade_Skill") as SkillUpgradeElement;
		if (element != null)
		{
			element.SetData(this, _pData, _perkRank);
			element.Show();
			UIController.SceneInstance.PopupOverlay.Show();
            
		}
	}

	/// <summary>
	/// SkillUpgradeElement._Purchase yields on this coroutine. It settles the cost, whether this is
	/// an unlock or an upgrade, and whether to prompt, then acts on the prompt's Result. Cost stays
	/// -1 in every case that only shows a message.
	/// </summary>
	public IEnumerator _PurchaseSkill()
	{
		bool isAffordable = true;

		// An entry stored under the skill type's name means the skill is owned; null leads to the
		// first-rank unlock path.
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
					// An upgrade needs a next rank. With three ranks, Rank 1 buys rank 2 at
					// PerkRanks[2].goldCost, while Rank 2 gets the MAX RANK message.
					if (pUnlock.Rank >= 0 && pUnlock.Rank < _pData.PerkRanks.Count - 1)
					{
						if (DataManager.PlayerData.CanSpendGold(_pData.PerkRanks[pUnlock.Rank + 1].goldCost)) 
						{
							// Affordable, do upgrade
							cost = _pData.PerkRanks[pUnlock.Rank + 1].goldCost;

							// Skip ahead to trying the upgrade
							showPrompt = false;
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

						// Skip ahead to trying the purchase
						showPrompt = false;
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
			// Polls once per frame until the player answers the prompt.
			while (UIController.SceneInstance.ConfirmationPrompt.Result == null)
			{
				yield return null;
			}
			UIController.SceneInstance.PopupOverlay.Hide();
			UIController.SceneInstance.ConfirmationPrompt.Hide();
		}
		else
		{
			// When the purchase is affordable, no prompt is shown, and ReplyYes stands in for the
			// player's confirmation so the steps below go ahead.
			UIController.SceneInstance.ConfirmationPrompt.ReplyYes();
		}
		UIController.SceneInstance.PopupOverlay.Hide();
		if (UIController.SceneInstance.ConfirmationPrompt.Result == false)
		{
			// Not good
		}
		else if (cost == -1)
		{
			// The message-only cases (max rank, too few kills, too little gold) reach here with a
			// confirmed answer and queue the store-to-armory return action.
			UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store To Armory"));
		}
		else
		{
			if (UIController.SceneInstance.ConfirmationPrompt.Result == isAffordable)
			{
				if (unlocking)
				{
					// Gold is spent first; if unlocking then fails, the same amount is refunded,
					// so gold is only kept when the skill changed.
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

		// Whatever the outcome, the prompt is cleared and the coins and this element are
		// refreshed.
		UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
		
		UIController.SceneInstance.RefreshElement("Element_Coins");
		
		Refresh();
	}
	
	void OnDisable()
	{
		// Resets the loadout flag, so the next showing must set it again through _Show.
		_didComeFromLoadout = false;
	}
}
