/*
 * Kill-combo that plays three napalm sounds and launches one NapalmStrike prefab spanning the
 * level from its left bound to its right bound. The NapalmMissile component then times the effects
 * and the damage.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

[System.Serializable]
public class HellfireStrike : KillCombo
{
    public override string Name
    {
        get
        {
            return "HellfireStrike";
        }
    }

    public override void Activate()
    {
        base.Activate();

        AudioController.Play("NapalmDialogue");
        AudioController.Play("NapalmImpact");
        AudioController.Play("EarRinging");

        // Unity runs a coroutine synchronously up to its first yield, and this one has none before
        // yield break, so the strike spawns during this call.
        CoroutineManager.Instance.StartCoroutine(DelayToStrike(0f));
    }

    private IEnumerator DelayToStrike(float delay)
    {
        GameObject missilePrefab = (GameObject)Resources.Load(path + "NapalmStrike");


        GameObject missile = (GameObject)Object.Instantiate(missilePrefab,
                                                        LootManager.SceneInstance.transform.position,
                                                                    Quaternion.identity);

        missile.transform.parent = GameManager.SceneInstance.playerController.transform.parent;
        missile.transform.localScale = Vector3.one;
        missile.transform.rotation = missilePrefab.transform.rotation;

        NapalmMissile missileScript = missile.GetComponent<NapalmMissile>();

        // The damage of 40 is what the missile later hands to the damage object it spawns.
        missileScript.AttackPosition(GameManager.SceneInstance.levelLeftBounds.transform.position.x,
                                    GameManager.SceneInstance.levelRightBounds.transform.position.x, 40, delay);
        yield break;
    }
}
