/*
 * Drives the in-game settings panel. The quit button is shown only when the loaded scene is a
 * level known to LevelDatabase. The panel collects the GAME control schemes and cycles through
 * them, toggles the simple and fullscreen control overlays, and shows credits through a tween.
 * Option changes go to DataManager.Options, and the overlay toggles tell HUDControl to update.
 * While the quit prompt is open, the exit button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controller for the settings tab.
/// </summary>
public class SettingsElementUGUI : TabMasterElement
{
    /// <summary>
    /// Reference to the exit game button
    /// </summary>
    public GameObject quitButton;



    /// <summary>
    /// Set only by ShowCredits and HideCredits.
    /// </summary>
    public bool creditsShown;
    /// <summary>
    /// Reference to the next controls button.
    /// </summary>
    public GameObject nextControlsButton;

    /// <summary>
    /// Label displaying the name of the control scheme.
    /// </summary>
    public Text controlsName;
    /// <summary>
    /// Optional; DisableExit and EnableExit do nothing when it is null.
    /// </summary>
    public Button exitButton;
    public GameObject simpleControlsOverlaySelected;
    public GameObject fullscreenControlsOverlaySelected;
    public TweenPositionUGUI creditsTween;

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
        // Inside a known level the quit button is shown and the panel itself is made active.
        LevelData data = LevelDatabase.Asset.GetLevelData(Application.loadedLevelName);
        if (data != null)
        {
            quitButton.SetActive(true);

            gameObject.SetActive(true);
        }
        else
        {
            quitButton.SetActive(false);
        }

        UpdateSimpleControlsOverlay();

        // The scheme list is filled once, on the first show, and later shows reuse it.
        if (_controlSchemes.Count == 0)
        {
            foreach (ControlScheme scheme in ControlSchemes.Asset.controlSchemes)
            {
                if (scheme.schemeType == ControlScheme.ControlSchemeType.GAME)
                    _controlSchemes.Add(scheme);
            }
        }
        controlsName.text = DataManager.Options.activeControlScheme;

        base._Show(parameters);
    }

    /// <summary>
    /// Move to the next control scheme, show its name and save the options.
    /// </summary>
    public void NextControls()
    {
        int index = _controlSchemes.FindIndex(x => x.name == DataManager.Options.activeControlScheme);
        // FindIndex returns -1 when the active name is not in the list, so the first scheme is
        // chosen. With 3 schemes, index 2 wraps to 0. The list must hold at least one scheme,
        // which _Show collects.
        DataManager.Options.activeControlScheme = _controlSchemes[(index + 1) % _controlSchemes.Count].name;
        controlsName.text = DataManager.Options.activeControlScheme;
        DataManager.Options.SaveXML();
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
        // The exit button stays disabled until the prompt is answered, and it is enabled again
        // only if the player declines.
        DisableExit();

        HUDControl.SceneInstance.confirmationPrompt.SetPrompt("End the round and exit to Main Menu?", new StringMessage(UIController.SceneInstance.gameObject, "DoActionFromMessage", "method:HideGroup:method-name:Popup:name"), null);
        HUDControl.SceneInstance.confirmationPrompt.Show();

        // A null Result means no answer yet, so the prompt is checked once per frame.
        while (HUDControl.SceneInstance.confirmationPrompt.Result == null)
            yield return null;

        HUDControl.SceneInstance.confirmationPrompt.Hide();

        if (HUDControl.SceneInstance.confirmationPrompt.Result == quit)
            LoadingManager.LoadLevelWithoutHistory("Menu_Main");
        else
            EnableExit();
    }

    public void HidePopup()
    {        
        // Lets the HUD handle the pause press before the panel is deactivated.
        HUDControl.SceneInstance.PauseGamePressed();
        gameObject.SetActive(false);
    }

    public void UpdateSimpleControlsOverlay()
    {
        if (simpleControlsOverlaySelected != null)
        {
            if (DataManager.Options.simpleControlsOverlay)
            {
                simpleControlsOverlaySelected.SetActive(true);
            }
            else
            {
                simpleControlsOverlaySelected.SetActive(false);
            }
        }
    }

    public void ToggleSimpleControlsOverlay()
    {
        // The new option value is mirrored on the indicator, and the HUD is told to update its
        // overlay.
        DataManager.Options.simpleControlsOverlay = !DataManager.Options.simpleControlsOverlay;
        if (simpleControlsOverlaySelected != null)
        {
            if (DataManager.Options.simpleControlsOverlay)
            {
                simpleControlsOverlaySelected.SetActive(true);
            }
            else
            {
                simpleControlsOverlaySelected.SetActive(false);
            }
        }

        HUDControl.SceneInstance.UpdateControlOverlay();
    }

    public void ToggleFullscreenControlsOverlay()
    {
        DataManager.Options.fullscreenControlsOverlay = !DataManager.Options.fullscreenControlsOverlay;
        if (fullscreenControlsOverlaySelected != null)
        {
            if (DataManager.Options.fullscreenControlsOverlay)
            {
                fullscreenControlsOverlaySelected.SetActive(true);
            }
            else
            {
                fullscreenControlsOverlaySelected.SetActive(false);
            }
        }

        HUDControl.SceneInstance.UpdateControlOverlay();
    }

    public void DisableExit()
    {
        if(exitButton != null)
            exitButton.interactable = false;
    }

    public void EnableExit()
    {
        if (exitButton != null)
            exitButton.interactable = true;
    }

    public void ShowCredits()
    {
        creditsShown = true;
        // The credits object is activated before the tween plays forward.
        creditsTween.gameObject.SetActive(true);
        creditsTween.PlayForward();
    }

    public void HideCredits()
    {
        creditsShown = false;
        creditsTween.PlayReverse();
    }
    #endregion
}
