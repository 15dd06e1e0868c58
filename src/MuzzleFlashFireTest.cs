/*
 * While fireKey is held, emits one particle from every muzzle flash system each frame.
 */
using UnityEngine;

public class MuzzleFlashFireTest : MonoBehaviour
{

    public ParticleSystem[] muzzleFlashes;
    public KeyCode fireKey;

    void Update()
    {

        if (Input.GetKey(fireKey))
        {
            PlayMuzzleFire();
        }
    }

    public void PlayMuzzleFire()
    {
        foreach (ParticleSystem flash in muzzleFlashes)
        {
            // Emit(1) adds one particle immediately, independent of the system's emission rate.
            flash.Emit(1);
        }
    }
}
