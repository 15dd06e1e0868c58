/*
 * Shows the player's gold on whichever of the two labels is assigned. The "N0" format adds group
 * separators and no decimals.
 */
using UnityEngine;

public class CoinsElement : UIElement
{
	public UILabel coinsLabel;
	public UnityEngine.UI.Text coinsText;
	
	public override void Refresh ()
	{
		base.Refresh ();
		if (coinsLabel != null)
		{
			this.coinsLabel.text = DataManager.PlayerData.Gold.ToString("N0");
		}

		if (coinsText != null)
		{
			this.coinsText.text = DataManager.PlayerData.Gold.ToString("N0");
		}
	}
}
