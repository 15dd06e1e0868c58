/*
 * Holds per-level settings and global drop tables in a Unity ScriptableObject that is loaded once
 * from Resources and cached in a static field reached through Asset. Callers look up a LevelData
 * by scene name or index, or a DropData by name in one of three global drop arrays. The name and
 * index lookups scan linearly and return the first match or null. RandomizeActiveSpawnProfile is
 * the only method that writes level data: it picks a spawn profile the player qualifies for, then
 * rebuilds that profile's segment queue from the level's segments before activating the first one.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class LevelDatabase : ScriptableObject {

    private static LevelDatabase _asset;
    /// <summary>
    /// Type.ToString gives the full type name, and the class declares no namespace, so this
    /// resolves to "Config/LevelDatabase", a path relative to a Resources folder.
    /// </summary>
    public static readonly String path = "Config/" + typeof(LevelDatabase);

  public static LevelDatabase Asset{
        get
        {
            // Resources.Load returns null when nothing is at the path, and the as-cast yields null
            // for another type, so _asset stays null and the next access tries again. Unity's
            // overloaded == also treats a destroyed asset as null.
            if (_asset == null)
            {
                _asset = Resources.Load(path) as LevelDatabase;
            }
            return _asset;
        }
    }
    
    public int versionID;

    [GdocFieldAttribute("Min Reserved Auto Drop Chance")]
    public float minReservedAutoDropChance = 0.1f;
    [GdocFieldAttribute("Item Drop Rate")]
    public float itemDropRate = 0.02f;
    [GdocFieldAttribute("Consumable Drop Rate")]
    public float consumableDroprate = 0.1f;
    [GdocFieldAttribute("AllGlobalWeaponDrops")]
    public DropData[] globalWeaponDrops = new DropData[0];
    [GdocFieldAttribute("AllGlobalItemDrops")]
    public DropData[] globalItemDrops = new DropData[0];
    [GdocFieldAttribute("AllGlobalConsumbaleDrops")]
    public DropData[] globalConsumableDrops = new DropData[0];
    
    public LevelData[]  levelDatas = new LevelData[0];

  public LevelData CurrentLevel {
        get {
            // The loaded scene name is compared verbatim with levelName; FormatLevelName is not
            // applied here.
            return GetLevelData(Application.loadedLevelName);
        }
    }

  /// <summary>
  /// Replace is case-sensitive and removes every occurrence, not just a prefix: "Level_Farm"
  /// becomes "Farm" and "LEVEL_2" becomes "2", but "level_2" is returned unchanged.
  /// </summary>
  public static string FormatLevelName(string levelName) {
        levelName = levelName.Replace("Level_", string.Empty);
        levelName = levelName.Replace("LEVEL_", string.Empty);
        return levelName;
    }

  /// <summary>
  /// Exact ordinal string match; with duplicate names the earliest entry wins. The item and
  /// consumable lookups follow the same rule on their own arrays, and each CanDrop method gives the
  /// same answer as its Get method compared with null.
  /// </summary>
  public DropData GetWeaponDrop(string dropName) {
        for (int i = 0; i < globalWeaponDrops.Length; i++) {
            if (globalWeaponDrops[i].name == dropName) {
                return globalWeaponDrops[i];
            }
        }

    return null;
    }

    public DropData GetItemDrop(string dropName) {
        for (int i = 0; i < globalItemDrops.Length; i++) {
            if (globalItemDrops[i].name == dropName) {
                return globalItemDrops[i];
            }
        }

    return null;
    }

    public DropData GetConsumableDrop(string dropName) {
        for (int i = 0; i < globalConsumableDrops.Length; i++) {
            if (globalConsumableDrops[i].name == dropName) {
                return globalConsumableDrops[i];
            }
        }

    return null;
    }


  public bool CanDropWeapon(string weaponName) {
        for (int i = 0; i < globalWeaponDrops.Length; i++) {
            if (globalWeaponDrops[i].name == weaponName) {
                return true;
            }
        }

    return false;
    }

    public bool CanDropItem(string itemName) {
        for (int i = 0; i < globalItemDrops.Length; i++) {
            if (globalItemDrops[i].name == itemName) {
                return true;
            }
        }

    return false;
    }

    public bool CanDropConsumable(string consumableName) {
        for (int i = 0; i < globalConsumableDrops.Length; i++) {
            if (globalConsumableDrops[i].name == consumableName) {
                return true;
            }
        }

    return false;
    }

  /// <summary>
  /// A miss is logged before returning null, so RandomizeActiveSpawnProfile returns false for an
  /// unknown level without logging again.
  /// </summary>
  public LevelData GetLevelData(string levelName) {
        for(int  i = 0; i < levelDatas.Length; ++i) {
            if (levelName == levelDatas[i].levelName) {
                return levelDatas[i];
            }
        }

    Logger.LogWarning("No level data found for " + levelName);

    return null;
    }

    public LevelData GetLevelData(int  levelIndex) {
        for(int  i = 0; i < levelDatas.Length; ++i) {
            if (levelIndex == levelDatas[i].levelIndex) {
                return levelDatas[i];
            }
        }

    Logger.LogWarning("No level data found for level index " + levelIndex);

    return null;
    }

    /// <summary>
    /// Returns the stored array itself, not a copy, so writes to its elements change the loaded
    /// asset.
    /// </summary>
    public LevelData[] GetAllLevelData()
  {
    return levelDatas;
    }

  public bool RandomizeActiveSpawnProfile (string levelName)
    {
        LevelData levelData = GetLevelData(levelName);

    if (levelData != null)
    {
            // Copying into a new list lets RemoveAll drop disabled profiles without touching
            // levelData.spawnProfiles.
            List<SpawnProfile> enabledSpawnProfiles = new List<SpawnProfile>(levelData.spawnProfiles);
            enabledSpawnProfiles.RemoveAll(delegate(SpawnProfile x) { return !x.enabled; });

            Logger.Log("Enabled profiles: " + enabledSpawnProfiles.Count);

            List<SpawnProfile> spawnProfilesForPlayer = new List<SpawnProfile>();

            if (enabledSpawnProfiles.Count > 0) 
            {

                foreach (SpawnProfile profile in enabledSpawnProfiles)
                {
                    // A profile qualifies when its kill requirement is at or below the player's
                    // kill count: with 40 kills, profiles needing 0 or 40 qualify and one needing
                    // 41 does not.
                    if (profile.progressionData.killsNeeded <= DataManager.PlayerData.Kills)
                    {
                        spawnProfilesForPlayer.Add(profile);
                    }
                }

                if (spawnProfilesForPlayer.Count > 0)
                {

                    // The int overload of Random.Range excludes its upper bound, so the index is
                    // always valid and every qualifying profile is equally likely.
                    levelData.activeSpawnProfile = spawnProfilesForPlayer[UnityEngine.Random.Range(0,spawnProfilesForPlayer.Count)];
                    levelData.activeSpawnProfileName = levelData.activeSpawnProfile.ProfileName;
                    Logger.Log("Randomized " + levelData.levelName + "'s active spawn profile to: " + levelData.activeSpawnProfileName);

                    //  Generate current spawn order based on active spawn profile
                    levelData.activeSpawnProfile.segments.Clear();
                    // The queue was just cleared, so it holds only this call's picks. Each
                    // sequence entry is picked independently, so one segment can be queued twice.
                    // A difficulty with no matching segment is skipped with a warning, leaving the
                    // queue shorter: a three-entry sequence whose middle difficulty has no
                    // segments queues two.
                    List<SpawnSegment> spawnSegments = new List<SpawnSegment>(levelData.spawnSegments);
                    for (int i = 0; i < levelData.activeSpawnProfile.spawnSequence.Count; ++i) {
                        List<SpawnSegment> diffSegments = spawnSegments.FindAll(x=> x.difficulty == levelData.activeSpawnProfile.spawnSequence[i]);
                        if (diffSegments.Count > 0) {
                            levelData.activeSpawnProfile.segments.Enqueue(diffSegments[UnityEngine.Random.Range(0, diffSegments.Count)]);
                        } else {
                            Logger.LogWarning("No profiles of difficulty " + levelData.activeSpawnProfile.spawnSequence[i] + " found for this level.");
                        }
                    }

                    // Runs only after the queue is filled, so activation starts from the first
                    // segment queued above.
                    levelData.activeSpawnProfile.SetNextSegmentActive();
                    return true;
                } else {
                    Logger.LogError("No enabled spawn profiles with a kill requirement available to the player found.");
                return false;
                }
            } else {
                Logger.LogError("No enabled spawn profiles found.");
        return false;
            }
        } else {
    return false;
        }
    }
}
