using UnityEngine;

/// <summary>
/// Like FontColorSwap, for Images: colours them for the selected or the deselected state.
/// </summary>
[System.Serializable]
public class ImageColorSwap
{
	// Exposed Fields
	public UnityEngine.UI.Image[] imagesToSwap;
	public Color selectedColor = Color.black;
	public Color deselectedColor = Color.white;

	// Public Methods
	public void SetSelected(bool selected)
	{
		if (imagesToSwap != null)
		{
			for (int i = 0; i < imagesToSwap.Length; i++)
			{
				imagesToSwap[i].color = selected ? selectedColor : deselectedColor;
			}
		}
	}
}
