/*
 * Plays the meat decoy sound and drops the decoy bomb prefab at the target x passed to
 * Activate(Vector3).
 */
using UnityEngine;
using System.Xml.Serialization;

public class MeatDecoyBomb :  TargetedKillCombo {
    [XmlIgnore]
    public int xOffset = 800;

    public override string Name
    {
        get
        {
            return "MeatDecoyBomb";
        }
    }

    public override void Activate() {
        // Without a target the base aims one facing unit ahead of the player.
        base.Activate();
    }

    public override void Activate(Vector3 targetPosition)
    {
        base.Activate(targetPosition);
        AudioController.Play("MeatDecoy");
        GameObject decoyPrefab = (GameObject)Resources.Load(path + Name);
        // Only the target's x is used; the height is one unit above the loot manager and z is the
        // player's, so the target's y and z are ignored.
        Vector3 startPos = new Vector3(targetPosition.x, LootManager.SceneInstance.transform.position.y + 1,
            GameManager.SceneInstance.playerController.transform.position.z);
        GameObject decoy = (GameObject)Instantiate(decoyPrefab, startPos, Quaternion.identity);
        decoy.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
        decoy.transform.localScale = Vector3.one;
        // The position is not reset in local space after parenting, so the world start position
        // stands.
        decoy.transform.rotation = decoyPrefab.transform.rotation;
    }
}
