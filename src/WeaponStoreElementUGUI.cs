/*
 * Drives one weapon's card in the Unity UI armory. SetData stores the weapon and calls Refresh,
 * which picks the icon by owned rank and decides whether the card is locked, using the player
 * level and an achievement kill counter; it shows the lock, kill requirement and buttons to match.
 * _Show records a slot token in _activeSlot for EquipWeapon and UnequipWeapon, and OnDisable
 * resets it. GoToUpgradeTab swaps the Armory group for the Upgrade group and hands this card, the
 * weapon and its rank to the upgrade element. _PurchaseWeapon is a coroutine that prompts, charges
 * gold, unlocks or ranks up the weapon, and after an upgrade may log an event and play an
 * animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class WeaponStoreElementUGUI : UIElement
{
    public GameObject lockParent;
    public GameObject comingSoonParent;
    public Text lockedKills;
    public Text lockedKillsRequired;

    public Image weaponIcon;

    public Text weaponDescription;
    public Text weaponName;
    public Text purchasePrice;
    public Text weight, weight2;

    public RankBarSpritesUGUI rankControl;

    public GameObject purchaseButton;
    public GameObject upgradeButton;
    public GameObject equipButton;
    public GameObject unequipButton;

    /// <summary>
    /// Shown for locked weapons and for coming-soon weapons.
    /// </summary>
    public Image lockedIcon;

    public Image weightSprite;

    public CenterWidget[] centerWidgets;

    /// <summary>
    /// Shows how many kills remain when the kill counter is below the weapon's requirement.
    /// </summary>
    public GameObject levelReqContainer;
    public Text killReqLevel;
    public Text killsRequired;

    /// <summary>
    /// Weapon shown by this card; null makes Refresh only re-centre the widgets.
    /// </summary>
    [NonSerialized]
    public WeaponData _wData;
    /// <summary>
    /// -1 when the weapon is not owned, otherwise an index into weaponRanks; _rankNext is one
    /// higher.
    /// </summary>
    private int _weaponRank;
    private int _rankNext;
    private int _activeSlot = -1;

    public override void Refresh()
    {
        base.Refresh();

        if (_wData != null)
        {
            _weaponRank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(_wData.weaponName);
            _rankNext = _weaponRank + 1;
        }

        if (_wData != null)
        {
            if (_wData.isComingSoon == true)
            {
                comingSoonParent.SetActive(true);
                lockedIcon.gameObject.SetActive(true);
            }

            // Ranks above 0 use a per-rank image keyed by the lowercase name plus the rank, e.g.
            // "Machete" at rank 2 gives "machete2"; a null result leaves the current sprite in
            // place.
            if (_weaponRank > 0)
            {
                var weaponImage = WeaponUpgradeAnimation.SceneInstance.GetWeaponRankImage(_wData.weaponName.ToLower() + _weaponRank);

                if (weaponImage != null)
                {
                    weaponIcon.sprite = weaponImage;
                }
            }
            else
            {
                // Ranks 0 and -1 load the large sprite from Resources; an empty name leaves the
                // icon unchanged, and Resources.Load returns null when nothing exists at that
                // path.
                string spriteName = (string.IsNullOrEmpty(_wData.spriteNameLarge)) ? string.Empty : _wData.spriteNameLarge;
                if (spriteName != string.Empty)
                {
                    weaponIcon.sprite = Resources.Load<Sprite>(spriteName);
                }
            }
            weaponName.text = _wData.displayName.ToUpper();
            weaponDescription.text = _wData.description;

            // Update the current rank
            rankControl.SetRankMax(5); // Weapon should  ALWAYS have max of 5 ranks to align with the info in the rank bars
            rankControl.SetRank(_weaponRank);
            weight.text = _wData.weight.ToString();
            // Equipped weight as a whole percentage of the current character rank's capacity: 45
            // of 60 gives "75%".
            weight2.text = string.Format("{0:F0}", ((float)DataManager.PlayerData.ActiveCharacter.GetEquippedWeight() / (float)DataManager.PlayerData.ActiveCharacter.Data.CharacterRanks[DataManager.PlayerData.ActiveCharacter.Rank].weightCapacity) * 100.0f) + '%';

            //Now there's a new kill requirement in the UX so...
            float weapKills = AchievementManager.GetInstance().GetValue("global_kills_" + _wData.levelReq);

            // Set costs and values
            if ((_wData.progressionData.levelRequired > DataManager.PlayerData.PlayerLevel || weapKills < _wData.killReq))
            {
                // Locked when the player level is below the requirement or the achievement counter
                // "global_kills_" plus levelReq is under killReq; either condition alone is
                // enough.
                lockedIcon.gameObject.SetActive(true);

                lockedKills.text = DataManager.PlayerData.PlayerLevel.ToString();                
                lockedKillsRequired.text = _wData.progressionData.levelRequired.ToString();

                lockParent.SetActive(true);

                // Example: with killReq 50 and a counter of 32.7, the cast truncates to 32 and
                // shows 18 kills left.
                if(weapKills < _wData.killReq)
                {
                    levelReqContainer.SetActive(true);
                    killReqLevel.text = "KILLS ON " + _wData.levelReq.ToString().ToUpper();

                    int killsLeft = _wData.killReq - (int)weapKills;

                    killsRequired.text = killsLeft.ToString();
                }
                else
                {
                    levelReqContainer.SetActive(false);
                }

                // A locked coming-soon weapon shows the lock panel rather than the coming-soon
                // panel.
                comingSoonParent.SetActive(false);
                rankControl.gameObject.SetActive(false);

                // Set the normal purchase/equip sets of buttons
                equipButton.SetActive(false);
                unequipButton.SetActive(false);
                upgradeButton.SetActive(false);
                weaponDescription.gameObject.SetActive(false);
            }
            else
            {
                // At the last rank (e.g. rank 4 of 5, so 5 >= 5) the upgrade button becomes a grey
                // "INFO" button; each part changes only if that component exists.
                if (_weaponRank + 1 >= _wData.weaponRanks.Length)
                {
                    Text btnText = upgradeButton.GetComponentInChildren<Text>();
                    Image btnImage = upgradeButton.GetComponent<Image>();

                    if (btnText != null)
                    {
                        btnText.text = "INFO";
                    }

                    if (btnImage != null)
                    {
                        btnImage.color = new Color32(128, 128, 128, 255);
                    }
                }
                lockParent.SetActive(false);
                // When unlocked, the lock icon only marks coming-soon weapons.
                lockedIcon.gameObject.SetActive(_wData.isComingSoon);
                rankControl.gameObject.SetActive(true);
                equipButton.SetActive(true);
                unequipButton.SetActive(true);
                upgradeButton.SetActive(true);
                weaponDescription.gameObject.SetActive(true);
            }

            // Default weapons never show equip or unequip, even after the unlocked branch turned
            // them on.
            if (_wData.isDefaultWeapon)
            {
                equipButton.SetActive(false);
                unequipButton.SetActive(false);
            }
        }

        // Re-centres after the text changes, even with no data.
        foreach (CenterWidget widget in centerWidgets)
        {
            widget.Center();
        }
    }

    /// <summary>
    /// Removes "slot1", "slot2" or "slot3" from the parameters, keeping the last one found as
    /// _activeSlot; the base class receives the rest.
    /// </summary>
    protected override void _Show(string parameters)
    {
        bool useSlot1 = parameters.Contains("slot1");
        if (useSlot1 == true)
        {
            parameters = parameters.Replace("slot1", string.Empty);
            _activeSlot = 1;
        }
        bool useSlot2 = parameters.Contains("slot2");
        if (useSlot2 == true)
        {
            parameters = parameters.Replace("slot2", string.Empty);
            _activeSlot = 2;
        }
        bool useSlot3 = parameters.Contains("slot3");
        if (useSlot3 == true)
        {
            parameters = parameters.Replace("slot3", string.Empty);
            _activeSlot = 3;
        }
        base._Show(parameters);
    }

    public void SetData(WeaponData wData)
    {
        _wData = wData;
        Refresh();
    }

    /// <summary>
    /// Clears only the chosen slot when the weapon is equipped there, otherwise unequips it by
    /// name; the armory refreshes afterwards.
    /// </summary>
    public void UnequipWeapon()
    {
        int slot = DataManager.PlayerData.ActiveCharacter.IsWeaponEquipped(_wData.weaponName);
        if (_activeSlot != -1 && _activeSlot == slot)
        {
            // Unequip this weapon on this slot only
            DataManager.PlayerData.ActiveCharacter.UnequipWeapon(_activeSlot);
        }
        else
        {
            // Unequip this weapon on all slots (delete)
            DataManager.PlayerData.ActiveCharacter.UnequipWeapon(_wData.weaponName);
        }
        UIController.SceneInstance.RefreshElement("Element_Armory");
    }

    /// <summary>
    /// A failed equip shows the character's message; its OK button hides the prompt element named
    /// "ConfirmationPrompt_UGUI".
    /// </summary>
    public void EquipWeapon()
    {
        EventResult result = DataManager.PlayerData.ActiveCharacter.EquipWeapon(_wData.weaponName, _activeSlot);
        if (!result.success)
        {
            UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple(result.message, new StringMessage(UIController.SceneInstance.gameObject, "HideElement", "ConfirmationPrompt_UGUI"), "OK");
            UIController.SceneInstance.ConfirmationPrompt.Show();
        }
        UIController.SceneInstance.RefreshElement("Element_Armory");
    }

    /// <summary>
    /// Order matters: the Armory group is hidden, the upgrade element is looked up, the Upgrade
    /// group is shown, and only then does the element receive this card, the weapon and its rank.
    /// </summary>
    public void GoToUpgradeTab()
    {
        int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(_wData.weaponName);

        UIController.SceneInstance.HideGroup("Armory");
        WeaponUpgradeElementUGUI upgradeElement = UIController.SceneInstance.GetElement("WeaponUpgrade") as WeaponUpgradeElementUGUI;
        UIController.SceneInstance.ShowGroup("Upgrade");

        // The as-cast yields null when the element is missing or of another type, and SetData is
        // then skipped.
        if (upgradeElement != null)
        {
            upgradeElement.SetData(this, _wData, rank);
        }

        // Queues the return action that leads back to the weapon armory.
        UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Upgrade to Weapon Armory"));
    }

    /// <summary>
    /// cost stays -1 unless a chargeable action is chosen, and showPrompt stays true for info and
    /// error prompts, as in the purchase flow above.
    /// </summary>
    public IEnumerator _PurchaseWeapon()
    {
        bool willComplete = true;
        WeaponEntry wUnlock = DataManager.PlayerData.ActiveCharacter.unlockedWeapons.GetValue<WeaponEntry>(_wData.weaponName);
        int cost = -1;
        bool unlocking = false;
        bool showPrompt = true;

        if (_wData != null)
        {
            if (_wData.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
            {
                if (wUnlock != null)
                {
                    // Upgrade Weapon
                    if (wUnlock.Rank >= 0 && wUnlock.Rank < (_wData.WeaponRanks.Count - 1))
                    {
                        // The next rank's cost is charged: owning rank 1 uses
                        // weaponRanks[2].goldCost.
                        if (DataManager.PlayerData.CanSpendGold(_wData.WeaponRanks[wUnlock.Rank + 1].goldCost))
                        {
                            cost = _wData.WeaponRanks[wUnlock.Rank + 1].goldCost;

                            //Show upgrade confirmation.
                            UIController.SceneInstance.ConfirmationPrompt.SetPrompt(
                                "Purchase this upgrade?",
                                null, null, "UPGRADE", "CANCEL", "Weapon");

                            showPrompt = true;
                        }
                        else
                        {
                            UIController.SceneInstance.ConfirmationPrompt.SetPrompt(
                                "Insufficient gold. Earn gold faster by getting an Adrenaline Boost!",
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
                    // Locked, purchase weapon with gold
                    if (DataManager.PlayerData.CanSpendGold(_wData.WeaponRanks[0].goldCost))
                    {
                        cost = _wData.WeaponRanks[1].goldCost; //it never charges for rank 0... so we don't add that price
                        unlocking = true;
                        showPrompt = false;
                    }
                    else
                    {
                        UIController.SceneInstance.ConfirmationPrompt.SetPrompt(
                            "Insufficient gold. Earn gold faster by getting an Adrenaline Boost!",
                            new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"),
                            null, "STORE", "CANCEL", "Boost");
                    }
                }
            }
            else
            {
                UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("EARN MORE KILLS TO UNLOCK.", null, "OK");
            }
        }

        // Waits frame by frame until the player answers the shown prompt.
        if (showPrompt == true)
        {
            UIController.SceneInstance.PopupOverlay.Show();
            UIController.SceneInstance.ConfirmationPrompt.Show();
            while (UIController.SceneInstance.ConfirmationPrompt.Result.HasValue == false)
            {
                yield return null;
            }

            UIController.SceneInstance.PopupOverlay.Hide();
            UIController.SceneInstance.ConfirmationPrompt.Hide();
        }
        else
        {
            // Gives the skipped prompt an answer so the unlock proceeds to spending.
            UIController.SceneInstance.ConfirmationPrompt.ReplyYes();
        }

        UIController.SceneInstance.PopupOverlay.Hide();
        UIController.SceneInstance.ConfirmationPrompt.Hide();

        // A refusal changes nothing.
        if (UIController.SceneInstance.ConfirmationPrompt.Result == false)
        {
            // Do nothing
        }
        else if (cost == -1)
        {
            // No cost was set, so "From Store to Loadout" is queued as a return action.
            UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store to Loadout"));
        }
        else if (UIController.SceneInstance.ConfirmationPrompt.Result == willComplete)
        {
            if (unlocking)
            {
                // Gold is spent before the unlock and refunded if the unlock fails.
                if (DataManager.PlayerData.SpendGold(cost))
                {
                    bool unlockWeaponCompete = DataManager.PlayerData.ActiveCharacter.UnlockWeapon(_wData.weaponName);
                    if (!unlockWeaponCompete)
                    {
                        Logger.LogError("Failed to unlock weapon.");
                        DataManager.PlayerData.RefundGold(cost);
                    }
                    else
                    {
                        // Get the rank that we just got.
                        int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(_wData.weaponName);
                    }
                }
            }
            else
            {
                // Same spend-then-refund order for a rank-up.
                if (DataManager.PlayerData.SpendGold(cost))
                {
                    bool levelUpWeaponComplete = DataManager.PlayerData.ActiveCharacter.LevelUpWeapon(_wData.weaponName);
                    if (!levelUpWeaponComplete)
                    {
                        Logger.LogError("Failed to level up weapon.");
                        DataManager.PlayerData.RefundGold(cost);
                    }
                    else
                    {
                        //Call animation to show weapon upgrade
                        if (_wData.weaponName == "Machete" && CharacterMenuMaterialHandler.SceneInstance != null)
                        {
                            // Only the Machete, and only when a material handler exists in the
                            // scene, updates its menu model's rank.
                            CharacterMenuMaterialHandler.SceneInstance.ChangeMacheteRank();
                        }

                        int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(_wData.weaponName);
                        // Only ranks above 1 are reported and animated, so a rank-up that ends at
                        // rank 1 skips both.
                        if (rank > 1)
                        {
                            // Log an event upgrading a weapon
                            Dictionary<string, string> eventData = new Dictionary<string, string>();
                            eventData.Add("weapon_name", _wData.weaponName);
                            eventData.Add("weapon_level", rank.ToString());
                            // Sends an "upgrade_weapon" event carrying the weapon name and the new
                            // level as strings.
                            CustomUpsightManager.CustomEvent("upgrade_weapon", eventData);

                            WeaponUpgradeAnimation.SceneInstance.ShowWeaponUpgrade(_wData.weaponName, rank);
                        }
                    }
                }
            }
        }

        // The prompt is cleared on every path, after any gold change.
        UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();

        // The coin display and this card are refreshed to show the new gold and rank.
        UIController.SceneInstance.RefreshElement("Element_Coins");
        Refresh();
    }

    void OnDisable()
    {
        // Clears the slot so a later opening without a token starts with none.
        _activeSlot = -1;
    }
}
