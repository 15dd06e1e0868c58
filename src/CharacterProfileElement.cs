/*
 * Shows the menu model of the player's active character by matching each container's enabler
 * string to the active character's name, and deactivates every other container.
 * MenuCharacterContainer pairs a model object, its material handler and that name, and it is
 * serialized so it can be set in the inspector.
 */
using UnityEngine;

public class CharacterProfileElement : UIElement 
{
	public MenuCharacterContainer[] characters = new MenuCharacterContainer[0];

	protected override void _Show(string parameters)
	{
		var list = new System.Collections.Generic.List<MenuCharacterContainer>(characters);
		// Find returns null when no container matches, so active is checked before it is used
		// below.
		var active = list.Find(x => x.enabler == DataManager.PlayerData.ActiveCharacter.Name);
		foreach (var container in list)
		{
			// When no container matches, active is null and every container is turned off.
			if (container != active)
				container.gameObject.SetActive(false);
		}

		if (active != null && active.matHandler != null)
		{
		}

		if (active != null)
			active.gameObject.SetActive(true);
		base._Show(parameters);
	}

	protected override void _Hide(string parameters)
	{
		base._Hide(parameters);
	}

	public override void Refresh()
	{
		var list = new System.Collections.Generic.List<MenuCharacterContainer>(characters);
		var active = list.Find(x => x.enabler == DataManager.PlayerData.ActiveCharacter.Name);
		if (active != null && active.matHandler != null)
		{
		}
		base.Refresh();
	}
}

[System.Serializable]
public class MenuCharacterContainer
{
	public GameObject gameObject;
	public CharacterMenuMaterialHandler matHandler;
	public string enabler = string.Empty;
}
