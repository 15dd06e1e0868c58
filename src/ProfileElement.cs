using UnityEngine;

/// <summary>
/// Menu controller for the player's profile in the menu.
/// </summary>
public class ProfileElement : TabMasterElement
{
    /// <summary>
    /// Reference to the text displaying the player's lifetime score total.
    /// </summary>
    public UILabel lifetimeScore;

    public LevelReportElement highScoreElement;

    /// <summary>
    /// Refreshes the visuals for each character.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        lifetimeScore.text = DataManager.PlayerData.Kills.ToString();
        // The stored "High Score" attribute is passed straight through, even when none has been
        // saved yet.
        highScoreElement.SetScore(DataManager.PlayerData.attributes.GetValue<LevelReport>("High Score"));
    }
}
