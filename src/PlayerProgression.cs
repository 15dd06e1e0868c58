/*
 * Static XP formulas in which each level multiplies the requirement by 1 plus 0.33 times i raised
 * to -0.11, so growth slows as levels rise.
 */
using UnityEngine;

public class PlayerProgression : object{

	private static int baseLevelXP = 20;
	private static float xpLevelIncrease = 0.33f;
	private static float multDecay = -0.11f;

	private static int zombieKillXP = 2;

	public static int ZombieKillXP {
		get {
			return zombieKillXP;
		}
	}

	/// <summary>
	/// Levels 1 and 2 skip the loop and give 2000; level 3 gives 20 * 1.33 = 26.6, truncated to 26,
	/// times 100 = 2600.
	/// </summary>
	public static int CalcRequiredXP(int level)
	{

		int result = baseLevelXP;

		for (int i = 1; i < level - 1; i++) {
			result = (int)((float)result * (1.0f + xpLevelIncrease * Mathf.Pow((float)i, multDecay)));
		}
		return result * 100;
	}

	public static int CalcNextLevelReqXP (int level, int currentXpReq) {
		int result = (int)((float)currentXpReq * (1.0f + xpLevelIncrease*Mathf.Pow((float)level, multDecay)));
		return result;
	}
}
