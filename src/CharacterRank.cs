using System;

/// <summary>
/// One rank of a playable character: the gold it costs to reach, and the health and weight
/// capacity it gives.
/// </summary>
[Serializable]
public class CharacterRank : IStringFormattable {
	public int rank;
	public int goldCost;
	public int maxHealth;
	public int weightCapacity;

	/// <summary>
	/// Field order must match FromString: rank, gold cost, max health, weight capacity.
	/// </summary>
	public string ToString()
	{
		return rank + "-" + goldCost + "-" + maxHealth + "-" + weightCapacity;
	}

	public IStringFormattable FromString(string str)
	{
		string[] parsedTokens = str.Split(new char[] { '-' });

		rank = Convert.ToInt32(parsedTokens[0]);
		goldCost = Convert.ToInt32(parsedTokens[1]);
		maxHealth = Convert.ToInt32(parsedTokens[2]);
		weightCapacity = Convert.ToInt32(parsedTokens[3]);

		return this;
	}
}
