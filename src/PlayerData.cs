using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// Data persistence for all flagged serializable in the project. MUST NOT be removed from project!
/// </summary>
[XmlRoot("PlayerData")]
public class PlayerData {
	// ATTRIBUTE KEY CONSTANTS
	public const string KEY_LAST_MODIFIED = "Last Modified";
	public const string KEY_PLAYER_NAME = "Player Name";
	public const string KEY_KILLS = "Kills";
	public const string KEY_GOLD = "Gold";
	public const string KEY_PLAYER_LEVEL = "Player Level";
	public const string KEY_CURRENT_XP = "Current XP";
	public const string KEY_COMP_ACHIEVEMENTS = "List of Achievements";
	public const string KEY_LAST_QUESTDAY = "Last Day Quest Given";
	public const string KEY_LAST_REROLLDAY = "Last Day Quest Rerolled";
	public const string KEY_QUEST_INIT = "Initial Quests Given";
	
	public const string KEY_BONUS_ENDTIME = "End of Stim Bonus";
	public const string KEY_BONUS_TIMEREMAINING = "Time Remaining";
	public const string KEY_DAILY_BONUS_LOCK_ENDTIME = "End of Daily Stim Bonus Lock";

	// Stat Keys
	public const string KEY_LONGEST_KILL_STREAK = "Longest Kill Streak";
	public const string KEY_HIGH_SCORE = "High Score";
	
	// Character
	public const string KEY_ACTIVE_CHARACTER = "Active Character";
	public const string KEY_LAST_CHARACTER_USED = "Last Character Used";
	public const string KEY_LAST_LEVEL_PLAYED = "Last Level Played";
	
	// ItemEntry
	public const string KEY_ITEM_1 = "Item 1";
	public const string KEY_ITEM_2 = "Item 2";
	public const string KEY_ITEM_3 = "Item 3";
    
    public Inventory inventory = new Inventory();

	// ATTRIBUTE KEY VALUES
	public KeyValueList attributes = new KeyValueList();
	public KeyValueList characters = new KeyValueList();
	public KeyValueList equipment = new KeyValueList();
	public KeyValueList unlockedItems = new KeyValueList(false);
	public KeyValueList levels = new KeyValueList();

	// FLAGS
	public const string KEY_FTUE_NAME_ENTERED = "Name Entered";
	public const string KEY_FTUE_COMPLETE = "FTUE Complete";
	public const string KEY_FTUE_KILL_STREAK_COMPLETE = "Kill Streak FTUE Complete";
	public const string KEY_FTUE_REVIVE_COMPLETE = "Revive FTUE Complete";
	public KeyValueList flags_ftue = new KeyValueList();

	// CORTEX
	public const string KEY_CORTEX_FIRST_BOOT = "First Boot";
	public const string KEY_CORTEX_TAG_FACEBOOK = "Facebook Tag";
	public const string KEY_CORTEX_TAG_TWITTER = "Twitter Tag";
	public const string KEY_CORTEX_TAG_GOOGLE = "Google Tag";
	public const string KEY_CORTEX_TAG_GAMECENTER = "Game Center Tag";
	public const string KEY_CORTEX_LANGUAGE = "Language";
	public const string KEY_CORTEX_COUNTRY = "Country";
	public KeyValueList properties_dataCortex = new KeyValueList();

	// GAME SCORES
	public List<GameStatData> savedStats = new List<GameStatData>();

	// QUESTS
	public List<Achievement> savedQuest = new List<Achievement>();

	// SERIALIZABLE PATHS
	/// <summary>
	/// The path to the xml file.
	/// </summary>
	public static string BuildPath {
		// The file name is the type's full name with no extension, so renaming or namespacing the
		// class moves the save and orphans the old one.
		get { return Application.persistentDataPath + "/" + typeof(PlayerData).ToString() ; }
	}

	/// <summary>
	/// The path to the xml file with the file extension included.
	/// </summary>
	public static string FullPath {
		get { return BuildPath + ".xml"; }
	}

	/// <summary>
	/// The name of the xml file with the file extension.
	/// </summary>
	public static string FileName {
		get { return typeof(PlayerData).ToString() + ".xml"; }
	}
	
	// PLAYER ATTRIBUTES
	/// <summary>
	/// The name of the player.
	/// </summary>
	[XmlIgnore]
	public string Name {
		get { return attributes.GetValue<string>(KEY_PLAYER_NAME); }
		set { attributes.SetValue(KEY_PLAYER_NAME, value); }
	}
	
