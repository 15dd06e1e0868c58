/*
 * Defines weapon stats and the WeaponDatabase asset that holds them, loaded once from Resources
 * and cached through Asset. Each WeaponData carries display and flag fields plus an array of
 * WeaponRank entries, which WeaponRanks indexes by rank number on first access. WeaponRank
 * round-trips its combat values through an underscore-separated string, and WeaponData can swap
 * its default prefab for a conditional one matched by enabler. Name lookups return the first match
 * or null.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WeaponRank : IStringFormattable {
	public int rank;
	public int goldCost;
	/// <summary>
	/// These initializers run before each constructor body, and every constructor reassigns these
	/// fields, so none of these values survives construction: a default-constructed rank has
	/// minDamage 0 and speed 1, not 5 and 3.5.
	/// </summary>
	public int minDamage = 5;
	public int maxDamage = 12;
    public float critRate = 0.1f;
    public int minCritDamage = 7;
    public int maxCritDamage = 15;
	public int range = 100;
	public float speed = 3.5f;
	public int ammo = -1;
	public int knockback = 100;
	public float accuracy = 100;
	/// <summary>
	/// Every constructor sets this to 0, and it is left out of ToString and FromString.
	/// </summary>
	public int levelRequired = 0;

    /// <summary>
    /// No constructor and no part of the string format touches this, so it keeps the values from
    /// WeaponBulletValues().
    /// </summary>
    public WeaponBulletValues armoryBulletValues = new WeaponBulletValues();

	public WeaponRank()
	{
		rank = 0;
		goldCost = 0;
		minDamage = 0;
		maxDamage = 0;
        critRate = 0;
        minCritDamage = 0;
        maxCritDamage = 0;
		range = 100;
		speed = 1f;
		ammo = -1;
		knockback = 100;
		accuracy = 100;
		levelRequired = 0;
	}
	
	/// <summary>
	/// The shorter overloads fill crit values with 0 and accuracy with 100; only the
	/// twelve-argument overload sets accuracy.
	/// </summary>
	public WeaponRank(int rank, int minDamage, int maxDamage, int range, float speed, int ammo, int knockback)
	{
		this.rank = rank;
		this.goldCost = 0;
		this.minDamage = minDamage;
		this.maxDamage = maxDamage;
		this.critRate = 0;
        this.minCritDamage = 0;
        this.maxCritDamage = 0;
        this.range = range;
		this.speed = speed;
		this.ammo = ammo;
		this.knockback = knockback;
		this.accuracy = 100;
		this.levelRequired = 0;
	}
	
	public WeaponRank(int rank, int goldCost, int minDamage, int maxDamage, int range, float speed, int ammo, int knockback)
	{
		this.rank = rank;
		this.goldCost = goldCost;
		this.minDamage = minDamage;
		this.maxDamage = maxDamage;
		this.critRate = 0;
        this.minCritDamage = 0;
        this.maxCritDamage = 0;
        this.range = range;
		this.speed = speed;
		this.ammo = ammo;
		this.knockback = knockback;
		this.accuracy = 100;
		this.levelRequired = 0;
	}

    public WeaponRank(int rank, int goldCost, int minDamage, int maxDamage, int range, float speed, int ammo, int knockback, float critRate, int minCritDamage, int maxCritDamage)
    {
        this.rank = rank;
        this.goldCost = goldCost;
        this.minDamage = minDamage;
        this.maxDamage = maxDamage;
        this.critRate = critRate;
        this.minCritDamage = minCritDamage;
        this.maxCritDamage = maxCritDamage;
        this.range = range;
        this.speed = speed;
        this.ammo = ammo;
        this.knockback = knockback;
        this.accuracy = 100;
        this.levelRequired = 0;
    }

    public WeaponRank(int rank, int goldCost, int minDamage, int maxDamage, int range, float speed, int ammo, int knockback, float critRate, int minCritDamage, int maxCritDamage, float accuracy)
	{
		this.rank = rank;
		this.goldCost = goldCost;
		this.minDamage = minDamage;
		this.maxDamage = maxDamage;
        this.critRate = critRate;
        this.minCritDamage = minCritDamage;
        this.maxCritDamage = maxCritDamage;
        this.range = range;
		this.speed = speed;
		this.ammo = ammo;
		this.knockback = knockback;
		this.accuracy = accuracy;
		this.levelRequired = 0;
	}
    
    /// <summary>
    /// Writes twelve values joined by '_' in the order rank, goldCost, minDamage, maxDamage,
    /// critRate, minCritDamage, maxCritDamage, range, speed, ammo, knockback, accuracy, which
    /// FromString expects. This order differs from the constructors, where range comes before
    /// critRate.
    /// </summary>
    public string ToString()
    {
        return rank + "_" + goldCost + "_" +
               minDamage + "_" + maxDamage + "_" +
               critRate + "_" + minCritDamage + "_" + maxCritDamage + "_" +
               range + "_" + speed + "_" + ammo + "_" +
               knockback + "_" + accuracy;
    }
    
    /// <summary>
    /// Parses by position into this instance and returns it. "0_0_5_12_0.1_7_15_100_3.5_-1_100_100"
    /// gives ammo -1, since '-' is not the separator. Fewer than twelve tokens throws
    /// IndexOutOfRangeException, and floats use the current culture on both sides.
    /// </summary>
    public IStringFormattable FromString(string str)
    {
        char[] endofLineChar = {'_'};
        string[] parsedTokens = str.Split(endofLineChar);
        
        rank = Convert.ToInt32(parsedTokens[0]);
        goldCost = Convert.ToInt32(parsedTokens[1]);

        minDamage = Convert.ToInt32(parsedTokens[2]);
        maxDamage = Convert.ToInt32(parsedTokens[3]);

        critRate = Convert.ToSingle(parsedTokens[4]);
        minCritDamage = Convert.ToInt32(parsedTokens[5]);
        maxCritDamage = Convert.ToInt32(parsedTokens[6]);

        range = Convert.ToInt32(parsedTokens[7]);

        speed = Convert.ToSingle(parsedTokens[8]);

        ammo = Convert.ToInt32(parsedTokens[9]);

        knockback = Convert.ToInt32(parsedTokens[10]);

        accuracy = Convert.ToSingle(parsedTokens[11]);

        return this;
    }
}

[Serializable]
public class WeaponBulletValues
{
    /// <summary>
    /// Public static and not readonly, so these limits are shared by all instances, are not saved
    /// per object, and can be reassigned at runtime.
    /// </summary>
    public static int MAX_DAMAGE = 5;
    public static int MAX_AMMO = 5;
    public static int MAX_RATEOFFIRE = 5;
    public static int MAX_RANGE = 5;

    public int damage;
    public int ammo;
    public int rateOfFire;
    public int range;
    public string special = String.Empty;

    public WeaponBulletValues()
    {
        damage = 0;
        ammo = 0;
        rateOfFire = 0;
        range = 0;
        special = String.Empty;
    }

    public WeaponBulletValues(int damage, int ammo, int rateOfFire, int range, string special)
    {
        this.damage = damage;
        this.ammo = ammo;
        this.rateOfFire = rateOfFire;
        this.range = range;
        this.special = special;
    }
}

[Serializable]
public class WeaponData {
    /// <summary>
    /// Filled once and not rebuilt if weaponRanks changes afterwards.
    /// </summary>
    private Dictionary<int, WeaponRank> _weaponRanks;
    
    public GameObject defaultWeaponPrefab;
    [GdocFieldAttribute("Name")]
    public string displayName = "Weapon";
    [GdocFieldAttribute("ID", true)]
    public string weaponName = "Weapon";
    public string spriteNameDefault = string.Empty;
    public string spriteNameLarge = string.Empty;
    public string spriteNameMicro = string.Empty;
    public ConditionalGameObject[] specificWeaponPrefabs = new ConditionalGameObject[0];

    public UIAtlas atlas;
    
    public int killReq;
    public LevelData.e_LevelKillReq levelReq = LevelData.e_LevelKillReq.Farm;
    [GdocFieldAttribute("Player")]
    public bool isPlayerWeapon = true;
    [GdocFieldAttribute("Purchasable")]
    public bool isPurchasable = true;
    [GdocFieldAttribute("Default")]
    public bool isDefaultWeapon;
    [GdocFieldAttribute("Special")]
    public bool isSpecialWeapon;
    [GdocFieldAttribute("Melee")]
    public bool isMeleeWeapon;
    [GdocFieldAttribute("Heavy")]
    public bool isHeavyWeapon;
    [GdocFieldAttribute("Uber")]
    public bool isUberWeapon;
    [GdocFieldAttribute("Minimum Targets")]
    public int minNumTargets = 1;
    [GdocFieldAttribute("Maximum Targets")]
    public int maxNumTargets = 1;
    [GdocFieldAttribute("Weight")]
    public int weight = 1;
    public bool isComingSoon;

    [GdocFieldAttribute("Description")]
    public string description = "<Description Here>";
    [GdocFieldAttribute("Hidden Description")]
    public string hiddenDescription = "<Uber Locked Description>";
    [GdocFieldAttribute("PROXY_FIELD")]
    public PlayerProgressionEntry progressionData = new PlayerProgressionEntry();

    [GdocFieldAttribute("All Ranks")]
    public WeaponRank[] weaponRanks = { new WeaponRank(), new WeaponRank(), new WeaponRank(), new WeaponRank(), new WeaponRank() };

    
     /// <summary>
     /// Cache built on first access; a duplicate rank replaces the earlier entry, and the five
     /// defaults all use rank 0.
     /// </summary>
     public Dictionary<int, WeaponRank> WeaponRanks {
        get {
            if (_weaponRanks == null) {
                _weaponRanks = new Dictionary<int, WeaponRank>();    
                for(int  i = 0; i < weaponRanks.Length; ++i) {
                    _weaponRanks[weaponRanks[i].rank] = weaponRanks[i];
                }
            }
             
            return _weaponRanks;
        }
     }
     
     /// <summary>
     /// Returns the prefab of the first entry whose enabler equals the argument, or
     /// defaultWeaponPrefab when nothing matches or the array is empty.
     /// </summary>
     public GameObject GetConditionalWeapon(string enabler) {
         for (int i = 0; i < specificWeaponPrefabs.Length; ++i) {
             if (specificWeaponPrefabs[i].enabler == enabler) {
                 return specificWeaponPrefabs[i].gameObject;
             }
         }
         
         return defaultWeaponPrefab;
     }
}

public class WeaponDatabase : ScriptableObject {

	private static WeaponDatabase _asset;
	public static readonly String path = "Config/" + typeof(WeaponDatabase);

    public static WeaponDatabase Asset {
        get {
            if (_asset == null) {
                _asset = Resources.Load(path) as WeaponDatabase;
            }

            return _asset;
        }
    }
    
    public int versionID;

    public WeaponData[] weaponDatas = new WeaponData[0];

    /// <summary>
    /// Matches weaponName, not displayName; a miss returns null without logging.
    /// </summary>
    public WeaponData GetWeaponData(string weaponName) {
        for(int  i = 0; i < weaponDatas.Length; ++i) {
            if (weaponName == weaponDatas[i].weaponName) {
                return weaponDatas[i];
            }
        }

    return null;
    }
}
