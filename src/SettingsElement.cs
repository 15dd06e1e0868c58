using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controller for the settings tab.
/// </summary>
public class SettingsElement : TabMasterElement
{
    /// <summary>
    /// Reference to the exit game button
    /// </summary>
    public GameObject quitButton;

    /// <summary>
    /// Reference to the button center.  Used to center widgets when not all widgets are being displayed.
    /// </summary>
    public CenterWidget buttonCenter;

    /// <summary>
    /// Reference to the next controls button.
    /// </summary>
    public GameObject nextControlsButton;

    /// <summary>
    /// Label displaying the name of the control scheme.
    /// </summary>
    public UILabel controlsName;

    /// <summary>
    /// Controls to rotate through.
    /// </summary>
    List<ControlScheme> _controlSchemes = new List<ControlScheme>();

    #region Control handlers

    /// <summary>
    /// Show the settings tab.
    /// </summary>
    /// <param name="parameters">Empty.  Can add whether or not a key binding is being set.</param>
    protected override void _Show(string parameters)
    {
        // The quit button shows only inside a level scene, i.e. when the loaded scene has level
        // data.
        LevelData data = LevelDatabase.Asset.GetLevelData(Application.loadedLevelName);
        if (data != null)
        {
            quitButton.SetActive(true);
        }
        else
        {
            quitButton.SetActive(false);
        }

        // Recenters the buttons after the quit button's visibility changes.
        buttonCenter.Center();

        base._Show(parameters);
    }
    #endregion

    #region Exit

    /// <summary>
    /// Exit the game.
    /// </summary>
    public void Quit()
    {
        StartCoroutine(_Quit());
    }

    IEnumerator _Quit()
    {        

        bool quit = true;
        UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Are you sure you want to quit?", new StringMessage(UIController.SceneInstance.gameObject, "DoActionFromMessage", "method:HideGroup:method-name:Popup:name"), null);
        UIController.SceneInstance.ConfirmationPrompt.Show();

        // Result stays null until the player answers; the coroutine polls once per frame.
        while (UIController.SceneInstance.ConfirmationPrompt.Result == null)
            yield return null;

        UIController.SceneInstance.ConfirmationPrompt.Hide();

        // Result is compared with true, so only a confirmation leaves the level.
        if (UIController.SceneInstance.ConfirmationPrompt.Result == quit)
            LoadingManager.LoadLevelWithoutHistory("Menu_Main");
    }
    #endregion
}