	/// <summary>
	/// The gold owned by the player.
	/// </summary>
	[XmlIgnore]
	public int Gold {
		get { return attributes.GetValue<int>(KEY_GOLD); }
		private set { attributes.SetValue(KEY_GOLD, value); }
	}
	
	/// <summary>
	/// The players current level.
	/// </summary>
	[XmlIgnore]
	public int PlayerLevel {
		get { return attributes.GetValue<int>(KEY_PLAYER_LEVEL); }
		private set { attributes.SetValue(KEY_PLAYER_LEVEL, value); }
	}

	/// <summary>
	/// The players current xp amount.
	/// </summary>
	[XmlIgnore]
	public int CurrentXP {
		get { return attributes.GetValue<int>(KEY_CURRENT_XP); }
		private set { attributes.SetValue(KEY_CURRENT_XP, value); }
	}

	/// <summary>
	/// The players current achievement amounts.
	/// </summary>
	[XmlIgnore]
	public List<string> AchievementList {
		get { return attributes.GetValue<List<string>>(KEY_COMP_ACHIEVEMENTS, new List<string>()); }
		private set { attributes.SetValue(KEY_COMP_ACHIEVEMENTS, value); }
	}

	/// <summary>
	/// The last day quest was given.
	/// </summary>
	[XmlIgnore]
	public DateTime LastQuestGiven {
		get { return attributes.GetValue<DateTime>(KEY_LAST_QUESTDAY); }
		private set { attributes.SetValue(KEY_LAST_QUESTDAY, value); }
	}

	/// <summary>
	/// The last day reroll happened.
	/// </summary>
	[XmlIgnore]
	public DateTime LastQuestReroll {
		get { return attributes.GetValue<DateTime>(KEY_LAST_REROLLDAY); }
		private set { attributes.SetValue(KEY_LAST_REROLLDAY, value); }
	}

	[XmlIgnore]
	public bool QuestInit {
		get { return attributes.GetValue<bool>(KEY_QUEST_INIT); }
		set { attributes.SetValue(KEY_QUEST_INIT, value); }
	}

	// STATS	
	/// <summary>
	/// The total kills accumulated by the player across levels.
	/// </summary>
	[XmlIgnore]
	public int Kills {
		get { return attributes.GetValue<int>(KEY_KILLS); }
		set { attributes.SetValue(KEY_KILLS, value); }
	}

	// PURCHASEABLE ITEMS
	/// <summary>
	/// The DateTime for when the current stim bonus runs out.
	/// </summary>
	[XmlIgnore]
	public DateTime Bonus_End_Time {
		get { return attributes.GetValue<DateTime>(KEY_BONUS_ENDTIME); }
		set { attributes.SetValue(KEY_BONUS_ENDTIME, value); }
	}

	/// <summary>
	/// The amount of time left to run on the current stim bonus.
	/// </summary>
	[XmlIgnore]
	public double Bonus_Time_Remaining {
		get { return attributes.GetValue<double>(KEY_BONUS_TIMEREMAINING); }
		set { attributes.SetValue(KEY_BONUS_TIMEREMAINING, value); }
	}
	
	/// <summary>
	/// The DateTime for the next time the daily stim bonus can be used.
	/// </summary>
	[XmlIgnore]
	public DateTime Bonus_Daily_Lock_Endtime {
		get { return attributes.GetValue<DateTime>(KEY_DAILY_BONUS_LOCK_ENDTIME); }
		set { attributes.SetValue(KEY_DAILY_BONUS_LOCK_ENDTIME, value); }
	}
	
	[XmlIgnore]
	public Character ActiveCharacter {
		get { return characters.GetValue<Character>( attributes.GetValue<string>(KEY_ACTIVE_CHARACTER) ); }
	}

	[XmlIgnore]
	public ItemData EquippedItem1 {
		get { return ItemDatabase.Asset.GetItemData(equipment.GetValue<string>(KEY_ITEM_1)); }
	}

	[XmlIgnore]
	public ItemData EquippedItem2 {
		get { return ItemDatabase.Asset.GetItemData(equipment.GetValue<string>(KEY_ITEM_2)); }
	}

	[XmlIgnore]
	public ItemData EquippedItem3 {
		get { return ItemDatabase.Asset.GetItemData(equipment.GetValue<string>(KEY_ITEM_3)); }
	}

