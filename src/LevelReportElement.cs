using UnityEngine;

/// <summary>
/// Shows one run report (the player's high score): level, character, kills and gold. With no
/// report every label shows "-".
/// </summary>
public class LevelReportElement : UIElement
{
	public UILabel levelName;
	public UILabel characterName;
	public UILabel kills;
	public UILabel gold;

	public void SetScore(LevelReport report)
	{
		if (report != null)
		{
			levelName.text = report.LevelName;
			characterName.text = report.CharacterUsed;
			kills.text = report.Kills.ToString();
			gold.text = report.TotalGold.ToString();
		}
		else
		{
			levelName.text = "-";
			characterName.text = "-";
			kills.text = "-";
			gold.text = "-";
		}
	}
}
