/*
 * Drives one weapon's card in a store screen. SetData stores the weapon definition and calls
 * Refresh, which reads the active character's rank for that weapon and fills the current and
 * next-rank stat labels, the increase arrows, the lock and coming-soon panels, weight, prices and
 * the purchase, upgrade and equip buttons. _Show strips slot tokens from its parameters and keeps
 * the chosen slot in _activeSlot, which EquipWeapon and UnequipWeapon pass to the character;
 * OnDisable sets it back to -1. PurchaseWeapon starts a coroutine that sets up a confirmation
 * prompt, waits for an answer when the prompt is shown, spends gold and unlocks or ranks up the
 * weapon (refunding if that fails), then refreshes the coin display and this card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponStoreElement : UIElement
{
    /// <summary>
    /// Horizontal shift applied to weaponStatsContainer while the upgrade column is visible:
    /// -Vector3.right * 57.3 gives a local position of (-57.3, 0, 0).
    /// </summary>
    public float weaponStatOffset = 57.3f;

    /// <summary>
    /// Holds the next-rank values; Refresh hides it when the weapon is unowned, at its last rank,
    /// or when the next rank needs a higher player level.
    /// </summary>
    public GameObject upgradeValueContainer;
    public GameObject weaponStatsContainer;

    public UILabel damage;
    public UILabel ammo;
    public UILabel fireRate;
    public UILabel range;
    public UILabel critChance;
    public UILabel critDamage;

    /// <summary>
    /// Next-rank labels; Refresh only writes them when a higher rank exists, so at the last rank
    /// they keep whatever text they had before.
    /// </summary>
    public UILabel damageNext;
    public UILabel ammoNext;
    public UILabel fireRateNext;
    public UILabel rangeNext;
    public UILabel critChanceNext;
    public UILabel critDamageNext;

    /// <summary>
    /// Arrow sprites marking stats that rise at the next rank.
    /// </summary>
    public UISprite damageUpIcon;
    public UISprite ammoUpIcon;
    public UISprite fireRateUpIcon;
    public UISprite rangeUpIcon;
    public UISprite critChanceUpIcon;
    public UISprite critDamageUpIcon;

    /// <summary>
    /// lockedKills and lockedKillsRequired receive the player level and the required level when the
    /// player level is too low.
    /// </summary>
    public GameObject lockParent;
    public GameObject comingSoonParent;
    public UILabel lockedKills;
    public UILabel lockedKillsRequired;

    public UISprite weaponIcon;
    public UILabel weaponName;
    public UILabel upgradeLevelReq;
    public UILabel purchasePrice;
    public UILabel upgradePrice;
    public UILabel weight, weight2;

    public RankBarSprites rankControl;

    public GameObject purchaseButton;
    public GameObject upgradeButton;
    public GameObject equipButton;
    public GameObject unequipButton;

    public UISprite weightSprite;

    /// <summary>
    /// Re-centred at the end of every Refresh, after the texts have changed.
    /// </summary>
    public CenterWidget[] centerWidgets;
    /// <summary>
    /// Weapon shown by this card; while it is null, Refresh only re-centres the widgets.
    /// [NonSerialized] keeps Unity from saving it with the scene.
    /// </summary>
    [NonSerialized]
    public WeaponData _wData;
    /// <summary>
    /// Index into WeaponRanks for the owned rank; the code treats -1 as not yet owned. _rankNext is
    /// always one higher, so -1 gives 0.
    /// </summary>
    private int _weaponRank;
    private int _rankNext;
    /// <summary>
    /// Slot chosen through _Show (1 to 3), or -1 when none was given.
    /// </summary>
    private int _activeSlot = -1;

    public override void Refresh()
    {
        base.Refresh();
        if (_wData != null)
        {
            // Re-read on every Refresh, so a purchase or upgrade is picked up as soon as Refresh
            // runs again.
            _weaponRank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(_wData.weaponName);
            _rankNext = _weaponRank + 1;
        }

        if (_wData != null)
        {
            // Current
            if (_weaponRank == -1)
            {
                // An unowned weapon shows rank 0 as its current stats, because _rankNext is 0
                // here. Damage is written as "min-max", e.g. 10 and 15 give "10-15"; an ammo value
                // of -1 is shown as ∞.
                damage.text = _wData.WeaponRanks[_rankNext].minDamage.ToString() + '-' + _wData.WeaponRanks[_rankNext].maxDamage.ToString();
                ammo.text = _wData.WeaponRanks[_rankNext].ammo == -1 ? "∞" : _wData.WeaponRanks[_rankNext].ammo.ToString();
                fireRate.text = _wData.WeaponRanks[_rankNext].speed.ToString();
                range.text = _wData.WeaponRanks[_rankNext].range.ToString();
                // critRate is a fraction, so 0.25 becomes "25%".
                critChance.text = (_wData.weaponRanks[_rankNext].critRate * 100.0f).ToString() + "%";
                critDamage.text = _wData.weaponRanks[_rankNext].minCritDamage.ToString() + '-' + _wData.weaponRanks[_rankNext].maxCritDamage.ToString();
            }
            else
            {
                damage.text = _wData.WeaponRanks[_weaponRank].minDamage.ToString() + '-' + _wData.WeaponRanks[_weaponRank].maxDamage.ToString();
                ammo.text = _wData.WeaponRanks[_weaponRank].ammo == -1 ? "∞" : _wData.WeaponRanks[_weaponRank].ammo.ToString();
                fireRate.text = _wData.WeaponRanks[_weaponRank].speed.ToString();
                range.text = _wData.WeaponRanks[_weaponRank].range.ToString();
                critChance.text = (_wData.weaponRanks[_weaponRank].critRate * 100.0f).ToString() + "%";
                critDamage.text = _wData.weaponRanks[_weaponRank].minCritDamage.ToString() + '-' + _wData.weaponRanks[_weaponRank].maxCritDamage.ToString();
            }

            // Next
            if (_weaponRank < _wData.WeaponRanks.Count - 1)
            {

                // Only runs while a higher rank exists: with 5 ranks (0 to 4), rank 3 shows rank 4
                // here and rank 4 skips the block. For an unowned weapon both columns show rank 0.
                damageNext.text = _wData.WeaponRanks[_rankNext].minDamage.ToString() + '-' + _wData.WeaponRanks[_rankNext].maxDamage.ToString();
                ammoNext.text = _wData.WeaponRanks[_rankNext].ammo == -1 ? "∞" : _wData.WeaponRanks[_rankNext].ammo.ToString();
                fireRateNext.text = _wData.WeaponRanks[_rankNext].speed.ToString();
                rangeNext.text = _wData.WeaponRanks[_rankNext].range.ToString();
                critChanceNext.text = (_wData.weaponRanks[_rankNext].critRate * 100.0f).ToString() + "%";
                critDamageNext.text = _wData.weaponRanks[_rankNext].minCritDamage.ToString() + '-' + _wData.weaponRanks[_rankNext].maxCritDamage.ToString();
                upgradePrice.text = _wData.WeaponRanks[_rankNext].goldCost.ToString();
            }

            // Arrows
            if (_weaponRank == -1)
            {
                // Every arrow is on for an unowned weapon, since any rank is a gain over none.
                damageUpIcon.gameObject.SetActive(true);
                ammoUpIcon.gameObject.SetActive(true);
                fireRateUpIcon.gameObject.SetActive(true);
                rangeUpIcon.gameObject.SetActive(true);
                critChanceUpIcon.gameObject.SetActive(true);
                critDamageUpIcon.gameObject.SetActive(true);
            }
            else if (_weaponRank < _wData.WeaponRanks.Count - 1)
            {
                // Damage counts as rising if either the minimum or the maximum grows. At the last
                // rank no branch runs and the arrows keep their earlier state.
                if (_wData.weaponRanks[_rankNext].minDamage > _wData.weaponRanks[_weaponRank].minDamage ||
                    _wData.weaponRanks[_rankNext].maxDamage > _wData.weaponRanks[_weaponRank].maxDamage)
                {
                    damageUpIcon.gameObject.SetActive(true);
                }
                else
                {
                    damageUpIcon.gameObject.SetActive(false);
                }

                // Ammo is compared as a plain integer, so the -1 that displays as ∞ counts as the
                // lowest value here.
                if (_wData.weaponRanks[_rankNext].ammo > _wData.weaponRanks[_weaponRank].ammo)
                {
                    ammoUpIcon.gameObject.SetActive(true);
                }
                else
                {
                    ammoUpIcon.gameObject.SetActive(false);
                }

                if (_wData.weaponRanks[_rankNext].speed > _wData.weaponRanks[_weaponRank].speed)
                {
                    fireRateUpIcon.gameObject.SetActive(true);
                }
                else
                {
                    fireRateUpIcon.gameObject.SetActive(false);
                }

                if (_wData.weaponRanks[_rankNext].range > _wData.weaponRanks[_weaponRank].range)
                {
                    rangeUpIcon.gameObject.SetActive(true);
                }
                else
                {
                    rangeUpIcon.gameObject.SetActive(false);
                }

                if (_wData.weaponRanks[_rankNext].critRate > _wData.weaponRanks[_weaponRank].critRate)
                {
                    critChanceUpIcon.gameObject.SetActive(true);
                }
                else
                {
                    critChanceUpIcon.gameObject.SetActive(false);
                }

                if (_wData.weaponRanks[_rankNext].minCritDamage > _wData.weaponRanks[_weaponRank].minCritDamage ||
                    _wData.weaponRanks[_rankNext].maxCritDamage > _wData.weaponRanks[_weaponRank].maxCritDamage)
                {
                    critDamageUpIcon.gameObject.SetActive(true);
                }
                else
                {
                    critDamageUpIcon.gameObject.SetActive(false);
                }
            }
        }

        if (_wData != null)
        {
            // Coming-soon weapons hide the level text and show their panel; lockParent is left as
            // it was.
            if (_wData.isComingSoon == true)
            {
                upgradeLevelReq.gameObject.SetActive(false);
                comingSoonParent.SetActive(true);
            }
            else
            {
                // Unlocked by player level: both the lock and coming-soon panels are hidden.
                if (_wData.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
                {
                    upgradeLevelReq.gameObject.SetActive(false);

                    lockParent.SetActive(false);
                    comingSoonParent.SetActive(false);
                }
                else
                {
                    upgradeLevelReq.gameObject.SetActive(false);
                    // The player level goes into lockedKills and the requirement into
                    // lockedKillsRequired.
                    lockedKills.text = DataManager.PlayerData.PlayerLevel.ToString();
                    lockedKillsRequired.text = _wData.progressionData.levelRequired.ToString();

                    lockParent.SetActive(true);
                    comingSoonParent.SetActive(false);
                    purchaseButton.SetActive(false);
                }
            }

            weaponIcon.atlas = _wData.atlas;
            // Falls back to the "icon_lock" sprite when the weapon has no large sprite name.
            weaponIcon.spriteName = (string.IsNullOrEmpty(_wData.spriteNameLarge)) ? "icon_lock" : _wData.spriteNameLarge;
            // Resizes the sprite to fit the newly assigned sprite.
            weaponIcon.MakePixelPerfect();
            weaponName.text = _wData.displayName.ToUpper();

            // Find a level in the current weapon to use for the display
            int selectedRank = _weaponRank;
            if (_weaponRank == -1)
            {
                // Price lookups need a real index, so -1 (unowned) becomes 0 and the purchase
                // price comes from rank 0.
                selectedRank = 0;
            }

            // Update the current rank
            rankControl.SetRankMax(5); // Weapon should  ALWAYS have max of 5 ranks to align with the info in the rank bars
            rankControl.SetRank(_weaponRank);
            weight.text = _wData.weight.ToString();
            // Equipped weight as a percentage of the capacity for the character's current rank,
            // rounded by F0: 45 of 60 gives 75 and "75%". A capacity of 0 gives a non-finite
            // float, not an exception.
            weight2.text = string.Format("{0:F0}", ((float)DataManager.PlayerData.ActiveCharacter.GetEquippedWeight() / (float)DataManager.PlayerData.ActiveCharacter.Data.CharacterRanks[DataManager.PlayerData.ActiveCharacter.Rank].weightCapacity) * 100.0f) + '%';

            // Set costs and values
            if (_weaponRank == -1)
            {
                // If the weapon is being bought (rank -1), move stuff around
                weaponStatsContainer.transform.localPosition = Vector3.zero;
                // The purchase layout keeps the stats centred at zero and hides the upgrade column
                // and the rank bar.
                upgradeValueContainer.SetActive(false);
                rankControl.gameObject.SetActive(false);

                // Set the normal purchase/equip sets of buttons
                equipButton.SetActive(false);
                unequipButton.SetActive(false);
                upgradeButton.SetActive(false);

                // The purchase button appears only once the player level meets the weapon's
                // requirement.
                if (_wData.progressionData.levelRequired <= DataManager.PlayerData.PlayerLevel)
                {
                    purchaseButton.SetActive(true);
                }
                else
                {
                    purchaseButton.SetActive(false);
                }
                purchasePrice.text = _wData.WeaponRanks[selectedRank].goldCost.ToString();
            }
            else
            {
                // Owned branch: the upgrade button is turned on first, and may be hidden again
                // below.
                rankControl.gameObject.SetActive(true);
                upgradeButton.SetActive(true);
                purchaseButton.SetActive(false);

                // Get the cost and display for the NEXT rank if possible
                if (selectedRank + 1 < _wData.weaponRanks.Length)
                {
                    // Each rank has its own level requirement. For example, rank 1 of 5 checks
                    // rank 2; if it needs level 10 and the player is level 8, the card shows
                    // "UPGRADE REQUIRES LEVEL 10" and hides the upgrade controls.
                    if (_wData.weaponRanks[selectedRank + 1].levelRequired > DataManager.PlayerData.PlayerLevel)
                    {
                        upgradeLevelReq.gameObject.SetActive(true);
                        upgradeLevelReq.text = "UPGRADE REQUIRES LEVEL " + _wData.weaponRanks[selectedRank + 1].levelRequired;
                        upgradeButton.SetActive(false);
                        upgradeValueContainer.SetActive(false);
                        weaponStatsContainer.transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        upgradePrice.text = _wData.WeaponRanks[selectedRank + 1].goldCost.ToString();
                        upgradeValueContainer.SetActive(true);
                        // Shifts the stats left by weaponStatOffset to make room for the upgrade
                        // column.
                        weaponStatsContainer.transform.localPosition = -Vector3.right * weaponStatOffset;
                    }
                }
                else
                {
                    // Last rank reached: stats are centred and there is no upgrade column or
                    // button.
                    weaponStatsContainer.transform.localPosition = Vector3.zero;
                    // Player should never select an upgrade button that doesn't exist
                    upgradeButton.SetActive(false);
                    upgradeValueContainer.SetActive(false);
                }
            }

            // Default weapons show neither equip nor unequip, whichever branch ran above.
            if (_wData.isDefaultWeapon)
            {
                equipButton.SetActive(false);
                unequipButton.SetActive(false);
            }
        }

        // Runs even when _wData is null.
        foreach (CenterWidget widget in centerWidgets)
        {
            widget.Center();
        }
    }

    /// <summary>
    /// Each token found is removed, and a later token overrides an earlier one: "x slot2" becomes
    /// "x " with _activeSlot 2. With no token, _activeSlot keeps its previous value until OnDisable
    /// resets it.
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
        // The base class receives the parameters without the slot tokens.
        base._Show(parameters);
    }

    public void SetData(WeaponData wData)
    {
        _wData = wData;
        Refresh();
    }

    /// <summary>
    /// IsWeaponEquipped's result is compared with _activeSlot. Only when the weapon sits in the
    /// chosen slot is that one slot cleared; in every other case, including _activeSlot -1, the
    /// weapon is unequipped by name.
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
        // The armory element is refreshed so the change shows in its lists.
        UIController.SceneInstance.RefreshElement("Element_Armory");
    }

    /// <summary>
    /// _activeSlot may be -1 when the screen was opened without a slot token. On failure the
    /// character's message is shown with an OK button that hides the prompt element by name; the
    /// armory refreshes either way.
    /// </summary>
    public void EquipWeapon()
    {
        EventResult result = DataManager.PlayerData.ActiveCharacter.EquipWeapon(_wData.weaponName, _activeSlot);
        if (!result.success)
        {
            UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple(result.message, new StringMessage(UIController.SceneInstance.gameObject, "HideElement", "Element_ConfirmationPrompt"), "OK");
            UIController.SceneInstance.ConfirmationPrompt.Show();
        }
        UIController.SceneInstance.RefreshElement("Element_Armory");
    }

    public void PurchaseWeapon()
    {
        // Runs as a coroutine because the confirmation prompt is waited on across frames.
        StartCoroutine(_PurchaseWeapon());
    }

    public IEnumerator _PurchaseWeapon()
    {
        // cost stays -1 unless a chargeable unlock or upgrade is chosen; showPrompt starts true,
        // so the info and error prompts are also shown and waited on.
        bool willComplete = true;
        // A null entry means the character has not unlocked this weapon yet.
        WeaponEntry wUnlock = DataManager.PlayerData.ActiveCharacter.unlockedWeapons.GetValue<WeaponEntry>(_wData.weaponName);
        int cost = -1;
        bool unlocking = false;
        bool showPrompt = true;

        if (_wData != null)
        {
            // Gated by the player's total kills against progressionData.killsNeeded.
            if (_wData.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
            {
                if (wUnlock != null)
                {
                    // Upgrade Weapon
                    if (wUnlock.Rank >= 0 && wUnlock.Rank < (_wData.WeaponRanks.Count - 1))
                    {
                        // The upgrade cost is that of the next rank: owning rank 2 charges
                        // WeaponRanks[3].goldCost.
                        if (DataManager.PlayerData.CanSpendGold(_wData.WeaponRanks[wUnlock.Rank + 1].goldCost))
                        {
                            //Show upgrade confirmation.
                            UIController.SceneInstance.ConfirmationPrompt.SetPrompt(
                                "Are you sure you want to purchase this upgrade?",
                                null, null, "UPGRADE", "CANCEL", "Weapon");
                            cost = _wData.WeaponRanks[wUnlock.Rank + 1].goldCost;
                            showPrompt = true;
                        }
                        else
                        {
                            // The STORE button sends "DoAction" with "Show Store" to the UI
                            // controller's object.
                            UIController.SceneInstance.ConfirmationPrompt.SetPrompt(
                                "Insufficient gold. Earn gold faster by getting an Adrenaline Boost!",
                                new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"),
                                null, "STORE", "CANCEL", "Boost");
                        }
                    }
                    else
                    {
                        // The entry's rank is outside 0 to Count - 2, so there is no next rank to
                        // buy.
                        UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("MAX RANK.", null, "OK");
                    }
                }
                else
                {
                    // Locked, purchase weapon with gold
                    if (DataManager.PlayerData.CanSpendGold(_wData.WeaponRanks[0].goldCost))
                    {
                        // Unlocking skips the dialog and charges the rank 0 cost.
                        cost = _wData.WeaponRanks[0].goldCost;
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

        // Polls once per frame until the prompt's Result has a value.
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
            // ReplyYes gives the prompt an answer without showing it, so the unlock goes straight
            // to the spending step.
            UIController.SceneInstance.ConfirmationPrompt.ReplyYes();
        }

        // Hides the overlay and prompt on both paths, including the ReplyYes path.
        UIController.SceneInstance.PopupOverlay.Hide();
        UIController.SceneInstance.ConfirmationPrompt.Hide();

        // Result is a nullable bool; false is a refusal, and nothing is changed.
        if (UIController.SceneInstance.ConfirmationPrompt.Result == false)
        {
            // Do nothing
        }
        else if (cost == -1)
        {
            // The answer was not a refusal but no cost was set (max rank, kill requirement or too
            // little gold), so "From Store To Armory" is queued as a return action.
            UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store To Armory"));
        }
        else if (UIController.SceneInstance.ConfirmationPrompt.Result == willComplete)
        {
            if (unlocking)
            {
                // Gold is spent first and refunded if the unlock fails, so a failed unlock does
                // not cost the player gold.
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
                        int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(_wData.weaponName);
                    }
                }
            }
        }

        // The prompt is cleared on every path, after any gold change.
        UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();

        // The coin display and this card are refreshed so the new gold and rank appear.
        UIController.SceneInstance.RefreshElement("Element_Coins");
        Refresh();
    }

    void OnDisable()
    {
        // Clears the slot so a later opening without a slot token does not reuse it.
        _activeSlot = -1;
    }
}