	// All the types that each xml file may use.
	[XmlIgnore]
	public static Type[] extraTypes = {
		typeof(KillCombo),
		typeof(MissileStrike),
		typeof(AirStrike),
		typeof(Barricade),
		typeof(MeatDecoy),
		typeof(BallisticVest),
		typeof(HellfireStrike),
		typeof(GunTurret),
		typeof(NapalmStrike),
		typeof(Helicopter),
		typeof(HappyBirthdayTalvebex),
		typeof(MeatDecoyBomb),
		typeof(NinjaDash),
		typeof(FanOfKunai),
		typeof(HealingWave),
		typeof(FlyingLeap),
		typeof(FocusedRage),
		typeof(CrateBomb),
		typeof(Decoy),
		typeof(DeathTouch),
		typeof(AncientSentry),
		typeof(AncientDemon),
		typeof(PlasmaShield),
		typeof(LaserTrap),
		typeof(PushGenerator),
		typeof(StaticField),
		typeof(OrbitalLaser),
		typeof(Consumable),
		typeof(WhiteFlare),
		typeof(HerbalTea),
		typeof(ChemEx),
		typeof(SkillType),
		typeof(WeaponEntry),
		typeof(SkillEntry),
		typeof(SkinEntry),
		typeof(ItemEntry),
		typeof(LevelEntry),
		typeof(LevelReport),
		typeof(Character),
		typeof(Inventory),
		typeof(KeyValuePair<string, List<LevelReport>>),
		typeof(KeyValuePair<string, List<string>>),
	};

	/// <summary>
	/// Create a completely new xml, and save to disk.
	/// </summary>
	/// <returns>The XML.</returns>
	public static PlayerData CreateXML()
	{
		Logger.Log("Creating new " + FileName);
		PlayerData serializable = new PlayerData ();
		serializable.Initialize ();
		serializable.SaveXML ();
		return serializable;
	}

	/// <summary>
	/// Load the xml from local storage.
	/// </summary>
	/// <returns>The loaded XML.</returns>
	public static PlayerData LoadXML()
	{
		Logger.Log("Loaded " + FileName + " from local storage.");
		return LoadLocalXML ();
	}
	
	/// <summary>
	/// Load the xml file, defaulting to local storage.
	/// </summary>
	/// <returns>The xml.</returns>
	private static PlayerData LoadiCloudXML()
	{
		Logger.LogWarning (FileName + " Defauling to local storage...");
		return LoadLocalXML ();
	}

	/// <summary>
	/// Load an xml file from the local Persistent folder.
	/// </summary>
	/// <returns>The xml.</returns>
	private static PlayerData LoadLocalXML()
	{
		Logger.Log("Loading " + FileName + " from local storage.");

		// Load XML
		XmlSerializer serializer = new XmlSerializer(typeof(PlayerData), extraTypes);
		// A missing file returns null rather than a fresh save, so callers must fall back to
		// CreateXML themselves.
		if (File.Exists(FullPath))
		{
			using (FileStream readStream = new FileStream(FullPath, FileMode.Open))
			{
				try 
				{
					// Deserialize needs every concrete type stored behind an object in the
					// key-value lists to appear in extraTypes; an unlisted type lands in the catch
					// below.
					return (PlayerData)serializer.Deserialize(readStream);
				}
				catch 
				{
					Logger.LogError("ERROR: Failed to deserialize local XML file. This may indicate the file was created with an old version of this class.");
					readStream.Close();
					Logger.Log ("Creating new XML file...");

					// Attempt to Recreate XML
					PlayerData recreateXML = new PlayerData();
					recreateXML.Initialize();
					recreateXML.SaveXML();

					return recreateXML;
				}
			}
		}
		else
		{
			Logger.LogWarning (FileName + " Loading Failed: file does not exist.");
			return null;
		}
	}

	/// <summary>
	/// Save the xml to local storage.
	/// </summary>
	public void SaveXML()
	{
		SaveLocalXML ();
	}
	
	/// <summary>
	/// Save the xml file locally and warn that iCloud is unavailable.
	/// </summary>
	private void SaveiCloudXML()
	{
		SaveLocalXML ();

		// Update last modified
		attributes.SetValue(KEY_LAST_MODIFIED, DateTime.Now);

		Logger.LogWarning ("Warning: Attempting to save to iCloud on a non-IOS platform!");
	}

	/// <summary>
	/// Save the xml file locally to Unity's persistent folder.
	/// </summary>
	private void SaveLocalXML()
	{
		// Update last modified
		attributes.SetValue(KEY_LAST_MODIFIED, DateTime.Now);

		// Save XML
		XmlSerializer serializer = new XmlSerializer(typeof(PlayerData), extraTypes);
		// FileMode.Create truncates the existing file before writing, so a throw during Serialize
		// leaves a partial or empty save.
		using(FileStream writeStream = new FileStream(FullPath, FileMode.Create))
		{
			serializer.Serialize(writeStream, this);
			Debug.Log ("Saved " + FileName + " to local storage.");
		}
	}

