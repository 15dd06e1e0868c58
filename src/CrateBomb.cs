/*
 * Drops the crate bomb prefab ahead of the player with the crate and ticking sounds; unlike the
 * other spawners it keeps no reference to the spawned object.
 */
using UnityEngine;
using System.Xml.Serialization;

public class CrateBomb :  KillCombo {
    [XmlIgnore]
    public int xOffset = 800;

    public override string Name
    {
        get
        {
            return "CrateBomb";
        }
    }

    public override void Activate() {
        base.Activate();
        AudioController.Play("WeaponCrates");
        AudioController.Play("CrateBombTick");
        GameObject crateBombPrefab = (GameObject)Resources.Load(path + Name);
        // The start height is just above the player's world y rather than above the loot manager.
        Vector3 startPos = new Vector3(GameManager.SceneInstance.playerController.transform.position.x + (5 * -GameManager.SceneInstance.playerController.FacingDirection.x), GameManager.SceneInstance.playerController.transform.position.y + 0.1f,
            GameManager.SceneInstance.playerController.transform.position.z);
        GameObject crateBomb = (GameObject)Instantiate(crateBombPrefab, startPos, Quaternion.identity);
        crateBomb.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
        crateBomb.transform.localScale = Vector3.one;
        // The y term cancels the player's local y, so the crate keeps its own local y after
        // parenting, while x moves xOffset ahead and z matches the player.
        crateBomb.transform.localPosition = GameManager.SceneInstance.playerController.transform.localPosition + new Vector3(xOffset*GameManager.SceneInstance.playerController.FacingDirection.x, crateBomb.transform.localPosition.y - GameManager.SceneInstance.playerController.transform.localPosition.y, 0);
        crateBomb.transform.rotation = crateBombPrefab.transform.rotation;
    }
}
