using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Armory row for one weapon bought with gold and equipped into the slot named when the element was
/// shown.
/// </summary>
public class ItemStoreElement : UIElement
{
	public GameObject lockParent;
	public GameObject comingSoonParent;
	public UILabel lockedKills;
	public UILabel lockedKillsRequired;
	public UISprite itemIcon;
	public UILabel itemName;
	public UILabel description;
	public UILabel quantity;
	public UILabel purchasePrice;
	
	public GameObject purchaseButton;
	public GameObject equipButton;
	
	public GameObject unequipButton;
	
	public CenterWidget[] centerWidgets;
	
	[NonSerialized]
	public ItemData _iData;
	
	/// <summary>
	/// -1 means no slot was given; set in _Show and reset on hide or disable.
	/// </summary>
	private int _activeSlot = -1;

	public override void Refresh ()
	{
		base.Refresh ();
		
		if(_iData != null)
		{
			// Coming-soon is checked first and leaves lockParent as it was, so a locked item can
			// show both overlays.
			if(_iData.isComingSoon == true)
			{
				comingSoonParent.SetActive(true);
			}
			else if(_iData.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
			{
				lockParent.SetActive(false);
				comingSoonParent.SetActive(false);
			}
			else
			{
				lockedKills.text = DataManager.PlayerData.Kills.ToString();
				lockedKillsRequired.text = _iData.progressionData.killsNeeded.ToString();
				lockParent.SetActive(true);
				comingSoonParent.SetActive(false);
			}
			
			itemName.text = _iData.displayName.ToUpper();
			itemIcon.atlas = _iData.atlas;
			// An item with no large sprite shows the lock icon.
			itemIcon.spriteName = String.IsNullOrEmpty(_iData.spriteNameLarge) ? "icon_lock" : _iData.spriteNameLarge;
			itemIcon.MakePixelPerfect();
			description.text = _iData.description;
			
			Inventory.InventoryItem item = DataManager.PlayerData.inventory.GetItem(_iData.itemName);
			
			if(item != null)
			{
				quantity.text = item.Quantity.ToString();

				List<int> activeSlots = DataManager.PlayerData.IsItemEquipped(_iData.itemName);

				// The item counts as equipped only if it sits in the active slot; being equipped
				// in another slot still offers Equip.
				if (activeSlots.Contains(_activeSlot)) // item is equipped
				{
					equipButton.SetActive(false);
					unequipButton.SetActive(true);
				}
				else // item is not equipped
				{
					equipButton.SetActive(true);
					unequipButton.SetActive(false);
				}
			}
			else // item not owned
			{
				equipButton.SetActive(false);
				unequipButton.SetActive(false);
				quantity.text = "0";
			}
			
			purchasePrice.text = _iData.goldCost.ToString();
			
			foreach(CenterWidget widget in centerWidgets)
			{
				widget.Center();
			}
		}
	}
	
	protected override void _Show(string parameters)
	{
		// Slot tags are stripped from the parameters before the base call. When several tags are
		// present the last one checked wins, so "slot1slot3" gives slot 3.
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
	
	protected override void _Hide(string parameters)
	{
		_activeSlot = -1;
		
		base._Hide(parameters);
	}
	
	public void SetData(ItemData iData)
	{
		_iData = iData;
		Refresh();
	}
	
	public void UnequipItem()
	{
		if(_activeSlot != -1)
		{
			DataManager.PlayerData.UnequipItem(_iData.itemName, _activeSlot);
		}
		else
		{
			DataManager.PlayerData.UnequipItem(_iData.itemName, _activeSlot);
		}
		                                                       
		// inform armory to refresh
		UIController.SceneInstance.RefreshElement("Element_Armory");
	}
	
	public void EquipItem()
	{
		EventResult result = DataManager.PlayerData.EquipItem(_iData.itemName, _activeSlot);
		
		if(!result.success)
		{
			UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple(result.message, 
				new StringMessage(UIController.SceneInstance.gameObject, "HideElement", "Element_ConfirmationPrompt"),
				"OK");
			UIController.SceneInstance.ConfirmationPrompt.Show();
		}
		else if(_activeSlot != -1)
		{	
		}
		
		// inform armory to refresh
		UIController.SceneInstance.RefreshElement("Element_Armory");
	}
	
	public void PurchaseItem()
	{
		CoroutineManager.Instance.StartCoroutine(_PurchaseItem());
	}
	
	/// <summary>
	/// The Result of the shared ConfirmationPrompt drives the whole flow, so this coroutine owns
	/// that prompt until ClearPrompt runs.
	/// </summary>
	public IEnumerator _PurchaseItem()
	{
		bool hasConfirmation = true;
		
		Inventory.InventoryItem item = DataManager.PlayerData.inventory.GetItem(_iData.itemName);
		
		// -1 means no purchase is possible; otherwise it holds the gold cost to charge.
		int result = -1;
		bool showPrompt = true;
		
		if(_iData != null)
		{
			if (_iData.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
			{
				if (DataManager.PlayerData.CanSpendGold(_iData.goldCost))
				{
					result = _iData.goldCost;
					showPrompt = false;
				}
				else
				{
					UIController.SceneInstance.ConfirmationPrompt.SetPrompt("INSUFFICIENT GOLD.",
						new StringMessage(UIController.SceneInstance.gameObject, "DoAction", "Show Store"),
						null,
						"GET GOLD", "OK");
				}
			}
			else
			{
				UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("EARN MORE KILLS TO UNLOCK.", null,
				"OK");
			}
		}

		
		
		if(showPrompt)
		{
			UIController.SceneInstance.PopupOverlay.Show();
			UIController.SceneInstance.ConfirmationPrompt.Show();
			
			while(UIController.SceneInstance.ConfirmationPrompt.Result == null) // wait for result.
			{
				yield return null;
			}

			UIController.SceneInstance.PopupOverlay.Hide();
			UIController.SceneInstance.ConfirmationPrompt.Hide();
		}
		else
		{
			// With nothing to ask, the prompt is answered yes so the single Result check below
			// handles both paths.
			UIController.SceneInstance.ConfirmationPrompt.ReplyYes();
		}
		
		if(UIController.SceneInstance.ConfirmationPrompt.Result == false)
		{
			// nothing
		}
		else if(result == -1)
		{
			UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store To Armory"));
		}
		else
		{
			if(UIController.SceneInstance.ConfirmationPrompt.Result == hasConfirmation)
			{
				if (DataManager.PlayerData.SpendGold(result))
				{
					// Gold is taken first and given back if the inventory refuses the item, so a
					// failed add costs nothing.
					if (!DataManager.PlayerData.inventory.AddItem(_iData.itemName, 1))
					{
						Logger.LogError("Failed to purchase item.");
						DataManager.PlayerData.RefundGold(result);
					}
				}
			}
		}

		UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
		UIController.SceneInstance.RefreshElement("Element_Coins");
		
		// refresh
		Refresh();
	}


	
	
	void OnDisable()
	{
		_activeSlot = -1;
	}
}