	/// <summary>
	/// Sets brand new default values to the xml.
	/// </summary>
	public void Initialize()
	{
        // Every list is replaced, so calling this on a loaded save discards all of its progress.
        attributes = new KeyValueList();
		characters = new KeyValueList ();
		unlockedItems = new KeyValueList (false);
		levels = new KeyValueList ();

		equipment = new KeyValueList ();

		flags_ftue = new KeyValueList ();
		properties_dataCortex = new KeyValueList ();

		// GENERIC

		// Player default attributes
		attributes.SetValue (KEY_LAST_MODIFIED, DateTime.Now);
		attributes.SetValue (KEY_PLAYER_NAME, "EnterName");

		// CHARACTERS

		// Talvebex
		Character talvebex = new Character();
		talvebex.Initialize("Talvebex", "Machete", new List<string>(){ "MissileStrike" }, new SkillType[]{SkillType.LEGDAY});
		talvebex.Unlocked = true;
		talvebex.UnlockWeapon("Pistol");
		talvebex.UnlockWeapon("DualPistol");
		talvebex.UnlockWeapon("DualSMG");
		talvebex.UnlockSkin("default");
		talvebex.EquipWeapon("Machete", 1);
		talvebex.EquipWeapon("Pistol", 2);

		// Rae
		Character rae = new Character();
		rae.Initialize("Rae", "Katana", new List<string>(){ "Decoy" }, new SkillType[]{});
		rae.Unlocked = false;
		rae.EquipWeapon("Katana", 1);

		// Basil
		Character basil = new Character();
		basil.Initialize("Basil", "Baton", new List<string>(){ "LaserTrap" }, new SkillType[]{});
		basil.Unlocked = false;
		basil.UnlockWeapon("BuddyBot");

		// TBD
		Character tbd = new Character();
		tbd.Initialize("TBD", "Machete", new List<string>(){ "MissileStrike", "AirStrike", "HellfireStrike" }, new SkillType[]{SkillType.VANISH});
		tbd.Unlocked = false;

		// The character list is keyed by Name, and every character lookup here goes by that name,
		// so names must stay unique.
		characters = new KeyValueList(){
			new KeyValuePair<string, object>(talvebex.Name, talvebex),
			new KeyValuePair<string, object>(rae.Name, rae),
			new KeyValuePair<string, object>(basil.Name, basil),
			new KeyValuePair<string, object>(tbd.Name, tbd)
		};

		// Set initial active character
		SetActiveCharacter (talvebex.Name);
		
		// LEVELS
		levels = new KeyValueList ();
		LevelData[] allLevelData = LevelDatabase.Asset.GetAllLevelData();
		for (int i = 0; i < allLevelData.Length; i++) {
			LevelEntry entry = new LevelEntry();
			entry.SetData(allLevelData[i]);
			bool isLevelAvailable = entry.IsLevelAvailable();
			// Levels that are not available at creation get no entry; UnlockLevel adds them later.
			if (isLevelAvailable) {
				entry.Unlocked = true;
				levels.Add(entry.LevelName, entry);
			}
		}

		// PURCHASEABLES
		Gold = 5000;
		PlayerLevel = 1;
		CurrentXP = 0;

		Bonus_End_Time = DateTime.Now;
		Bonus_Time_Remaining = 0d;

		QuestInit = false;

		// DATA CORTEX
		properties_dataCortex.SetValue (KEY_CORTEX_FIRST_BOOT, true);
		properties_dataCortex.SetValue (KEY_CORTEX_TAG_FACEBOOK, string.Empty);
		properties_dataCortex.SetValue (KEY_CORTEX_TAG_TWITTER, string.Empty);
		properties_dataCortex.SetValue (KEY_CORTEX_TAG_GOOGLE, string.Empty);
		properties_dataCortex.SetValue (KEY_CORTEX_TAG_GAMECENTER, string.Empty);
		properties_dataCortex.SetValue (KEY_CORTEX_LANGUAGE, "en");
		properties_dataCortex.SetValue (KEY_CORTEX_COUNTRY, "US");

		// FLAGS
		flags_ftue.SetValue (KEY_FTUE_COMPLETE, false);
		flags_ftue.SetValue (KEY_FTUE_KILL_STREAK_COMPLETE, false);
		flags_ftue.SetValue (KEY_FTUE_REVIVE_COMPLETE, false);
	}

