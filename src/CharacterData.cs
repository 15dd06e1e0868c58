using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config of one playable character: its prefab, speeds, ranks, and the weapons, skills, skins and
/// kill combos (by tier) it can use.
/// </summary>
[Serializable]
public class CharacterData {
	private Dictionary<int, CharacterRank> _characterRanks;

	[GdocFieldAttribute("Name", true)]
	public string name = "Character";
	public GameObject characterPrefab;
	[GdocFieldAttribute("Walk Speed")]
	public int walkSpeedPx = 100;
	[GdocFieldAttribute("Run Speed")]
	public int runSpeedPx = 200;
	[GdocFieldAttribute("Purchasable")]
	public bool isPurchasable = true;
	[GdocFieldAttribute("Description")]
	public string description = "<Description>";

	[GdocFieldAttribute("Weapons")]
	public List<string> uniqueWeapons = new List<string>();
	[GdocFieldAttribute("Level 1 Combos")]
	public List<string> uniqueLevel1Combos = new List<string>();
	[GdocFieldAttribute("Level 2 Combos")]
	public List<string> uniqueLevel2Combos = new List<string>();
	[GdocFieldAttribute("Level 3 Combos")]
	public List<string> uniqueLevel3Combos = new List<string>();
	[GdocFieldAttribute("Perks")]
	public List<SkillType> uniquePerks = new List<SkillType>();
	public SkinInfo[] skins = new SkinInfo[0];

	[GdocFieldAttribute("Ranks")]
	public CharacterRank[] characterRanks = new CharacterRank[0];

	public CharacterData() {
	}

	public CharacterData(string name) {
		this.name = name;
	}

	/// <summary>
	/// Cache built on first access, keyed by each entry's rank; a duplicate rank replaces the earlier
	/// entry.
	/// </summary>
	public Dictionary<int, CharacterRank> CharacterRanks {
		get {
			if (_characterRanks == null) {
				_characterRanks = new Dictionary<int, CharacterRank>();
				for (int i = 0; i < characterRanks.Length; ++i) {
					_characterRanks[characterRanks[i].rank] = characterRanks[i];
				}
			}

			return _characterRanks;
		}
	}

	public bool HasUniqueWeapon(string weaponName) {
		return uniqueWeapons.Contains(weaponName);
	}

	public bool HasUniqueSkill(SkillType skillType) {
		return uniquePerks.Contains(skillType);
	}

	public bool HasUniqueSkinName(string skinName) {
		return GetSkinData(skinName) != null;
	}

	/// <summary>
	/// The tier (1 to 3) whose list holds the combo, or -1 when the character does not use it.
	/// </summary>
	public int HasUniqueKillCombo(string comboName) {
		if (uniqueLevel1Combos.Contains(comboName)) {
			return 1;
		}
		if (uniqueLevel2Combos.Contains(comboName)) {
			return 2;
		}
		if (uniqueLevel3Combos.Contains(comboName)) {
			return 3;
		}
		return -1;
	}

	/// <summary>
	/// Returns null on a miss.
	/// </summary>
	public SkinInfo GetSkinData(string skinName) {
		for (int i = 0; i < skins.Length; ++i) {
			if (skinName == skins[i].skinName) {
				return skins[i];
			}
		}

		return null;
	}
}
