/*
 * Keeps one character's progress as key-value lists: scalar attributes, the equipment slots, and
 * separate lists of unlocked weapons, skills, skins and kill combos for each combo level from 1 to
 * 3. Unlock and lock methods first ask the character's static data, which Data fetches from
 * CharacterDatabase by Name, whether the item belongs to this character. Equip methods store only
 * a name, or a SkillType for the skill slot, in equipment, and the Equipped getters resolve those
 * names back through the unlocked lists. Name must be set before Data is first read, because Data
 * keeps the first lookup it finds. Initialize rebuilds every list, then unlocks and equips the
 * defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using io = System.IO;
using System.Xml.Serialization;
using System.Linq;

/// <summary>
/// Character.
/// Responsible for storing a character's unlocked and equipped items.
/// </summary>
[System.Serializable]
public class Character
{
	/// <summary>
	/// Keys into attributes (name, unlocked, rank, skin) and into equipment (three weapon slots,
	/// three combo slots, one skill slot); renaming one changes which stored entry is read.
	/// </summary>
	public const string KEY_NAME = "Name";
	public const string KEY_UNLOCKED = "Unlocked";
	public const string KEY_RANK = "Rank";
	public const string KEY_WEAPON_1 = "Weapon 1";
	public const string KEY_WEAPON_2 = "Weapon 2";
	public const string KEY_WEAPON_3 = "Weapon 3";
	public const string KEY_COMBO_1 = "Kill Combo 1";
	public const string KEY_COMBO_2 = "Kill Combo 2";
	public const string KEY_COMBO_3 = "Kill Combo 3";
	public const string KEY_SKILL_1 = "Skill 1";
	public const string KEY_SKIN = "Skin";

	/// <summary>
	/// Filled lazily by Data; changing Name afterwards does not clear it, so later lookups keep
	/// using the first character's data.
	/// </summary>
	private CharacterData _data;

	public Character ()
	{
	}

	// Generic
	public KeyValueList attributes = new KeyValueList ();
	/// <summary>
	/// Maps slot keys to names of unlocked entries, or to a SkillType for the skill slot, so an
	/// item must also be present in its unlocked list for the slot to resolve.
	/// </summary>
	public KeyValueList equipment = new KeyValueList ();

	// Weapons
	public KeyValueList unlockedWeapons = new KeyValueList ();

	// Kill combos
	public KeyValueList unlockedLevel1Combos = new KeyValueList ();
	public KeyValueList unlockedLevel2Combos = new KeyValueList ();
	public KeyValueList unlockedLevel3Combos = new KeyValueList ();

	// Skills
	public KeyValueList unlockedSkills = new KeyValueList ();

	// Skins
	public KeyValueList unlockedSkins = new KeyValueList ();

	// Quick access
	public CharacterData Data {
		get {
			// Only a non-null lookup is kept, so a null result is looked up again on the next
			// read.
			if (_data == null) {		
				_data = CharacterDatabase.Asset.GetCharacterData (Name);
			}
			return _data;
		}
	}

	#region ATTRIBUTES

	/// <summary>
	/// These properties are views over the attributes list, so XML serialization skips them and
	/// their values are saved only through the list itself.
	/// </summary>
	[XmlIgnore]
	public string Name {
		get { return attributes.GetValue<string> (KEY_NAME); }
		set { attributes.SetValue (KEY_NAME, value); }
	}

	[XmlIgnore]
	public string Skin {
		// Falls back to "default" when no skin has been stored for this character.
		get { return attributes.GetValue<string> (KEY_SKIN, "default"); }
		set { attributes.SetValue (KEY_SKIN, value); }
	}

	[XmlIgnore]
	public bool Unlocked {
		get { return attributes.GetValue<bool> (KEY_UNLOCKED); }
		set { attributes.SetValue (KEY_UNLOCKED, value); }
	}

	[XmlIgnore]
	public int Rank {
		get { return attributes.GetValue<int> (KEY_RANK); }
		set { attributes.SetValue (KEY_RANK, value); }
	}

	[XmlIgnore]
	public int MaxHealth {
		// Rank is used directly as an index into CharacterRanks, so it must stay within that
		// collection's bounds; Rank 2 reads the third entry.
		get { return Data.CharacterRanks [Rank].maxHealth; }
	}

	[XmlIgnore]
	public int WalkSpeedPx {
		get { return Data.walkSpeedPx; }
	}

	[XmlIgnore]
	public int RunSpeedPx {
		get { return Data.runSpeedPx; }
	}

	[XmlIgnore]
	public WeaponEntry EquippedWeapon1 {
		// Two-step lookup: the slot key gives a weapon name, which is then the key into
		// unlockedWeapons; callers treat a null result as an empty slot.
		get { return unlockedWeapons.GetValue<WeaponEntry> (equipment.GetValue<string> (KEY_WEAPON_1)); }
	}

	[XmlIgnore]
	public WeaponEntry EquippedWeapon2 {
		get { return unlockedWeapons.GetValue<WeaponEntry> (equipment.GetValue<string> (KEY_WEAPON_2)); }
	}

	[XmlIgnore]
	public WeaponEntry EquippedWeapon3 {
		get { return unlockedWeapons.GetValue<WeaponEntry> (equipment.GetValue<string> (KEY_WEAPON_3)); }
	}

	[XmlIgnore]
	public KillCombo EquippedCombo1 {
		// Each combo slot resolves only through its own level list, so a name stored in slot 1 is
		// found only if it is in unlockedLevel1Combos.
		get { return unlockedLevel1Combos.GetValue<KillCombo> (equipment.GetValue<string> (KEY_COMBO_1)); }
	}

	[XmlIgnore]
	public KillCombo EquippedCombo2 {
		get { return unlockedLevel2Combos.GetValue<KillCombo> (equipment.GetValue<string> (KEY_COMBO_2)); }
	}

	[XmlIgnore]
	public KillCombo EquippedCombo3 {
		get { return unlockedLevel3Combos.GetValue<KillCombo> (equipment.GetValue<string> (KEY_COMBO_3)); }
	}

	[XmlIgnore]
	public SkillType EquippedSkill {
		get {
			// The skill slot holds the SkillType itself rather than a name, and SkillType.NONE is
			// written when it is cleared.
			return equipment.GetValue<SkillType> (KEY_SKILL_1);
		}
	}

	/// <summary>
	/// Replaces all lists, which discards any previous progress. Each default combo is unlocked and
	/// then equipped in its level's slot only if that slot is still empty, the default weapon is
	/// unlocked but not equipped, and the first default skill is equipped.
	/// </summary>
	public void Initialize (string name, string defaultWeapon, List<string> defaultKillCombos, params SkillType[] defaultSkills)
	{
		attributes = new KeyValueList ();
		equipment = new KeyValueList ();
		
		unlockedWeapons = new KeyValueList (false);
		
		unlockedLevel1Combos = new KeyValueList (false);
		unlockedLevel2Combos = new KeyValueList (false);
		unlockedLevel3Combos = new KeyValueList (false);
		
		unlockedSkills = new KeyValueList (false);
		unlockedSkins = new KeyValueList (false);
		
		// Must come before any unlock, because every unlock method checks Data, which looks the
		// character up by this name.
		Name = name;

		for (int i = 0; i < defaultKillCombos.Count; i++) {
			KillComboData killComboData = KillComboDatabase.Asset.GetKillComboData (defaultKillCombos [i]);
			// Combos missing from the database are skipped. The result of UnlockKillCombo is not
			// checked, so the equip step still runs when the unlock returns false.
			if (killComboData != null) {
				UnlockKillCombo (defaultKillCombos [i]);
				switch (killComboData.comboLevel) {
				case 1: {
						// The first default per level wins: with two level-1 defaults A then B, A
						// is equipped in slot 1 and B is only unlocked.
						if (EquippedCombo1 == null) {
							EquipKillCombo (1, killComboData.killComboName);
						}
						break;
					}
				case 2: {
						if (EquippedCombo2 == null) {
							EquipKillCombo (2, killComboData.killComboName);
						}
						break;
					}
				case 3: {
						if (EquippedCombo3 == null) {
							EquipKillCombo (3, killComboData.killComboName);
						}
						break;
					}
				}
			}
		}

		// Unlock default weapon
		UnlockWeapon (defaultWeapon);

		// Only index 0 is equipped; with an empty defaultSkills the skill slot is never written
		// here.
		for (int i = 0; i < defaultSkills.Length; i++) {
			UnlockSkill (defaultSkills [i]);
			if (i == 0) {
				EquipSkill (defaultSkills [i]);
			}
		}
	}

	#endregion

	#region UNLOCKING

	#region WEAPONS

	/// <summary>
	/// Three checks in order: the character's roster, the weapon database, then duplicates. It
	/// returns true only when a new entry is added, and that entry is keyed by the database's
	/// weaponName, which the equip, rank and check methods later use.
	/// </summary>
	public bool UnlockWeapon (string weaponName)
	{
		if (Data.HasUniqueWeapon (weaponName)) {
			WeaponData weaponData = WeaponDatabase.Asset.GetWeaponData (weaponName);
			if (weaponData == null) {
				return false; // Weapon doesn't exist
			}

			if (unlockedWeapons.Contains (weaponName)) {
				return false; // Weapon already unlocked
			}

			// This local shadows the equipment field within this method only.
			WeaponEntry equipment = new WeaponEntry ();
			equipment.SetData (weaponData);

			unlockedWeapons.Add (weaponData.weaponName, equipment);
			return true;
		}
		return false; // Character doesn't use this weapon
	}

	#endregion

	#region SKILLS

	/// <summary>
	/// Keyed by sType.ToString(), the same key every skill lookup and lock in this class uses.
	/// </summary>
	public bool UnlockSkill (SkillType sType)
	{
		if (Data.HasUniqueSkill (sType)) {
			SkillData skillData = SkillDatabase.Asset.GetSkillData (sType);
			if (skillData == null) {
				return false; // Skill doesn't exist
			}

			if (unlockedSkills.Contains (sType.ToString ())) {
				return false; // Skill already unlocked
			}

			SkillEntry skill = new SkillEntry ();
			skill.SetData (skillData);

			unlockedSkills.SetValue (sType.ToString (), skill);
			return true;
		}
		return false; // Character doesn't use this skill
	}

	#endregion

	#region SKINS

	public bool UnlockSkin (string skinName)
	{
		if (Data.HasUniqueSkinName (skinName)) {
			SkinInfo skinData = CharacterDatabase.Asset.GetCharacterData (Name).GetSkinData (skinName);
			if (skinData == null) {
				return false; // Skin doesn't exist
			}

			if (unlockedSkins.Contains (skinData.skinName)) {
				return false; // Skin already unlocked
			}

			SkinEntry skin = new SkinEntry ();
			skin.SetData (skinData);

			unlockedSkins.SetValue (skinName, skin);
			return true;
		}
		return false; // Character doesn't use this skin
	}

	#endregion

	#region KILL COMBOS

	/// <summary>
	/// HasUniqueKillCombo yields the combo's level 1 to 3, or -1 if the character does not use it.
	/// Each branch builds a fresh instance through ScriptableObject.CreateInstance(comboName), so
	/// comboName also serves as the type name of the created KillCombo. A level outside 1 to 3
	/// returns false.
	/// </summary>
	public bool UnlockKillCombo (string comboName)
	{
		int comboLevel = Data.HasUniqueKillCombo (comboName);
		if (comboLevel != -1) {
			if (comboLevel == 1) {
				KillComboData data = KillComboDatabase.Asset.GetKillComboData (comboName);
				if (data == null) {
					return false; // Kill Combo doesn't exist
				}

				if (unlockedLevel1Combos.Contains (comboName)) {
					return false; // Kill Combo already unlocked
				}

				KillCombo killCombo = (KillCombo)ScriptableObject.CreateInstance (comboName);
				killCombo.comboLevel = 1;

				unlockedLevel1Combos.SetValue (data.killComboName, killCombo);
				return true;
			} else if (comboLevel == 2) {
				KillComboData data = KillComboDatabase.Asset.GetKillComboData (comboName);
				if (data == null) {
					return false; // Kill Combo doesn't exist
				}

				if (unlockedLevel2Combos.Contains (comboName)) {
					return false; // Kill Combo already unlocked
				}

				KillCombo killCombo = (KillCombo)ScriptableObject.CreateInstance (comboName);
				killCombo.comboLevel = 2;

				unlockedLevel2Combos.SetValue (data.killComboName, killCombo);
				return true;
			} else if (comboLevel == 3) {
				KillComboData data = KillComboDatabase.Asset.GetKillComboData (comboName);
				if (data == null) {
					return false; // Kill Combo doesn't exist
				}

				if (unlockedLevel3Combos.Contains (comboName)) {
					return false; // Kill Combo already unlocked
				}

				KillCombo killCombo = (KillCombo)ScriptableObject.CreateInstance (comboName);
				killCombo.comboLevel = 3;

				unlockedLevel3Combos.SetValue (data.killComboName, killCombo);
				return true;
			}
			return false;
		}
		return false; // Character doesn't use this kill combo
	}

	/// <summary>
	/// Level 0 always counts as complete. For levels 1 to 3 it counts unlocked combos whose
	/// database entry is purchasable and not marked coming soon, then compares that count with the
	/// number of unique combos the character has at that level. Any other level returns false.
	/// </summary>
	public bool IsKillComboTierComplete (int comboLevel)
	{
		int count = 0;

		switch (comboLevel) {
		case 0:
			{
				return true;
			}
		case 1:
			{
				foreach (KeyValuePair<string, object> kv in unlockedLevel1Combos) {
					KillCombo kc = kv.Value as KillCombo;
					if (kc != null) {
						KillComboData kcData = KillComboDatabase.Asset.GetKillComboData (kc.Name);
						if (kcData.isPurchasable && !kcData.isComingSoon) {
							count++;
						}
					}
				}
				// For example, with 4 unique level-1 combos, 4 qualifying unlocks return true and
				// 3 return false.
				if (count < Data.uniqueLevel1Combos.Count) {	
					return false;
				}
				return true;
			}
		case 2:
			{
				foreach (KeyValuePair<string, object> kv in unlockedLevel2Combos) {
					KillCombo kc = kv.Value as KillCombo;
					if (kc != null) {
						KillComboData kcData = KillComboDatabase.Asset.GetKillComboData (kc.Name);
						if (kcData.isPurchasable && !kcData.isComingSoon) {
							count++;
						}
					}
				}
				if (count < Data.uniqueLevel2Combos.Count) {	
					return false;
				}
				return true;
			}
		case 3:
			{
				foreach (KeyValuePair<string, object> kv in unlockedLevel3Combos) {
					KillCombo kc = kv.Value as KillCombo;
					if (kc != null) {
						KillComboData kcData = KillComboDatabase.Asset.GetKillComboData (kc.Name);
						if (kcData.isPurchasable && !kcData.isComingSoon) {
							count++;
						}
					}
				}
				if (count < Data.uniqueLevel3Combos.Count) {	
					return false;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tries to remove the kill combo.
	/// </summary>
	public bool LockKillCombo (string comboName)
	{
		// Removes every entry with that key from the level's list and reports whether any were
		// removed. The equipment slot is left untouched, so an equipped combo's slot then resolves
		// to nothing.
		int comboLevel = Data.HasUniqueKillCombo (comboName);
		if (comboLevel != -1) {
			if (comboLevel == 1) {
				int count = unlockedLevel1Combos.RemoveAll (x => x.Key == comboName);
				if (count > 0) {
					return true;
				}
				return false;
			} else if (comboLevel == 2) {
				int count = unlockedLevel2Combos.RemoveAll (x => x.Key == comboName);
				if (count > 0) {
					return true;
				}
				return false;
			} else if (comboLevel == 3) {
				int count = unlockedLevel3Combos.RemoveAll (x => x.Key == comboName);
				if (count > 0) {
					return true;
				}
				return false;
			}
			return false;
		}
		return false; // Character doesn't use this kill combo
	}

	#endregion

	#region LOCKING

	/// <summary>
	/// Tries to remove the owned weapon.
	/// </summary>
	public bool LockWeapon (string weaponName)
	{
		// Uses the same roster and database checks as UnlockWeapon. Call UnequipWeapon(string)
		// first if needed, because it can find the slot only through the unlocked entry that this
		// method removes.
		if (Data.HasUniqueWeapon (weaponName)) {
			WeaponData weaponData = WeaponDatabase.Asset.GetWeaponData (weaponName);
			if (weaponData == null) {
				return false; // Weapon doesn't exist;
			} else {
				if (unlockedWeapons.Contains (weaponName)) {
					unlockedWeapons.Remove (weaponName);
					return true;
				}
			}
		} else {
			return false; // Character doesn't use this weapon
		}
		return false;
	}

	/// <summary>
	/// Tries to remove the owned skill.
	/// </summary>
	public bool LockSkill (SkillType sType)
	{
		if (Data.HasUniqueSkill (sType)) {
			SkillData skillData = SkillDatabase.Asset.GetSkillData (sType);
			if (skillData == null) {
				return false; // Skill doesn't exist;
			} else {
				if (unlockedSkills.Contains (sType.ToString ())) {
					unlockedSkills.Remove (sType.ToString ());
					return true;
				}
			}
		} else {
			return false; // Character doesn't use this skill
		}
		return false;
	}

	#endregion

	#endregion

	#region UPGRADES

	#region WEAPONS

	/// <summary>
	/// Increments and then clamps: at rank 5 the rank briefly becomes 6, is set back to 5, and the
	/// call returns false.
	/// </summary>
	public bool LevelUpWeapon (string weaponName)
	{
		if (Data.HasUniqueWeapon (weaponName)) {
			WeaponEntry entry = unlockedWeapons.GetValue<WeaponEntry> (weaponName);
			if (entry != null) {
				entry.Rank++;
				if (entry.Rank > 5) {
					entry.Rank = 5;
					return false;
				}
				return true;
			}
		}
		return false; // Character doesn't have this weapon unlocked
	}

	#endregion

	#region SKILLS

	/// <summary>
	/// Same pattern with a cap of 2: a skill at rank 2 stays at 2 and the call returns false.
	/// </summary>
	public bool LevelUpSkill (SkillType sType)
	{
		if (Data.HasUniqueSkill (sType)) {
			SkillEntry skill = unlockedSkills.GetValue<SkillEntry> (sType.ToString ());
			if (skill != null) {
				skill.Rank++;
				if (skill.Rank > 2) {
					skill.Rank = 2;
					return false; // Max rank reached
				}
				return true;
			}
		}
		return false; // Character doesn't have this skill unlocked
	}

	/// <summary>
	/// Returns a rank only when sType occupies the skill slot and is unlocked; otherwise it returns
	/// -1, while GetSkillRank needs only the roster check and the unlock.
	/// </summary>
	public int GetActiveSkillRank (SkillType sType)
	{
		if (equipment.GetValue<SkillType> (KEY_SKILL_1) == sType) {
			SkillEntry skill = unlockedSkills.GetValue<SkillEntry> (sType.ToString ());
			if (skill != null) {
				return skill.Rank;
			}
		}
		return -1;
	}

	public int GetSkillRank (SkillType sType)
	{
		if (Data.HasUniqueSkill (sType)) {
			SkillEntry skill = unlockedSkills.GetValue<SkillEntry> (sType.ToString ());
			if (skill != null) {
				return skill.Rank;
			}
		}
		return -1;
	}

	#endregion

	#endregion

	#region RANKING

	#region WEAPONS

	public int GetWeaponRank (string weaponName)
	{
		if (Data.HasUniqueWeapon (weaponName)) {
			WeaponEntry weapon = unlockedWeapons.GetValue<WeaponEntry> (weaponName);
			if (weapon != null) {
				return weapon.Rank;
			}
		}
		return -1;
	}

	/// <summary>
	/// No bounds check is done here. It returns the value read back from the entry rather than the
	/// argument, or -1 when the weapon is not on the roster or not unlocked.
	/// </summary>
	public int SetWeaponRank (string weaponName, int rank)
	{
		if (Data.HasUniqueWeapon (weaponName)) {
			WeaponEntry weapon = unlockedWeapons.GetValue<WeaponEntry> (weaponName);
			if (weapon != null) {
				weapon.Rank = rank;
				return weapon.Rank;
			}
		}
		return -1;
	}

	#endregion

	#region SKILLS

	/// <summary>
	/// Same contract as SetWeaponRank, applied to the skill keyed by sType.ToString().
	/// </summary>
	public int SetSkillRank (SkillType sType, int rank)
	{
		if (Data.HasUniqueSkill (sType)) {
			SkillEntry skill = unlockedSkills.GetValue<SkillEntry> (sType.ToString ());
			if (skill != null) {
				skill.Rank = rank;
				return skill.Rank;
			}
		}
		return -1;
	}

	#endregion

	#endregion

	#region CHECKS

	/// <summary>
	/// Checks only the unlocked list, not whether the character's data lists the skin.
	/// </summary>
	public bool HasUnlockedSkin (string skinName)
	{
		return unlockedSkins.GetValue<SkinEntry> (skinName) != null;
	}

	public bool HasUnlockedWeapon (string weaponName)
	{
		return unlockedWeapons.GetValue<WeaponEntry> (weaponName) != null;
	}

	public bool HasUnlockedSkill (SkillType sType)
	{
		return unlockedSkills.GetValue<SkillEntry> (sType.ToString ()) != null;
	}

	/// <summary>
	/// Checks levels 1, 2 and 3 in that order, and each match overwrites the previous one, so a
	/// name present in several lists reports the highest level; -1 means none.
	/// </summary>
	public int HasUnlockedKillCombo (string comboName)
	{
		int has = -1;
		has = unlockedLevel1Combos.GetValue<KillCombo> (comboName) != null ? 1 : has;
		has = unlockedLevel2Combos.GetValue<KillCombo> (comboName) != null ? 2 : has;
		has = unlockedLevel3Combos.GetValue<KillCombo> (comboName) != null ? 3 : has;
		return has;
	}

	#endregion

	#region ACTIONS

	/// <summary>
	/// Sums the weight of each slot that resolves to an unlocked weapon; empty slots add 0.
	/// </summary>
	public int GetEquippedWeight ()
	{
		int weight = 0;
		if (EquippedWeapon1 != null) {
			weight += EquippedWeapon1.Data.weight;
		}
		if (EquippedWeapon2 != null) {
			weight += EquippedWeapon2.Data.weight;
		}
		if (EquippedWeapon3 != null) {
			weight += EquippedWeapon3.Data.weight;
		}
		return weight;
	}

	public EventResult EquipWeapon (string weaponName)
	{
		return EquipWeapon (weaponName, -1);
	}

	public EventResult EquipWeapon (string weaponName, int slot)
	{
		// Only the name is stored, and the equipped getters read the entry back from the unlocked
		// list, so a weapon that is not unlocked is refused.
		if (unlockedWeapons.GetValue<WeaponEntry> (weaponName) == null) {
			return new EventResult (false, "You have not unlocked this weapon!");
		}

		// Slot -1 takes the first empty slot, checking 1, 2 and 3 in that order.
		if (slot == -1) {
			if (EquippedWeapon1 == null) {
				slot = 1;
			} else if (EquippedWeapon2 == null) {
				slot = 2;
			} else if (EquippedWeapon3 == null) {
				slot = 3;
			} else {
				return new EventResult (false, "You cannot equip more than three weapons!");
			}
		}

		// An explicit slot overwrites whatever that slot held. A slot outside 1 to 3 fails with a
		// message naming it, for example "There is no weapon slot 4!".
		switch (slot) {
		case 1: {
				equipment.SetValue (KEY_WEAPON_1, weaponName);
				return new EventResult (true);
			}
		case 2: {
				equipment.SetValue (KEY_WEAPON_2, weaponName);
				return new EventResult (true);
			}
		case 3: {
				equipment.SetValue (KEY_WEAPON_3, weaponName);
				return new EventResult (true);
			}
		}
		return new EventResult (false, "There is no weapon slot " + slot + "!");
	}

	/// <summary>
	/// Stores the name without checking the unlock lists, so the matching EquippedCombo getter
	/// resolves it only if the combo is in that level's unlocked list.
	/// </summary>
	public bool EquipKillCombo (int comboLevel, string comboName)
	{
		switch (comboLevel) {
		case 1: {
				equipment.SetValue (KEY_COMBO_1, comboName);
				return true;
			}
		case 2: {
				equipment.SetValue (KEY_COMBO_2, comboName);
				return true;
			}
		case 3: {
				equipment.SetValue (KEY_COMBO_3, comboName);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the slot first, so a failed equip (skill not unlocked) leaves the slot at NONE rather
	/// than at the previous skill.
	/// </summary>
	public bool EquipSkill (SkillType sType)
	{
		UnequipSkill ();
		SkillEntry skill = unlockedSkills.GetValue<SkillEntry> (sType.ToString ());
		if (skill == null) {
			return false;
		}
		equipment.SetValue (KEY_SKILL_1, skill.SkillType);
		return true;
	}

	/// <summary>
	/// Compares the database names of the resolved entries and returns the first matching slot,
	/// checking 1, 2, then 3.
	/// </summary>
	public int IsWeaponEquipped (string weaponName)
	{
		if (EquippedWeapon1 != null && EquippedWeapon1.Data.weaponName == weaponName) {
			return 1;
		} 
		if (EquippedWeapon2 != null && EquippedWeapon2.Data.weaponName == weaponName) {
			return 2;
		} 
		if (EquippedWeapon3 != null && EquippedWeapon3.Data.weaponName == weaponName) {
			return 3;
		}
		return -1;
	}

	public int IsKillComboEquipped (string comboName)
	{
		if (EquippedCombo1 != null && EquippedCombo1.Name == comboName) {
			return 1;
		} 
		if (EquippedCombo2 != null && EquippedCombo2.Name == comboName) {
			return 2;
		} 
		if (EquippedCombo3 != null && EquippedCombo3.Name == comboName) {
			return 3;
		}
		return -1;
	}

	/// <summary>
	/// There is a single skill slot, so a match is always reported as slot 1.
	/// </summary>
	public int IsSkillEquipped (SkillType sType)
	{
		if (EquippedSkill == sType) {
			return 1;
		} 
		return -1;
	}

	/// <summary>
	/// Clears only the first slot found holding that weapon, checking 1, 2, then 3.
	/// </summary>
	public void UnequipWeapon (string weaponName)
	{
		if (EquippedWeapon1 != null && EquippedWeapon1.Data.weaponName == weaponName) {	
			equipment.SetValue (KEY_WEAPON_1, string.Empty);
			return;
		} 
		if (EquippedWeapon2 != null && EquippedWeapon2.Data.weaponName == weaponName) {		
			equipment.SetValue (KEY_WEAPON_2, string.Empty);
			return;
		} 
		if (EquippedWeapon3 != null && EquippedWeapon3.Data.weaponName == weaponName) {
			equipment.SetValue (KEY_WEAPON_3, string.Empty);
			return;
		}
	}

	/// <summary>
	/// Slots outside 1 to 3 are ignored.
	/// </summary>
	public void UnequipWeapon (int slot)
	{
		switch (slot) {
		case 1: {
				equipment.SetValue (KEY_WEAPON_1, string.Empty);
				return;
			}
		case 2: {
				equipment.SetValue (KEY_WEAPON_2, string.Empty);
				return;
			}
		case 3: {
				equipment.SetValue (KEY_WEAPON_3, string.Empty);
				return;
			}
		}
	}

	public void UnequipSkill ()
	{
		equipment.SetValue (KEY_SKILL_1, SkillType.NONE);
	}

	public void UnequipKillCombo (int comboSlot)
	{
		switch (comboSlot) {
		case 1: {
				equipment.SetValue (KEY_COMBO_1, string.Empty);
				break;
			}
		case 2: {
				equipment.SetValue (KEY_COMBO_2, string.Empty);
				break;
			}
		case 3: {
				equipment.SetValue (KEY_COMBO_3, string.Empty);
				break;
			}
		}
	}

	/// <summary>
	/// Unlike UnequipSkill, this clears the slot only when sType is the equipped skill.
	/// </summary>
	public void DeactivateSkill (SkillType sType)
	{
		if (EquippedSkill == sType) {
			equipment.SetValue (KEY_SKILL_1, SkillType.NONE);
		}
	}

	#endregion
}
