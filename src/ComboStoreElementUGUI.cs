/*
 * Displays up to two kill combos side by side in the store, each bound to its own widget set:
 * unsuffixed fields serve _kData, and fields ending in 2 or C2 serve _kData2. SetData stores both
 * entries and calls Refresh. Refresh picks a coming-soon, locked or available overlay from the
 * player level, then picks purchase, equip or unequip buttons and icon art from the active
 * character's unlock and equip state. _Show records a slotN token in _activeSlot for the unequip
 * handlers, and OnDisable clears it. Purchases run as coroutines that wait on the shared
 * confirmation prompt, spend gold, unlock the combo and refresh the coin, armory and store views.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboStoreElementUGUI : UIElement 
{
	/// <summary>
	/// Shown only while the first combo is equipped; combo1Unequipped is shown while it is unlocked
	/// but not equipped, and neither is touched while the combo is not unlocked.
	/// </summary>
	public GameObject	combo1Equipped;
	public GameObject   combo1Unequipped;
    public GameObject	combo2Equipped;
    public GameObject   combo2Unequipped;
    /// <summary>
    /// Lock overlay for the first combo: shown when levelRequired exceeds the player level, hidden
    /// when it is met, and left as it was for coming-soon entries.
    /// </summary>
    public GameObject	lockParent;
    public GameObject   comingSoonParent;
    /// <summary>
    /// Receives the player's current level, while lockedKillsRequired receives the level the combo
    /// requires.
    /// </summary>
    public Text			lockedKills;
    public Text			lockedKillsRequired;
    public Image		comboIcon;
    public Text			comboName;
    public Text			description;
    public Text			purchasePrice;
    public GameObject	purchaseButton;
    public GameObject	equipButton;
    public GameObject	unequipButton;

    /// <summary>
    /// Second widget set, updated from _kData2 by the same rules as the first.
    /// </summary>
    public GameObject	lockParent2;
    public GameObject   comingSoonParent2;
    public Text			lockedKills2;
    public Text			lockedKillsRequired2;
    public Image		comboIcon2;
    public Text			comboName2;
    public Text			description2;
    public Text			purchasePrice2;
    public GameObject	purchaseButton2;
    public GameObject	equipButton2;
    public GameObject	unequipButton2;
    /// <summary>
    /// Written only from _kData, e.g. comboLevel 2 gives "TIER 2 COMBO"; the second combo gets no
    /// tier text.
    /// </summary>
    public Text         tierField;

    public CenterWidget[] centerWidgets;


	/// <summary>
	/// First combo entry, set by SetData. Refresh skips its widgets when it is null, but the equip,
	/// unequip and purchase handlers read its fields directly, so they need a non-null entry.
	/// </summary>
	[System.NonSerialized]
	public KillComboData _kData;

    public KillComboData _kData2;

    /// <summary>
    /// Switched to selected when the first combo is equipped and to unselected when it is unlocked
    /// but not equipped; the C2 lists do the same for the second combo.
    /// </summary>
    public List<ImageColorSwap> imagesToSwap = new List<ImageColorSwap>();
    public List<FontColorSwap> fontsToSwap = new List<FontColorSwap>();
    public List<ImageColorSwap> imagesToSwapC2 = new List<ImageColorSwap>();
    public List<FontColorSwap> fontsToSwapC2 = new List<FontColorSwap>();
	/// <summary>
	/// Slot number taken from the show parameters (1 to 3), or -1 when none has been given since
	/// the last disable.
	/// </summary>
	private int _activeSlot = -1;
    

    /// <summary>
    /// Rebuilds both halves from current player data; only widgets whose entry is non-null are
    /// written, so a null entry leaves its widgets showing whatever they last showed.
    /// </summary>
    public override void Refresh()
    {
		base.Refresh();
        if(_kData!=null)
        {
            // Coming soon only raises its overlay; the name, description and button logic below
            // still run for the entry.
            if (_kData.isComingSoon)
            {
				comingSoonParent.SetActive(true);
            }

			else if (_kData.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
			{
				// Level requirement met, e.g. levelRequired 5 with a player level of 5 or higher:
				// both overlays are hidden.
				lockParent.SetActive(false);
                comingSoonParent.SetActive(false);
			}
			else
			{
                // Below the requirement, e.g. player level 3 against a requirement of 5, the
                // overlay shows "3" and "5".
                lockedKills.text = DataManager.PlayerData.PlayerLevel.ToString();
                lockedKillsRequired.text = _kData.progressionData.levelRequired.ToString();
				lockParent.SetActive(true);
                comingSoonParent.SetActive(false);
			}

			comboName.text = _kData.displayName.ToUpper();

            description.text =  _kData.description;
            tierField.text = "TIER " + _kData.comboLevel + " COMBO";

			// Only the result -1 is treated as not unlocked; any other value counts as unlocked
			// and is not read further.
			int combo = DataManager.PlayerData.ActiveCharacter.HasUnlockedKillCombo(_kData.killComboName);

            //Not unlocked 
			if (combo == -1)
			{
				// Not-yet-owned and owned-but-unequipped art both load spriteNameLarge plus
				// "_Unequipped" from a Resources folder, e.g. "ComboA" becomes
				// "ComboA_Unequipped"; a null or empty name hides the icon instead of loading
				// anything.
				string spritename = string.IsNullOrEmpty(_kData.spriteNameLarge) ? string.Empty : (_kData.spriteNameLarge + "_Unequipped");

				if (spritename != string.Empty)
				{
                    comboIcon.sprite = Resources.Load<Sprite>(spritename);
                    comboIcon.gameObject.SetActive(true); 
				}
				else
				{
                    comboIcon.gameObject.SetActive(false);
				}

                equipButton.SetActive(false);
                unequipButton.SetActive(false);
				// The buy button appears only once the level requirement is met, but the price
				// text is written either way.
				if (_kData.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
				{
					purchaseButton.SetActive(true);
				}
				else
				{
					purchaseButton.SetActive(false);
				}
				purchasePrice.text = _kData.goldCost.ToString();
			}
            //Unlocked, check for equipped
			else
			{
				//unequipped
				if (DataManager.PlayerData.ActiveCharacter.IsKillComboEquipped(_kData.killComboName) == -1)
				{
					// IsKillComboEquipped returning -1 means owned but not equipped: offer equip
					// and show the unselected colors.
					equipButton.SetActive(true);
					unequipButton.SetActive(false);
					foreach (FontColorSwap fontSwap in fontsToSwap)
					{
						fontSwap.SetSelected(false);
					}
					foreach (ImageColorSwap imageSwap in imagesToSwap)
					{
						imageSwap.SetSelected(false);
					}
					string spritename = string.IsNullOrEmpty(_kData.spriteNameLarge) ? string.Empty : (_kData.spriteNameLarge + "_Unequipped");
					if (spritename != string.Empty)
					{
						comboIcon.sprite = Resources.Load<Sprite>(spritename);
						comboIcon.gameObject.SetActive(true);
					}
					else
					{
						comboIcon.gameObject.SetActive(false);
					}
					combo1Equipped.SetActive(false);
				    combo1Unequipped.SetActive(true);
				}
                //equipped
				else
				{

					// Equipped: offer unequip, show the selected colors, and load spriteNameLarge
					// without the suffix.
					equipButton.SetActive(false);
					unequipButton.SetActive(true);

					foreach (FontColorSwap fontSwap in fontsToSwap)
					{
						fontSwap.SetSelected(true);
					}
					foreach (ImageColorSwap imageSwap in imagesToSwap)
					{
						imageSwap.SetSelected(true);
					}

				    string spritename = string.IsNullOrEmpty(_kData.spriteNameLarge) ? string.Empty : _kData.spriteNameLarge;
					if (spritename != string.Empty)
					{
						comboIcon.sprite = Resources.Load<Sprite>(spritename);
						comboIcon.gameObject.SetActive(true);
					}
					else
					{
						comboIcon.gameObject.SetActive(false);
					}
				    combo1Equipped.SetActive(true);
				    combo1Unequipped.SetActive(false);
				}

				// Owned combos never show the buy button.
				purchaseButton.SetActive(false);
			}

        }

        // Same logic as above for the second combo, using the 2-suffixed widgets and the C2 swap
        // lists.
        if (_kData2 != null)
        {

            if (_kData2.isComingSoon)
            {
                comingSoonParent2.SetActive(true);
            }
			else if (_kData2.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
			{
				lockParent2.SetActive(false);
                comingSoonParent2.SetActive(false);
			}
			else
			{
                lockedKills2.text = DataManager.PlayerData.PlayerLevel.ToString();
                lockedKillsRequired2.text = _kData2.progressionData.levelRequired.ToString();
				lockParent2.SetActive(true);
                comingSoonParent2.SetActive(false);
			}

			comboName2.text = _kData2.displayName.ToUpper();

            description2.text =  _kData2.description;

            int combo = DataManager.PlayerData.ActiveCharacter.HasUnlockedKillCombo(_kData2.killComboName);


            //Not unlocked 
			if (combo == -1)
			{
                string spritename = string.IsNullOrEmpty(_kData2.spriteNameLarge) ? string.Empty : (_kData2.spriteNameLarge + "_Unequipped");

				if (spritename != string.Empty)
				{
                    comboIcon2.sprite = Resources.Load<Sprite>(spritename);
                    comboIcon2.gameObject.SetActive(true); 
				}
				else
				{
                    comboIcon2.gameObject.SetActive(false);
				}

                equipButton2.SetActive(false);
                unequipButton2.SetActive(false);
				if (_kData2.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
				{
					purchaseButton2.SetActive(true);
				}
				else
				{
					purchaseButton2.SetActive(false);
				}
				purchasePrice2.text = _kData2.goldCost.ToString();
			}
            //Unlocked, check for equipped
			else
			{
				//unequipped
				if (DataManager.PlayerData.ActiveCharacter.IsKillComboEquipped(_kData2.killComboName) == -1)
				{
					equipButton2.SetActive(true);
					unequipButton2.SetActive(false);
					foreach (FontColorSwap fontSwap in fontsToSwapC2)
					{
						fontSwap.SetSelected(false);
					}
					foreach (ImageColorSwap imageSwap in imagesToSwapC2)
					{
						imageSwap.SetSelected(false);
					}

                    string spritename = string.IsNullOrEmpty(_kData2.spriteNameLarge) ? string.Empty : (_kData2.spriteNameLarge + "_Unequipped");
					if (spritename != string.Empty)
					{
                        comboIcon2.sprite = Resources.Load<Sprite>(spritename);
                        comboIcon2.gameObject.SetActive(true);
					}
					else
					{
                        comboIcon2.gameObject.SetActive(false);
					}
					combo2Equipped.SetActive(false);
				    combo2Unequipped.SetActive(true);
				}
                //equipped
				else
				{

					equipButton2.SetActive(false);
					unequipButton2.SetActive(true);

					foreach (FontColorSwap fontSwap in fontsToSwapC2)
					{
						fontSwap.SetSelected(true);
					}
					foreach (ImageColorSwap imageSwap in imagesToSwapC2)
					{
						imageSwap.SetSelected(true);
					}

                    string spritename = string.IsNullOrEmpty(_kData2.spriteNameLarge) ? string.Empty : _kData2.spriteNameLarge;
					if (spritename != string.Empty)
					{
                        comboIcon2.sprite = Resources.Load<Sprite>(spritename);
                        comboIcon2.gameObject.SetActive(true);
					}
					else
					{
                        comboIcon2.gameObject.SetActive(false);
					}
                    combo2Equipped.SetActive(true);
				    combo2Unequipped.SetActive(false);
				}

				purchaseButton2.SetActive(false);
			}

        }
    }

    /// <summary>
    /// Checks for slot1, slot2 and slot3 in that order, removes each token it finds and keeps the
    /// last match, so "slot1slot3" sets _activeSlot to 3 and passes an empty string to the base.
    /// With no token, _activeSlot keeps its previous value. parameters must be non-null, since
    /// Contains is called on it.
    /// </summary>
    protected override void _Show(string parameters)
    {
        bool isSlot1 = parameters.Contains("slot1");
        if (isSlot1)
        {
            parameters = parameters.Replace("slot1", string.Empty);
            this._activeSlot = 1;
        }
        bool isSlot2 = parameters.Contains("slot2");
        if (isSlot2)
        {
            parameters = parameters.Replace("slot2", string.Empty);
            this._activeSlot = 2;
        }
        bool isSlot3 = parameters.Contains("slot3");
        if (isSlot3)
        {
            parameters = parameters.Replace("slot3", string.Empty);
            this._activeSlot = 3;
        }
        base._Show(parameters);
    }

	/// <summary>
	/// Stores both entries, either of which may be null, and redraws immediately.
	/// </summary>
	public void SetData(KillComboData kData, KillComboData kData2)
	{
		_kData = kData;
	    _kData2 = kData2;
		Refresh();
	}

	/// <summary>
	/// Both branches pass _kData.comboLevel as the slot, because the first branch runs only when
	/// _activeSlot equals it. The armory element is then refreshed by name.
	/// </summary>
	public void UnequipCombo()
	{
		if (this._activeSlot != -1 && this._activeSlot == this._kData.comboLevel)
		{
			DataManager.PlayerData.ActiveCharacter.UnequipKillCombo(this._activeSlot);
		}
		else
		{
			DataManager.PlayerData.ActiveCharacter.UnequipKillCombo(this._kData.comboLevel);
		}
		UIController.SceneInstance.RefreshElement("Element_Armory");
	}

    /// <summary>
    /// Second-combo copy of UnequipCombo, using _kData2.comboLevel.
    /// </summary>
    public void UnequipCombo2()
    {
        if (this._activeSlot != -1 && this._activeSlot == this._kData2.comboLevel)
        {
            DataManager.PlayerData.ActiveCharacter.UnequipKillCombo(this._activeSlot);
        }
        else
        {
            DataManager.PlayerData.ActiveCharacter.UnequipKillCombo(this._kData2.comboLevel);
        }
        UIController.SceneInstance.RefreshElement("Element_Armory");
    }

	/// <summary>
	/// Equips the first combo into the slot given by its comboLevel. On failure it shows an OK
	/// prompt whose button sends HideElement for ConfirmationPrompt_UGUI. The equip_combo event is
	/// sent after either outcome, and then the armory is refreshed.
	/// </summary>
	public void EquipCombo()
	{
		bool equipped = DataManager.PlayerData.ActiveCharacter.EquipKillCombo(this._kData.comboLevel, this._kData.killComboName);
			

		if (!equipped)
		{
			UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("FAILED TO EQUIP COMBO.", new StringMessage(UIController.SceneInstance.gameObject, "HideElement", "ConfirmationPrompt_UGUI"), "OK");
			UIController.SceneInstance.ConfirmationPrompt.Show();
		}
		
        Dictionary<string, string> payload = new Dictionary<string, string>();
        payload.Add("combo_name", this._kData.killComboName.ToString());
        CustomUpsightManager.CustomEvent("equip_combo", payload);

		UIController.SceneInstance.RefreshElement("Element_Armory");
	}

    /// <summary>
    /// Second-combo copy of EquipCombo.
    /// </summary>
    public void EquipCombo2()
    {
        bool equipped = DataManager.PlayerData.ActiveCharacter.EquipKillCombo(this._kData2.comboLevel, this._kData2.killComboName);
			

        if (!equipped)
        {
            UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("FAILED TO EQUIP COMBO.", new StringMessage(UIController.SceneInstance.gameObject, "HideElement", "ConfirmationPrompt_UGUI"), "OK");
            UIController.SceneInstance.ConfirmationPrompt.Show();
        }

        Dictionary<string, string> payload = new Dictionary<string, string>();
        payload.Add("combo_name", this._kData2.killComboName.ToString());
        CustomUpsightManager.CustomEvent("equip_combo", payload);
        UIController.SceneInstance.RefreshElement("Element_Armory");
    }

	/// <summary>
	/// Starts the purchase flow on CoroutineManager.Instance rather than on this component, so the
	/// coroutine belongs to that host.
	/// </summary>
	public void PurchaseCombo()
	{
        CoroutineManager.Instance.StartCoroutine(_PurchaseCombo());
	}
    

	/// <summary>
	/// Sets up one of four prompts and waits for an answer. It then either adds a return action or
	/// spends gold and unlocks the combo. cost stays -1 unless the buy prompt was chosen, and the
	/// later branch tests exactly that.
	/// </summary>
	public IEnumerator _PurchaseCombo()
	{
		bool confirmed = true;
        // Merges the character's unlocked lists for all three levels, so a single lookup by
        // killComboName tells whether the combo is already owned.
        KeyValueList unlockedCombos = new KeyValueList();
        unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel1Combos);
        unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel2Combos);
        unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel3Combos);
        KillCombo combo = unlockedCombos.GetValue<KillCombo>(_kData.killComboName);
		int cost = -1;

        bool showPrompt = true;
		if (_kData != null)
		{
			// Eligibility here is by kill count (killsNeeded against PlayerData.Kills), separate
			// from the level check Refresh uses for the buy button.
			if (_kData.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
			{
                //already purchased
                if (combo != null)
                {
                    UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("ALREADY PURCHASED.", null, "OK");
                    
				}

					//do we have enough coins?
				else if (DataManager.PlayerData.CanSpendGold(_kData.goldCost))
				{
					// Only this prompt sets cost, e.g. goldCost 200 makes cost 200; CanSpendGold
					// is checked now, and SpendGold is called again after confirmation.
					UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Purchase this Kill Combo?", null, null, "BUY", "CANCEL", "Kill Combo");
					cost = _kData.goldCost;
				}
				else
				{
                    // The STORE button carries a DoAction "Show Store" message to the UIController
                    // object; cost stays -1.
                    UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Insufficient gold. Earn gold faster by getting an Adrenaline Boost!",
                                                                            new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"),
                                                                            null,
                                                                            "STORE",
                                                                            "CANCEL",
                                                                            "Boost");
				}
			}
			else
			{
                // Not enough kills: an OK-only prompt, and cost stays -1.
                UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("EARN MORE KILLS TO UNLOCK.", null, "OK");

			}
		}

        if (showPrompt)
        {
            UIController.SceneInstance.PopupOverlay.Show();
            UIController.SceneInstance.ConfirmationPrompt.Show();

            //show prompt and wait for user input
            while (UIController.SceneInstance.ConfirmationPrompt.Result == null)
            {
                // Polls the prompt's Result once per frame until the player answers.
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

		UIController.SceneInstance.ConfirmationPrompt.Hide();

        bool? result = UIController.SceneInstance.ConfirmationPrompt.Result;
        // Only an explicit false counts as a cancel: GetValueOrDefault(true) turns null into true,
        // so null and true both fall through.
        if (!result.GetValueOrDefault(true) && result.HasValue)
        {
            //nothing. user cancelled out
        }
        else
        {
            // Any non-cancel answer to the already-purchased, insufficient-gold or
            // not-enough-kills prompts adds the "From Store to Loadout" return action.
            if (cost == -1)
            {
                //cost is -1, we didn't show prompt for confirmation
                UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store to Loadout"));
            }
            else
            {            
                result = UIController.SceneInstance.ConfirmationPrompt.Result;
                // Requires an explicit true before SpendGold runs, and && stops there, so gold is
                // deducted only after confirmation and only if SpendGold succeeds.
                if (result.GetValueOrDefault() == confirmed && result.HasValue && DataManager.PlayerData.SpendGold(cost))
                {
                    if (!DataManager.PlayerData.ActiveCharacter.UnlockKillCombo(_kData.killComboName))
                    {
                        Logger.LogError("Failed to unlock kill combo.");
                        // The unlock failed after payment, so the same cost is refunded to restore
                        // the balance.
                        DataManager.PlayerData.RefundGold(cost);
                    }
                    else
                    {
                        Dictionary<string, string> payload = new Dictionary<string, string>();
                        payload.Add("combo_name", this._kData.killComboName.ToString());
                        payload.Add("gold_cost", this._kData.goldCost.ToString());
                        // Read after SpendGold, so it reports the balance after this purchase.
                        payload.Add("total_gold", DataManager.PlayerData.Gold.ToString());
                        CustomUpsightManager.CustomEvent("purchase_combo", payload);
                    }
                }
            }
        }
        
        // Runs on every path: clears the prompt, then refreshes coins, armory and this element so
        // the new gold and ownership state show.
        UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
        UIController.SceneInstance.RefreshElement("Element_Coins");
        UIController.SceneInstance.RefreshElement("Element_Armory");
        Refresh();
	    yield break;
	}

    /// <summary>
    /// Second-combo copy of PurchaseCombo.
    /// </summary>
    public void PurchaseCombo2()
	{
        CoroutineManager.Instance.StartCoroutine(_PurchaseCombo2());
	}
    
	/// <summary>
	/// Same flow as _PurchaseCombo, reading _kData2 instead of _kData.
	/// </summary>
	public IEnumerator _PurchaseCombo2()
	{
		bool confirmed = true;
        KeyValueList unlockedCombos = new KeyValueList();
        unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel1Combos);
        unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel2Combos);
        unlockedCombos.AddRange(DataManager.PlayerData.ActiveCharacter.unlockedLevel3Combos);
        KillCombo combo = unlockedCombos.GetValue<KillCombo>(_kData2.killComboName);
		int cost = -1;

        bool showPrompt = true;
		if (_kData2 != null)
		{
			if (_kData2.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
			{
                //already purchased
                if (combo != null)
                {
                    UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("ALREADY PURCHASED.", null, "OK");
                    
				}

					//do we have enough coins?
				else if (DataManager.PlayerData.CanSpendGold(_kData2.goldCost))
				{
					UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Purchase this Kill Combo?", null, null, "BUY", "CANCEL", "Kill Combo");
					cost = _kData2.goldCost;
				}
				else
				{
                    UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Insufficient gold. Earn gold faster by getting an Adrenaline Boost!",
                                                                            new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"),
                                                                            null,
                                                                            "STORE",
                                                                            "CANCEL",
                                                                            "Boost");
				}
			}
			else
			{
                UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("EARN MORE KILLS TO UNLOCK.", null, "OK");

			}
		}

        if (showPrompt)
        {
            UIController.SceneInstance.PopupOverlay.Show();
            UIController.SceneInstance.ConfirmationPrompt.Show();

            //show prompt and wait for user input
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

		UIController.SceneInstance.ConfirmationPrompt.Hide();

        bool? result = UIController.SceneInstance.ConfirmationPrompt.Result;
        if (!result.GetValueOrDefault(true) && result.HasValue)
        {
            //nothing. user cancelled out
        }
        else
        {
            if (cost == -1)
            {
                //cost is -1, we didn't show prompt for confirmation
                UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store to Loadout"));
            }
            else
            {            
                result = UIController.SceneInstance.ConfirmationPrompt.Result;
                if (result.GetValueOrDefault() == confirmed && result.HasValue && DataManager.PlayerData.SpendGold(cost))
                {
                    if (!DataManager.PlayerData.ActiveCharacter.UnlockKillCombo(_kData2.killComboName))
                    {
                        Logger.LogError("Failed to unlock kill combo.");
                        DataManager.PlayerData.RefundGold(cost);
                    }
                    else
                    {
                        Dictionary<string, string> payload = new Dictionary<string, string>();
                        payload.Add("combo_name", this._kData2.killComboName.ToString());
                        payload.Add("gold_cost", this._kData2.goldCost.ToString());
                        payload.Add("total_gold", DataManager.PlayerData.Gold.ToString());
                        CustomUpsightManager.CustomEvent("purchase_combo", payload);
                    }
                }
            }
        }
        
        UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
        UIController.SceneInstance.RefreshElement("Element_Coins");
        UIController.SceneInstance.RefreshElement("Element_Armory");
        Refresh();
	    yield break;
	}

    /// <summary>
    /// Clears the slot, so a later show without a slot token does not reuse the old one.
    /// </summary>
    void OnDisable()
    {_activeSlot = -1;}
}
