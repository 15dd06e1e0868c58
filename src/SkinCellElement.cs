/*
 * Acts as one cell in a skin picker: Refresh loads its icon from Resources, a click passes its
 * skin name to the owning SkinSelectElement, and SetSelected shows or hides the highlight.
 */
using UnityEngine;

using UnityEngine.UI;

public class SkinCellElement : UIElement
{
	public Image skinIcon;
	public Image selectedImage;
	
	public bool owned = false;
	public bool selected = false;
	
	public SkinSelectElement skinSelectElement;
	
	public string skinName = string.Empty;
	
	public int goldCost = -1;
	
	public override void Refresh()
	{
		base.Refresh();
		
		// The path joins Icon_, the character name, an underscore and the skin name; character
		// Knight with skin Red loads Icon_Knight_Red.
		skinIcon.sprite = Resources.Load<Sprite>("Icon_" + skinSelectElement.skinHandler.characterName + "_" + skinName);
	}
	
	public void Click()
	{
		skinSelectElement.SetSelected(skinName);
	}
	
	public void SetSelected(bool selected)
	{
		selectedImage.gameObject.SetActive(selected);
		this.selected = selected;
	}
}
