/*
 * Logs message whenever OnPress is invoked on this component.
 */
using UnityEngine;

public class TutorialInputTest : MonoBehaviour {
    public string message;

    void OnPress()
    {
        Debug.Log(message);
    }
}
