/*
 * Builds the store grid from the active SKU list. Each active entry is looked up again by its
 * local id, and the products are sorted by value from highest to lowest. Item elements are then
 * reused or created one per product, and elements beyond the product count are hidden but kept.
 * Finally the grid is told to reposition.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DataCortex;


public class IAPStoreElement : UIElement
{
	public UIGrid itemGrid;
	public UIScrollView itemPanel;
	public GameObject itemElementPrefab;

	private List<IAPStoreItemElement> _itemElements = new List<IAPStoreItemElement>();

	public override void Refresh()
	{
		base.Refresh();

		List<SKUDatabase.StoreProduct> storeItems = new List<SKUDatabase.StoreProduct>(SKUDatabase.Asset.ActiveSKUList);

		// Create list for displaying items
		List<SKUDatabase.StoreProduct> items = new List<SKUDatabase.StoreProduct>();

		for (int itemIndex = 0; itemIndex < storeItems.Count; ++itemIndex)
		{
			SKUDatabase.StoreProduct storeItem = storeItems[itemIndex];
			items.Add(SKUDatabase.Asset.GetProductBySku(storeItem.localId));
		}

		// Sorts by value, highest first; values 500, 100 and 1000 come out as 1000, 500, 100.
		items.Sort((a, b) =>
			{
				return b.value.CompareTo(a.value);
			});

		// Set details on element grid 
		for (int itemIndex = 0; itemIndex < items.Count; ++itemIndex)
		{
			// Elements are matched to products by position, so a reused element takes whichever
			// product now sorts into its slot.
			if(_itemElements.Count > itemIndex && items[itemIndex] != null)
			{
				_itemElements[itemIndex].SetData(items[itemIndex]);
			}
			else
			{
				IAPStoreItemElement element = UIController.SceneInstance.CreateElement(itemElementPrefab, itemGrid.transform) as IAPStoreItemElement;

				element.SetData(items[itemIndex]);

				_itemElements.Add(element);
			}
		}

		// Surplus elements stay in the list and are reused by position on a later, longer refresh.
		for (int elementIndex = items.Count; elementIndex < _itemElements.Count; ++elementIndex)
		{
			_itemElements[elementIndex].Hide("immediate");
		}

		itemGrid.repositionNow = true;
	}
}
