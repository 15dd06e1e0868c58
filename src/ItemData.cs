using System;

/// <summary>
/// Config of one item (loot or consumable); for a consumable, itemName is also the name of its
/// Consumable class.
/// </summary>
[Serializable]
public class ItemData {
	[GdocFieldAttribute("ID", true)]
	public string itemName = "Item";
	[GdocFieldAttribute("Item Type")]
	public ItemType itemType = ItemType.CONSUMABLE;
	[GdocFieldAttribute("Name")]
	public string displayName = "Item";
	public string spriteNameDefault = string.Empty;
	public string spriteNameLarge = string.Empty;
	public UIAtlas atlas;
	[GdocFieldAttribute("Unique")]
	public bool unique;
	[GdocFieldAttribute("Purchasable")]
	public bool isPurchasable = true;
	public bool isComingSoon;
	[GdocFieldAttribute("Price")]
	public int goldCost;
	[GdocFieldAttribute("Description")]
	public string description = "<Description>";
	[GdocFieldAttribute("PROXY_FIELD")]
	public PlayerProgressionEntry progressionData = new PlayerProgressionEntry();
}
