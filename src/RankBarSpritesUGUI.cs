/*
 * Shows a rank as a row of SelectableImage objects: SetRankMax deactivates those at index maxRank
 * and above, and SetRank selects the first rank images and deselects the rest.
 */
using UnityEngine;

public class RankBarSpritesUGUI : MonoBehaviour
{
	public SelectableImage[] sprites = new SelectableImage[5];
	
	private int _maxRank = 5;
	
	public void SetRankMax(int maxRank = 5)
	{
		_maxRank = maxRank;
		for (int i = 0; i < sprites.Length; ++i)
		{
			if(i >= maxRank)
				sprites[i].gameObject.SetActive(false);
		}
	}
	
	public void SetRank(int rank)
	{
		for (int i = 0; i < sprites.Length; ++i)
		{
			if (i < rank)
				sprites[i].SetSelected(true);
			else
				sprites[i].SetSelected(false);
		}
	}
}
