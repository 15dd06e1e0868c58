/*
 * Defines loot entries and the ScriptableObject that keeps them in three arrays, loaded once from
 * Resources and cached through Asset. GetLootData is the single lookup and searches all three
 * arrays by loot name.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class LootData {
    public GameObject lootPrefab;
    [GdocFieldAttribute("Loot Name", true)]
    public string lootName = "Loot";
    [GdocFieldAttribute("Loot Size")]
    public Vector2 lootSize = new Vector2(32f,28f);
    [GdocFieldAttribute("Loot Type")]
    public ItemType lootType;
    [GdocFieldAttribute("PROXY_FIELD")]
    public PlayerProgressionEntry progressionData = new PlayerProgressionEntry();
}

public class LootDatabase : ScriptableObject {

    private static LootDatabase _asset;
    public static readonly String path = "Config/" + typeof(LootDatabase);

  public static LootDatabase Asset{
        get
        {
            if (_asset == null)
            {
                _asset = Resources.Load(path) as LootDatabase;
            }
            return _asset;
        }
    }
    
    public int versionID;

    public LootData[] lootDatasWeapons = new LootData[0];
    public LootData[] lootDatasItems = new LootData[0];
    public LootData[] lootDatasConsumableDrops = new LootData[0];
    
  /// <summary>
  /// Searches weapons, then items, then consumable drops, returning the first exact name match, so
  /// a weapon and an item sharing a name resolve to the weapon. A name found nowhere logs a warning
  /// and returns null.
  /// </summary>
  public LootData GetLootData(string lootName) {
        for(int  i = 0; i < lootDatasWeapons.Length; ++i) {
            if (lootName == lootDatasWeapons[i].lootName) {
                return lootDatasWeapons[i];
            }
        }

    for(int  i = 0; i < lootDatasItems.Length; ++i) {
            if (lootName == lootDatasItems[i].lootName) {
                return lootDatasItems[i];
            }
        }

    for(int  i = 0; i < lootDatasConsumableDrops.Length; ++i) {
            if (lootName == lootDatasConsumableDrops[i].lootName) {
                return lootDatasConsumableDrops[i];
            }
        }


    Logger.LogWarning("No loot data found for " + lootName);

    return null;
    }
}
