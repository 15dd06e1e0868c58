/*
 * Spawns the decoy prefab ahead of the player and stores its Actor in the scene's playerDecoy.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Decoy :  KillCombo {
    [XmlIgnore]
    public int xOffset = 800;

    public override string Name
    {
        get
        {
            return "Decoy";
        }
    }

    public override void Activate() {
        base.Activate();
        AudioController.Play(Name);
        GameObject decoyPrefab = (GameObject)Resources.Load(path + Name);
        // The world x here, five units behind the player, is replaced below; only the height one
        // unit above the loot manager carries over.
        Vector3 startPos = new Vector3(GameManager.SceneInstance.playerController.transform.position.x + (5 * -GameManager.SceneInstance.playerController.FacingDirection.x), LootManager.SceneInstance.transform.position.y + 1,
            GameManager.SceneInstance.playerController.transform.position.z);
        GameObject decoy = (GameObject)Instantiate(decoyPrefab, startPos, Quaternion.identity);
        decoy.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
        decoy.transform.localScale = Vector3.one;
        // Parenting keeps the world position, so the local y derived from the start height stays
        // while x is set xOffset ahead, e.g. 800 units when facing +1.
        decoy.transform.localPosition = new Vector3(GameManager.SceneInstance.playerController.transform.localPosition.x + xOffset*GameManager.SceneInstance.playerController.FacingDirection.x, decoy.transform.localPosition.y, GameManager.SceneInstance.playerController.transform.localPosition.z);
        decoy.transform.rotation = decoyPrefab.transform.rotation;
        GameManager.SceneInstance.playerDecoy = decoy.GetComponent<Actor>(); 
    }
}
