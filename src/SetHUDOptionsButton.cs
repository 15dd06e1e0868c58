using UnityEngine;

/// <summary>
/// HUD option toggle. Depending on which flag is set, it flips the damage pulse or directional
/// damage on the HUD, and the pulse flag takes priority.
/// </summary>
public class SetHUDOptionsButton : UIImageButtonSelected {
    public bool setPulseEnabled;
    public bool setDirectionalDamageEnabled;

    protected override void DoEffect()
    {
        base.DoEffect();

        if (setPulseEnabled)
        {
            HUDControl.SceneInstance.ToggleDamagePulseUsage();
            // The selected state is the inverse of the option, so the button shows selected while
            // the option is off.
            SetSelected(!HUDControl.SceneInstance.useDamagePulse);
        }
        else if (setDirectionalDamageEnabled)
        {
            HUDControl.SceneInstance.useDirectionalDamage = !HUDControl.SceneInstance.useDirectionalDamage;
            SetSelected(!HUDControl.SceneInstance.useDirectionalDamage);
        }
    }
}
