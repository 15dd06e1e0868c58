/*
 * Each frame clears every duration-mod button, then reselects those whose DurationMod matches the
 * global state duration modifier.
 */
using UnityEngine;

public class ASMStateDurationModTester : MonoBehaviour {
    
    public SetASMStateDurationMod[] buttons = new SetASMStateDurationMod[0];
    
    void Update()
    {
        foreach(SetASMStateDurationMod button in buttons)
        {
            button.imageButton.SetSelected(false);
        }

        foreach (SetASMStateDurationMod button in buttons)
        {
            // A 0.0001 tolerance is used because DurationMod is a computed float, and an exact
            // comparison could miss a match.
            if(Mathf.Abs(button.DurationMod - ASM.ASM_State.DURATION_MOD) < 0.0001f)
            {
                button.imageButton.SetSelected(true);
            }
        }
    }
}
