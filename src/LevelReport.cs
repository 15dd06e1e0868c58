using System;
using System.Collections.Generic;

/// <summary>
/// The results of one level run, built by GameManager.GenerateBattleReport. PlayerData keeps it as
/// the level's last session, in its score list and, when best, as a high score.
/// </summary>
[Serializable]
public class LevelReport {
	// Session
	public string CharacterUsed;
	public string LevelName;
	/// <summary>
	/// "DAY" or "NIGHT".
	/// </summary>
	public string GameMode;
	public float SessionTime;
	public bool DidWin;

	// Kills
	public int Kills;
	public float KillScore;

	// Player progression after the run
	public int PlayerLevel;
	public int LevelsGained;
	public int CurrentXP;
	public float PrevXpPercent;
	public float XpPercent;

	// Rewards
	public int Gold;
	public int BonusGold;
	public int TotalGold;
	public int GoldAbandoned;
	public int XPGained;
	public int BonusXP;
	public int TotalXP;
	public bool BonusActive;

	// Loadout
	public string Weapon1;
	public string Weapon2;
	public string Weapon3;
	public string Item1;
	public string Item2;
	public string Item3;
	public string Combo1;
	public string Combo2;
	public string Combo3;
	public SkillType Skill1;

	// Achievements, quests and stats
	public List<string> AchievementList = new List<string>();
	public List<Achievement> Quests = new List<Achievement>();
	public List<Achievement> savedQuests = new List<Achievement>();
	public List<GameStatData> SavedStats = new List<GameStatData>();

	/// <summary>
	/// Consumables picked up in the run that went to no slot; they are added to the inventory.
	/// </summary>
	public List<string> Loot = new List<string>();
}
