/*
 * Kill-combo that drops three missiles in a row ahead of the player. Each target is one explosion
 * radius further along the facing direction than the one before. It loads the Missile prefab,
 * places each copy under the player's parent, and hands it a target and a radius. The Missile
 * component then handles the impact and the damage.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class AirStrike : KillCombo
{
    [XmlIgnore]
    public readonly int explosionRadius = 125;

    [XmlIgnore]
    public readonly int missileDistanceFromPlayer = 200;

    public override string Name
    {
        get
        {
            return "AirStrike";
        }
    }

    public override void Activate()
    {
        base.Activate();

        AudioController.Play("AirStrike");


        if (ZombieManager.SceneInstance != null)
        {
            // The spawn point is 2 world units behind the player, opposite FacingDirection.x, and
            // 1 unit above the loot manager. Missile.AttackPosition then moves each missile onto
            // its target.
            Vector3 SpawnPos = new Vector3(GameManager.SceneInstance.playerController.transform.position.x + (2f * -GameManager.SceneInstance.playerController.FacingDirection.x), LootManager.SceneInstance.transform.position.y + 1, GameManager.SceneInstance.playerController.transform.position.z);

            GameObject Missile = (GameObject)Resources.Load(path + "Missile");

            Vector3 distanceFromPlayer = new Vector3(PixelUnit.ConvertToWorldUnit((int)(missileDistanceFromPlayer * GameManager.SceneInstance.playerController.FacingDirection.x), false), 0, 0);
            // With a facing x of 1, the targets fall 200, 325 and 450 pixels ahead of the player.
            Vector3 missileTarget = GameManager.SceneInstance.playerController.transform.position + distanceFromPlayer;

            for (int i = 0; i < 3; i++)
            {
                GameObject instantiatedMissile = (GameObject)Object.Instantiate(Missile, SpawnPos, Quaternion.identity);
                instantiatedMissile.transform.parent = GameManager.SceneInstance.playerController.transform.parent;
                instantiatedMissile.transform.localScale = Vector3.one;
                instantiatedMissile.transform.rotation = Missile.transform.rotation;

                Missile missileScript = instantiatedMissile.GetComponent<Missile>();
                missileScript.AttackPosition(missileTarget, explosionRadius);

                SpawnPos = SpawnPos + new Vector3(PixelUnit.ConvertToWorldUnit((int)(explosionRadius * GameManager.SceneInstance.playerController.FacingDirection.x), false), 0, 0);
                missileTarget = missileTarget + new Vector3(PixelUnit.ConvertToWorldUnit((int)(explosionRadius * GameManager.SceneInstance.playerController.FacingDirection.x), false), 0, 0);
            }
        }
    }
}
