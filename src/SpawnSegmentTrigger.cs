/// <summary>
/// What moves a level's spawn profile on from its active segment (ZombieManager.CheckSequenceTrigger).
/// </summary>
public enum SpawnSegmentTrigger {
	SPAWN_LIMIT,
	ELAPSE_TIME,
	KILL_FRACTION,
	KILL_X,
	KILL_ZOMBIE_TYPE,
}
