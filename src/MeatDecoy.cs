/*
 * Targeted kill-combo that plays its sound and spawns the decoy prefab under the actor container.
 * The decoy sits at the target's x, one unit above the loot manager, at the player's depth.
 */
using UnityEngine;
using System.Xml.Serialization;


[System.Serializable]
public class MeatDecoy : TargetedKillCombo
{
    [XmlIgnore]
    public int xOffset = 800;

    public override string Name
    {
        get
        {
            return "MeatDecoy";
        }
    }

    /// <summary>
    /// Parameterless activation only runs the base step, so nothing is spawned without a target.
    /// </summary>
    public override void Activate()
    {
        base.Activate();
    }

    public override void Activate(Vector3 targetPosition)
    {
        // The caller's target is kept and passed to the base class unchanged.
        base.Activate(targetPosition);

        AudioController.Play(Name);

        GameObject MeatDecoyPrefab  = (GameObject)Resources.Load(path + Name);

        Vector3 spawnPosition = new Vector3(targetPosition.x, LootManager.SceneInstance.transform.position.y + 1, GameManager.SceneInstance.playerController.transform.position.z);
        GameObject instantiatedMeatDecoy = (GameObject)Object.Instantiate(MeatDecoyPrefab, spawnPosition, Quaternion.identity);
        instantiatedMeatDecoy.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
        instantiatedMeatDecoy.transform.localScale = Vector3.one;
        instantiatedMeatDecoy.transform.rotation = MeatDecoyPrefab.transform.rotation;
    }
}
