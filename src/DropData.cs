using System;

/// <summary>
/// One row of a drop table: what drops and its weight, which a LootDrop takes as its chance.
/// </summary>
[Serializable]
public class DropData {
	public string name = string.Empty;
	public float weight;
}
