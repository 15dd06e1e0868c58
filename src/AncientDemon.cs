/*
 * Spawns the demon prefab next to the player when the combo fires, places it ahead in the facing
 * direction, and stores its Actor on the scene's playerDemon for other code to use.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AncientDemon :  KillCombo {
    [XmlIgnore]
    public int xOffset = 800;
    public override string Name
    {
        get
        {
            return "AncientDemon";
        }
    }

    public override void Activate() {
        base.Activate();
        AudioController.Play(Name);
        GameObject missilePrefab = (GameObject)Resources.Load(path + Name);
        // Only the height of this start point lasts, one unit above the loot manager; x and z are
        // replaced by the local position set below.
        Vector3 startPos = new Vector3(GameManager.SceneInstance.playerController.transform.position.x + (5 * -GameManager.SceneInstance.playerController.FacingDirection.x), LootManager.SceneInstance.transform.position.y + 1,
            GameManager.SceneInstance.playerController.transform.position.z);
        GameObject missile = (GameObject)Instantiate(missilePrefab, startPos, Quaternion.identity);
        missile.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
        missile.transform.localScale = Vector3.one;
        // X is offset in the container's local units: player local x 100 facing +1 gives 900, and
        // facing -1 gives -700.
        missile.transform.localPosition = new Vector3(GameManager.SceneInstance.playerController.transform.localPosition.x + xOffset*GameManager.SceneInstance.playerController.FacingDirection.x, missile.transform.localPosition.y, GameManager.SceneInstance.playerController.transform.localPosition.z);
        missile.transform.rotation = missilePrefab.transform.rotation;
        GameManager.SceneInstance.playerDemon = missile.GetComponent<Actor>();

    }
}
