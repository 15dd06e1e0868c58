/*
 * Targeted kill-combo that loads its prefab by name and spawns it under the game manager's actor
 * container. It sits at the target's x, one unit above the loot manager's height, at the player's
 * depth.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class GunTurret : TargetedKillCombo
{
    [XmlIgnore]
    public int xOffset = 0;

    public override string Name
    {
        get
        {
            return "GunTurret";
        }
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Activate(Vector3 targetPosition)
    {
        // The given target is used unchanged, and no sound is played here.
        base.Activate(targetPosition);

        GameObject Turret = (GameObject)Resources.Load(path + Name);

        Vector3 spawnPosition = new Vector3(targetPosition.x, LootManager.SceneInstance.transform.position.y + 1, GameManager.SceneInstance.playerController.transform.position.z);
        GameObject instantiatedTurret = (GameObject)Object.Instantiate(Turret, spawnPosition, Quaternion.identity);
        instantiatedTurret.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
        instantiatedTurret.transform.localScale = Vector3.one;
        instantiatedTurret.transform.rotation = Turret.transform.rotation;
    }
}
