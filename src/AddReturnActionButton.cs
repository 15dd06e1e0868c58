/*
 * A GUIButton that, when its configured event fires, adds its serialized return action to the
 * scene's UIController.
 */
using UnityEngine;

public class AddReturnActionButton : GUIButton
{
    // Exposed Fields
    public UIController.UIAction returnAction = new UIController.UIAction();

    // Buttons Calls
    protected override void DoEffect() {
        base.DoEffect();

        // Does nothing if either is null.
        if (returnAction != null && UIController.SceneInstance != null) {
            UIController.SceneInstance.AddReturnAction(returnAction);
        }
    }
}
