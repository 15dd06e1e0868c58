using System;

/// <summary>
/// Config of one kill combo; killComboName is also the name of its KillCombo class, and
/// comboLevel its tier (1-3).
/// </summary>
[Serializable]
public class KillComboData {
	[GdocFieldAttribute("ID", true)]
	public string killComboName = "KillCombo";
	[GdocFieldAttribute("Name")]
	public string displayName = "Kill Combo";
	public string spriteNameDefault = string.Empty;
	public string spriteNameLarge = string.Empty;
	public UIAtlas atlas;
	[GdocFieldAttribute("Combo Level")]
	public int comboLevel = 1;
	[GdocFieldAttribute("Gold Cost")]
	public int goldCost;
	public int storePriority;
	[GdocFieldAttribute("Purchasable")]
	public bool isPurchasable = true;
	public bool isComingSoon;
	[GdocFieldAttribute("Description")]
	public string description = "<Description>";
	[GdocFieldAttribute("PROXY_FIELD")]
	public PlayerProgressionEntry progressionData = new PlayerProgressionEntry();
}
