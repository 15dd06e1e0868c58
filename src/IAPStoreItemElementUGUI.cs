using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Store row for one real-money boost product; a row with no product is shown but cannot be bought.
/// </summary>
public class IAPStoreItemElementUGUI : UIElement
{
	public UnityEngine.UI.Image itemIcon;
	public Text itemName;
	public Text priceLabel;
	
	public CenterWidget[] centerWidgets;
	
	public EnablerGameObject[] fxObjects;
	
	private SKUDatabase.StoreProduct _product;
	
	private bool _canPurchase;
	
	/// <summary>
	/// Static, so it holds the SKU of the purchase in flight across every row; cleared when any
	/// completion callback runs.
	/// </summary>
	public static string attemptingPurchaseItemID = string.Empty;
		
	public void SetData(SKUDatabase.StoreProduct product)
	{
		_product = product;
		Refresh();
	}
	
	public override void Refresh ()
	{
		base.Refresh ();
		
		if (_product != null)
		{
			_canPurchase = true;
			
			// Drops the "(Zombocalypse)" suffix from the store title so only the product name
			// shows.
			itemName.text = _product.skuInfo.title.Replace("(Zombocalypse)", string.Empty);
			priceLabel.text = _product.skuInfo.price;
			
			_canPurchase = true;
		}
		else
		{
			_canPurchase = false;
		}
	}
	
	public void PurchaseItem()
	{
		CoroutineManager.Instance.StartCoroutine(DoPurchaseItem());
	}
	
	private IEnumerator DoPurchaseItem()
	{
		// The overlay is shown before the purchase check, so a row with no product still raises it
		// and nothing hides it here.
		UIController.SceneInstance.PopupOverlay.Show();
    	
    	if (_canPurchase)
    	{
    		attemptingPurchaseItemID = _product.sku;
    		StoreManager.Instance.Purchase(_product.sku, OnPurchaseComplete, 1);
    	}
		
		yield return null;
	}
	
	/// <summary>
	/// The id check guards against a completion for another SKU crediting this row's product.
	/// </summary>
	public void OnPurchaseComplete(string id, bool success)
	{
		attemptingPurchaseItemID = string.Empty;
		
		if (success && id == _product.sku)
		{
			DataManager.PlayerData.AddStimBonusTime(_product.value);
			UIController.SceneInstance.RefreshElement("Element_Coins");
			// Only inside a level scene ("Level_" prefix) does the HUD need its gold updated and
			// the store group closed.
			if(Application.loadedLevelName.StartsWith("Level_"))
			{
				HUDControl.SceneInstance.UpdateGold();
				UIController.SceneInstance.HideGroup("Store");
			}
			
			if(itemIcon != null && itemIcon.sprite != null)
			{
				UIController.SceneInstance.PopupOverlay.Hide();
				WeaponUpgradeAnimation.SceneInstance.HighlightItem(itemIcon.sprite);
			}
			
			var customEventArgs = new System.Collections.Generic.Dictionary<string, string>();
			customEventArgs.Add ("by_ad", "false");
			customEventArgs.Add ("product_id", _product.localId.ToString());
			CustomUpsightManager.CustomEvent("purchase_boost", customEventArgs);
			CustomUpsightManager.madePurchase = true;
			
			double number = 0;
			// Store prices are formatted strings; if the plain parse fails, the first character is
			// dropped as a currency symbol, e.g. "$1.99" gives 1.99. A second failure leaves 0.
			if(!double.TryParse(_product.skuInfo.price, out number))
				double.TryParse(_product.skuInfo.price.Substring(1,_product.skuInfo.price.Length-1), out number);
			
			Upsight.trackInAppPurchase(_product.sku,
							   (int) 1,
							   UpsightAndroidPurchaseResolution.Purchased,
							   number,
							   _product.productData.orderId,
							   "Google");
		}
		else
		{
			UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("Something went wrong with your transaction. The service may be unavailable.",
				new StringMessage(UIController.SceneInstance.gameObject, "HideGroup", "Popup"),
				"OK");
			
			UIController.SceneInstance.PopupOverlay.Show();
			UIController.SceneInstance.ConfirmationPrompt.Show();
		}
	}
	
	private IEnumerator WaitForReciept()
	{
		float timeout = 15.0f;
		float current = 0.0f;
		
		yield break;
	}
}
