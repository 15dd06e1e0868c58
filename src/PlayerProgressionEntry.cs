using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// When a weapon, skill, kill combo or item unlocks: at a player level and/or a lifetime kill
/// count. A broadcast entry announces its unlock with unlockMessage on the level summary.
/// </summary>
[Serializable]
public class PlayerProgressionEntry {
	public int levelRequired;
	[GdocFieldAttribute("Kills Needed")]
	public int killsNeeded;
	public bool brodcasted;
	public string unlockMessage = string.Empty;

	/// <summary>
	/// The entries of the weapons, skills, kill combos and items whose kill count was crossed
	/// going from fromKills to toKills (fromKills &lt; killsNeeded &lt;= toKills), lowest first.
	/// </summary>
	public static Queue<PlayerProgressionEntry> GetUnlocks(int fromKills, int toKills)
	{
		List<PlayerProgressionEntry> entries = new List<PlayerProgressionEntry>();
		foreach (WeaponData data in WeaponDatabase.Asset.weaponDatas) {
			entries.Add(data.progressionData);
		}
		foreach (SkillData data in SkillDatabase.Asset.skillDatas) {
			entries.Add(data.progressionData);
		}
		foreach (KillComboData data in KillComboDatabase.Asset.comboDatas) {
			entries.Add(data.progressionData);
		}
		foreach (ItemData data in ItemDatabase.Asset.consumables) {
			entries.Add(data.progressionData);
		}
		foreach (ItemData data in ItemDatabase.Asset.loot) {
			entries.Add(data.progressionData);
		}

		// OrderBy is stable, so entries with the same count keep the catalogue order.
		return new Queue<PlayerProgressionEntry>(entries.Where(x => x.killsNeeded > fromKills && x.killsNeeded <= toKills).OrderBy(x => x.killsNeeded));
	}
}
