using UnityEngine;
using System;

/// <summary>
/// Edits the player's display name; editing is locked while a social account is signed in.
/// </summary>
public class NameElement : UIElement
{
    /// <summary>
    /// Reference to the change name button.  Will be disabled if the user is signed into a social network.
    /// </summary>
    public GameObject changeNameButton;

    /// <summary>
    /// Object shown when the user is signed into a social network.
    /// </summary>
    public GameObject authenticated;

    /// <summary>
    /// Reference to the name input component.
    /// </summary>
    public UIInput input;

    /// <summary>
    /// Reference to the name label.
    /// </summary>
    public UILabel inputLabel;

    protected override void _Initialize()
    {
        base._Initialize();

        input.defaultText = DataManager.PlayerData.Name;
    }

    public override void Refresh()
    {
        base.Refresh();
        inputLabel.text = DataManager.PlayerData.Name;
        input.value = inputLabel.text;
    }

    /// <summary>
    /// Checked every frame, so signing in or out elsewhere updates the controls without a Refresh.
    /// </summary>
    void Update()
    {
        if (Social.localUser.authenticated)
        {
            authenticated.SetActive(true);
            changeNameButton.SetActive(false);
            input.enabled = false;
            // A signed-in user cannot edit, so the label is reset each frame to the stored name.
            inputLabel.text = DataManager.PlayerData.Name;
        }
        else
        {
            authenticated.SetActive(false);
            changeNameButton.SetActive(true);
            input.enabled = true;
        }
    }

    public void OnUserNameSubmit()
    {
        // Reads the label rather than input.value, so it takes whatever text the label shows at
        // submit time.
        string result = inputLabel.text;
        if (Validate(result))
        {
            DataManager.PlayerData.attributes.SetValue("Player Name", result);
        }
        else
        {
            // On a rejected name, both input and label roll back to the stored name before the
            // prompt shows.
            input.value = DataManager.PlayerData.Name;
            inputLabel.text = DataManager.PlayerData.Name;
            UIController.SceneInstance.ConfirmationPrompt.ClearPrompt();
            UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("Names cannot contain spaces or special characters.", null);
            UIController.SceneInstance.ConfirmationPrompt.Show();
        }
    }

    public bool Validate(string name)
    {
        // One or more ASCII letters or digits only; an empty name fails, as do spaces and accented
        // letters.
        return System.Text.RegularExpressions.Regex.IsMatch(name, "^[a-zA-Z0-9]+$"); ;
    }
}
