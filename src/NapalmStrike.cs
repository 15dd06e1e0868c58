/*
 * Launches a napalm missile that covers one half of the level or its whole width. The spawned
 * NapalmMissile is given an x range, the damage and a two-second delay; the coroutines themselves
 * do not wait, so the missile is created right away.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class NapalmStrike :  KillCombo {

    private int damage = 3;

    public override string Name
    {
        get
        {
            return "NapalmStrike";
        }
    }

    /// <summary>
    /// An overload, not an override: callers choose a side with this, while the parameterless
    /// Activate covers the whole level.
    /// </summary>
    public void Activate(bool leftSide)
    {
        base.Activate();
        // Start the delay timer to the actual missile strike
        CoroutineManager.Instance.StartCoroutine(DelayToStrike(2, leftSide));
    }

    private IEnumerator DelayToStrike(float delay, bool left)
    {
        GameObject missilePrefab = (GameObject)Resources.Load(path + Name);
        // Spawned at the loot manager's position, under the player's parent.
        GameObject missile = (GameObject)Instantiate(missilePrefab, LootManager.SceneInstance.transform.position, Quaternion.identity);
        missile.transform.parent = GameManager.SceneInstance.playerController.transform.parent;
        missile.transform.localScale = Vector3.one;
        missile.transform.rotation = missilePrefab.transform.rotation;
        NapalmMissile missileScript = missile.GetComponent<NapalmMissile>();
        // The midpoint splits the level: with left bounds at -10 and right bounds at 10, left
        // covers -10 to 0 and right covers 0 to 10.
        if (left)
        {
            missileScript.AttackPosition(GameManager.SceneInstance.levelLeftBounds.transform.position.x,
                (GameManager.SceneInstance.levelLeftBounds.transform.position.x + GameManager.SceneInstance.levelRightBounds.transform.position.x) / 2, damage, delay, true);
        }
        else
        {
            missileScript.AttackPosition((GameManager.SceneInstance.levelLeftBounds.transform.position.x + GameManager.SceneInstance.levelRightBounds.transform.position.x) / 2,
               GameManager.SceneInstance.levelRightBounds.transform.position.x, damage, delay, true);
        }
        yield break;
    }

    private IEnumerator TEMPDelayToStrike(float delay)
    {
        GameObject missilePrefab = (GameObject)Resources.Load(path + Name);
        GameObject missile = (GameObject)Instantiate(missilePrefab, LootManager.SceneInstance.transform.position, Quaternion.identity);
        missile.transform.parent = GameManager.SceneInstance.playerController.transform.parent;
        missile.transform.localScale = Vector3.one;
        missile.transform.rotation = missilePrefab.transform.rotation;
        NapalmMissile missileScript = missile.GetComponent<NapalmMissile>();
            // Same spawn as DelayToStrike, but the range runs from the left bounds to the right
            // bounds.
            missileScript.AttackPosition(GameManager.SceneInstance.levelLeftBounds.transform.position.x,
               GameManager.SceneInstance.levelRightBounds.transform.position.x, damage, delay, true);
        yield break;
    }

    public override void Activate() {
        base.Activate();
        CoroutineManager.Instance.StartCoroutine(TEMPDelayToStrike(2));
    } 
}
