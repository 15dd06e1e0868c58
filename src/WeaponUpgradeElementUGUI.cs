/*
 * Fills a uGUI panel for one weapon's current and next rank, and runs its upgrade. Refresh reads
 * the rank from the active character's data, not from SetData, and picks a rank image and fills
 * the current column. It then either shows the next rank with its level gate, price and up arrows,
 * or at the last rank shows the max message and hides the upgrade controls. Awake caches the stats
 * panel's x so that Refresh can move the panel to 0 at max rank and back again later. After a
 * purchase the panel refreshes itself instead of hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class WeaponUpgradeElementUGUI : UIElement {
    public Image icon;
    public Text weaponName;
    public Text weaponDescription;
    public GameObject maxWeaponMessage;
    public GameObject weaponStats;
    public GameObject upgradeStats;
    public Text damage;
    public Text ammo;
    public Text fireRate;
    public Text range;
    public Text critChance;
    public Text critDamage;
    public Text damageNext;
    public Text ammoNext;
    public Text fireRateNext;
    public Text rangeNext;
    public Text critChanceNext;
    public Text critDamageNext;
    public Text upgradeText;
    public Text upgradePrice;
    public Image damageUpIcon;
    public Image ammoUpIcon;
    public Image fireRateUpIcon;
    public Image rangeUpIcon;
    public Image critChanceUpIcon;
    public Image critDamageUpIcon;
    public GameObject upgradeButton;
    public GameObject cancelButton;
    public Text upgradeReq;
    public CenterWidget[] centerWidgets;
    public RankBarSpritesUGUI rankControl;

    [System.NonSerialized]
    public WeaponData _data;
    WeaponStoreElementUGUI _storeElement;

    int _rank;
    int _rankNext;
    /// <summary>
    /// Cached in Awake. statOrigX is its anchored x at that moment, the spot the stats return to
    /// whenever a next rank exists.
    /// </summary>
    RectTransform statsRect;
    float statOrigX;

    public override void Refresh()
    {
        base.Refresh();
        if (_data != null)
        {
            // Whenever _data is set, the rank passed to SetData is replaced here, so the panel
            // always shows the rank stored for the active character.
            _rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(_data.weaponName);
            _rankNext = _rank + 1;

            // The image key is the lower-cased weapon name followed by the rank: "Rifle" at rank 2
            // gives "rifle2", and rank -1 gives "rifle-1".
            Sprite rankImage = WeaponUpgradeAnimation.SceneInstance.GetWeaponRankImage(_data.weaponName.ToLower() + _rank);
            if (rankImage != null)
            {
                icon.sprite = rankImage;
                icon.gameObject.SetActive(true);
            }
            else
            {
                // The icon is hidden when no image exists; the branch above turns it back on
                // for a later weapon that has an image.
                icon.gameObject.SetActive(false);
            }
            weaponName.text = _data.weaponName;
            weaponDescription.text = _data.description;
            rankControl.SetRank(_rank);

            // Rank -1 shows dashes for every current stat and, further down, lights all up arrows,
            // since there is no current rank to compare against.
            if (_rank == -1)
            {
                damage.text = "- - -";
                ammo.text = "-";
                fireRate.text = "-";
                range.text = "-";
                critChance.text = "- - -";
                critDamage.text = "- - -";
            }
            else
            {
                damage.text = _data.WeaponRanks[_rank].minDamage.ToString() + "-" + _data.WeaponRanks[_rank].maxDamage.ToString();
                ammo.text = _data.WeaponRanks[_rank].ammo == -1 ? "∞" : _data.WeaponRanks[_rank].ammo.ToString();
                fireRate.text = _data.WeaponRanks[_rank].speed.ToString();
                range.text = _data.WeaponRanks[_rank].range.ToString();
                critChance.text = (_data.weaponRanks[_rank].critRate * 100f).ToString() + "%";
                critDamage.text = _data.weaponRanks[_rank].minCritDamage.ToString() + "-" + _data.weaponRanks[_rank].maxCritDamage.ToString();
            }

            // A next rank exists only while it is a valid index. With 4 ranks, rank 2 gives next 3
            // and shows the upgrade, while rank 3 gives next 4 and takes the max branch.
            if (_rankNext < (_data.weaponRanks.Length))
            {
                if (statsRect != null)
                {
                // Restores the x captured in Awake, undoing the shift to 0 made when a maxed
                // weapon was shown earlier.
                statsRect.anchoredPosition = new Vector2(
                    statOrigX,
                    statsRect.anchoredPosition.y);
                }

                damageNext.text = _data.WeaponRanks[_rankNext].minDamage.ToString() + "-" + _data.WeaponRanks[_rankNext].maxDamage.ToString();
                ammoNext.text = _data.WeaponRanks[_rankNext].ammo == -1 ? "∞" : _data.WeaponRanks[_rankNext].ammo.ToString();
                fireRateNext.text = _data.WeaponRanks[_rankNext].speed.ToString();
                rangeNext.text = _data.WeaponRanks[_rankNext].range.ToString();
                critChanceNext.text = (_data.weaponRanks[_rankNext].critRate * 100f).ToString() + "%";
                critDamageNext.text = _data.weaponRanks[_rankNext].minCritDamage.ToString() + "-" + _data.weaponRanks[_rankNext].maxCritDamage.ToString();

                maxWeaponMessage.SetActive(false);
                weaponStats.SetActive(true);
                upgradeStats.SetActive(true);
                cancelButton.SetActive(true);

                // When the next rank's required level is above the player's level, the button is
                // hidden and the requirement is shown. For example, levelRequired 10 at player
                // level 8 shows UPGRADE REQUIRES LEVEL 10. The price text is written only when the
                // button is shown.
                if (_data.weaponRanks[_rankNext].levelRequired > DataManager.PlayerData.PlayerLevel)
                {
                    upgradeButton.SetActive(false);
                    upgradeReq.gameObject.SetActive(true);
                    upgradeReq.text = "UPGRADE REQUIRES LEVEL " + _data.weaponRanks[_rankNext].levelRequired;
                }
                else
                {
                    upgradeButton.SetActive(true);
                    upgradeReq.gameObject.SetActive(false);
                    upgradePrice.text = _data.WeaponRanks[_rankNext].goldCost.ToString();
                }
                if (_rank == -1)
                {
                    damageUpIcon.gameObject.SetActive(true);
                    ammoUpIcon.gameObject.SetActive(true);
                    fireRateUpIcon.gameObject.SetActive(true);
                    rangeUpIcon.gameObject.SetActive(true);
                    critChanceUpIcon.gameObject.SetActive(true);
                    critDamageUpIcon.gameObject.SetActive(true);
                }
                else
                {
                    // An arrow shows only when the next rank strictly beats the current one. For
                    // min-max pairs a rise in either bound counts, so 5-10 to 5-12 lights the
                    // damage arrow.
                    if (_data.weaponRanks[_rankNext].minDamage > _data.weaponRanks[_rank].minDamage || _data.weaponRanks[_rankNext].maxDamage > _data.weaponRanks[_rank].maxDamage)
                    {
                        damageUpIcon.gameObject.SetActive(true);
                    }
                    else
                    {
                        damageUpIcon.gameObject.SetActive(false);
                    }

                    if (_data.weaponRanks[_rankNext].ammo > _data.weaponRanks[_rank].ammo)
                    {
                        ammoUpIcon.gameObject.SetActive(true);
                    }
                    else
                    {
                        ammoUpIcon.gameObject.SetActive(false);
                    }

                    if (_data.weaponRanks[_rankNext].speed > _data.weaponRanks[_rank].speed)
                    {
                        fireRateUpIcon.gameObject.SetActive(true);
                    }
                    else
                    {
                        fireRateUpIcon.gameObject.SetActive(false);
                    }

                    if (_data.weaponRanks[_rankNext].range > _data.weaponRanks[_rank].range)
                    {
                        rangeUpIcon.gameObject.SetActive(true);
                    }
                    else
                    {
                        rangeUpIcon.gameObject.SetActive(false);
                    }

                    if (_data.weaponRanks[_rankNext].critRate > _data.weaponRanks[_rank].critRate)
                    {
                        critChanceUpIcon.gameObject.SetActive(true);
                    }
                    else
                    {
                        critChanceUpIcon.gameObject.SetActive(false);
                    }

                    if ((_data.weaponRanks[_rankNext].minCritDamage > _data.weaponRanks[_rank].minCritDamage || _data.weaponRanks[_rankNext].maxCritDamage > _data.weaponRanks[_rank].maxCritDamage))
                    {
                        critDamageUpIcon.gameObject.SetActive(true);
                    }
                    else
                    {
                        critDamageUpIcon.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Max rank: the stats panel moves to x 0 and every upgrade control is hidden,
                // while weaponStats keeps whatever active state it already had.
                maxWeaponMessage.SetActive(true);

                if (statsRect != null)
                {
                statsRect.anchoredPosition = new Vector2(
                        0,
                        statsRect.anchoredPosition.y);
                }
                
                upgradeReq.gameObject.SetActive(false);
                upgradeStats.SetActive(false);
                upgradeButton.SetActive(false);
                cancelButton.SetActive(false);
            }
        }
        // Recentering runs last, after the texts and visibility have changed. It also runs when
        // _data is null.
        foreach(CenterWidget widget in centerWidgets)
        {
            widget.Center();
        }
    }

    public void SetData(WeaponStoreElementUGUI storeElement, WeaponData wData, int rank)
    {
        _storeElement = storeElement;
        _data = wData;
        _rank = rank;

        _rankNext = rank + 1;

        this.Refresh();
    }

    public void PurchaseWeapon()
    {
        // Runs on CoroutineManager.Instance, so the coroutine is not owned by this component.
        CoroutineManager.Instance.StartCoroutine(_PurchaseWeapon());
    }

    public IEnumerator _PurchaseWeapon()
    {
        // Waits for the store element's purchase to finish before refreshing the coin display, the
        // store and this panel.
        yield return CoroutineManager.Instance.StartCoroutine(_storeElement._PurchaseWeapon());
        UIController.SceneInstance.RefreshElement("Element_Coins");

        _storeElement.Refresh();

        // Refresh re-reads the rank from player data, so the panel moves on to the new rank, or to
        // the max view if that was the last one.
        Refresh();
    }
    void Awake()
    {
        // weaponStats has to be assigned before Awake runs. The x recorded here is the baseline
        // that Refresh restores.
        statsRect = weaponStats.GetComponent<RectTransform>();
        if(statsRect != null)
        {
            statOrigX = statsRect.anchoredPosition.x;
        }
    }
}
