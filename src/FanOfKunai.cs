/*
 * Deals a fixed hit to every zombie found near the player by the X overlap check, then shows a
 * smoke effect at the player's effect anchor.
 */
using UnityEngine;
using System.Xml.Serialization;

public class FanOfKunai :  KillCombo {
    [XmlIgnore]
    public PixelUnit range = new PixelUnit(600);
    [XmlIgnore]
    public int damage = 100;
    public override string Name
    {
        get
        {
            return "FanOfKunai";
        }
    }

    public override void Activate() {
        base.Activate();
        // Bounds takes a full size, so the box reaches half of range.Value on each side of the
        // player.
        GameObject[] zombies = CameraManager.CheckOverlap(new Bounds(GameManager.SceneInstance.playerController.transform.position, new Vector3(range.Value, 5, 5)),
            CameraManager.OverlapType.X, ZombieManager.SceneInstance.ActiveZombies);
        foreach (GameObject zombieObj in zombies)
        {
            Zombie zombie = zombieObj.GetComponent<Zombie>();
            // Objects without a Zombie component are skipped.
            if (zombie != null)
            {
                zombie.DealDamage(damage);
            }
        }

        // The smoke goes under the shared effect container rather than the player's anchor.
        GameObject smokePrefab = (GameObject)Resources.Load(path + Name);
        GameObject smokeObj = (GameObject)Instantiate(smokePrefab, GameManager.SceneInstance.playerController.effectAnchor.transform.position, Quaternion.identity);
        smokeObj.transform.parent = GameManager.SceneInstance.effectContainer.transform;
        smokeObj.transform.localScale = smokePrefab.transform.localScale;
        smokeObj.transform.rotation = smokePrefab.transform.rotation;
    }
}
