/*
 * Kill-combo that, on activation, starts a coroutine on the shared CoroutineManager that drops one
 * loot item per second, numDrops times.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

[System.Serializable]
public class HappyBirthdayTalvebex : KillCombo
{
    [XmlIgnore]
    public readonly int numDrops = 5;

    public override string Name
    {
        get
        {
            return "HappyBirthdayTalvebex";
        }
    }

    public override void Activate()
    {
        base.Activate();

        CoroutineManager.Instance.StartCoroutine(DropIncrease());
    }

    private IEnumerator DropIncrease()
    {
        for (int i = 0; i < numDrops; i++)
        {
            // The first drop happens at once; the wait follows each drop, including the last.
            LootManager.SceneInstance.DropLootManual(1);
            yield return new WaitForSeconds(1f);
        }
    }
}
