/*
 * Follows the player for lifetime seconds. Each frame it re-applies a damage-over-time effect and
 * a slow to active zombies in an x band of width effectRadius around the player.
 */
using UnityEngine;

public class StaticFieldHelper : MonoBehaviour
{
    public PixelUnit effectRadius = new PixelUnit(400);
    public float lifetime = 10f;

    private float timer;

    void Update()
    {
        timer += Time.deltaTime;
        transform.position = GameManager.SceneInstance.playerController.transform.position;

        Bounds b = new Bounds(transform.position, new Vector3(effectRadius.Value, 1f, 1f));
        GameObject[] candidates = ZombieManager.SceneInstance.ActiveZombies;
        GameObject[] hits = CameraManager.CheckOverlap(b, CameraManager.OverlapType.X, candidates);
        for (int i = 0; i < hits.Length; i++)
        {
            MovableActor a = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
            if (a != null && a.gameObject.activeSelf && LayerMask.NameToLayer("Zombies") == a.gameObject.layer)
            {
                a.ApplyDOT(1f, 4f);
                a.ApplyStatusEffect("SLOW", MovableActor.ActorStatusEffectType.SLOW, 1f, 0.5f);
            }
        }

        // This check comes after the effects, so the last frame still applies them before the
        // object is destroyed.
        if (timer >= lifetime)
        {
            Destroy(gameObject);
        }
    }
}
