/*
 * Targeted kill-combo that plays its sound and spawns its prefab at the player's position. The
 * spawned object is added to the game manager's etcActors list.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Barricade : TargetedKillCombo
{
    [XmlIgnore]
    public int xOffset = 800;

    public override string Name
    {
        get
        {
            return "Barricade";
        }
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Activate(Vector3 targetPosition)
    {
        // The caller's target is discarded: the barricade always goes at the player's position,
        // and that position is what the base class receives.
        targetPosition = GameManager.SceneInstance.playerController.transform.position;
        base.Activate(targetPosition);

        AudioController.Play(Name);

        GameObject Turret = (GameObject)Resources.Load(path + Name);

        // Only x comes from the target; y is one unit above the loot manager and z matches the
        // player.
        Vector3 spawnPosition = new Vector3(targetPosition.x, LootManager.SceneInstance.transform.position.y + 1, GameManager.SceneInstance.playerController.transform.position.z);
        GameObject instantiatedTurret = (GameObject)Object.Instantiate(Turret, spawnPosition, Quaternion.identity);
        instantiatedTurret.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
        instantiatedTurret.transform.localScale = Vector3.one;
        instantiatedTurret.transform.rotation = Turret.transform.rotation;

        GameManager.SceneInstance.etcActors.Add(instantiatedTurret);
    }
}
