/*
 * Pressing key, which is Tab by default, calls the input manager's manual shake.
 */
using UnityEngine;

public class ShakeToStunTest : MonoBehaviour
{
    public KeyCode key = KeyCode.Tab;
    void Update()
    {
        if(Input.GetKeyDown(key))
        {
            InputManager.SceneInstance.ManualShake();
        }
    }
}
