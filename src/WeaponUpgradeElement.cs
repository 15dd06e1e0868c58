/*
 * Fills an NGUI panel that compares a weapon's current rank with the next one, and runs its
 * purchase. SetData stores the store element, the weapon data and the rank, takes rank + 1 as the
 * next rank and calls Refresh. Refresh writes both stat columns, the price and the button's look,
 * then recenters the listed CenterWidgets. PurchaseWeapon waits for the store element's purchase,
 * then clears the confirmation prompt, refreshes the coin display and the store element, and hides
 * the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class WeaponUpgradeElement : UIElement
{
    public String purchaseSpriteName = String.Empty;
    public String upgradeSpriteName = String.Empty;
    public UISprite icon;
    public UILabel damage;
    public UILabel ammo;
    public UILabel fireRate;
    public UILabel range;
    public UILabel critChance;
    public UILabel critDamage;
    public UILabel damageNext;
    public UILabel ammoNext;
    public UILabel fireRateNext;
    public UILabel rangeNext;
    public UILabel critChanceNext;
    public UILabel critDamageNext;
    public UILabel upgradeText;
    public UILabel upgradePrice;
    public UISprite damageUpIcon;
    public UISprite ammoUpIcon;
    public UISprite fireRateUpIcon;
    public UISprite rangeUpIcon;
    public UISprite critChanceUpIcon;
    public UISprite critDamageUpIcon;
    public UISprite purchaseButtonSprite;
    public CenterWidget[] centerWidgets;

	/// <summary>
	/// Not serialized, so Unity neither saves nor restores it with the component; it holds whatever
	/// was last assigned, normally through SetData.
	/// </summary>
	[NonSerialized]
	public WeaponData _data;
	WeaponStoreElement _storeElement;
	
	int _rank;
	int _rankNext;
	
	public override void Refresh()
	{
		base.Refresh();
		if (_data != null)
		{
			icon.atlas = _data.atlas;
			icon.spriteName = string.IsNullOrEmpty(_data.spriteNameLarge) ? "icon_lock" : _data.spriteNameLarge;
			// Rank -1 is the purchase case: the button uses purchaseSpriteName and reads PURCHASE,
			// the current stats show dashes, and every up arrow is lit.
			if (_rank == -1)
			{
				purchaseButtonSprite.spriteName = purchaseSpriteName;
				
				// The UIButton's normalSprite is set as well, so the button's normal state uses
				// the same sprite as the one just assigned.
				purchaseButtonSprite.GetComponent<UIButton>().normalSprite = purchaseSpriteName;
				upgradeText.text = "PURCHASE";
			}
			else
			{
				purchaseButtonSprite.spriteName = upgradeSpriteName;
				
				purchaseButtonSprite.GetComponent<UIButton>().normalSprite = upgradeSpriteName;
				upgradeText.text = "UPGRADE";
			}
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
				// An ammo value of -1 is shown as ∞. Crit rate is multiplied by 100, so 0.15
				// prints as 15%.
				ammo.text = _data.WeaponRanks[_rank].ammo == -1 ? "∞" : _data.WeaponRanks[_rank].ammo.ToString();
				fireRate.text =  _data.WeaponRanks[_rank].speed.ToString();
				range.text = _data.WeaponRanks[_rank].range.ToString();
				critChance.text = (_data.weaponRanks[_rank].critRate * 100f).ToString() + "%";
				critDamage.text = _data.weaponRanks[_rank].minCritDamage.ToString() + "-" + _data.weaponRanks[_rank].maxCritDamage.ToString();
			}
			// The next column always reads _rankNext. From rank -1 that is rank 0, so the price
			// below is rank 0's goldCost, the cost of buying the weapon.
			damageNext.text =  _data.WeaponRanks[_rankNext].minDamage.ToString() + "-" + _data.WeaponRanks[_rankNext].maxDamage.ToString();
			ammoNext.text = _data.WeaponRanks[_rankNext].ammo == -1 ? "∞" : _data.WeaponRanks[_rankNext].ammo.ToString();
			fireRateNext.text = _data.WeaponRanks[_rankNext].speed.ToString();
			rangeNext.text =  _data.WeaponRanks[_rankNext].range.ToString();
			critChanceNext.text = (_data.weaponRanks[_rankNext].critRate * 100f).ToString() + "%";
			critDamageNext.text = _data.weaponRanks[_rankNext].minCritDamage.ToString() + "-" + _data.weaponRanks[_rankNext].maxCritDamage.ToString();
			
			upgradePrice.text = _data.WeaponRanks[_rankNext].goldCost.ToString();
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
				// min-max pairs a rise in either bound is enough, so 5-10 to 5-12 lights the
				// damage arrow, and equal values hide it.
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

				if ((_data.weaponRanks[_rankNext].minCritDamage > _data.weaponRanks[_rank].minCritDamage ||  _data.weaponRanks[_rankNext].maxCritDamage > _data.weaponRanks[_rank].maxCritDamage))
				{
					critDamageUpIcon.gameObject.SetActive(true);
				}	
				else
				{
					critDamageUpIcon.gameObject.SetActive(false);
				}
			}
			
			
			
		}
        // Centering runs after the texts change, so the bounds include the new label contents. It
        // runs even when _data is null.
        foreach (var widget in centerWidgets)
        {
            widget.Center();
        }
		
	}
	
	public void SetData(WeaponStoreElement storeElement, WeaponData wData, int rank)
	{
		_storeElement = storeElement;
		_data = wData;
		_rank = rank;
		
		_rankNext = rank + 1;
		
		this.Refresh();
	}

	public void PurchaseWeapon()
    {
		// Started on CoroutineManager.Instance, so the sequence is not owned by this element,
		// whose Hide runs at its end.
		CoroutineManager.Instance.StartCoroutine(_PurchaseWeapon());
	}
	
	public IEnumerator _PurchaseWeapon()
	{
		// The prompt, coin display and store refresh wait until the store element's purchase
		// coroutine has finished.
		yield return CoroutineManager.Instance.StartCoroutine(_storeElement._PurchaseWeapon());
		UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
		UIController.SceneInstance.RefreshElement("Element_Coins");
		
		_storeElement.Refresh();
		
		Hide();
	}
}
