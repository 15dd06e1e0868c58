/*
 * Serializable holders pair UI controls with an enabler string so that they can be set up in the
 * inspector and looked up by that string.
 */
using UnityEngine;

[System.Serializable]
public class ConditionalElementContainer
{
	public UIElementContainer container;
	public GenericMenuControl menuControl;
	public string enabler = string.Empty;
	public bool useFade = true;
}

[System.Serializable]
public class ConditionalImageButtonSelected
{
	public UIImageButtonSelected button;
	public UIImageButtonSelected button2;
	public GenericMenuControl elementControl;
	public string enabler = string.Empty;	
	public string elementEnabler = string.Empty;
	/// <summary>
	/// Linear search that returns the first entry whose enabler equals the given string exactly, or
	/// null when no entry matches.
	/// </summary>
	public static ConditionalImageButtonSelected GetImageButtonSelection(ConditionalImageButtonSelected[] buttonList, string enabler)
	{
		for (int i = 0; i < buttonList.Length; i++)
		{
			if(buttonList[i].enabler == enabler)
				return buttonList[i];
		}
		return null;
	}
}

public class GenericMenuControl : MonoBehaviour
{	
	
}
