/*
 * A one-hit projectile set up by init with damage, knockback and a direction. Its first contact
 * with an active "Zombies"-layer MovableActor deals damage and knockback, stops its tween and runs
 * the landing cleanup, which hides the sprite and destroys the object after 0.2 seconds.
 */
using UnityEngine;

public class Fireball : MonoBehaviour {

	public GameObject spriteAnchor;
    private PixelUnit _knockBack = new PixelUnit(100);
    private int _damage = 0;
    private MovableActor _actor;
    private Vector3 _facingDirection;
    private bool _hit = false;

    // Update is called once per frame
    void Update () {
	
	}
	    
    /// <summary>
    /// init does not reset _hit, so an object that has hit once ignores later contacts.
    /// </summary>
    public void init(int damage, PixelUnit knockBack, MovableActor actor, Vector3 facingDirection)
    {
        _damage = damage;
        _knockBack = knockBack;
        _actor = actor;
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
            spriteAnchor.transform.position = new Vector3(0f, 5000, 0);
        }
        DestructionManager.Instance.MarkForDestruction(gameObject, 0.2f);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the first active zombie with a MovableActor counts as a hit.
        if (!_hit && other.gameObject.activeSelf && other.gameObject.layer == LayerMask.NameToLayer("Zombies") && other.gameObject.GetComponent<MovableActor>() != null)
        {
            // Set before the cleanup so further entries during the destruction delay are ignored.
            _hit = true;
            iTween.Stop(gameObject);
            MovableActor ma = other.gameObject.GetComponent<MovableActor>();
            ma.DealDamage(_damage, null, false, Actor.AimType.TORSO);
            ma.KnockBack(_knockBack.Value, _facingDirection);
            OnCannisterLand(true);
        }
    }
}
