/*
 * Runs the kill streak tutorial in two steps. The second step halts the timer, zombie spawning,
 * zombie AI and input, sets enableKillstreak and shows a reminder. PostKillstreakTutorial undoes
 * all of this and records the tutorial as complete. The static instance exists only after Start
 * runs. Both highlight coroutines act on the button for up to 20 frames, whenever its instance
 * exists, and finishedTutorial decides whether they show or hide it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KillstreakTutorialSequence : MonoBehaviour {
    /// <summary>
    /// Assigned in Start, so the most recently started instance is the one returned by
    /// SceneInstance.
    /// </summary>
    public static KillstreakTutorialSequence _instance;
    
    public DialogBoxControl dialogBox;
    
    /// <summary>
    /// Set only by PostKillstreakTutorial. It stops the show loop and lets the hide loop act.
    /// </summary>
    private bool finishedTutorial;
    
    public static KillstreakTutorialSequence SceneInstance
    {
        get { return _instance; }
    }
    
    void Start()
    {
        _instance = this;
        
        if(HUDControl.SceneInstance != null)
        {
            // The object is reparented only when a HUD exists; otherwise it stays where it is.
            transform.parent = HUDControl.SceneInstance.transform;
        }
    }

    public void PreKillstreakDialog()
    {
        // The close callback PreKillstreakDialogClose re-enables input once the player dismisses
        // this dialog.
        dialogBox.ShowDialog("Base: Wow! You’re on a roll! Keep your streak up by constantly killing more zombies!", PreKillstreakDialogClose);
        GameManager.SceneInstance.PauseGame(false);
    }
    
    public void PreKillstreakDialogClose()
    {
        GameManager.SceneInstance.PauseGame(false);
        InputManager.SceneInstance.EnableInput(true, 0f);
    }
    public void KillstreakTutorial()
    {
        dialogBox.ShowDialog("Base: Hey there, champ. You're doin' so great, we got you a present! Hope you like it!");
        GameManager.SceneInstance.stopTimer = true;
        ZombieManager.SceneInstance.DisableSpawning();
        ZombieManager.SceneInstance.PauseAllZombieAI(true);
        InputManager.SceneInstance.enableKillstreak = true;
        InputManager.SceneInstance.EnableInput(false, 0f);
        // With the continue button hidden, this dialog stays up until PostKillstreakTutorial hides
        // it.
        dialogBox.continueButton.SetActive(false);
        dialogBox.uGUIreminderLabel.text = "Tap the missile to the right to call in your killstreak!";
        dialogBox.uGUIreminderLabel.gameObject.SetActive(true);
        
        // The coroutine runs on CoroutineManager, so it depends on that object staying active
        // rather than this one.
        CoroutineManager.Instance.StartCoroutine(TryHighlightButton());
    }
    
    IEnumerator TryHighlightButton()
    {
        // The coroutine calls ShowButton on each frame the button exists, up to 20 frames, and
        // stops early once the tutorial is finished.
        for(int i = 0; i < 20; i++)
        {
            if(HighlightKillcomboButton.SceneInstance != null && !finishedTutorial)
            {
                HighlightKillcomboButton.SceneInstance.ShowButton();
            }   
            if(finishedTutorial)
            {
                break;
            }
             
            yield return new WaitForEndOfFrame();
        }
    }
    public void KillstreakTutorialPressed()
    {
    }
    
    
    
    IEnumerator TryHideHighlightButton()
    {
        // The loop hides the button on each of the next 20 frames, which also catches a button
        // whose instance appears late.
        for(int i = 0; i < 20; i++)
        {
            if(HighlightKillcomboButton.SceneInstance != null  && finishedTutorial)
            {
                HighlightKillcomboButton.SceneInstance.HideButton();
            }    
            yield return new WaitForEndOfFrame();
        }
    }
    
    public void PostKillstreakTutorial()
    {
        dialogBox.HideDialog();
        GameManager.SceneInstance.stopTimer = false;
        ZombieManager.SceneInstance.EnableSpawning();
        ZombieManager.SceneInstance.PauseAllZombieAI(false);
        InputManager.SceneInstance.enableKillstreak = false;
        InputManager.SceneInstance.EnableInput(true, 0f);
        // This profile flag marks the kill streak tutorial as done.
        DataManager.PlayerData.flags_ftue.SetValue("Kill Streak FTUE Complete", true);
        // The flag is set before hiding, so a still-running show loop breaks on its next pass.
        finishedTutorial = true;
        
        if(HighlightKillcomboButton.SceneInstance != null)
        {
            HighlightKillcomboButton.SceneInstance.HideButton();
        }
        CoroutineManager.Instance.StartCoroutine(TryHideHighlightButton());
    }
}
