/*
 * Button that sets the global state duration modifier from its scalar.
 */
using UnityEngine;

public class SetASMStateDurationMod : GUIButton {
    public UIImageButtonSelected imageButton;
    public float scalar = 1f;

    public float DurationMod
    {
        get
        {
            // The scalar is divided by 24: scalar 1 gives about 0.0417, and scalar 24 gives 1.
            return scalar * (1f / 24); 
        }
    }

    protected override void DoEffect()
    {
        base.DoEffect();
        ASM.ASM_State.DURATION_MOD = DurationMod;
    }
}
