/*
 * A projectile set up by init with damage, knockback, a DOT and a direction. When it enters an
 * active object on the "Zombies" layer that has a MovableActor, it stops its tween, applies all
 * three to that actor and runs its landing cleanup, which hides the sprite and schedules
 * destruction after 0.2 seconds.
 */
using UnityEngine;

public class CrossbowBolt : MonoBehaviour {

	public GameObject spriteAnchor;
    private PixelUnit _knockBack = new PixelUnit(100);
    private int _damage = 0;
    private MovableActor _actor;
    private float _DOTDps;
    private float _DOTDuration;
    private Vector3 _facingDirection;
    
    public void init(int damage, PixelUnit knockBack, MovableActor actor, float DOTDps, float DOTDuration, Vector3 facingDirection)
    {
        // The sound plays on every init call.
        AudioController.Play("CrossbowBolt");
        _damage = damage;
        _knockBack = knockBack;
        _actor = actor;
        _DOTDps = DOTDps;
        _DOTDuration = DOTDuration;
        _facingDirection = facingDirection;
    }

    private void OnCannisterLand()
    {
        OnCannisterLand(false);
    }

    private void OnCannisterLand(bool earlyLand)
    {
        iTween.Stop(gameObject);
        if (spriteAnchor != null)
        {
            // The sprite is moved to world (0, 5000, 0) for the 0.2 seconds before destruction.
            spriteAnchor.transform.position = new Vector3(0f, 5000, 0);
        }
        DestructionManager.Instance.MarkForDestruction(gameObject, 0.2f);
    }

    private void OnTriggerEnter(Collider other)
    {
        // No flag is kept here, so each qualifying entry before destruction applies a full hit.
        if (other.gameObject.activeSelf && other.gameObject.layer == LayerMask.NameToLayer("Zombies") && other.gameObject.GetComponent<MovableActor>() != null)
        {
            iTween.Stop(gameObject);
            MovableActor ma = other.gameObject.GetComponent<MovableActor>();
            ma.DealDamage(_damage, null, false, Actor.AimType.TORSO);
            ma.KnockBack(_knockBack.Value, _facingDirection);
            ma.ApplyDOT(_DOTDuration, _DOTDps);
            OnCannisterLand(true);
        }
    }
}
