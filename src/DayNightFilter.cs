/// <summary>
/// Leaderboard filter by game mode; DAY and NIGHT match LevelReport.GameMode, NONE shows both.
/// </summary>
public enum DayNightFilter {
	NONE,
	DAY,
	NIGHT
}
