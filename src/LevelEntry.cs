using System;
using System.Collections.Generic;

/// <summary>
/// The saved state of one level: whether it is unlocked, its total kills and its run reports.
/// </summary>
[Serializable]
public class LevelEntry {
	public string LevelName;
	public bool Unlocked;
	public int TotalKills;
	public LevelReport LastSession;
	/// <summary>
	/// The run with the most kills; an empty report (0 kills) until the first run.
	/// </summary>
	public LevelReport HighScore = new LevelReport();
	public List<LevelReport> Scores = new List<LevelReport>();

	public void SetData(LevelData data)
	{
		LevelName = data.levelName;
	}

	/// <summary>
	/// True when the level asks nothing of a new player: no player level above the first and no
	/// kills.
	/// </summary>
	public bool IsLevelAvailable()
	{
		LevelData data = LevelDatabase.Asset.GetLevelData(LevelName);
		return data != null && data.levelUnlocked <= 1 && data.unlockKillCount <= 0;
	}
}
