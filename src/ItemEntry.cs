using System;

/// <summary>
/// An item the player has unlocked (PlayerData.unlockedItems), saved by name.
/// </summary>
[Serializable]
public class ItemEntry {
	public string Name;

	public void SetData(ItemData data)
	{
		Name = data.itemName;
	}
}
