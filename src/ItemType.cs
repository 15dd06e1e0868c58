/// <summary>
/// The kind of a loot or item entry.
/// </summary>
public enum ItemType {
	NONE,
	ITEM,
	WEAPON,
	CONSUMABLE
}