	// FTUE

	/// <summary>
	/// Sets FTUE complete
	/// </summary>
	public void SetFTUECompete() {
		flags_ftue.SetValue (KEY_FTUE_COMPLETE, true);
	}

	// LEVEL STATS
	
	/// <summary>
	/// Gets the LevelEntry associated with the specified levelName. Null if not in xml.
	/// </summary>
	/// <param name="levelName">The level to find LevelEntry info for.</param>
	public LevelEntry GetLevelEntry(string levelName) {
		// The Contains check keeps a missing name returning null instead of relying on GetValue's
		// behaviour for absent keys.
		if (levels.Contains(levelName))
			return levels.GetValue<LevelEntry>(levelName);
		return null;
	}

	/// <summary>
	/// Gets the last level played.
	/// </summary>
	/// <returns>The last level played.</returns>
	public LevelEntry GetLastLevelPlayed()
	{
		return levels.GetValue<LevelEntry>(attributes.GetValue<string>(KEY_LAST_LEVEL_PLAYED));
	}

	/// <summary>
	/// Records the last level played.
	/// </summary>
	/// <param name="levelName">The level name played.</param>
	public void SetLastLevelPlayed(string levelName)
	{
		LevelData level = LevelDatabase.Asset.GetLevelData(levelName);
		if(level ==null)
		{
			return;
		}
		
		attributes.SetValue(KEY_LAST_LEVEL_PLAYED, levelName);
	}

	/// <summary>
	/// Unlocks the specified level.
	/// </summary>
	/// <param name="levelName">The name of the level to unlock.</param>
	public void UnlockLevel(string levelName)
	{
		LevelData level = LevelDatabase.Asset.GetLevelData(levelName);
		if(level == null) {
			return;
		}
		
		if(levels.Contains(levelName)) {
			LevelEntry entry = levels.GetValue<LevelEntry>(levelName);
			entry.Unlocked = true;
		}
		else {
			LevelEntry entry = new LevelEntry();
			entry.SetData(level);
			entry.Unlocked = true;
			levels.Add(level.levelName, entry);
		}

        // Achievement progress is reported on every call, including for a level that was already
        // unlocked.
        switch (levelName)
        {
            case "Fairfield":
                SocialManager.Instance.ReportAchievementProgress("Wastelander", 1d, null);
                break;
            case "Neotropolis":
                SocialManager.Instance.ReportAchievementProgress("Citified", 1d, null);
                break;
            case "Tropico":
                SocialManager.Instance.ReportAchievementProgress("Welcome to the Jungle", 1d, null);
                break;
        }
	}

	/// <summary>
	/// Locks the specified level.
	/// </summary>
	/// <param name="levelName">The name of the level to lock.</param>
	public void LockLevel(string levelName)
	{
		LevelData level = LevelDatabase.Asset.GetLevelData(levelName);
		if(level == null) {
			return;
		}
		
		if(!levels.Contains(level.levelName)) {
			return;
		}
		
		LevelEntry entry = levels.GetValue<LevelEntry>(level.levelName);
		entry.Unlocked = false;
	}
	
	/// <summary>
	/// Levels the player up by one.
	/// </summary>
	public void LevelPlayerUp() {
		PlayerLevel++;
	}
	
	/// <summary>
	/// Saves the results of a level's game run to the xml.
	/// </summary>
	/// <param name="report">The LevelReport to save.</param>
	public void RecordLevelScore(LevelReport report)
	{
		LevelData level = LevelDatabase.Asset.GetLevelData(report.LevelName);
		if(level == null) {
			return;
		}
		
		// Read before the updates below; the level must already have an entry, since its fields
		// are then used directly.
		LevelEntry entry = levels.GetValue<LevelEntry>(level.levelName);

		// Update global stats
		Kills += report.Kills;
		Gold += report.TotalGold;
		// Level and XP are overwritten with the report's values rather than added, while kills and
		// gold accumulate.
		PlayerLevel = report.PlayerLevel;
		CurrentXP = report.CurrentXP;
		AchievementList = report.AchievementList;
		savedStats = report.SavedStats;
		
        List<Achievement> removeQ = new List<Achievement>();
        // removeQ is the report's own list, so the unfinished quests below are appended to
        // report.savedQuests itself.
        removeQ = report.savedQuests;

        foreach (Achievement ach in report.Quests)
        {
            if (!ach.completed)
            {
                removeQ.Add(ach);
            }
        }
        savedQuest = removeQ;

		// Update level stats
		entry.TotalKills += report.Kills;
		entry.LastSession = report;
		entry.Scores.Add(report);
		if(report.Kills > entry.HighScore.Kills) {
			entry.HighScore = report;

			// Check for global high
			LevelReport globalHigh = attributes.GetValue<LevelReport>(KEY_HIGH_SCORE);
			if(globalHigh == null || report.Kills > globalHigh.Kills) {
				attributes.SetValue(KEY_HIGH_SCORE, report);
			}
		}

        List<string> loots = report.Loot;
		
		// Update inventory with loot data
		for (int i = 0; i < loots.Count; i++)
        {
            this.inventory.AddItem(loots[i], 1);
		}

		// Runs last so the unlocks see the kill total, level and gold just recorded.
		CheckProgressionUnlocks ();
	}
	
