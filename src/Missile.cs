/*
 * Timed explosive. AttackPosition places it on its target and starts a coroutine on the shared
 * CoroutineManager; after the delay the coroutine shows the display object, waits another 0.3 s
 * for the animation, then calls Explode. Explode shakes the camera, damages active zombies within
 * explosionRadius on the x axis only, spawns particle copies, and schedules its own destruction
 * 1.5 s later.
 */
using UnityEngine;
using System.Collections;

public class Missile : MonoBehaviour 
{
    public GameObject displayObject;
    public GameObject[] explosionParticles = new GameObject[0];
    public int maxDamage = 100;

    private Vector3 targetPosition;
    public PixelUnit explosionRadius = new PixelUnit(700);
    public PixelUnit impactRadius = new PixelUnit(100);

    private Bounds debugBounds;

    public void AttackPosition(Vector3 targetPosition, int explosionRadius, float delay = 0f)
    {
        this.targetPosition = targetPosition;
        // This overwrites the inspector default of 700 pixels with the caller's value, for example
        // 125 from AirStrike.
        this.explosionRadius.Count = explosionRadius;

        transform.position = this.targetPosition;
        Bounds b = new Bounds(this.targetPosition, new Vector3(this.explosionRadius.Value, 1f, 1f));
        debugBounds = b;

        CoroutineManager.Instance.StartCoroutine(DelayToImpact(delay, .3f));
    }

    private IEnumerator DelayToImpact(float delay, float animDelay)
    {
        yield return new WaitForSeconds(delay);
        displayObject.SetActive(true);

        yield return new WaitForSeconds(animDelay);
        Explode();
    }

    public void Explode()
    {
        CameraManager.SceneInstance.ShakeCamera(4, 1.5f, 1);

        GameObject[] zombies = ZombieManager.SceneInstance.ActiveZombies;

        for (int i = 0; i < zombies.Length; i++)
        {
            // Only horizontal distance counts; height and depth are ignored.
            if (Mathf.Abs(zombies[i].transform.position.x - targetPosition.x) <= explosionRadius.Value)
            {
                Zombie zombie = zombies[i].GetComponent<Zombie>();
                if (zombie != null)
                {
                    if (Mathf.Abs(zombie.transform.position.x - targetPosition.x) <= impactRadius.Value)
                    {
                        zombie.DealDamage(maxDamage, null, false);
                    }
                    else
                    {
                        // Damage falls off linearly from maxDamage at the centre to zero at the
                        // edge, is floored, and is never less than 16. With maxDamage 100, a
                        // zombie at 60% of the radius takes 40, and one at 90% would take 10 but
                        // is raised to 16.
                        int damageFalloff = Mathf.FloorToInt(maxDamage - (maxDamage * (Mathf.Abs(zombie.transform.position.x - targetPosition.x) / explosionRadius.Value)));
                        if (damageFalloff < 16)
                            damageFalloff = 16;
                        zombie.DealDamage(damageFalloff, null, false);
                    }
                }
            }
        }
        DoExplosionEffects();
        
        DestructionManager.Instance.MarkForDestruction(gameObject, 1.5f);
    }

    private void DoExplosionEffects()
    {
        for (int i = 0; i < explosionParticles.Length; i++)
        {
            if (explosionParticles[i] != null)
            {
                GameObject particleObject = (GameObject)GameObject.Instantiate(explosionParticles[i]);
                particleObject.transform.position = transform.position;
                particleObject.transform.parent = GameManager.SceneInstance.effectContainerNGUI.transform;
                // Setting the parent keeps the world position, so zeroing local z puts the
                // particles on the effect container's plane at the missile's world x and y.
                particleObject.transform.localPosition = new Vector3(particleObject.transform.localPosition.x, particleObject.transform.localPosition.y, 0);
                particleObject.transform.localScale = Vector3.one;
                particleObject.transform.rotation = explosionParticles[i].transform.rotation;
            }
        }
    }
}
