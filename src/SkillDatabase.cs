/*
 * Describes purchasable skills and their per-rank values, stored in a SkillDatabase asset loaded
 * once from Resources. Each SkillData keeps its ranks as a serialized array and, on first use,
 * indexes them by rank number in a cached dictionary that the formatting methods read. Those
 * methods turn a rank's modifier into a percentage and substitute it into description text.
 * SkillRank round-trips through a dash-separated string, and SkillConstants holds fixed per-rank
 * numbers kept in code rather than in the asset.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkillRank : IStringFormattable {
	
	public int rank;
	public int goldCost;
	public float modifier;
	
	/// <summary>
	/// A default rank has modifier 1, which the formatting methods show as "100".
	/// </summary>
	public SkillRank()
	{
		rank = 0;
		goldCost = 0;
        modifier = 1f;
	}
	
	public SkillRank(int rank, float modifier)
	{
		this.rank = rank;
		this.goldCost = 0;
		this.modifier = modifier;
	}
	
	public SkillRank(int rank, int goldcost, float modifier)
	{
		this.rank = rank;
		this.goldCost = goldcost;
		this.modifier = modifier;
	}
    
    /// <summary>
    /// Joins rank, goldCost and modifier with '-': rank 2, goldCost 500, modifier 1.25 gives
    /// "2-500-1.25", the layout FromString reads back.
    /// </summary>
    public string ToString()
    {
        return rank + "-" + goldCost + "-" + modifier;        
    }

    /// <summary>
    /// Overwrites this instance's fields and returns it. Because '-' is the separator, every value
    /// must be non-negative: goldCost -5 writes "2--5-1.25", whose second token is empty, and
    /// parsing an empty token throws. Floats are written and parsed with the current culture.
    /// </summary>
    public IStringFormattable FromString(string str)
    {
        string[] parsedTokens = str.Split(new char[] { '-' } );

        rank = Convert.ToInt32(parsedTokens[0]);
        goldCost = Convert.ToInt32(parsedTokens[1]);
        modifier = Convert.ToSingle(parsedTokens[2]);

        return this;
    }

}

[Serializable]
public class SkillData {
    [GdocFieldAttribute("ID", true)]
    public SkillType skillType;
    [GdocFieldAttribute("Name")]
    public string displayName = "Skill";
    public string spriteNameDefault = string.Empty;
    public string spriteNameLarge = string.Empty;
    public UIAtlas atlas;
    [GdocFieldAttribute("Purchasable")]
    public bool isPurchasable = true;
    public bool isComingSoon;
    
    [LongStringAttribute("Description", 40)]
    [GdocFieldAttribute("Description")]
    public string description = "<Description>";
    [LongStringAttribute("Upgrade Description", 40)]
    public string upgradeDescription = String.Empty;


    [GdocFieldAttribute("PROXY_FIELD")]
    public PlayerProgressionEntry progressionData = new PlayerProgressionEntry();

    /// <summary>
    /// Built once by PerkRanks and never refreshed, so later edits to perkRanks are not seen
    /// through it.
    /// </summary>
    private Dictionary<int, SkillRank> _perkRanks;
    [GdocFieldAttribute("AllRanks")]
    public SkillRank[] perkRanks = { new SkillRank(), new SkillRank(), new SkillRank() };
    
     public Dictionary<int, SkillRank> PerkRanks {
        get {
            if (_perkRanks == null) {
                _perkRanks = new Dictionary<int, SkillRank>();    
                for(int  i = 0; i < perkRanks.Length; ++i) {
                    // When two entries share a rank value the later one is kept, and the three
                    // default ranks are all 0.
                    _perkRanks[perkRanks[i].rank] = perkRanks[i];
                }
            }
             
            return _perkRanks;
        }
     }
    
     /// <summary>
     /// A modifier above 1 is shown as its excess over 1, anything else as is, then scaled to a
     /// percent: 1.25 gives "25", 0.05 gives "5", and exactly 1 gives "100". G7 rounds away float
     /// noise, so 1.1f, which subtracts to about 0.100000024, prints "10". A rank missing from
     /// PerkRanks makes the dictionary indexer throw KeyNotFoundException.
     /// </summary>
     public String GetFormattedModifier(int rank) {
         float modifierChange = PerkRanks[rank].modifier > 1f ? PerkRanks[rank].modifier - 1f : PerkRanks[rank].modifier;
         modifierChange *= 100;
         return modifierChange.ToString("G7");
    }
    /// <summary>
    /// Replaces every ":MODIFIER:" token in description with the same number GetFormattedModifier
    /// produces; text without the token comes back unchanged.
    /// </summary>
    public String GetFormattedDescription(int rank) {
        String newDescription = description;
        float modifierChange = PerkRanks[rank].modifier > 1f ? PerkRanks[rank].modifier - 1f : PerkRanks[rank].modifier;
        modifierChange *= 100;
        newDescription = newDescription.Replace(":MODIFIER:", modifierChange.ToString("G7"));
        return newDescription;
    }
    /// <summary>
    /// The same conversion applied to upgradeDescription, which defaults to empty and so yields an
    /// empty string until set.
    /// </summary>
    public String GetFormattedUpgradeDescription(int rank)
    {
        String newDescription = upgradeDescription;
        float modifierChange = PerkRanks[rank].modifier > 1f ? PerkRanks[rank].modifier - 1f : PerkRanks[rank].modifier;
        modifierChange *= 100;
        newDescription = newDescription.Replace(":MODIFIER:", modifierChange.ToString("G7"));
        return newDescription;
    }
}

/// <summary>
/// Values compiled into code rather than stored in an asset, so changing them means rebuilding, not
/// editing data.
/// </summary>
public static class SkillConstants {
    public static readonly String dualPistolsWeaponName = "Pistol";
    public static readonly String dualPistolsDualWeaponName = "DualPistol";
    public readonly static String dualSMGsWeaponName = "SMG";
    public readonly static String dualSMGsDualWeaponName = "DualSMG";

    public static readonly float dualPistolsRank0Mod = 1.25f; 
    public static readonly float dualPistolsRank1Mod = 1.4f; 
    public static readonly float strongmanRank0Mod = 1.1f;
    public static readonly float strongmanRank1Mod = 1.2f;
    public static readonly float legDayRank0Mod = 1.15f; 
    public static readonly float legDayRank1Mod = 1.25f; 
    public static readonly float legDayRank2Mod = 1.5f; 
    public static readonly float bullyRank0Mod = 0.02f;
    public static readonly float bullyRank1Mod = 0.05f;
    /// <summary>
    /// readonly fixes only the list reference; entries can still be added or removed at runtime.
    /// </summary>
    public static readonly List<String> SpecialistWeaponNames = new List<String>{ "SMG", "AssaultRifle", "Minigun" };
    public static readonly float specialistRank0Mod = 1.1f;
    public static readonly float specialistRank1Mod = 1.2f;
    public static readonly float commandoRank0Mod = 1.1f;
    public static readonly float commandoRank1Mod = 1.2f;
    public static readonly float vanishCooldown = 5f;
    public static readonly float knockoutRank0Mod = 1.2f;
    public static readonly float knockoutRank1Mod = 1.4f;
    public static readonly float swordmasterRank0Mod = 1.1f;
    public static readonly float swordmasterRank1Mod = 1.2f;

    public static readonly float focusHealthThreshhold = 0.2f;
    public static readonly float focusRank0Mod = 1.5f;
    public static readonly float focusRank1Mod = 2f;
    public static readonly int veteranRank0Mod = 10;
    public static readonly int veteranRank1Mod = 15;
    public static readonly int tacticianRank0Mod = 5;
    public static readonly int tacticianRank1Mod = 10;
    public static readonly int tacticianRank2Mod = 15;
    public static readonly float speedFreakRank0Mod = 1.1f;
    public static readonly float speedFreakRank1Mod = 1.2f;
    public static readonly float speedFreakRank2Mod = 1.3f;

    public static readonly float forsightRank0Mod = 1.05f;
    public static readonly float forsightRank1Mod = 1.1f;
    public static readonly float forsightRank2Mod = 1.15f;


    public static readonly float destroyerRank0Mod = 1.1f;
    public static readonly float destroyerRank1Mod = 1.15f;
    public static readonly float destroyerRank2Mod = 1.2f;

    public static readonly float caretakerRank0Mod = 1.1f;
    public static readonly float caretakerRank1Mod = 1.15f;
    public static readonly float caretakerRank2Mod = 1.2f;
}

public class SkillDatabase : ScriptableObject {

	private static SkillDatabase _asset;
	/// <summary>
	/// Resolves to "Config/SkillDatabase"; Asset retries the load on every access while the result
	/// is null.
	/// </summary>
	public static readonly String path = "Config/" + typeof(SkillDatabase);

    public static SkillDatabase Asset {
        get {
            if (_asset == null) {
                _asset = Resources.Load(path) as SkillDatabase;
            }

            return _asset;
        }
    }
    
    public int versionID;

    public SkillData[] skillDatas = new SkillData[0];

    /// <summary>
    /// Returns the first entry with this skillType, or null without logging.
    /// </summary>
    public SkillData GetSkillData(SkillType skillType) {
        for(int  i = 0; i < skillDatas.Length; ++i) {
            if (skillType == skillDatas[i].skillType) {
                return skillDatas[i];
            }
        }

        return null;
    }
}
