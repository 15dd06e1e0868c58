using System;
using System.Collections.Generic;

/// <summary>
/// The items (consumables and loot) the player owns, with their counts. An item whose count
/// reaches 0 is removed, so GetItem gives null for anything not owned.
/// </summary>
[Serializable]
public class Inventory {

	[Serializable]
	public class InventoryItem {
		public string Name;
		public int Quantity;
	}

	public List<InventoryItem> items = new List<InventoryItem>();

	public InventoryItem GetItem(string itemName)
	{
		return items.Find(x => x.Name == itemName);
	}

	/// <summary>
	/// Adds quantity of the item. False, and nothing added, for a name the item database does not
	/// know.
	/// </summary>
	public bool AddItem(string itemName, int quantity)
	{
		if (ItemDatabase.Asset.GetItemData(itemName) == null) {
			return false;
		}

		InventoryItem item = GetItem(itemName);
		if (item == null) {
			item = new InventoryItem();
			item.Name = itemName;
			items.Add(item);
		}
		item.Quantity += quantity;
		return true;
	}

	/// <summary>
	/// Uses up one of the item; false when none is owned.
	/// </summary>
	public bool UseItem(string itemName)
	{
		InventoryItem item = GetItem(itemName);
		if (item == null) {
			return false;
		}

		item.Quantity--;
		if (item.Quantity <= 0) {
			items.Remove(item);
		}
		return true;
	}
}
