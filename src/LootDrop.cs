[System.Serializable]
public class LootDrop
{
    public LootData lData;
    public DropData dData;
    public float dropChance = -1;

    public LootDrop(LootData lData, DropData sData)
    {
        this.lData = lData;
        this.dData = sData;
        // Requires sData to be non-null; the drop chance starts as the drop data's weight.
        this.dropChance = this.dData.weight;
    }
}

[System.Serializable]
public class CustomLootDrop
{
    public LootData lData;

    /// <summary>
    /// Constructor for CustomLootDrop.
    /// </summary>
    /// <param name="lData">LootData for item to drop</param>
    public CustomLootDrop(LootData lData)
    {
        this.lData = lData;
    }
}

[System.Serializable]
public class ProfileLootDrop
{
    public LootData lData;
    public SpawnEvent spawnEvent;

    /// <summary>
    /// Constructor for ProfileLootDrop.
    /// </summary>
    /// <param name="lData">LootData for item to drop</param>
    public ProfileLootDrop(LootData lData)
    {
        this.lData = lData;
    }
}
