using UnityEngine;
using System.Collections;

/// <summary>
/// Controls the transition from Start to menu.
/// </summary>
public class MenuCameraController : MonoBehaviour 
{

    /// <summary>
    /// Tween to play when showing the menu.
    /// </summary>
    public UITweener showMenuTween;

    /// <summary>
    /// Show the start screen.
    /// </summary>
    public void ShowStart()
    {
        // The tween's own duration is the wait, so the start screen appears only once the camera
        // tween has fully reversed.
        CoroutineManager.Instance.StartCoroutine(_ShowStart(showMenuTween.duration));
    }

    /// <summary>
    /// Shows the Menu.
    /// </summary>
    public void ShowMenu()
    {
        CoroutineManager.Instance.StartCoroutine(_ShowMenu(showMenuTween.duration));
    }

    /// <summary>
    /// Shows the menu after a delay.
    /// </summary>
    /// <param name="delay">The time to wait before showing the menu.</param>
    IEnumerator _ShowMenu(float delay)
    {
        UIController.SceneInstance.HideElement("Element_Start");

        showMenuTween.PlayForward();
        yield return new WaitForSeconds(delay);
        UIController.SceneInstance.ShowGroup("Main");
        UIController.SceneInstance.ShowGroup("Loadout");
    }

    /// <summary>
    /// Shows the Start screen after a delay.
    /// </summary>
    /// <param name="delay">The time to wait.</param>
    IEnumerator _ShowStart(float delay)
    {
        // Menu groups hide first; the half-second pause lets them leave before the camera tween
        // reverses.
        UIController.SceneInstance.HideGroup("Main");
        UIController.SceneInstance.HideGroup("Loadout");

        yield return new WaitForSeconds(0.5f);
        showMenuTween.PlayReverse();
        yield return new WaitForSeconds(delay);
        UIController.SceneInstance.ShowElement("Element_Start");
    }
}
