/*
 * Holds one store product for a grid cell and handles the end of its purchase. PurchaseItem only
 * shows the popup overlay from a coroutine. OnPurchaseComplete takes the purchased id and a
 * success flag. When the purchase succeeded and the id matches this cell's sku, it adds the
 * product's value as stim bonus time and refreshes the coins element; inside a level scene it also
 * updates HUD gold and hides the store group.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


using DataCortex;

public class IAPStoreItemElement : UIElement
{
	private SKUDatabase.StoreProduct _product;
	
	public UISprite itemIcon;

	public UILabel itemName;

	public UILabel goldValue;

	public UILabel description;

	public UILabel priceLabel;

	private bool _canPurchase = false;
	
	public CenterWidget[] centerWidgets;

	public EnablerGameObject[] fxObjects;
	
	public void SetData(SKUDatabase.StoreProduct product)
	{
		_product = product;
		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh ();
	}
	
	public void PurchaseItem()
	{
		CoroutineManager.Instance.StartCoroutine(DoPurchaseItem());
	}

	private IEnumerator DoPurchaseItem()
	{
		UIController.SceneInstance.PopupOverlay.Show();

		yield return null;
	}
	
	public void OnPurchaseComplete(string id, bool success)
	{
		if (success == true && id == _product.sku)
		{
			DataManager.PlayerData.AddStimBonusTime(_product.value);

			UIController.SceneInstance.RefreshElement("Element_Coins");
		
			// Scenes whose names start with Level_ are treated as gameplay levels here.
			if (Application.loadedLevelName.StartsWith("Level_") == true)
			{
				HUDControl.SceneInstance.UpdateGold();
				UIController.SceneInstance.HideGroup("Store");
			}
			Debug.LogError("DataCortex call not set up here!");
		}
		
		// Runs on failure and on a mismatched id as well, so any completion call closes the
		// overlay PurchaseItem opened.
		UIController.SceneInstance.PopupOverlay.Hide();
	}
}

/// <summary>
/// A string paired with a GameObject, serializable so fxObjects can be edited in the Inspector.
/// </summary>
[Serializable]
public class EnablerGameObject
{
	public string enabler;

	public GameObject go;
}
