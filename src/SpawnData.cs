using System;

/// <summary>
/// A zombie type of a level's survival mode. Entries with autoChance share what the fixed chances
/// leave; each spawn brings between minCount and maxCount zombies.
/// </summary>
[Serializable]
public class SpawnData {
	public string name = string.Empty;
	public bool autoChance = true;
	public float chance;
	public int minCount = 1;
	public int maxCount = 1;
}
