/*
 * Adds sounds to a GUIButton: the inherited click effect and the public show, hide, prompt and
 * swipe methods each play their configured clip, but only when that action's flag is set, so a
 * clip name without its flag stays silent.
 */
using UnityEngine;

public class AudioButton : GUIButton {

    public bool isButton;
    public string buttonClip;
    
    public bool isSwipe;
    public string swipeClip;

    public bool isShowElement;
    public string showElemenetClip;

    public bool isHideElement;
    public string hideElementClip;

    public bool isPrompt;
    public string promptClip;


    protected override void DoEffect()
    {
        // The base button effect runs before the click clip plays.
        base.DoEffect();
        if(isButton)
        {
            AudioController.Play(buttonClip);
        }
    }

    public void HideElement()
    {
        if(isHideElement)
        {
            AudioController.Play(hideElementClip);
        }
    }

    public void prompt()
    {
        if(isPrompt)
        {
            AudioController.Play(promptClip);
        }
    }

    public void ShowElement()
    {
        if(isShowElement)
        {
            AudioController.Play(showElemenetClip);
        }
    }

    public void OnSwipe()
    {
        if(isSwipe)
        {
            AudioController.Play(swipeClip);
        }
    }
}
