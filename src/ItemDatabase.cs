using System;
using UnityEngine;

/// <summary>
/// Item config, loot and consumables, loaded once from Resources.
/// </summary>
public class ItemDatabase : ScriptableObject {

	private static ItemDatabase _asset;
	public static readonly String path = "Config/" + typeof(ItemDatabase);

	public static ItemDatabase Asset {
		get {
			if (_asset == null) {
				_asset = Resources.Load(path) as ItemDatabase;
			}

			return _asset;
		}
	}

	public int versionID;

	public ItemData[] loot = new ItemData[0];
	public ItemData[] consumables = new ItemData[0];

	/// <summary>
	/// Searches loot, then consumables; returns null on a miss, without logging.
	/// </summary>
	public ItemData GetItemData(string itemName) {
		for (int i = 0; i < loot.Length; ++i) {
			if (itemName == loot[i].itemName) {
				return loot[i];
			}
		}

		for (int i = 0; i < consumables.Length; ++i) {
			if (itemName == consumables[i].itemName) {
				return consumables[i];
			}
		}

		return null;
	}
}
