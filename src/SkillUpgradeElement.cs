using UnityEngine;
using System.Collections;

/// <summary>
/// Popup that shows a skill's current and next modifiers and price, then runs the store card's
/// purchase flow.
/// </summary>
public class SkillUpgradeElement : UIElement
{
	public UISprite icon;
	public UISprite purchaseButtonSprite;
	public UILabel upgradeDescription;
	public UILabel modifier;
	public UILabel modifierNext;
	public UILabel upgradeText;
	public UILabel upgradePrice;
	public CenterWidget[] centerWidgets;

	[System.NonSerialized]
	public SkillData _data;

	private SkillStoreElement _storeElement;
	private int _rank;							// Current upgrade level
	private int _rankNext;						// Should be _rank + 1

	public string purchaseSpriteName = string.Empty;
	public string upgradeSpriteName = string.Empty; 

	public override void Refresh()
	{
		base.Refresh();

		if (_data != null)
		{
			icon.atlas = _data.atlas;
			icon.spriteName = string.IsNullOrEmpty(_data.spriteNameLarge) ? "icon_lock" : _data.spriteNameLarge;
			// A rank of -1 switches the button art and label to first purchase.
			if (_rank == -1)
			{
				purchaseButtonSprite.spriteName = purchaseSpriteName;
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
				// On first purchase there is no current modifier, so "-%" is shown and the next
				// rank is 0.
				upgradeDescription.text = _data.GetFormattedUpgradeDescription(_rankNext);
				modifier.text = "-%";
				modifierNext.text = _data.GetFormattedModifier(_rankNext) + "%";
			}
			else
			{
				upgradeDescription.text = _data.GetFormattedUpgradeDescription(_rank);
				modifier.text = _data.GetFormattedModifier(_rank) + "%";
				modifierNext.text = _rankNext < _data.perkRanks.Length ? _data.GetFormattedModifier(_rankNext) + "%" : string.Empty;
			}

			// If the skill is at its last rank, _rankNext is past the end of perkRanks and no
			// next modifier or price is shown.
			upgradePrice.text = _rankNext < _data.perkRanks.Length ? _data.perkRanks[_rankNext].goldCost.ToString() : string.Empty;
		}

		foreach (CenterWidget cw in centerWidgets)
		{
			cw.Center();
		}
	}

	public void SetData(SkillStoreElement storeElement, SkillData data, int rank)
	{
		_storeElement = storeElement;
		_data = data;
		_rank = rank;
		_rankNext = rank + 1;
		Refresh();
	}

	public void Purchase()
	{
		// Runs on CoroutineManager, so the flow is not tied to this element's GameObject.
		CoroutineManager.Instance.StartCoroutine(_Purchase());
	}

	public IEnumerator _Purchase()
	{
		// Wait for result, which controls whether we purchase, or not
		yield return CoroutineManager.Instance.StartCoroutine(_storeElement._PurchaseSkill());
		
		// Clear the prompt text again, this returns it back to the default confirmation box for gold purchases
		UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
		
		UIController.SceneInstance.RefreshElement("Element_Coins");
		
		// Refresh the element (to update equip/unequip button, and stars) and hide it
		_storeElement.Refresh();
		// Hides itself only after the store card has been refreshed with the result.
		Hide();
	}
}
