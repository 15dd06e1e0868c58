/*
 * On click, runs the base effect, clears stored data, then refreshes all UI.
 */
using UnityEngine;

public class ResetDataButton : GUIButton
{
    protected override void DoEffect()
    {
        base.DoEffect();
        DataManager.ClearData();
        UIController.SceneInstance.RefreshAll();
    }
}
