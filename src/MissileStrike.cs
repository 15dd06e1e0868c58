/*
 * Schedules a missile strike: Activate plays the strike sounds and starts a coroutine that, after
 * a two-second delay, spawns the missile prefab and tells it to attack one facing unit ahead of
 * the player with the set explosion radius. The spawn is skipped when no ZombieManager scene
 * instance exists.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

/// <summary>
/// Targeted combo: the position passed to Activate goes unused (the base class does nothing with
/// it); the strike itself lands beside wherever the player stands when the delay ends.
/// </summary>
public class MissileStrike :  TargetedKillCombo {

    [XmlIgnore]
    public readonly int explosionRadius = 500;

    [XmlIgnore]
    public readonly int missileDistanceFromPlayer = 200;
    public override string Name
    {
        get
        {
            return "MissileStrike";
        }
    }

    public override void Activate(Vector3 position) {
        base.Activate(position);
        AudioController.Play("AirStrike");
        AudioController.Play("EarRinging");
        // Start the delay timer to the actual missile strike
        CoroutineManager.Instance.StartCoroutine(DelayToStrike(2, position));
   }

    private IEnumerator ShowLine(Vector3 position) {
        Debug.DrawLine(new Vector3(position.x - 5, position.y - 5, 0), new Vector3(position.x + 5, position.y + 5, 0));
        Debug.DrawLine(new Vector3(position.x + 5, position.y - 5, 0), new Vector3(position.x - 5, position.y + 5, 0));
        yield return new WaitForFixedUpdate();
        CoroutineManager.Instance.StartCoroutine(ShowLine(position));
    }

    private IEnumerator DelayToStrike(float delay, Vector3 position)
    {
        yield return new WaitForSeconds(delay);
        // The passed position is replaced here with the player's x plus facing x at strike time,
        // keeping the player's y and z.
        position = new Vector3(GameManager.SceneInstance.playerController.transform.position.x + GameManager.SceneInstance.playerController.FacingDirection.x,
            GameManager.SceneInstance.playerController.transform.position.y, GameManager.SceneInstance.playerController.transform.position.z);
        if (ZombieManager.SceneInstance != null)
        {
            // Since the target lies facing x beyond the player, the sign points back toward the
            // player: facing +1 with the player at x 10 targets 11 and starts at 9; Mathf.Sign(0)
            // is 1, so a zero facing starts 2 units to the right.
            Vector3 startPos = new Vector3(position.x + (2 * (Mathf.Sign(GameManager.SceneInstance.playerController.transform.position.x - position.x))), LootManager.SceneInstance.transform.position.y + 1,
                GameManager.SceneInstance.playerController.transform.position.z);
            GameObject missilePrefab = (GameObject)Resources.Load(path + "Missile");
            GameObject missile = (GameObject)Instantiate(missilePrefab, startPos, Quaternion.identity);
            // The missile shares the player's parent, not the actor container.
            missile.transform.parent = GameManager.SceneInstance.playerController.transform.parent;
            missile.transform.localScale = Vector3.one;
            missile.transform.rotation = missilePrefab.transform.rotation;
            Missile missileScript = missile.GetComponent<Missile>();
            Vector3 targetPosition = position;
            missileScript.AttackPosition(targetPosition, explosionRadius, 0f);
        }
    }

    public override void Activate() {
        base.Activate();
    }
}
