/*
 * A spinning projectile that hits the first active zombie it touches. On contact it stops its
 * tween, deals torso damage with no weapon source, knocks the target back in the facing stored by
 * init, then lands early. Whether it lands by contact or at the end of its path, the sprite is
 * hidden and the object is removed after 0.2 s.
 */
using RAIN.Core;
using RAIN.Action;
using RAIN.Memory;
using UnityEngine;
using static ASM;

public class Shuriken : MonoBehaviour
{
    public GameObject spriteAnchor;
	private int _damage;
	private MovableActor _actor;
	private Vector3 _facingDirection;
	private PixelUnit _knockBack = new PixelUnit(100);

    void Update()
	{
        if (this.spriteAnchor != null)
		{
			// The spin is a fixed 40 degrees per frame, so its speed follows the frame rate.
			this.spriteAnchor.transform.Rotate(0f, 0f, 40f);
		}
    }
	public void init(int damage, PixelUnit knockBack, MovableActor actor, Vector3 facingDirection)
	{
		this._damage = damage;
		this._knockBack = knockBack;
		this._actor = actor;
		this._facingDirection = facingDirection;
	}

	private void OnCannisterLand()
	{
		this.OnCannisterLand(false);
	}

	private void OnCannisterLand(bool earlyLand)
	{
		iTween.Stop(base.gameObject);
		if (this.spriteAnchor != null)
		{
			this.spriteAnchor.transform.position = new Vector3(0f, 5000f, 0f);
		}
        DestructionManager.Instance.MarkForDestruction(this.gameObject, 0.2f);
	}

	private void OnTriggerEnter(Collider other)
	{
		// The collider must be active, on the Zombies layer and carry a MovableActor; anything
		// else passes through.
		if (!other.gameObject.activeSelf || other.gameObject.layer != LayerMask.NameToLayer("Zombies") || other.gameObject.GetComponent<MovableActor>() == null)
		{
			return;
		}
		iTween.Stop(base.gameObject);
		MovableActor target = other.gameObject.GetComponent<MovableActor>();
		target.DealDamage(this._damage, null, false, Actor.AimType.TORSO);
		// Knockback uses the facing captured at init, not the thrower's current facing.
		target.KnockBack(this._knockBack.Value, this._facingDirection);
		this.OnCannisterLand(true);
	}
}
