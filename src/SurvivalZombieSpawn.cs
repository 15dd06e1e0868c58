/// <summary>
/// A zombie type of survival mode with its current spawn chance, which starts as the spawn
/// data's chance.
/// </summary>
[System.Serializable]
public class SurvivalZombieSpawn {
	public ZombieData zData;
	public SpawnData sData;
	public float spawnChance = -1;

	public SurvivalZombieSpawn(ZombieData zData, SpawnData sData) {
		this.zData = zData;
		this.sData = sData;
		this.spawnChance = sData.chance;
	}
}
