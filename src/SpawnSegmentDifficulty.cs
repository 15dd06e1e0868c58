/// <summary>
/// Difficulty of a spawn segment; a spawn profile's sequence lists the difficulties it plays.
/// </summary>
public enum SpawnSegmentDifficulty {
	EASY,
	MEDIUM,
	HARD,
	VERY_HARD,
}
