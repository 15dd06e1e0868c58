/*
 * Plays the combo's sound and equips the player with the weapon the loot manager holds under the
 * DeathTouch name.
 */
using UnityEngine;
using System.Xml.Serialization;

public class DeathTouch : KillCombo {

    public override string Name
    {
        get
        {
            return "DeathTouch";
        }
    }

    public override void Activate() {
        base.Activate();
        AudioController.Play(Name);
        GameManager.SceneInstance.playerController.Equip(LootManager.SceneInstance.GetWeapon("DeathTouch"));
    }
}
