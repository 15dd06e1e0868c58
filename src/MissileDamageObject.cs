/*
 * Burning zone spawned by the napalm strike. On Start it walks the active zombie list one zombie
 * per frame and ignites each one not already on fire. It also ignites any zombie whose collider
 * enters its trigger. Each ignition applies a damage-over-time effect and, when both an effect
 * anchor and BurningFX are set, attaches a copy of BurningFX to that anchor.
 */
using UnityEngine;
using System.Collections;

//Placeholder script to deal damage to zombies that touch damage collider
public class MissileDamageObject : MonoBehaviour 
{
    public int damage;

    public GameObject BurningFX;

    // Use this for initialization
    void Start()
    {
        CoroutineManager.Instance.StartCoroutine(CheckBurningZombies());
    }

    private IEnumerator CheckBurningZombies()
    {
        // The array is read again on every iteration, so zombies added or removed between frames
        // change what the loop visits.
        for (int i = 0; i < ZombieManager.SceneInstance.ActiveZombies.Length; i++)
        {
            Zombie zombie = ZombieManager.SceneInstance.ActiveZombies[i].GetComponent<Zombie>();
            if (zombie != null && !zombie.Onfire)
            {
                zombie.ApplyDOT(50f, 5f);

                if (zombie.effectAnchor != null && BurningFX != null)
                {
                    GameObject fxOBj = GameObject.Instantiate(BurningFX, BurningFX.transform.position, BurningFX.transform.rotation) as GameObject;
                    fxOBj.transform.parent = zombie.effectAnchor.transform;

                    fxOBj.transform.localPosition = BurningFX.transform.localPosition;
                    fxOBj.transform.localScale = Vector3.one;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Zombie zombie = other.GetComponent<Zombie>();

        if (zombie != null)
        {
            // There is no Onfire check here, so a zombie entering the trigger gets the effect
            // again even if it is already burning.
            zombie.ApplyDOT(50f, 5f);

            if (zombie.effectAnchor != null && BurningFX != null)
            {
                GameObject fxOBj = GameObject.Instantiate(BurningFX, BurningFX.transform.position, BurningFX.transform.rotation) as GameObject;
                fxOBj.transform.parent = zombie.effectAnchor.transform;

                fxOBj.transform.localPosition = BurningFX.transform.localPosition;
                fxOBj.transform.localScale = Vector3.one;
            }
        }
    }

    public void TweenEnd()
    {
        Destroy(gameObject);
    }
}
