/// <summary>
/// One timed spawn of a zombie type: its data, its spawn event and the spawn point (index into
/// ZombieManager.spawnPoints, -1 for a random one).
/// </summary>
[System.Serializable]
public class ZombieSpawn {
	public ZombieData zData;
	public string spawnPoint = string.Empty;
	public int spawnPointIndex;
	public SpawnEvent spawnEvent;

	public ZombieSpawn(ZombieData zData) {
		this.zData = zData;
	}
}
