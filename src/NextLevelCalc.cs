/*
 * On Start, logs the cumulative XP, multiplied by 100, needed for each level up to level, with
 * each step growing by xpLevelIncrease scaled by i to the power of decayAmount.
 */
using UnityEngine;

public class NextLevelCalc : MonoBehaviour 
{
	public int level = 1;
	public float xpLevelIncrease = 0.25f;
	public int baseLevelXP = 1000;
	public float decayAmount = -0.2f;

	// Use this for initialization
	void Start () 
	{
		int total = 0;
		int amountNextLevel = baseLevelXP;
		total = baseLevelXP;

		Debug.Log("Level 2 ReqXP: " + (amountNextLevel*100));

		for (int i = 1; i < level - 1; i++)
		{
			// With base 1000 and i = 1: 1000 * 1.25 = 1250, giving a total of 2250, which is
			// logged for level 3 as 225000.
			amountNextLevel = (int)(amountNextLevel * (1 + xpLevelIncrease * Mathf.Pow(i, decayAmount)));
			total += amountNextLevel;

			Debug.Log("Level " + (i + 2) + " ReqXP: " + (total*100));
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
