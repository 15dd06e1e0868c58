using System;

/// <summary>
/// One level's config: its names, unlock requirements, leaderboard flag and the spawning of its
/// timed and survival modes. levelName is the scene name.
/// </summary>
[Serializable]
public class LevelData {

	/// <summary>
	/// Levels whose kill counters ("global_kills_" + name) gate unlocks.
	/// </summary>
	public enum e_LevelKillReq {
		Farm,
		Prison,
		Zoo,
		Hospital,
	}

	[GdocFieldAttribute("ID", true)]
	public string levelName = "Level";
	[GdocFieldAttribute("Name")]
	public string displayName = "Level";
	[GdocFieldAttribute("Level Index")]
	public int levelIndex;
	[GdocFieldAttribute("Unlock Kill Count")]
	public int unlockKillCount;
	public int levelUnlocked;
	public e_LevelKillReq levelReq = e_LevelKillReq.Farm;
	public bool showOnLeaderboards = true;

	// Timed mode
	public float timedTier2Modifier = 1f;
	public float timedTier3Modifier = 1f;
	public SpawnProfile[] spawnProfiles = new SpawnProfile[0];
	public SpawnSegment[] spawnSegments = new SpawnSegment[0];

	[NonSerialized]
	public SpawnProfile activeSpawnProfile;
	[NonSerialized]
	public string activeSpawnProfileName = string.Empty;

	// Survival mode
	public SpawnData[] survivalModeZombies = new SpawnData[0];
	public float baseSurvivalMinSpawnRate = 0.5f;
	public float baseSurvivalMaxSpawnRate = 1f;
	public float survivalSpawnRateTimeMod = 1.005f;
	public int survivalWaveFrequency = 45;
	public SpawnSegment[] survivalWaveSegments = new SpawnSegment[0];
}
