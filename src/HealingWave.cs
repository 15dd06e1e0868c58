/*
 * Heals the player at once, attaches a heal effect to the effect anchor, then starts a coroutine
 * that adds health once per second.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class HealingWave :  KillCombo {
    [XmlIgnore]
    public int initialHeal = 25;
    [XmlIgnore]
    public int regenerationPerSecond = 3;
    [XmlIgnore]
    public float regerenationDuration = 10;
    public override string Name
    {
        get
        {
            return "HealingWave";
        }
    }

    public override void Activate() {
        base.Activate();
        GameObject healPrefab = (GameObject)Resources.Load(path + Name);
        GameObject heal = (GameObject)Instantiate(healPrefab, GameManager.SceneInstance.playerController.effectAnchor.transform.position, Quaternion.identity);
        heal.transform.parent = GameManager.SceneInstance.playerController.effectAnchor.transform;
        heal.transform.localScale = healPrefab.transform.localScale;
        heal.transform.rotation = healPrefab.transform.rotation;

        GameManager.SceneInstance.playerController.Health += initialHeal;
        CoroutineManager.Instance.StartCoroutine(Regeneration());
    }

    private IEnumerator Regeneration()
    {
        // The float duration of 10 gives ten ticks at 0 to 9 seconds, the first before any wait;
        // with defaults that is 30 health plus the initial 25, 55 in all.
        for (int i = 0; i < regerenationDuration; i++)
        {
            GameManager.SceneInstance.playerController.Health += regenerationPerSecond;
            yield return new WaitForSeconds(1);
        }
        yield break;
    }
}
