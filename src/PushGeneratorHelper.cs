/*
 * One-shot push. On its first Update it moves to the player and knocks every zombie in an x band
 * of width pushRadius away from the player. It stuns each of those zombies, then destroys itself.
 */
using UnityEngine;

public class PushGeneratorHelper : MonoBehaviour
{
    public PixelUnit pushRadius = new PixelUnit(800);
    public PixelUnit yOffset = new PixelUnit(200);

    void Update()
    {
        //Update to follow player
        transform.position = GameManager.SceneInstance.playerController.transform.position;

        Vector3 pushPos = transform.position;
        pushPos.y += yOffset.Value;

        Bounds b = new Bounds(transform.position, new Vector3(pushRadius.Value, 1f, 1f));
        GameObject[] candidates = ZombieManager.SceneInstance.ActiveZombies;
        GameObject[] hits = CameraManager.CheckOverlap(b, CameraManager.OverlapType.X, candidates);
        for (int i = 0; i < hits.Length; i++)
        {
            MovableActor a = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
            if (a != null && a.gameObject.activeSelf && LayerMask.NameToLayer("Zombies") == a.gameObject.layer)
            {
                // Force shrinks with horizontal distance: a zombie 0.4 units to the right gets 0.6
                // along +x. A zombie at exactly the player's x gets a zero direction, since
                // normalized returns zero for a zero vector.
                a.KnockBack(1f - Mathf.Abs(transform.position.x - a.transform.position.x), (new Vector3(a.transform.position.x, 0f, 0f) - new Vector3(transform.position.x, 0f, 0f)).normalized);
                a.ApplyStatusEffect("reviveStun", MovableActor.ActorStatusEffectType.STUN, 1f, 1f);
            }
        }

        Destroy(gameObject);
    }
}
