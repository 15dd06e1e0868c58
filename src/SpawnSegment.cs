using System;

/// <summary>
/// A piece of a level's timed spawning: the zombies it spawns, where and when, and the trigger
/// that ends it (triggerParameterFloat or triggerParameterString is the trigger's value).
/// </summary>
[Serializable]
public class SpawnSegment {

	/// <summary>
	/// One zombie type of the segment: its name in the ZombieDatabase, the spawn point's name
	/// ("Random" for any) and its spawn events.
	/// </summary>
	[Serializable]
	public class SpawnEntry {
		public string spawnName = string.Empty;
		public string spawnPoint = "Random";
		public SpawnEvent[] spawnEvents = new SpawnEvent[0];
	}

	public SpawnSegmentDifficulty difficulty;
	public SpawnSegmentTrigger triggerType;
	public float triggerParameterFloat;
	public string triggerParameterString = string.Empty;
	public SpawnEntry[] zombieSpawns = new SpawnEntry[0];

	/// <summary>
	/// The number of zombies the enabled spawn events bring on average, e.g. events of 2-4 and
	/// 1-1 give 4.
	/// </summary>
	public float GetAverageSpawnCount() {
		float count = 0f;
		for (int i = 0; i < zombieSpawns.Length; ++i) {
			for (int k = 0; k < zombieSpawns[i].spawnEvents.Length; ++k) {
				if (zombieSpawns[i].spawnEvents[k].enabled) {
					count += (zombieSpawns[i].spawnEvents[k].minSpawnCount + zombieSpawns[i].spawnEvents[k].maxSpawnCount) * 0.5f;
				}
			}
		}
		return count;
	}
}
