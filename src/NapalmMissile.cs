/*
 * Napalm strike. AttackPosition moves the missile to the left level bound, derives a per-bomb
 * interval and starts a timed coroutine on the shared CoroutineManager. About 1.7 s later the
 * coroutine shows a bomb effect above and to the left of the player. At 2.5 s it spawns the strike
 * effect and the damage object that does the burning, handing it the damage value. TweenEnd clears
 * the dropping flag and destroys the missile.
 */
using UnityEngine;
using System.Collections;

public class NapalmMissile : MonoBehaviour
{
    public int numBombs = 100;

    public GameObject bombPrefab;
    public float timeToComplete = 1f;
    public GameObject damageObjectPrefab;
    public GameObject singleFXPrefab;
    public GameObject singleBombFXPrefab;

    private float dropInterval;

    private bool droppingBombs;
    private float dropTimer;

    private float damageDelay = 2.5f;

    public void AttackPosition(float leftBoundX, float rightBoundX, int damage, float delay = 0, bool enableFX = true)
    {
        transform.position = new Vector3(leftBoundX, transform.position.y, transform.position.z);
        // With the defaults, timeToComplete 1 over numBombs 100 gives 0.01 s per bomb. A numBombs
        // of 0 gives infinity rather than an exception, because this is float division.
        dropInterval = timeToComplete / numBombs;
        droppingBombs = true;

        // Passing enableFX selects the four-argument overload, the one that shows the bomb effect.
        CoroutineManager.Instance.StartCoroutine(StartDamageObject(leftBoundX, rightBoundX, damage, enableFX));
    }

    public void Update()
    {
    }

    public void TweenEnd()
    {
        droppingBombs = false;
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    private IEnumerator StartDamageObject(float leftBoundX, float rightBoundX, int damage, bool enableFX)
    {
        AudioController.Play("NapalmDialogue");
        AudioController.Play("NapalmImpact");
        AudioController.Play("EarRinging");

        // damageDelay is split so the bomb effect appears 0.8 s before impact: 2.5 − 0.8 = 1.7 s
        // here, then 0.8 s more.
        yield return new WaitForSeconds(damageDelay - .8f);

        if (singleBombFXPrefab != null)
        {
            Vector3 bombSpawn = new Vector3(GameManager.SceneInstance.playerController.transform.position.x - 1.5f, GameManager.SceneInstance.playerController.transform.position.y + 1.8f, GameManager.SceneInstance.playerController.transform.position.z);
            GameObject go = (GameObject)GameObject.Instantiate(singleBombFXPrefab, bombSpawn, singleBombFXPrefab.transform.rotation);
            go.transform.parent = GameManager.SceneInstance.effectContainer.transform;
            go.transform.localScale = Vector3.one;
        }

        yield return new WaitForSeconds(.8f);


        GameObject fx = (GameObject)GameObject.Instantiate(singleFXPrefab, GameManager.SceneInstance.playerController.transform.position, singleFXPrefab.transform.rotation);
        fx.transform.parent = GameManager.SceneInstance.effectContainer.transform;
        fx.transform.localScale = Vector3.one;
        // The local position is overwritten after parenting, so the effect sits at the prefab's
        // local offset inside the effect container rather than at the player.
        fx.transform.localPosition = singleFXPrefab.transform.localPosition;

        if (damageObjectPrefab != null)
        {
            GameObject damageObject = (GameObject)GameObject.Instantiate(damageObjectPrefab, Vector3.zero, damageObjectPrefab.transform.rotation);
            // The damage object shares this missile's parent and is created at world zero; its own
            // Start then ignites the zombies.
            damageObject.transform.parent = transform.parent;
            damageObject.transform.localScale = Vector3.one;

            MissileDamageObject damageScript = damageObject.GetComponent<MissileDamageObject>();
            if (damageScript != null)
            {
                damageScript.damage = damage;
            }
        }
    }

    /// <summary>
    /// This three-argument variant waits the full damageDelay and spawns the same effect and damage
    /// object, without the sounds or the bomb effect.
    /// </summary>
    private IEnumerator StartDamageObject(float leftBoundX, float rightBoundX, int damage)
    {
        yield return new WaitForSeconds(damageDelay);


       
        GameObject fx = (GameObject)GameObject.Instantiate(singleFXPrefab, GameManager.SceneInstance.playerController.transform.position, singleFXPrefab.transform.rotation);
        fx.transform.parent = GameManager.SceneInstance.effectContainer.transform;
        fx.transform.localScale = Vector3.one;
        fx.transform.localPosition = singleFXPrefab.transform.localPosition;

        if (damageObjectPrefab != null)
        {
            GameObject damageObject = (GameObject)GameObject.Instantiate(damageObjectPrefab, Vector3.zero, damageObjectPrefab.transform.rotation);
            damageObject.transform.parent = transform.parent;
            damageObject.transform.localScale = Vector3.one;

            MissileDamageObject damageScript = damageObject.GetComponent<MissileDamageObject>();
            if (damageScript != null)
            {
                damageScript.damage = damage;
            }
        }

        
    }
}
