/*
 * Projectile moved by RangedZombieWeapon's tween. init stores its damage, knockback and direction,
 * and a trigger hit on an object in the Player or EtcActors layer deals them. Either that hit or
 * the tween's end calls OnCannisterLand, which stops the projectile, hides it and schedules its
 * destruction.
 */
using UnityEngine;

public class ShooterProjectile : MonoBehaviour {
    
    public GameObject spriteAnchor;
    
    private int _damage;
    /// <summary>
    /// Used when init is never called.
    /// </summary>
    private PixelUnit _knockBack = new PixelUnit(100);
    private MovableActor _actor;
    private Vector3 _facingDirection;
  
    public void init(int damage, PixelUnit knockBack, MovableActor actor, Vector3 facingDirection) {
        _damage = damage;
        _knockBack = knockBack;
        _actor = actor;
        _facingDirection = facingDirection;
    }
    
    /// <summary>
    /// The parameterless form is the one that the tween's oncomplete message reaches.
    /// </summary>
    private void OnCannisterLand() {
        OnCannisterLand(false);
    }
    
    private void OnCannisterLand(bool earlyLand) {
        iTween.Stop(gameObject);
        if (spriteAnchor != null) {
            // Moves the sprite far away so nothing shows during the 0.2 seconds before
            // destruction.
            spriteAnchor.transform.position = Vector3.up*5000;
        }
        DestructionManager.Instance.MarkForDestruction(gameObject, 0.2f);
    }
    
    // Handles the damage that the bullet might do to any object it collides with
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.activeSelf) {
            if (other.gameObject.layer == LayerMask.NameToLayer("Player") ||
                other.gameObject.layer == LayerMask.NameToLayer("EtcActors")) {
                // MovableActor targets are also knocked back along the stored facing; plain Actors
                // only take damage.
                if (other.gameObject.GetComponent<MovableActor>() != null) {
                    iTween.Stop(gameObject); 
                    MovableActor target = other.gameObject.GetComponent<MovableActor>();
                    target.DealDamage(_damage);
                    target.KnockBack(_knockBack.Value, _facingDirection);
                    OnCannisterLand(true);
                } else if (other.gameObject.GetComponent<Actor>() != null) {
                    iTween.Stop(gameObject);
                    Actor target = other.gameObject.GetComponent<Actor>();
                    target.DealDamage(_damage);
                    OnCannisterLand(true);
                }
            }
        }
    }
}