	/// <summary>
	/// Checks if the player has met the requirements for any random progression unlocks, such as skins, characters and levels.
	/// This should be called after a game run (to check kills) and after an achievement is completed (to check completion).
	/// </summary>
	public void CheckProgressionUnlocks() {
		// Check if any other content can be unlocked (such as other skins or levels)
		LevelData[] levelDatas = LevelDatabase.Asset.GetAllLevelData();
		foreach (LevelData levelData in levelDatas) {
			if (PlayerLevel >= levelData.levelUnlocked) {
				float kills = AchievementManager.GetInstance().GetValue("global_kills_" + levelData.levelReq);
				// A value of -1 is treated as "no counter recorded" and never unlocks the level.
				if (kills != -1f && kills >= levelData.unlockKillCount) {
					UnlockLevel(levelData.levelName);
				}
			}
		}

		// Get a list of weapons that may not yet be accessible
		List<WeaponData> weaponDatas = new List<WeaponData>(WeaponDatabase.Asset.weaponDatas);
		
		foreach(WeaponData weaponData in weaponDatas) {
			// Check level requirement
			if(PlayerLevel >= weaponData.progressionData.levelRequired) {
				// Check level kill requirement
				float kills = AchievementManager.GetInstance().GetValue("global_kills_" + weaponData.levelReq);
				if(kills >= weaponData.killReq) {
					// Weapons and skills are unlocked only on the character active at the time of
					// the check, not on every character.
					ActiveCharacter.UnlockWeapon(weaponData.weaponName);
				}
			}
		}
		
		// Get a list of skills that may not yet be accessible
		List<SkillData> skillDatas = new List<SkillData>(SkillDatabase.Asset.skillDatas);
		
		foreach(SkillData skillData in skillDatas) {
			// Check level requirement
			if(PlayerLevel >= skillData.progressionData.levelRequired) {
				ActiveCharacter.UnlockSkill(skillData.skillType);
			}
		}
		
		// Get a list of items that may not yet be accessible and unlock if possible
		List<ItemData> itemDatas = new List<ItemData>(ItemDatabase.Asset.consumables);
		itemDatas.AddRange(ItemDatabase.Asset.loot);
		
		foreach(ItemData itemData in itemDatas) {
			// Check kill requirement
			if(Kills >= itemData.progressionData.killsNeeded) {
				UnlockItem(itemData.itemName);
			}
		}
	}

	// KILL STREAK
	
	/// <summary>
	/// Updates the kill streak value (longest kill combo).
	/// </summary>
	/// <returns>True if a new kill streak was set. False if it was not.</returns>
	/// <param name="killStreakCount">The amount of the streak to record.</param>
	public bool SetKillStreak(int killStreakCount)
	{
		bool newkillstreak = false;
		
		int killStreak = attributes.GetValue<int>(KEY_LONGEST_KILL_STREAK);
		if(killStreakCount > killStreak)
		{
			newkillstreak = true;

			attributes.SetValue(KEY_LONGEST_KILL_STREAK, killStreakCount);
		}
		
		return newkillstreak;
	}

	// CHARACTER

	/// <summary>
	/// Gets the character with the specified name. Null if not in xml.
	/// </summary>
	/// <returns>The character data.</returns>
	/// <param name="characterName">The name of the character to find.</param>
	public Character GetCharacter(string characterName) {
		if (characters.Contains(characterName))
			return characters.GetValue<Character>(characterName);
		return null;
	}

	/// <summary>
	/// Gets all characters in the xml.
	/// </summary>
	/// <returns>The characters.</returns>
	public Character[] GetCharacters() {
		Character[] chars = new Character[characters.Count];
		for(int i = 0; i < characters.Count; i++) {
			// Relies on every value in characters being a Character; any other type throws
			// InvalidCastException.
			chars[i] = (Character)characters[i].Value;
		}
		return chars;
	}

