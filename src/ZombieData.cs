/*
 * Holds zombie definitions, each with prefabs, materials, stat ranges and a nested
 * ZombieWeaponData, in a ZombieDatabase asset loaded once from Resources and cached through Asset.
 * GetZombieData finds an entry by zombieName, and RandomPrefab picks one of that entry's prefabs.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class ZombieData {
    public GameObject[] zombiePrefabs = new GameObject[0];
    [GdocFieldAttribute("ID", true)]
    public string zombieName = "zombie";
    [GdocFieldAttribute("Name")]
    public string displayName = "zombie";
    public Material forwardMaterial;
    public Material reverseMaterial;
    public DepthSortedMaterial[] otherMaterials = new DepthSortedMaterial[0];

    [GdocFieldAttribute("Depth Priority")]
    public int depthPriority;
    [GdocFieldAttribute("Size")]
    public Vector3 zombieSize = new Vector3(32,28,20);
    [GdocFieldAttribute("Max HP")]
    public int maxHealth = 10;
    [GdocFieldAttribute("Max Shield")]
    public int maxShield;
    [GdocFieldAttribute("Min Walk Speed")]
    public int minWalkSpeed = 50;
    [GdocFieldAttribute("Max Walk Speed")]
    public int maxWalkSpeed = 100;
    [GdocFieldAttribute("Min Run Speed")]
    public int minRunSpeed = 100;
    [GdocFieldAttribute("Max Run Speed")]
    public int maxRunSpeed = 200;
    [GdocFieldAttribute("Gold Drop Chance")]
    public float goldDropChance = .75f;
    [GdocFieldAttribute("Minimum Gold")]
    public int minGold = 1;
    [GdocFieldAttribute("Maximum Gold")]
    public int maxGold = 5;
    [GdocFieldAttribute("Score")]
    public float score = 1;
    [GdocFieldAttribute("Head Accuracy Multiplier")]
    public float headAccuracyMultiplier = -20;
    [GdocFieldAttribute("Legs Accuracy Multiplier")]
    public float legsAccuracyMultiplier = -10;
    [GdocFieldAttribute("Torso Accuracy Multiplier")]
    public float torsoAccuracyMultiplier = -5;
    [GdocFieldAttribute("Callout Spawn")]
    public bool calloutSpawn = false;
    [GdocFieldAttribute("PROXY_FIELD")]
    public ZombieWeaponData weaponStats = new ZombieWeaponData();


    /// <summary>
    /// Random.Range excludes its upper bound, so with prefabs present the index is always valid and
    /// each prefab is equally likely. With an empty array, Range(0, 0) returns 0, which fails the
    /// bounds test, so null is returned instead of throwing.
    /// </summary>
    public GameObject RandomPrefab {
        get {
            int index = UnityEngine.Random.Range(0, zombiePrefabs.Length);
            if (index >= 0 && index < zombiePrefabs.Length) {
                return zombiePrefabs[index];
            }

            return null;
        }
    }
    
    /// <summary>
    /// Pairs a material with an integer depth offset; instances are listed in otherMaterials.
    /// </summary>
    [Serializable]
    public class DepthSortedMaterial {
        public Material mat;
        public int depthOffset;
    }
}


[Serializable]
public class ZombieWeaponData {
    /// <summary>
    /// Each value field below follows a bool flag with a matching name; nothing in this type ties a
    /// flag to its value.
    /// </summary>
    [GdocFieldAttribute("Weapon: Use Target Attribute")]
    public bool useTargetAttribute = true;
    [GdocFieldAttribute("Weapon: Min Targets")]
    public int minNumTargets = 1;
    [GdocFieldAttribute("Weapon: Max Targets")]
    public int maxNumTargets = 1;
    [GdocFieldAttribute("Weapon: Use Damage Attribute")]
    public bool useDamageAttribute = true;
    [GdocFieldAttribute("Weapon: Min Damage")]
    public int minDamage = 5;
    [GdocFieldAttribute("Weapon: Max Damage")]
    public int maxDamage = 12;
    [GdocFieldAttribute("Weapon: Use Range Attribute")]
    public bool useRangeAttribute = true;
    [GdocFieldAttribute("Weapon: Range")]
    public int range = 100;
    [GdocFieldAttribute("Weapon: Use Speed Attribute")]
    public bool useSpeedAtrtibute = true;
    [GdocFieldAttribute("Weapon: Speed")]
    public float speed = 3.5f;
    [GdocFieldAttribute("Weapon: Use Knockback Attribute")]
    public bool useKnockbackAttribute = true;
    [GdocFieldAttribute("Weapon: Knockback")]
    public int knockback = 100;
    public UIAtlas uIAtlas;
    public string uISpriteName;
}

public class ZombieDatabase : ScriptableObject {

	private static ZombieDatabase _asset;
	
    public int versionID;

    public ZombieData[] zombieDatas = new ZombieData[0];

    /// <summary>
    /// Declared after the instance fields but resolves like the other databases, to
    /// "Config/ZombieDatabase".
    /// </summary>
    public static readonly String path = "Config/" + typeof(ZombieDatabase);


    public static ZombieDatabase Asset {
        get {
            if (_asset == null) {
                _asset = Resources.Load(path) as ZombieDatabase;
            }

            return _asset;
        }
    }

    /// <summary>
    /// The first exact zombieName match wins; a miss logs a warning and returns null.
    /// </summary>
    public ZombieData GetZombieData(string zombieName) {
        for(int  i = 0; i < zombieDatas.Length; ++i) {
            if (zombieName == zombieDatas[i].zombieName) {
                return zombieDatas[i];
            }
        }

    Logger.LogWarning("No zombie data found for " + zombieName);

    return null;
    }
}
