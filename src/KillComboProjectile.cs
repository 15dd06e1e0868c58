using UnityEngine;

/// <summary>
/// Gun turret bullet: damages and knocks back the first zombie it touches, or vanishes when its
/// flight tween lands (OnCannisterLand).
/// </summary>
public class KillComboProjectile : MonoBehaviour {
	private int _damage;
	private PixelUnit _knockBack;
	private Vector3 _facingDirection;
	private bool _landed;

	public void init(int damage, PixelUnit knockBack, Actor source, Vector3 facingDirection) {
		_damage = damage;
		_knockBack = knockBack;
		_facingDirection = facingDirection;
	}

	private void OnCannisterLand() {
		_landed = true;
		iTween.Stop(gameObject);
		DestructionManager.Instance.MarkForDestruction(gameObject);
	}

	private void OnTriggerEnter(Collider other) {
		if (_landed || !other.gameObject.activeSelf || other.gameObject.layer != LayerMask.NameToLayer("Zombies")) {
			return;
		}

		MovableActor target = other.gameObject.GetComponent<MovableActor>();
		if (target != null) {
			target.DealDamage(_damage, null, false, Actor.AimType.TORSO);
			target.KnockBack(_knockBack.Value, _facingDirection);
			OnCannisterLand();
		}
	}
}
