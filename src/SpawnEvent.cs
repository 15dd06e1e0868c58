using System;

/// <summary>
/// One timed burst of a zombie type: from spawnTime, between minSpawnCount and maxSpawnCount
/// zombies spread over spawnDuration seconds.
/// </summary>
[Serializable]
public class SpawnEvent {
	public bool enabled = true;
	public float spawnTime;
	public float spawnDuration;
	public int minSpawnCount = 1;
	public int maxSpawnCount = 1;
}
