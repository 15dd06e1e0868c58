using UnityEngine;

/// <summary>
/// An NGUI image button with a selected look: SetSelected swaps the target sprite between the
/// normal and the selected sprite name.
/// </summary>
public class UIImageButtonSelected : GUIButton
{
	public UISprite target;
	public string normalSprite = string.Empty;
	public string selectedSprite = string.Empty;

	public void SetSelected(bool selected)
	{
		target.spriteName = selected ? selectedSprite : normalSprite;
	}
}
