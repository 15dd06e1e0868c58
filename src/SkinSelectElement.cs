using UnityEngine;

/// <summary>
/// The skin picker for the character shown in the menu. Choosing a skin marks its cell and
/// previews it on the menu character; an unlocked skin also becomes the active character's skin.
/// </summary>
public class SkinSelectElement : UIElement
{
	public CharacterMenuMaterialHandler skinHandler;
	public SkinCellElement[] skinCells = new SkinCellElement[0];

	public override void Refresh()
	{
		base.Refresh();

		string skin = DataManager.PlayerData.ActiveCharacter.Skin;
		foreach (SkinCellElement cell in skinCells)
		{
			cell.SetSelected(cell.skinName == skin);
		}
	}

	public void SetSelected(string skinName)
	{
		foreach (SkinCellElement cell in skinCells)
		{
			cell.SetSelected(cell.skinName == skinName);
		}

		skinHandler.SetSkin(skinName);

		if (DataManager.PlayerData.ActiveCharacter.HasUnlockedSkin(skinName))
		{
			DataManager.PlayerData.ActiveCharacter.Skin = skinName;
		}
	}
}
