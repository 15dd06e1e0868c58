/*
 * Spawns the sentry prefab ahead of the player, turns it to face the same way as the player, and
 * stores its Actor on the scene's playerSentry.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AncientSentry :  KillCombo {
    [XmlIgnore]
    public int xOffset = 800;
    public override string Name
    {
        get
        {
            return "AncientSentry";
        }
    }

    public override void Activate() {
        base.Activate();
        AudioController.Play(Name);
        GameObject missilePrefab = (GameObject)Resources.Load(path + Name);
        Vector3 startPos = new Vector3(GameManager.SceneInstance.playerController.transform.position.x + (5 * -GameManager.SceneInstance.playerController.FacingDirection.x), LootManager.SceneInstance.transform.position.y + 1,
            GameManager.SceneInstance.playerController.transform.position.z);
        GameObject missile = (GameObject)Instantiate(missilePrefab, startPos, Quaternion.identity);
        missile.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
        missile.transform.localScale = Vector3.one;
        // Local y is kept from the world start height after parenting, while x lands xOffset units
        // ahead in the facing direction, e.g. 800 to the right when facing +1.
        missile.transform.localPosition = new Vector3(GameManager.SceneInstance.playerController.transform.localPosition.x + xOffset*GameManager.SceneInstance.playerController.FacingDirection.x, missile.transform.localPosition.y, GameManager.SceneInstance.playerController.transform.localPosition.z);
        missile.transform.rotation = missilePrefab.transform.rotation;
        Actor actorScript = missile.GetComponent<Actor>();
        // Facing is copied only when the prefab carries an Actor; in the other case playerSentry
        // below is set to null.
        if (actorScript != null)
        {
            actorScript.Facing = GameManager.SceneInstance.playerController.Facing;
        }
        GameManager.SceneInstance.playerSentry = missile.GetComponent<Actor>();
    }
}