	/// <summary>
	/// Gets the character last used (last played).
	/// </summary>
	/// <returns>The last character used.</returns>
	public Character GetLastCharactedUsed()
	{
		return characters.GetValue<Character>(attributes.GetValue<string>(KEY_LAST_CHARACTER_USED));
	}

	/// <summary>
	/// Unlocks the specified character.
	/// </summary>
	/// <param name="characterName">The name of the character to unlock.</param>
	public bool UnlockCharacter(string characterName) {
		Character character = GetCharacter(characterName);
		if(character != null) {
			character.Unlocked = true;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Levels up the specified character's rank.
	/// </summary>
	/// <param name="characterName">The name of the character to level up.</param>
	public bool LevelUpCharacter(string characterName) {
		Character character = GetCharacter(characterName);
		if(character != null) {
			// Rank is capped at the last index of CharacterRanks; for example with 3 ranks, rank 2
			// cannot rise further.
			if(character.Rank + 1 < character.Data.CharacterRanks.Count) {
				character.Rank++; // Update it in the xml data
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets the active character.
	/// </summary>
	/// <returns><c>true</c>, if character was selected, <c>false</c> otherwise.</returns>
	/// <param name="characterName">Character name.</param>
	public bool SetActiveCharacter(string characterName)
	{
		Character character = GetCharacter(characterName);
		if(character != null && character.Unlocked) {
			// Both keys are written together, so the last character used always matches the active
			// one after a successful call.
			attributes.SetValue(KEY_LAST_CHARACTER_USED, characterName);
			attributes.SetValue(KEY_ACTIVE_CHARACTER, characterName);
			return true;
		}
		else {
			Logger.Log("Player does not have that character! " + characterName);
		}
		return false;
	}

    // ITEM

    /// <summary>
    /// Unlocks the specified item (barricade, decoy or health pack).
    /// </summary>
    /// <param name="itemName">The name of the item to unlock.</param>
    public void UnlockItem(string itemName) {
		ItemData itemData = ItemDatabase.Asset.GetItemData(itemName);
		if(itemData == null) {
			return;
		}
		

		if(unlockedItems.Contains(itemName)) {
			ItemEntry itemEntry = (ItemEntry)unlockedItems.GetValue<ItemEntry>(itemName);
		}
		else {
			ItemEntry itemEntry = new ItemEntry();
			itemEntry.SetData(itemData);
			unlockedItems.Add(itemData.itemName, itemEntry);
		}
	}

	public bool HasUnlockedItem(string itemName) {
		ItemEntry itemEntry = unlockedItems.GetValue<ItemEntry>(itemName);
		if (itemEntry == null) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Equips the item to the player character.
	/// </summary>
	/// <param name="itemName">The name of the item to equip.</param>
	/// <param name="itemSlot">The desired slot, or -1 to equip to the first avaible one.</param>
	public EventResult EquipItem(string itemName, int itemSlot = -1) {
		// With slot -1 the first slot whose equipped item reads null is chosen, checking slots 1,
		// 2 and 3 in that order.
		if (itemSlot == -1) {
			if (EquippedItem1 == null) {
				itemSlot = 1;
			} 
			else if (EquippedItem2 == null) {
				itemSlot = 2;
			} 
			else if (EquippedItem3 == null) {
				itemSlot = 3;
			} 
			else {
				return new EventResult(false, "You cannot equip more than three items!");
			}
		}
			
		// A slot number other than 1 to 3 writes nothing but still returns success.
		switch (itemSlot) {
		case 1:
			equipment.SetValue(KEY_ITEM_1, itemName);
			break;
		case 2:
			equipment.SetValue(KEY_ITEM_2, itemName);
			break;
		case 3:
			equipment.SetValue(KEY_ITEM_3, itemName);
			break;
		}
		
		return new EventResult(true);
	}

	/// <summary>
	/// Unequips the item from the player character.
	/// </summary>
	/// <param name="itemName">The name of the item to unequip.</param>
	/// <param name="slot">The slot to unequip from, or -1 for the first matching one.</param>
	public void UnequipItem(string itemName, int slot = -1) {
		// Only the first slot that matches both the item and the slot filter is cleared; later
		// duplicates stay equipped.
		if (EquippedItem1 != null && EquippedItem1.itemName == itemName) {
			if (slot == -1 || slot == 1) {
				equipment.SetValue(KEY_ITEM_1, string.Empty);
				return;
			}
		}
		if (EquippedItem2 != null && EquippedItem2.itemName == itemName) {
			if (slot == -1 || slot == 2) {
				equipment.SetValue(KEY_ITEM_2, string.Empty);
				return;
			}
		}
		if (EquippedItem3 != null && EquippedItem3.itemName == itemName) {
			if (slot == -1 || slot == 3) {
				equipment.SetValue(KEY_ITEM_3, string.Empty);
				return;
			}
		}
	}

	/// <summary>
	/// Unequips the item from the player character.
	/// </summary>
	/// <param name="itemSlot">The number of the item to unequip.</param>
	public void UnequipItem(int itemSlot) {
		switch (itemSlot) {
		case 1:
			equipment.SetValue(KEY_ITEM_1, string.Empty);
			break;
		case 2:
			equipment.SetValue(KEY_ITEM_2, string.Empty);
			break;
		case 3:
			equipment.SetValue(KEY_ITEM_3, string.Empty);
			break;
		}
	}

	/// <summary>
	/// Returns all slots that a specified item is equipped to.
	/// </summary>
	/// <returns>The item equipped.</returns>
	/// <param name="itemName">The name of the item to check.</param>
	public List<int> IsItemEquipped(string itemName) {
		List<int> slotsEquipped = new List<int>();
		if (EquippedItem1 != null && EquippedItem1.itemName == itemName) {
			slotsEquipped.Add(1);
		}
		if (EquippedItem2 != null && EquippedItem2.itemName == itemName) {
			slotsEquipped.Add(2);
		}
		if (EquippedItem3 != null && EquippedItem3.itemName == itemName) {
			slotsEquipped.Add(3);
		}
		return slotsEquipped;
	}

	// GOLD

	/// <summary>
	/// Determines whether this instance has the specified gold.
	/// </summary>
	/// <returns>
	/// true if this instance has the specified gold; otherwise, false.
	/// </returns>
	/// <param name='gold'>
	/// The amount to check for.
	/// </param>
	public bool CanSpendGold(int gold)
	{
		// A negative amount always passes, and SpendGold would then add gold.
		return Gold >= gold;
	}

	/// <summary>
	/// Adds gold to the player.
	/// </summary>
	/// <param name="gold">Amount of gold to add.</param>
	public void AddGold(int gold)
	{
		Gold += gold;
	}
	
	/// <summary>
	/// Spends gold if the player has enough.
	/// </summary>
	/// <param name='gold'>
	/// The amount to spend.
	/// </param>
	public bool SpendGold(int gold)
	{
		if(CanSpendGold(gold)) {
			Gold -= gold;
			return true;
		}
		return false;
	}

	// PURCHASEABLE ITEMS
	/// <summary>
	/// Adds the bonusTime to the player and saves.
	/// </summary>
	/// <param name="daysToAdd"></param>
	public void AddStimBonusTime(double daysToAdd)
	{
		// An unexpired bonus is extended from its current end; an expired one restarts from now,
		// so leftover time is never lost and past time never counts.
		if (Bonus_End_Time.CompareTo(DateTime.Now) > 0) {
			Bonus_End_Time = Bonus_End_Time.AddDays(daysToAdd);
		}

		else {
			Bonus_End_Time = DateTime.Now.AddDays(daysToAdd);
		}
		SaveXML ();
	}
	
	/// <summary>
	/// Unlike the days version, this does not save; the caller must call SaveXML to keep the
	/// change.
	/// </summary>
	public void AddStimBonusTimeMinutes(double minutesToAdd)
	{
		if (Bonus_End_Time.CompareTo(DateTime.Now) > 0) {
			Bonus_End_Time = Bonus_End_Time.AddMinutes(minutesToAdd);
		}		
		else {
			Bonus_End_Time = DateTime.Now.AddMinutes(minutesToAdd);
		}
	}

	// QUESTING

	/// <summary>
	/// Sets the last day reroll happened.
	/// </summary>
	/// <param name="questRerollTime">The last day reroll happened.</param>
	public void SetLastRerollGivenDay(DateTime questRerollTime){
		LastQuestReroll = questRerollTime;
	}

	/// <summary>
	/// Sets the last day quests were given.
	/// </summary>
	/// <param name="questTime">The last day quests were given.</param>
	public void SetLastQuestGivenDay(DateTime questTime){
		LastQuestGiven = questTime;
	}

	/// <summary>
	/// Adds gold.
	/// </summary>
	/// <param name="gold">Amount of gold.</param>
	public void RefundGold(int gold)
	{
		Gold += gold;
	}
}
