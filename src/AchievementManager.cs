/*
 * Manages a single persistent achievement manager: it keeps a list of named numeric stats, hooks
 * unfinished achievements and daily quests to those stats for the loaded level, and builds random
 * daily quests. Awake registers the stats, marks saved completions and loads saved values, in that
 * order. Start (or UpdateDailies, when a second copy appears) loads or tops up the daily quests
 * once the first-time tutorial flag is set, and then subscribes achievements for the current
 * scene. Gameplay code changes values through the stat methods by exact name. ConstructNewDaily
 * fills the location list and shares the rolled randomTier with AssignZombieType.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AchievementManager : MonoBehaviour
{	
	/// <summary>
	/// Written by AssignZombieType and read right after by ConstructNewDaily to size the zombie
	/// kill requirement, so the two calls must stay paired.
	/// </summary>
	int randomTier;

    private static AchievementManager _instance = null;
	
	public List <Achievement> dailies = new List <Achievement>();
	public List <Achievement> achievements = new List <Achievement>();
	public List <GameStat> trackedStats = new List<GameStat>();

	/// <summary>
	/// ConstructNewDaily picks a quest type by string comparison against these entries, so renaming
	/// one changes which branch runs.
	/// </summary>
	string[] questTypes = new string[] {"General", "Weapon", "Zombie"};
	string[] character = new string[] {"Any", "Talvebex", "Rae"};
	/// <summary>
	/// Display names of the levels the player has unlocked; ConstructNewDaily rebuilds it on every
	/// call, and AssignZombieType indexes it.
	/// </summary>
	List<string> location = new List<string>();

	string[] general = new string[] {"kills", "time", "killstreak", "games"};
	/// <summary>
	/// Kept in step by index with general, so general[i] is always paired with generalReqs[i].
	/// </summary>
	int[] generalReqs = new int[] {200, 180, 200, 3}; //kills, seconds, killstreak, gamesplayed
	int minKillStreakReq = 10;
	int maxKillStreakReq = 20;
	int minTimeSurvive = 2;
	int maxTimeSurvive = 5;
	
	List<string> talvebexWeaponTypes = new List<string>();
	
	string[] zombieTiers = new string[] {"T1", "T2", "T3", "T4"}; //Kill "X" of these tier enemies. Higher tier makes killing harder
	/// <summary>
	/// Indexed directly by randomTier in ConstructNewDaily, e.g. tier 2 gives tierKillReq[2] = 4,
	/// then 4 * 5 = 20 kills.
	/// </summary>
	int[] tierKillReq = new int[] {10, 6, 4, 1}; //Kill this many of appropriate tier enemy in location. Total will be x5
	
	string[] Hospital_T1 = new string[] {"Zombie_Patient"};
	string[] Hospital_T2 = new string[] {"Zombie_HospitalSpecial", "Zombie_HospitalFarmer"};
	string[] Hospital_T3 = new string[] {"Zombie_Nurse"};
	string[] Hospital_T4 = new string[] {"Zombie_PrisonRiotGuard", "Zombie_HospitalBoss"};
	
	
	string[] Prison_T1 = new string[] {"Zombie_Inmate"};
	string[] Prison_T2 = new string[] {"Zombie_PrisonGuard"};
	string[] Prison_T3 = new string[] {"Zombie_Insane"};
	string[] Prison_T4 = new string[] {"Zombie_PrisonRiotGuard"};
	
	
	string[] Farm_T1 = new string[] {"Zombie_Generic"};
	string[] Farm_T2 = new string[] {"Zombie_Farmer", "Zombie_Farmer_Pitchfork"};
	string[] Farm_T3 = new string[] {};
	string[] Farm_T4 = new string[] {"Zombie_RiotGuard"};
	
	
	string[] Zoo_T1 = new string[] {"Zombie_ZooGoer", "Zombie_ZooGoer2", };
	string[] Zoo_T2 = new string[] {"Zombie_ZooKeeper"};
	string[] Zoo_T3 = new string[] {}; 
	string[] Zoo_T4 = new string[] {"Zombie_Gorilla"};

	/// <summary>
	/// Removes the quest.
	/// </summary>
	/// <param name="achievement">Achievement.</param>
	public void RemoveQuest(Achievement achievement)
	{
		// If the removal is rerolled, a replacement is built at most once per calendar day,
		// because the reroll date is stamped to today right after.
		dailies.Remove(achievement);
		if(DataManager.PlayerData.LastQuestReroll.Date != DateTime.Now.Date)
		{
			ConstructNewDaily();
			DataManager.PlayerData.SetLastRerollGivenDay(DateTime.Now);
		}
		// Redraws the UI element so the shortened or refilled quest list shows.
		UIController.SceneInstance.RefreshElement("Element_Leaderboard");
	}

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>The instance.</returns>
    public static AchievementManager GetInstance()
    {
        // Creates a host GameObject on first use when no manager exists yet; Awake also sets
        // _instance when a manager is placed in a scene.
        if (_instance == null)
        {
            GameObject temp = Instantiate(new GameObject("_AchievementManager")) as GameObject;
            _instance = temp.AddComponent<AchievementManager>();
        }
        return _instance;
    }

    /// <summary>
    /// Replaces the stat.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    public void ReplaceStat(string name, float value)
    {
        // Sets the value of every stat whose name matches exactly; an unknown name changes nothing
        // and gives no error.
        foreach (GameStat s in trackedStats)
        {
            if (s.name == name)
            {
                s.UpdateValue(value);
            }
        }
    }
	
	/// <summary>
	/// Looks up by the full stat name, prefix included, and returns -1 when no stat has that name,
	/// unlike GetCurrentStatValue, which returns 0.
	/// </summary>
	public float GetValue(string name)
	{
		foreach(GameStat s in trackedStats)
		{
			if(s.name == name)
			{
				return s.value;
			}
		}
		
		return -1;
	}

    /// <summary>
    /// Adds the stat.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    public void AddStat(string name, float value)
    {
        // Adds to the current value through UpdateValue, so subscribed observers see the change,
        // unlike direct writes to value.
        foreach (GameStat s in trackedStats)
        {
            if (s.name == name)
            {
                s.UpdateValue(s.value + value);
            }
        }
    }

    /// <summary>
    /// Increments the stat.
    /// </summary>
    /// <param name="name">Name.</param>
    public void IncrementStat(string name)
    {
        foreach (GameStat s in trackedStats)
        {
            if (s.name == name)
            {
                s.UpdateValue(s.value + 1);
            }
        }
    }

    /// <summary>
    /// Decrements the stat.
    /// </summary>
    /// <param name="name">Name.</param>
    public void DecrementStat(string name)
    {
        foreach (GameStat s in trackedStats)
        {
            if (s.name == name)
            {
                s.UpdateValue(s.value - 1);
            }
        }
    }

    /// <summary>
    /// Clears the observers.
    /// </summary>
    void ClearObservers()
    {
        // Run before resubscribing in SetObservers, so achievements from a previous level don't
        // stay attached to stats.
        foreach (GameStat s in trackedStats)
        {
            s.ClearObservers();
        }
    }

    /// <summary>
    /// Checks the unlocks.
    /// </summary>
    /// <param name="playerLevel">Player level.</param>
    public void CheckUnlocks(int playerLevel)
    {
        // Counts levels that have no player entry yet and whose unlock level is below playerLevel;
        // e.g. playerLevel 5 counts a level that unlocks at 4 but not one that unlocks at 5.
        int levelUnlocks = 0;
        List<LevelData> levels = new List<LevelData>(LevelDatabase.Asset.levelDatas);
        foreach (LevelData level in levels)
        {
            LevelEntry entry = DataManager.PlayerData.GetLevelEntry(level.levelName);
            LevelData data = LevelDatabase.Asset.GetLevelData(level.levelName);
            if (entry == null && data.levelUnlocked < playerLevel)
            {
                levelUnlocks++;
            }
        }
        // Each count replaces the stored value rather than adding to it, and ReplaceStat only
        // updates names already registered in trackedStats.
        ReplaceStat("global_levelsUnlocked", levelUnlocks);

        int weaponUnlocks = 0;
        List<WeaponData> weapons = new List<WeaponData>(WeaponDatabase.Asset.weaponDatas);
        foreach (WeaponData weapon in weapons)
        {
            if (DataManager.PlayerData.ActiveCharacter.Data.HasUniqueWeapon(weapon.weaponName) && weapon.progressionData.levelRequired < playerLevel)
            {
                weaponUnlocks++;
            }
        }
        ReplaceStat("global_weaponsUnlocked", weaponUnlocks);

        int skillUnlocks = 0;
        List<SkillData> skills = new List<SkillData>(SkillDatabase.Asset.skillDatas);
        foreach (SkillData skill in skills)
        {
			if (DataManager.PlayerData.ActiveCharacter.Data.HasUniqueSkill(skill.skillType) && skill.progressionData.levelRequired < playerLevel)
            {
                skillUnlocks++;
            }
        }
        ReplaceStat("global_skillsUnlocked", skillUnlocks);

        int comboUnlocks = 0;
        List<KillComboData> combos = new List<KillComboData>(KillComboDatabase.Asset.comboDatas);
        foreach (KillComboData combo in combos)
        {
            // A combo counts only when both checks return something other than -1 for the active
            // character.
            if (DataManager.PlayerData.ActiveCharacter.Data.HasUniqueKillCombo(combo.killComboName) != -1 && DataManager.PlayerData.ActiveCharacter.HasUnlockedKillCombo(combo.killComboName) != -1)
            {
                comboUnlocks++;
            }
        }
        ReplaceStat("global_combosUnlocked", comboUnlocks);
    }

    /// <summary>
    /// Sets the observers.
    /// </summary>
    /// <param name="levelName">Level name.</param>
    public void SetObservers(string levelName)
    {
        // Strips the scene prefix so that, e.g., "Level_Farm" becomes "Farm" and can be compared
        // with the achievement's e_location name.
        levelName = levelName.Replace("Level_", string.Empty);
        // Zeroes every per-game stat before subscribing, so each level starts its game_ counters
        // from 0.
        ResetGameStats();
        ClearObservers();
        foreach (Achievement a in achievements)
        {
            if (!a.completed)
            {
                // Subscribes only incomplete achievements tied to this level or to Any, and only
                // to stats whose name matches a requirement name exactly.
                if (a.currentLoc.ToString() == levelName || a.currentLoc == Achievement.e_location.Any)
                {
                    foreach (AchievementReq r in a.requirements)
                    {
                        foreach (GameStat gameStat in trackedStats)
                        {
                            if (r.name == gameStat.name)
                            {
                                gameStat.Subscribe(a);
                            }
                        }
                    }
                }
            }
        }

        // Daily quests go through the same subscription rules as regular achievements.
        foreach (Achievement a in dailies)
        {
            if (!a.completed)
            {
                if (a.currentLoc.ToString() == levelName || a.currentLoc == Achievement.e_location.Any)
                {
                    foreach (AchievementReq r in a.requirements)
                    {
                        foreach (GameStat gameStat in trackedStats)
                        {
                            if (r.name == gameStat.name)
                            {
                                gameStat.Subscribe(a);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Setups the basic stats.
    /// </summary>
    /// <param name="name">Name.</param>
    void SetupBasicStats(string name)
    {
        // Each basic stat gets a per-game copy, which ResetGameStats clears, and a lifetime copy;
        // e.g. "kills" gives "game_kills" and "global_kills".
        trackedStats.Add(new GameStat(string.Format("game_{0}", name)));
        trackedStats.Add(new GameStat(string.Format("global_{0}", name)));
    }

    /// <summary>
    /// Sets up the level specific stats.
    /// </summary>
    /// <param name="name">Name.</param>
    void SetLevelStats(string name)
    {
        foreach (LevelData level in LevelDatabase.Asset.levelDatas)
        {
            // Uses the level's display name, e.g. "global_kills_Farm".
            trackedStats.Add(new GameStat(string.Format("global_{0}_{1}", name, level.displayName)));
        }
    }

    /// <summary>
    /// Sets up the weapon stats.
    /// </summary>
    void SetupWeaponStats()
    {
        // Registers a lifetime stat for every weapon, then a per-game stat for every weapon, named
        // after the weapon.
        WeaponData[] weaponDB = WeaponDatabase.Asset.weaponDatas;
        for (int i = 0; i < weaponDB.Length; i++)
        {
            trackedStats.Add(new GameStat(string.Format("global_{0}", weaponDB[i].weaponName)));
        }
        for (int i = 0; i < weaponDB.Length; i++)
        {
            trackedStats.Add(new GameStat(string.Format("game_{0}", weaponDB[i].weaponName)));
        }
    }

    /// <summary>
    /// Setups the zombie stats.
    /// </summary>
    void SetupZombieStats()
    {
        // Same pattern as the weapon stats, keyed by each zombie's internal name.
        ZombieData[] zombieDB = ZombieDatabase.Asset.zombieDatas;
        for (int i = 0; i < zombieDB.Length; i++)
        {
            trackedStats.Add(new GameStat(string.Format("global_{0}", zombieDB[i].zombieName)));
        }
        for (int i = 0; i < zombieDB.Length; i++)
        {
            trackedStats.Add(new GameStat(string.Format("game_{0}", zombieDB[i].zombieName)));

        }
    }

    /// <summary>
    /// Loads the completed achievements.
    /// </summary>
    void LoadCompletedAchievements()
    {
        // Marks an achievement complete when its name appears in the saved list, so SetObservers
        // skips it.
        foreach (string s in DataManager.PlayerData.AchievementList)
        {
            for (int j = 0; j < achievements.Count; j++)
            {
                if (s == achievements[j].name)
                {
                    achievements[j].completed = true;
                }
            }
        }
    }

    /// <summary>
    /// Gets the current stat value.
    /// </summary>
    /// <returns>The current stat value.</returns>
    /// <param name="stat">Stat.</param>
    float GetCurrentStatValue(string stat)
    {
        // Takes a bare stat name and reads its lifetime copy, e.g. "kills" reads "global_kills".
        // It returns 0 when that stat is missing.
        string name = string.Format("global_{0}", stat);

        foreach (GameStat gameStat in trackedStats)
        {
            if (gameStat.name == name)
            {
                return gameStat.value;
            }
        }
        return 0;

    }
	
	
	/* ========================================================================================================================
	 * DAILY RANDOM QUESTS GENERATION ALGORITHM
	 * =========================================
	 * 
	 * Quests are randomly generated at the start of a new day from ConstructNewDaily();
	 * Play-flow:  Load -> LoadDailyQuests -> ConstructNewDaily -> AssignZombieType
	 * 
	 * Daily Quests = exactly 3 for every blank-slate.  Generates 1-3 new quests depending on last play date.
	 * 
	 * 3 Quest Types: General | Weapon | Zombie
	 * 
	 * Currently all new weapon quests are ONLY for the Talvebex character.
	 * 
	 * General = play a games, kill generic ZOmbIEZ, survive 3 minutes, killstreak
	 * Weapon = Talvebex kills 50 zombies with any one of his unlocked weapons
	 * Zombie = Talvebex kills ____ of one type of Zombie by tier difficulty.  ie: Prison T1 Inmate, Farm T1 Generic, Hospital T2 Farmer, etc
	 * ======================================================================================================================== 
	 */
	
	string AssignZombieType(int mapIndex)
	{
		// Random.Range with ints excludes the max, so randomTier comes out as 1, 2 or 3.
		int min = 1; //Tier Reference
		int max = 4; //Not really a Tier
		
		randomTier = UnityEngine.Random.Range(min, max);
		
		bool tierValidity = false;
		string computedZombie = string.Empty;
		
		// Switches on the display name at the given index of location, so mapIndex must be in
		// range for the list ConstructNewDaily just built.
		switch(location[mapIndex]) 
		{
		case "Farm":
			// Farm has no tier 3 zombies, so a roll of 3 is rerolled until tier 1 or 2 comes up,
			// and the new tier is left in randomTier.
			while(!tierValidity) 
			{
				if(randomTier == 1)
				{
						computedZombie = Farm_T1[0];
						tierValidity = true;
				}
				else if(randomTier == 2) 
				{
						// Picks index 0 or 1, matching the two entries in Farm_T2.
						int z = UnityEngine.Random.Range(0, 2);
						computedZombie = Farm_T2[z];
						tierValidity = true;
				}
				else if(randomTier == 3) 
				{
						randomTier = UnityEngine.Random.Range(min, max);
				}			
				else if(randomTier == 4) 
				{
						computedZombie = Farm_T4[0];
						tierValidity = true;
				}
			}
			break;
			
		case "Prison":
			if(randomTier == 1) 
			{
				computedZombie = Prison_T1[0];
			}
			else if(randomTier == 2) 
			{
					computedZombie = Prison_T2[0];
					tierValidity = true;
			}
			else if(randomTier == 3) 
			{
					computedZombie = Prison_T3[0];
			}
			else if(randomTier == 4) 
			{
					computedZombie = Farm_T4[0];
			}
			break;
			
		case "Zoo":
			// Zoo has no tier 3 zombies either, so a roll of 3 is rerolled the same way as on the
			// Farm.
			while(!tierValidity) 
			{
				
				if(randomTier == 1) 
				{
					int z = UnityEngine.Random.Range(0, 2);
					computedZombie = Zoo_T1[z];
					tierValidity = true;
				}
				else if(randomTier == 2) 
				{
					computedZombie = Zoo_T2[0];
					tierValidity = true;
				}
				else if(randomTier == 3) 
				{
					randomTier = UnityEngine.Random.Range(min, max);
				}			
				else if(randomTier == 4) 
				{
					computedZombie = Zoo_T4[0];					
				}
			}
			break;
			
		case "Hospital":
			if(randomTier == 1) 
			{
				computedZombie = Hospital_T1[0];
			}
			else if(randomTier == 2) 
			{
				// The Hospital tier 2 and tier 4 lists each have two entries, so index 0 or 1 is
				// picked at random.
				int z = UnityEngine.Random.Range(0, 2);
				computedZombie = Hospital_T2[z];
			}
			else if(randomTier == 3) 
			{
				computedZombie = Hospital_T3[0];
			}
			else if(randomTier == 4) 
			{
				int z = UnityEngine.Random.Range(0, 2);
				computedZombie = Hospital_T4[z];
			}
			break;			
		}

		// Returns an empty string if the location name matches no case.
		return computedZombie;		
	}
	
	
	void ConstructNewDaily()
	{
		int min = 0;
		int max = questTypes.Length;
		int tempRandQuest = UnityEngine.Random.Range(min, max);
		Achievement newDaily = new Achievement();
		// Picks 0 or 1, and 0 means the quest is counted across games.
		int scope = UnityEngine.Random.Range(0, 2);
		AchievementReq.e_Scope s = AchievementReq.e_Scope.game;
		if(scope == 0) 
		{
			s = AchievementReq.e_Scope.global;
		}

		// Rebuilt from the level data every time, so only levels with an unlocked player entry are
		// eligible.
		location.Clear();		
		List<LevelData> levels = new List<LevelData>(LevelDatabase.Asset.levelDatas);
		foreach (LevelData level in levels)
		{
			LevelEntry entry = DataManager.PlayerData.GetLevelEntry(level.levelName);
			if (entry != null && entry.Unlocked)
			{
				location.Add(level.displayName);
			}
		}
	
		if(questTypes[tempRandQuest] == "General") 
		{
			int minx = 0;
			int maxx = general.Length;
			int tempRandGenQ = UnityEngine.Random.Range(minx, maxx);
			AchievementReq newReq = new AchievementReq(general[tempRandGenQ], generalReqs[tempRandGenQ]);
			newReq.currentScope = s;
			newDaily.name = "General Challenge";
			if(s == AchievementReq.e_Scope.global) 
			{
				switch(general[tempRandGenQ]) 
				{				
				case "kills":
					// A global kill quest sets its target relative to the current lifetime total,
					// e.g. 1000 kills so far gives 1000 + 200 * 3 = 1600.
					newReq.countToReach = GetCurrentStatValue(general[tempRandGenQ]) + (generalReqs[tempRandGenQ] * 3);
					newDaily.info = ("Get " + (generalReqs[tempRandGenQ] * 3) + " kills");
					break;
				case "time":
					// Time and killstreak quests are always measured within one game, whichever
					// scope was rolled.
					newReq.currentScope = AchievementReq.e_Scope.game;
					// Integer division turns the stored seconds into minutes, e.g. 180 / 60 gives
					// 3.
					newDaily.info = ("Survive " + generalReqs[tempRandGenQ]/60 + " minutes");
					break;
				case "killstreak":
					newReq.currentScope = AchievementReq.e_Scope.game;
					newDaily.info = ("Get a " + generalReqs[tempRandGenQ] + " killstreak");
					break;
				case "games":
					newReq.countToReach = GetCurrentStatValue(general[tempRandGenQ]) + generalReqs[tempRandGenQ];
					newDaily.info = ("Play " + generalReqs[tempRandGenQ] + " games");
					break;
				}
			}
			else 
			{
				switch(general[tempRandGenQ]) 
				{
				case "kills":
					newDaily.info = ("Get " + generalReqs[tempRandGenQ] + " kills");
					break;
				case "time":
					newDaily.info = ("Survive " + generalReqs[tempRandGenQ]/60 + " minutes");
					break;
				case "killstreak":
					newReq.currentScope = AchievementReq.e_Scope.game;
					newDaily.info = ("Get a " + generalReqs[tempRandGenQ] + " killstreak");
					break;
				case "games":
					// A games-played quest always counts across games, with its target offset from
					// the current lifetime total.
					newReq.currentScope = AchievementReq.e_Scope.global;
					newReq.countToReach = GetCurrentStatValue(general[tempRandGenQ]) + generalReqs[tempRandGenQ];
					newDaily.info = ("Play " + generalReqs[tempRandGenQ] + " games");
					break;
				}
			}
			newDaily.requirements.Add(newReq);
		}
		else if(questTypes[tempRandQuest] == "Weapon") 
		{

			//pick weapon or dualsmg
			//if dualsmg check if unlocked

			int minX = 0;
			int maxX = location.Count;
			int mapNameIndex = UnityEngine.Random.Range(minX, maxX);
			
			// When index 0 is rolled, currentLoc is left at its default value.
			if(mapNameIndex != 0)
			{
				switch(location[mapNameIndex]) 
				{
				case "Farm":
					newDaily.currentLoc = Achievement.e_location.Farm;
					break;
				case "Prison":
					newDaily.currentLoc = Achievement.e_location.Prison;
					break;
				case "Zoo":
					newDaily.currentLoc = Achievement.e_location.Zoo;
					break;
				case "Hospital":
					newDaily.currentLoc = Achievement.e_location.Hospital;
					break;
				}
			}			
							
			int minXQ = 0;
			int maxXQ = 0;
			// Weapon quests are only built for this character; any other active character rolls a
			// new quest by calling ConstructNewDaily again.
			if(DataManager.PlayerData.ActiveCharacter.Name == "Talvebex") {
				
				KeyValueList weps = DataManager.PlayerData.ActiveCharacter.unlockedWeapons;
				bool hasSMG = false;
				
				// Weapon keys are appended to talvebexWeaponTypes. The placeholder entry "Auto Create
				// Entries" is skipped.
				for(int i = 0; i < weps.Count; i++) 
				{
					string weaponKey = weps[i].Key.ToString();
					if(weaponKey != "Auto Create Entries") 
					{
							talvebexWeaponTypes.Add(weaponKey);
					}
					if(weaponKey == "SMG") 
					{
						hasSMG = true;
					}
				}
				// Keeps DualSMG only when the regular SMG is unlocked.
				if(!hasSMG) //If no regular SMG unlocked, remove DualSMG
				{
					talvebexWeaponTypes.Remove("DualSMG");
				}
				maxXQ = talvebexWeaponTypes.Count;
				
				int mapNameIndexWp = UnityEngine.Random.Range(minXQ, maxXQ);
				int quantity = 50;
				newDaily.requirements.Add(new AchievementReq(talvebexWeaponTypes[mapNameIndexWp], quantity));
				newDaily.name = "Weapon Challenge";
				newDaily.info = "Get " + quantity + " " + talvebexWeaponTypes[mapNameIndexWp] + " kills";
				
			}
			else
			{
				ConstructNewDaily();
				return;
			}
			
		}
		else 
		{		
			// Location index 0 is never picked here, so at least two unlocked locations are
			// needed, otherwise a new quest is rolled.
			int minX = 1; //game map mode index starts at 1
			int maxX = location.Count;
			if(maxX < 2)
			{
				ConstructNewDaily();
				return;
			}
			int mapNameIndex = UnityEngine.Random.Range(minX, maxX);
			string ZombieType = string.Empty;
								
			switch(location[mapNameIndex]) 
			{
			case "Farm":
				newDaily.currentLoc = Achievement.e_location.Farm;
				ZombieType = AssignZombieType(mapNameIndex);
				// AssignZombieType must run before the requirement is built, because it sets
				// randomTier, which picks the kill count.
				newDaily.requirements.Add(new AchievementReq(ZombieType, (tierKillReq[randomTier] * 5)));
				break;
			case "Prison":
				newDaily.currentLoc = Achievement.e_location.Prison;
				ZombieType = AssignZombieType(mapNameIndex);
				newDaily.requirements.Add(new AchievementReq(ZombieType, (tierKillReq[randomTier] * 5)));
				break;
			case "Zoo":
				newDaily.currentLoc = Achievement.e_location.Zoo;
				ZombieType = AssignZombieType(mapNameIndex);
				newDaily.requirements.Add(new AchievementReq(ZombieType, (tierKillReq[randomTier] * 5)));
				break;
			case "Hospital":
				newDaily.currentLoc = Achievement.e_location.Hospital;
				ZombieType = AssignZombieType(mapNameIndex);
				newDaily.requirements.Add(new AchievementReq(ZombieType, (tierKillReq[randomTier] * 5)));
				break;
			}
		
			newDaily.name = "Zombie Challenge";
			// The text uses the zombie's display name from the database, or an empty name if the
			// zombie isn't found there.
			newDaily.info = "Kill " + (tierKillReq[randomTier] * 5) + " " + GetZombieDisplayName(ZombieType) + " zombies";			
		}		
		
			// Integer Random.Range gives 10 to 24, so the XP reward runs from 100 to 240 in steps
			// of 10; gold runs from 50 to 190 the same way.
			newDaily.xpReward = UnityEngine.Random.Range(10,25) * 10;
			newDaily.goldReward = UnityEngine.Random.Range(5,20) * 10;
			// A duplicate of an existing daily is thrown away and a new quest is rolled in its
			// place.
			if(!Achievement.CheckDuplicate(newDaily, dailies)) 
			{
				dailies.Add(newDaily);
			}
			else 
			{
				ConstructNewDaily();
			}
	}

    /// <summary>
    /// Gets the name of the zombie display.
    /// </summary>
    /// <returns>The zombie display name.</returns>
    /// <param name="zombieName">Zombie name.</param>
    string GetZombieDisplayName(string zombieName)
    {
        // Linear search on the internal zombie name; returns an empty string when no entry
        // matches.
        ZombieData[] zombieDB = ZombieDatabase.Asset.zombieDatas;
        for (int i = 0; i < zombieDB.Length; i++)
        {
			if (zombieDB[i].zombieName == zombieName)
			{
				return zombieDB[i].displayName;
			}
        }
        return string.Empty;
    }

    /// <summary>
    /// Loads the daily quests.
    /// </summary>
    void LoadDailyQuests()
    {
        List<Achievement> savedQuests = DataManager.PlayerData.savedQuest;

        if (savedQuests.Count > 0)
        {
            // Dailies then refers to the same list object as the saved data, so quests added later
            // also appear in savedQuest.
            dailies = savedQuests;
        }

        if (!DataManager.PlayerData.QuestInit)
        {
            DataManager.PlayerData.QuestInit = true;
            // First run: builds three quests and queues each for display, using index i as the
            // position of the quest just added.
            for (int i = 0; i < 3; i++)
            {
                ConstructNewDaily();
                Achievement_InGame.GetInstance().QueueAchievement(dailies[i]);
            }
            DataManager.PlayerData.savedQuest = dailies;
        }
        else
        {
            if (dailies.Count < 3)
            {
                if (DateTime.Now.Date != DataManager.PlayerData.LastQuestGiven.Date)
                {
                    // Gives one quest per day missed, up to the empty slots; e.g. last given two
                    // days ago with 2 dailies held gives Clamp(2, 0, 1) = 1 new quest.
                    double numDays = (DateTime.Now.Date - DataManager.PlayerData.LastQuestGiven.Date).TotalDays;
                    DataManager.PlayerData.SetLastQuestGivenDay(DateTime.Now);
                    int readyQuestAmount = (int)numDays;
                    readyQuestAmount = Mathf.Clamp(readyQuestAmount, 0, 3 - dailies.Count);
                    for (int i = 0; i < readyQuestAmount; i++)
                    {
                        ConstructNewDaily();
                        Achievement_InGame.GetInstance().QueueAchievement(dailies[dailies.Count - 1]);
                    }
                    DataManager.PlayerData.savedQuest = dailies;
                }
            }
        }
    }

    /// <summary>
    /// Clears the completed quests.
    /// </summary>
    public void ClearCompletedQuests()
    {
        // Walks backwards so RemoveAt doesn't shift an unchecked entry into the current index.
        for (int i = dailies.Count - 1; i >= 0; i--)
        {
            if (dailies[i].completed)
            {
                dailies.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Loads the saved stats.
    /// </summary>
    void LoadSavedStats()
    {
        List<GameStatData> savedStats = DataManager.PlayerData.savedStats;
        if (savedStats != null)
        {
            // Saved values are written only into stats that already exist, so this must run after
            // every stat is registered; names no longer registered are ignored.
            foreach (GameStatData g in savedStats)
            {
                foreach (GameStat s in trackedStats)
                {
                    if (g.name == s.name)
                    {
                        // Writes the value directly, so no observer is notified while loading.
                        s.value = g.value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the game stats.
    /// </summary>
    public void ResetGameStats()
    {
        foreach (GameStat s in trackedStats)
        {
            // Matches by substring, so any stat whose name contains "game_" is zeroed, while
            // "global_" stats keep their values.
            if (s.name.Contains("game_"))
            {
                s.value = 0;
            }
        }
    }

    /// <summary>
    /// Updates the daily quests on awake.
    /// </summary>
    public void UpdateOnAwake()
    {
        StartCoroutine(UpdateDailies());
    }

    public IEnumerator UpdateDailies()
    {
        // Waits one frame at a time until the in-game achievement display exists, because
        // LoadDailyQuests queues quests on it.
        while (Achievement_InGame.GetInstance() == null)
        {
            yield return null;
        }
        if (DataManager.PlayerData.flags_ftue.GetValue<bool>("FTUE Complete"))
        {
            LoadDailyQuests();
        }
    }

    void Awake()
    {
        // Kept across scene loads, so the stats and dailies last for the whole session.
        DontDestroyOnLoad(this);
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogWarning("Multiple AchievementManagers in scene!");
            // The surviving instance reloads its dailies before this duplicate's GameObject is
            // destroyed.
            _instance.UpdateOnAwake();
            Destroy(this.gameObject);
        }

		LoadCompletedAchievements();
        SetupBasicStats("kills");
        SetupBasicStats("time");
        SetupBasicStats("deaths");
        SetLevelStats("kills");        
        trackedStats.Add(new GameStat("global_games"));
        trackedStats.Add(new GameStat("game_killstreak"));
        trackedStats.Add(new GameStat("global_levelsUnlocked"));
        trackedStats.Add(new GameStat("global_weaponsUnlocked"));
        trackedStats.Add(new GameStat("global_playerLevel"));
        trackedStats.Add(new GameStat("game_playerHealth"));
        SetupWeaponStats();
        SetupZombieStats();
        LoadSavedStats();
    }

	// Use this for initialization
	void Start () 
	{
        if (DataManager.PlayerData.flags_ftue.GetValue<bool>("FTUE Complete"))
        {
            LoadDailyQuests();
        }
        // Subscribes achievements for the scene that is loaded when the manager starts.
        SetObservers(Application.loadedLevelName);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
