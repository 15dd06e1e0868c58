using System;
using System.Collections.Generic;

/// <summary>
/// A plan for a level's timed spawning: the difficulties it plays in order. LevelDatabase fills
/// segments with one segment per entry of spawnSequence, and SetNextSegmentActive steps through
/// them.
/// </summary>
[Serializable]
public class SpawnProfile {
	public string ProfileName = "Profile";
	public bool enabled = true;
	public PlayerProgressionEntry progressionData = new PlayerProgressionEntry();
	public List<SpawnSegmentDifficulty> spawnSequence = new List<SpawnSegmentDifficulty>();

	[NonSerialized]
	public Queue<SpawnSegment> segments = new Queue<SpawnSegment>();
	[NonSerialized]
	public SpawnSegment activeSegment;

	/// <summary>
	/// Makes the next queued segment the active one; with none queued the active one stays.
	/// </summary>
	public void SetNextSegmentActive() {
		if (segments.Count > 0) {
			activeSegment = segments.Dequeue();
		}
	}
}
