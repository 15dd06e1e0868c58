/*
 * Projectile that moves along its local up axis at moveSpeed units per second and damages zombies
 * whose collider bounds overlap its own. It marks itself for destruction on the frame after a hit.
 */
using UnityEngine;

public class TracerDamage : MonoBehaviour
{
    public int Damage = 20;
    public float moveSpeed = 2f;
    private bool hitZombie;

    private bool marked;

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.up * moveSpeed * Time.deltaTime);

        if (!hitZombie && GetComponent<Collider>() != null)
        {
            foreach (GameObject zombie in ZombieManager.SceneInstance.ActiveZombies)
            {
                if (zombie != null && zombie.GetComponent<Collider>() != null)
                {
                    // This is an axis-aligned bounds test, and the loop keeps going after a hit,
                    // so every zombie overlapping in that frame is damaged.
                    if (GetComponent<Collider>().bounds.Intersects(zombie.GetComponent<Collider>().bounds))
                    {
                        Zombie z = zombie.GetComponent<Zombie>();
                        if (z != null)
                        {
                            // About one hit in ten counts as a head shot.
                            if (Random.value <= .1f)
                                z.DealDamage(Damage, null, true, Actor.AimType.HEAD);
                            else
                                z.DealDamage(Damage, null, false);
                        }


                        hitZombie = true;
                    }
                }
            }
        }
        else if (!marked)
        {
            // This branch is also reached on the first frame when there is no collider; marked
            // keeps the object from being queued twice.
            DestructionManager.Instance.MarkForDestruction(gameObject);
            marked = true;
        }
    }
}
