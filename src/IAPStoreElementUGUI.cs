/*
 * Shows the store as a Unity UI grid built from the products reported by StoreManager. On show it
 * checks reachability; with neither LAN nor carrier data it hides itself and opens a confirmation
 * prompt whose message targets the UI controller's object with ExitStore. Refresh logs each
 * product and drops any with no matching entry in SKUDatabase. It maps the rest to local products
 * sorted by value, highest first, then fills item elements by position, creating new ones as
 * needed and hiding surplus ones.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public class IAPStoreElementUGUI : UIElement
{
	public GameObject itemGrid;
	public ScrollRect itemPanel;
	public GameObject itemElementPrefab;
	
	private List<IAPStoreItemElementUGUI> _itemElements = new List<IAPStoreItemElementUGUI>();

	protected override void _Show(string parameters)
	{
		CheckConnection();
	}

	public void CheckConnection()
	{
		NetworkReachability reachability = Application.internetReachability;
		
		// Any other reachability value, such as NotReachable, counts as offline.
		if (!(reachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
			  reachability == NetworkReachability.ReachableViaCarrierDataNetwork))
		{
			Hide();
			UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("No internet connection", new StringMessage(UIController.SceneInstance.gameObject, "ExitStore", string.Empty));
			UIController.SceneInstance.ConfirmationPrompt.Show();
		}
	}

	public void RestorePurchases()
	{
		StoreManager.Instance.RestorePurchases();
	}
	
	public override void Refresh()
	{
		base.Refresh();

		List<GoogleSkuInfo> storeItems = StoreManager.Instance.Products;

		foreach(GoogleSkuInfo itemInfo in storeItems)
		{
			ConsoleController.SceneInstance.LogText("id:" + itemInfo.productId + ", name:" + itemInfo.title + ", price:" + itemInfo.priceCurrencyCode + itemInfo.price);
		}

		// Filtering first ensures every later GetProductBySku lookup finds a product; 5 store
		// products with 1 unknown id leave 4 items and log a count of 1.
		int removedItems = storeItems.RemoveAll(x => SKUDatabase.Asset.GetProductBySku(x.productId) == null);
		
		Debug.Log("Removed " + removedItems.ToString() + " products from the list because they did not match entries in the local SKUDatabase.");
		ConsoleController.SceneInstance.LogText("Removed " + removedItems.ToString() + " products from the list because they did not match entries in the local SKUDatabase.");

		// Create list for displaying items
		List<SKUDatabase.StoreProduct> items = new List<SKUDatabase.StoreProduct>();
		
		for (int itemIndex = 0; itemIndex < storeItems.Count; ++itemIndex)
		{
			items.Add(SKUDatabase.Asset.GetProductBySku(storeItems[itemIndex].productId));
		}
		
		items.Sort((a, b) =>
		{
			// Highest value first, the same order as the NGUI store.
			return b.value.CompareTo(a.value);
		});

		// Set details on element grid 
		for (int itemIndex = 0; itemIndex < items.Count; ++itemIndex)
		{
			// A new element is created and added only when the index runs past the existing
			// elements.
			if(_itemElements.Count > itemIndex && items[itemIndex] != null)
			{
				_itemElements[itemIndex].SetData(items[itemIndex]);
			}
			else
			{
				IAPStoreItemElementUGUI element = UIController.SceneInstance.CreateElement(itemElementPrefab, itemGrid.transform) as IAPStoreItemElementUGUI;
				
				element.SetData(items[itemIndex]);
				
				_itemElements.Add(element);
			}
		}
		
		// Elements left over from a longer earlier list are hidden at once but kept for reuse.
		for (int elementIndex = items.Count; elementIndex < _itemElements.Count; ++elementIndex)
		{
			_itemElements[elementIndex].Hide("immediate");
		}
	}
}
