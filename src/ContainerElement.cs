/*
 * Groups other UI elements: showing or hiding it first shows or hides each entry of elements by
 * its GameObject name through UIController.SceneInstance, then runs the base behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContainerElement : UIElement
{
	/// <summary>
	/// Empty by default, so show and hide then do only the base work.
	/// </summary>
	public UIElement[] elements = new UIElement[0];

    protected override void _Initialize()
    {
		base._Initialize();
		Logger.LogError("THIS COMPONENT SHOULD NOT BE IN USE - IT IS BROKEN.");
    }

    protected override void _Show(string parameters)
    {
		foreach (UIElement el in elements)
		{
			UIController.SceneInstance.ShowElement(el.gameObject.name);
		}
		base._Show(parameters);
    }

    protected override void _Hide(string parameters)
    {
		foreach (UIElement el in elements)
		{
			UIController.SceneInstance.HideElement(el.gameObject.name);
		}
		base._Hide(parameters);
    }
    
}
