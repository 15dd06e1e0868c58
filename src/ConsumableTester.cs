/*
 * Context menu helpers that create a consumable or kill combo by class name and add it to the
 * HUD's usable button tray with the stack count. They do this only when a HUD instance exists.
 */
using UnityEngine;

public class ConsumableTester : MonoBehaviour {
    public string consumableName = "WhiteFlare";
    public string killComboName = "MissileStrike";
    public int stack = 1;

    [ContextMenu("Give Consumable")]
    public void GiveConsumable()
    {
        if (HUDControl.SceneInstance != null)
        {
            // CreateInstance returns null when no type with this name is found, and the null check
            // then skips the item. Initialize runs before the consumable is added.
            Consumable consumable = (Consumable)ScriptableObject.CreateInstance(consumableName);

            if (consumable != null)
            {
                consumable.Initialize();

                HUDControl.SceneInstance.useableButtonTray.AddConsumable(consumable, stack);
            }
        }
    }

    [ContextMenu("Give KillCombo")]
    public void GiveKillCombo()
    {
        {
            if (HUDControl.SceneInstance != null)
            {
                KillCombo killCombo = (KillCombo)ScriptableObject.CreateInstance(killComboName);
                
                if(killCombo != null)
                {
                    HUDControl.SceneInstance.useableButtonTray.AddKillCombo(killCombo, stack);
                }
            }
        }
    }
}
