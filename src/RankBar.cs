/*
 * Sizes a foreground bar sprite to rank over steps of foregroundWidth, clamped to that width; rank
 * 2 of 5 at 430 gives 172.
 */
using UnityEngine;

public class RankBar : MonoBehaviour
{
	public UISprite barSpriteBackground;
	public UISprite barSpriteForeground;

	public int foregroundWidth = 430;
	
	public int steps = 5;

	public void SetRank(int rank)
	{
		barSpriteForeground.width = (int)(foregroundWidth * ((float)rank / (float)steps));

		barSpriteForeground.width = Mathf.Clamp(barSpriteForeground.width, 0, foregroundWidth);
	}
}
