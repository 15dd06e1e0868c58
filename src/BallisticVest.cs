/*
 * Kill-combo that runs the base step and then asks the loot manager for custom loot keyed by this
 * combo's name.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class BallisticVest : KillCombo
{
    public override string Name
    {
        get
        {
            return "BallisticVest";
        }
    }

    public override void Activate()
    {
        base.Activate();

        Debug.Log("1");

        LootManager.SceneInstance.DropCustomLoot(Name);
    }
}
