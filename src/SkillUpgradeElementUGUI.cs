using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// UGUI popup for buying or upgrading a skill; it also shows a max-rank message.
/// </summary>
public class SkillUpgradeElementUGUI : UIElement
{
	public Image icon;
	public Image purchaseButtonSprite;
	public GameObject upgradeButton;
	public GameObject cancelButton;
	public GameObject modContainer;
	public Text upgradeDescription;
	public Text modifier;
	public Text modifierNext;
	public Text upgradeText;
	public Text upgradePrice;
	public Text skillTitle;
	public Text skillDescription;
	public RankBarSpritesUGUI rankControl;


	[System.NonSerialized]
	public SkillData _data;
	private SkillStoreElementUGUI _storeElement;
	private int _rank;							// Current upgrade level
	private int _rankNext;						// Should be _rank + 1
	
	public string purchaseSpriteName = string.Empty;
	public string upgradeSpriteName = string.Empty; 
	
	public override void Refresh()
	{
		base.Refresh();
		
		if (_data != null)
		{
			// sync top skill portrait art with lower list art
			string iconName = string.IsNullOrEmpty(_data.spriteNameLarge) ? string.Empty : _data.spriteNameLarge;
			// With no large sprite name the icon is hidden; a later skill that has one turns it
			// back on.
			if(iconName != string.Empty)
			{
				icon.sprite = Resources.Load<Sprite>(iconName);
				icon.gameObject.SetActive(true);
			}
			else
			{
				icon.gameObject.SetActive(false);
			}
		
			// The rank is read again from the character, so the value passed to SetData is
			// replaced on every refresh.
			_rank = DataManager.PlayerData.ActiveCharacter.GetSkillRank(_data.skillType);
			_rankNext = _rank + 1;

			skillTitle.text = _data.displayName;
			skillDescription.text = _data.GetFormattedDescription(_rank < 0 ? 0 : _rank);
			
			rankControl.SetRankMax(2);
			rankControl.SetRank(_rank);

			if (_rank == -1)
			{
				// An unowned skill shows one star less than rank 0 would need, while the
				// description uses rank 0.
				rankControl.SetRank(0);
				purchaseButtonSprite.sprite = Resources.Load<Sprite>(purchaseSpriteName);
				upgradeText.text = "PURCHASE";
				
			}
			else
			{
				purchaseButtonSprite.sprite = Resources.Load<Sprite>(upgradeSpriteName);
				upgradeText.text = "UPGRADE";
			}
			
			// Handle *first purchase* case
			if (_rank == -1)
			{
				upgradeDescription.text = _data.GetFormattedUpgradeDescription(_rankNext);
				modifier.text = "-%";
				modifierNext.text = _data.GetFormattedModifier(_rankNext) + "%";
			}
			// Not at MAX rank
			else if (_rankNext < _data.perkRanks.Length)
			{
				upgradeDescription.text = _data.GetFormattedUpgradeDescription(_rankNext);
				modifier.text = _data.GetFormattedModifier(_rank) + "%";
				modifierNext.text = _data.GetFormattedModifier(_rankNext) + "%";
			}
			// At MAX rank
			else
			{
				upgradeDescription.text = "You have reached max rank with this skill. Congratulations!";
				// modContainer is never turned back on here, so once hidden it stays hidden.
				modContainer.SetActive(false);
			}

			// If there is no further upgrade, hide the purchase and cancel buttons
			if (_rankNext < _data.perkRanks.Length)
			{
				upgradePrice.text = _data.perkRanks[_rankNext].goldCost.ToString();
				upgradeButton.SetActive(true);
				cancelButton.SetActive(true);
			}
			else
			{
				upgradeButton.SetActive(false);
				cancelButton.SetActive(false);
			}
		}
		
	}
	
	public void SetData(SkillStoreElementUGUI storeElement, SkillData data, int rank)
	{
		_storeElement = storeElement;
		_data = data;
		_rank = rank;
		_rankNext = rank + 1;
		Refresh();
	}
	
	public void Purchase()
	{
		CoroutineManager.Instance.StartCoroutine(_Purchase());
	}
	
	public IEnumerator _Purchase()
	{
		// Wait for result, which controls whether we purchase, or not
		yield return CoroutineManager.Instance.StartCoroutine(_storeElement._PurchaseSkill());
		
		UIController.SceneInstance.RefreshElement("Element_Coins");
		
		// Refresh the store element (to update equip/unequip button, and stars) and this one
		_storeElement.Refresh();
		// Stays open after buying and refreshes, so it can switch to the upgrade or max-rank view.
		Refresh();
	}
}
