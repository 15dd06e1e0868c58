/*
 * Drives a store panel that shows two kill combos side by side, each with a lock state, icon,
 * name, description, level, price and purchase, equip and unequip buttons. SetData stores the two
 * combo records and calls Refresh, which reads the active character's unlocked and equipped state
 * from DataManager and switches each panel's widgets to match. The button handlers equip, unequip
 * or buy a combo and then ask UIController to refresh the armory element by name. Buying runs as a
 * coroutine that waits on the shared confirmation prompt's Result before any gold is spent. _Show
 * turns slot tokens in its parameter string into _activeSlot, and OnDisable resets that slot to
 * -1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class ComboStoreElement : UIElement
{
	/// <summary>
	/// Fields without a 2 suffix belong to the first combo panel; those ending in 2 mirror them for
	/// the second panel, and Refresh fills each set from _kData and _kData2 respectively.
	/// </summary>
	public GameObject lockParent;
	public GameObject comingSoonParent;
	public UILabel lockedKills;
	public UILabel lockedKillsRequired;
	public UISprite comboIcon;
	public UILabel comboName;
	public UILabel description;
	public UILabel comboLevel;
	public UILabel purchasePrice;
	public GameObject purchaseButton;
	public GameObject equipButton;
	public GameObject unequipButton;
	/// <summary>
	/// Only _kData is excluded from Unity serialization; _kData2 has no such attribute. SetData
	/// overwrites both.
	/// </summary>
	[NonSerialized]
	public KillComboData _kData;
	public KillComboData _kData2;
	public GameObject lockParent2;
	public GameObject comingSoonParent2;
	public UILabel lockedKills2;
	public UILabel lockedKillsRequired2;
	public UISprite comboIcon2;
	public UILabel comboName2;
	public UILabel description2;
	public UILabel comboLevel2;
	public UILabel purchasePrice2;
	public GameObject purchaseButton2;
	public GameObject equipButton2;
	public GameObject unequipButton2;
	public UIAnchor tierContainer;
	public UILabel tierField;
	/// <summary>
	/// Set true in Refresh when the first combo is already owned, and nothing here sets it back to
	/// false; the second panel's tier container placement depends on it.
	/// </summary>
	private bool firstComboPurchased;
	float tierCenteredX = 173f;
	/// <summary>
	/// Horizontal pixel offset for tierContainer: -175 when only the first combo is owned, 175 when
	/// only the second is owned, and 0 when both are.
	/// </summary>
	float tierOffset = 175;
	public CenterWidget[] centerWidgets;
	/// <summary>
	/// Slot number 1 to 3 taken from _Show parameters; -1 means no slot was given.
	/// </summary>
	private int _activeSlot = -1;

	/// <summary>
	/// Each half runs only when its data is non-null, so a null second combo leaves the second
	/// panel's widgets in whatever state they already had.
	/// </summary>
	public override void Refresh()
	{
		base.Refresh();

		if(_kData != null)
		{
			//lock toggle
			if(_kData.isComingSoon)
			{
				// The coming-soon case takes precedence over level gating, and this branch leaves
				// lockParent as it is.
				comingSoonParent.SetActive(true);
			}
			else if(_kData.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
			{
				lockParent.SetActive(false);
				comingSoonParent.SetActive(false);
			}
			else
			{
				// The lock overlay shows the player's level beside the required level, for example
				// "4" and "10" when a level-4 player views a level-10 combo.
				lockedKills.text			= DataManager.PlayerData.PlayerLevel.ToString();

				lockedKillsRequired.text	= _kData.progressionData.levelRequired.ToString();

				lockParent.SetActive(true);

				comingSoonParent.SetActive(false);
			}
			
			//update the combo preview
			comboIcon.atlas				= _kData.atlas;

			// IsKillComboEquipped returns -1 when the combo is not equipped; the large sprite name
			// then gets "_Unequipped" appended, and an empty sprite name falls back to "icon_lock"
			// in both cases.
			if(DataManager.PlayerData.ActiveCharacter.IsKillComboEquipped(_kData.killComboName) == -1)
				comboIcon.spriteName		= string.IsNullOrEmpty(_kData.spriteNameLarge)?"icon_lock":_kData.spriteNameLarge + "_Unequipped";
			else
				comboIcon.spriteName		= string.IsNullOrEmpty(_kData.spriteNameLarge)?"icon_lock":_kData.spriteNameLarge;

			// Resizes the sprite to its native pixel size after the sprite swap.
			comboIcon.MakePixelPerfect();
			
			//update the combo name
			comboName.text				= _kData.displayName.ToUpper();
		
			//update the combo description
			description.text			= _kData.description;
			
			//update the combo level
			comboLevel.text				= (_kData.comboLevel * 25).ToString();
			// The level label above shows comboLevel times 25, so a level-2 combo displays "50",
			// while this caption reads "TIER 2 COMBO"; only the first panel writes tierField.
			tierField.text = "TIER " +_kData.comboLevel + " COMBO";

			//update the Purchase button
			int index = DataManager.PlayerData.ActiveCharacter.HasUnlockedKillCombo(_kData.killComboName);
			// HasUnlockedKillCombo returns -1 when the character does not own the combo: no equip
			// buttons, purchase offered only once the level requirement is met, and the price is
			// written either way.
			if(index == -1)
			{
				equipButton.SetActive(false);
				unequipButton.SetActive(false);

				if(_kData.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
					purchaseButton.SetActive(true);
				else
					purchaseButton.SetActive(false);
				
				purchasePrice.text			= _kData.goldCost.ToString();
			}
			else
			{
				// Records that the first combo is owned so the second panel can place
				// tierContainer accordingly.
				firstComboPurchased = true;
				if(DataManager.PlayerData.ActiveCharacter.IsKillComboEquipped(_kData.killComboName) == -1)
				{
					equipButton.SetActive(true);
					unequipButton.SetActive(false);
				}
				else
				{
					equipButton.SetActive(false);
					unequipButton.SetActive(true);
				}
				purchaseButton.SetActive(false);
			}

			// Re-centres the layout after label texts change width.
			foreach(CenterWidget center in centerWidgets)
			{
				center.Center();	
			}	
		}

		// Mirrors the first panel using the suffix-2 widgets, and also decides where tierContainer
		// sits.
		if(_kData2 != null)
		{
			if(_kData2.isComingSoon)
			{
				comingSoonParent2.SetActive(true);
			}
			else if(_kData2.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
			{
				lockParent2.SetActive(false);
				comingSoonParent2.SetActive(false);
			}
			else
			{
				lockedKills2.text			= DataManager.PlayerData.PlayerLevel.ToString();
				
				lockedKillsRequired2.text	= _kData2.progressionData.levelRequired.ToString();

				lockParent2.SetActive(true);
				comingSoonParent2.SetActive(false);
			}
			
			//update the combo preview
			comboIcon2.atlas				= _kData2.atlas;
			
			if(DataManager.PlayerData.ActiveCharacter.IsKillComboEquipped(_kData2.killComboName) == -1)
				comboIcon2.spriteName		= string.IsNullOrEmpty(_kData2.spriteNameLarge)?"icon_lock":_kData2.spriteNameLarge + "_Unequipped";
			else
				comboIcon2.spriteName		= string.IsNullOrEmpty(_kData2.spriteNameLarge)?"icon_lock":_kData2.spriteNameLarge;
			
			comboIcon2.MakePixelPerfect();
			
			//update the combo name
			comboName2.text				= _kData2.displayName.ToUpper();
			
			//update the combo description
			description2.text			= _kData2.description;
			
			//update the combo level
			comboLevel2.text				= (_kData2.comboLevel * 25).ToString();
			
			//update the Purchase button
			int index = DataManager.PlayerData.ActiveCharacter.HasUnlockedKillCombo(_kData2.killComboName);
			if(index == -1)
			{
				equipButton2.SetActive(false);
				unequipButton2.SetActive(false);
				if(_kData2.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
					purchaseButton2.SetActive(true);
				else
					purchaseButton2.SetActive(false);
				
				purchasePrice2.text			= _kData2.goldCost.ToString();
				
				// When the second combo is not owned, the tier container is shown shifted left if
				// the first is owned and hidden if it is not.
				if(firstComboPurchased)
				{
					Debug.Log("show me");
					tierContainer.gameObject.SetActive(true);
					tierContainer.pixelOffset.x = -tierOffset;
				}
				else
				{
					Debug.Log("hide me");
					tierContainer.gameObject.SetActive(false);
				}
			}
			else
			{
				// When the second combo is owned, the container is always shown: centred if the
				// first is also owned, otherwise shifted right by tierOffset.
				if(firstComboPurchased)
				{
					tierContainer.gameObject.SetActive(true);
					tierContainer.pixelOffset.x = 0;
				}
				else
				{
					tierContainer.gameObject.SetActive(true);
					tierContainer.pixelOffset.x = tierOffset;
				}
					

				if(DataManager.PlayerData.ActiveCharacter.IsKillComboEquipped(_kData2.killComboName) == -1)
				{
					equipButton2.SetActive(true);
					unequipButton2.SetActive(false);
				}
				else
				{
					equipButton2.SetActive(false);
					unequipButton2.SetActive(true);
				}
				purchaseButton2.SetActive(false);
				
			}
			
			// When both combos are non-null, centering runs once here and once in the first half.
			foreach(CenterWidget center in centerWidgets)
			{
				center.Center();	
			}	
		}
		
	}

	/// <summary>
	/// Each "slotN" token is removed before the rest is passed to the base, and later checks
	/// overwrite earlier ones, so "slot2slot3" gives _activeSlot 3 and an empty string.
	/// </summary>
	protected override void _Show(string parameters)
	{
		bool isSlot1 = parameters.Contains("slot1");
		if(isSlot1)
		{
			parameters = parameters.Replace("slot1", string.Empty);
			_activeSlot = 1;
		}
		bool isSlot2 = parameters.Contains("slot2");
		if(isSlot2)
		{
			parameters = parameters.Replace("slot2", string.Empty);
			_activeSlot = 2;
		}
		bool isSlot3 = parameters.Contains("slot3");
		if(isSlot3)
		{
			parameters = parameters.Replace("slot3", string.Empty);
			_activeSlot = 3;
		}

		base._Show(parameters);
	}


	/// <summary>
	/// Either argument may be null; Refresh then skips that panel.
	/// </summary>
	public void SetData(KillComboData kData, KillComboData kData2)
	{
		_kData 		= kData;
		_kData2 	= kData2;

		Refresh();
	}
	
	/// <summary>
	/// In both branches the argument equals _kData.comboLevel, so the slot unequipped is the one
	/// matching the combo's tier.
	/// </summary>
	public void UnequipCombo()
	{
		if(_activeSlot != -1 && _activeSlot == _kData.comboLevel)
		{
			DataManager.PlayerData.ActiveCharacter.UnequipKillCombo(_activeSlot);
		}
		else
		{
			DataManager.PlayerData.ActiveCharacter.UnequipKillCombo(_kData.comboLevel);
		}
		// Refreshes the armory element after the change so its display reflects the new state.
		UIController.SceneInstance.RefreshElement("Element_Armory");
	}

	public void UnequipCombo2()
	{
		if(_activeSlot != -1 && _activeSlot == _kData2.comboLevel)
		{
			DataManager.PlayerData.ActiveCharacter.UnequipKillCombo(_activeSlot);
		}
		else
		{
			DataManager.PlayerData.ActiveCharacter.UnequipKillCombo(_kData2.comboLevel);
		}
		UIController.SceneInstance.RefreshElement("Element_Armory");
	}

	public void EquipCombo()
	{
		// The combo's level is used as the slot to equip into; a false result shows a one-button
		// prompt whose message hides the prompt element.
		bool equipped = DataManager.PlayerData.ActiveCharacter.EquipKillCombo(_kData.comboLevel, _kData.killComboName);

		if(!equipped)
		{
			UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("FAILED TO EQUIP COMBO.", new StringMessage(UIController.SceneInstance.gameObject, "HideElement", "Element_ConfirmationPrompt"), "OK");
			UIController.SceneInstance.ConfirmationPrompt.Show();
		}
		
		// The armory refresh runs whether or not equipping succeeded.
		UIController.SceneInstance.RefreshElement("Element_Armory");
	}

	public void EquipCombo2()
	{
		bool equipped = DataManager.PlayerData.ActiveCharacter.EquipKillCombo(_kData2.comboLevel, _kData2.killComboName);
		
		if(!equipped)
		{
			UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("FAILED TO EQUIP COMBO.", new StringMessage(UIController.SceneInstance.gameObject, "HideElement", "Element_ConfirmationPrompt"), "OK");
			UIController.SceneInstance.ConfirmationPrompt.Show();
		}
		
		UIController.SceneInstance.RefreshElement("Element_Armory");
	}
	
	/// <summary>
	/// Started on CoroutineManager.Instance, so the coroutine runs on that object rather than on
	/// this element.
	/// </summary>
	public void PurchaseCombo()
	{
		CoroutineManager.Instance.StartCoroutine(_PurchaseCombo());
	}
	
	public IEnumerator _PurchaseCombo()
	{
		bool confirmPrompt = true;

		// Merges the three per-level unlocked lists so ownership can be looked up by name across
		// all tiers.
		KeyValueList unlockedCombos = new KeyValueList();
		unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel1Combos);
		unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel2Combos);
		unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel3Combos);
		
		KillCombo combo 		= unlockedCombos.GetValue<KillCombo>(_kData.killComboName);
		
		// Stays -1 unless the combo can be bought; later -1 separates informational or store
		// prompts from a real purchase.
		int cost				= -1;
		bool showPrompt = true;
		if(_kData != null)
		{
			if(_kData.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
			{
				if(combo != null)
				{
					UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("ALREADY PURCHASED.", null, "OK");
				}
				else if(DataManager.PlayerData.CanSpendGold(_kData.goldCost))
				{
					// An affordable purchase skips the player prompt, and ReplyYes answers it in
					// code instead.
					showPrompt 			= false;
					cost 				= _kData.goldCost;
				}
				else
				{
					// The STORE button's message runs the "Show Store" action on the scene
					// controller.
					UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Insufficient gold. Earn gold faster by getting an Adrenaline Boost!", new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"), null, "STORE", "CANCEL", "Boost");
				}
			}
			else
			{
				UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("EARN MORE KILLS TO UNLOCK.", null, "OK");
			}
		}
		
		// Polls once per frame until the prompt's Result has a value.
		if(showPrompt)
		{
			UIController.SceneInstance.PopupOverlay.Show();
			UIController.SceneInstance.ConfirmationPrompt.Show();
			while(!UIController.SceneInstance.ConfirmationPrompt.Result.HasValue)
				yield return null;
			UIController.SceneInstance.PopupOverlay.Hide();
			UIController.SceneInstance.ConfirmationPrompt.Hide();
		}
		else
		{
			UIController.SceneInstance.ConfirmationPrompt.ReplyYes();
		}

		UIController.SceneInstance.PopupOverlay.Hide();
		UIController.SceneInstance.ConfirmationPrompt.Hide();
		// Result is a nullable bool: false means cancelled and nothing happens; with cost still
		// -1, any other answer queues the "From Store To Armory" return action; only a true Result
		// with a cost set spends gold.
		if(UIController.SceneInstance.ConfirmationPrompt.Result == false)
		{
			//continue
		}
		else if(cost == -1)
		{
			UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store To Armory"));
		}
		else if(UIController.SceneInstance.ConfirmationPrompt.Result == confirmPrompt)
		{
			// The unlock is attempted only after SpendGold succeeds, and the cost is refunded if
			// unlocking fails.
			if(DataManager.PlayerData.SpendGold(cost))
			{
				if(!DataManager.PlayerData.ActiveCharacter.UnlockKillCombo(_kData.killComboName))
				{
					Logger.LogError("Failed to unlock kill combo.");
					DataManager.PlayerData.RefundGold(cost);
				}
			}
		}

		// The prompt is cleared before it is reused by the next purchase.
		UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
		
		// Coins and armory elements are refreshed, then this panel redraws itself.
		UIController.SceneInstance.RefreshElement("Element_Coins");
		UIController.SceneInstance.RefreshElement("Element_Armory");
		Refresh();
	}

	public void PurchaseCombo2()
	{
		CoroutineManager.Instance.StartCoroutine(_PurchaseCombo2());
	}
	
	/// <summary>
	/// Same flow as _PurchaseCombo, applied to the second combo.
	/// </summary>
	public IEnumerator _PurchaseCombo2()
	{
		bool confirmPrompt = true;

		KeyValueList unlockedCombos = new KeyValueList();
		unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel1Combos);
		unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel2Combos);
		unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel3Combos);
		
		KillCombo combo 		= unlockedCombos.GetValue<KillCombo>(_kData2.killComboName);
		
		int cost				= -1;
		
		bool showPrompt = true;
		if(_kData2 != null)
		{
			if(_kData2.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
			{
				if(combo != null)
				{
					UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("ALREADY PURCHASED.", null, "OK");
				}
				else if(DataManager.PlayerData.CanSpendGold(_kData2.goldCost))
				{
					showPrompt 			= false;
					cost 				= _kData2.goldCost;
				}
				else
				{
					UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Insufficient gold. Earn gold faster by getting an Adrenaline Boost!", new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"), null, "STORE", "CANCEL", "Boost");
				}
			}
			else
			{
				UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("EARN MORE KILLS TO UNLOCK.", null, "OK");
			}
		}
		
		if(showPrompt)
		{
			UIController.SceneInstance.PopupOverlay.Show();
			UIController.SceneInstance.ConfirmationPrompt.Show();
			while(!UIController.SceneInstance.ConfirmationPrompt.Result.HasValue)
				yield return null;
			UIController.SceneInstance.PopupOverlay.Hide();
			UIController.SceneInstance.ConfirmationPrompt.Hide();
		}
		else
		{
			UIController.SceneInstance.ConfirmationPrompt.ReplyYes();
		}


		UIController.SceneInstance.PopupOverlay.Hide();
		UIController.SceneInstance.ConfirmationPrompt.Hide();
		if(UIController.SceneInstance.ConfirmationPrompt.Result == false)
		{
			//continue
		}
		else if(cost == -1)
		{
			UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store To Armory"));
		}
		else if(UIController.SceneInstance.ConfirmationPrompt.Result == confirmPrompt)
		{
			if(DataManager.PlayerData.SpendGold(cost))
			{
				if(!DataManager.PlayerData.ActiveCharacter.UnlockKillCombo(_kData2.killComboName))
				{
					Logger.LogError("Failed to unlock kill combo.");
					DataManager.PlayerData.RefundGold(cost);
				}
			}
		}
		
		UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
		
		UIController.SceneInstance.RefreshElement("Element_Coins");
		UIController.SceneInstance.RefreshElement("Element_Armory");
		Refresh();
	}

	void OnDisable()
	{
		// Resets the slot so a later _Show without a slot token does not reuse the old value.
		_activeSlot = -1;	
	}
}
