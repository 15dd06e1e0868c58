/*
 * On Awake, adds an AudioButton to each listed object and subscribes its OnClick to the static
 * click event; OnDestroy removes those same handlers, which is needed because the static event
 * would otherwise keep calling the buttons of a destroyed object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonSubscription : MonoBehaviour {

    public List<GameObject> buttons;

    private void Awake()
    {
        SubscribeButtons();
    }

    private void SubscribeButtons()
    {
        for(int i = 0; i < buttons.Count; i++)
        {
            buttons[i].AddComponent<AudioButton>();
            AudioEvents.onClickEvent += buttons[i].gameObject.GetComponent<AudioButton>().OnClick;
        }   
    }

    private void UnSubscribeButtons()
    {
        for(int i = 0; i < buttons.Count; i++)
        {
           AudioEvents.onClickEvent -= buttons[i].gameObject.GetComponent<AudioButton>().OnClick;
        }  
    }

    private void Destroy()
    {
        UnSubscribeButtons();
    }

    private void OnDestroy()
    {
        Destroy();
    }
}
