/*
 * A projectile that explodes on its first valid zombie contact. init stores the damage, knockback,
 * actor and facing and sets the blast width from the active character's PlasmaCannon rank.
 * OnTriggerEnter calls Explode, which damages every active zombie overlapping along X within that
 * width and spawns particle effects; OnCannisterLand then stops the tween and schedules the
 * object's removal. If the tween ends with no contact, OnCannisterLand runs alone and nothing
 * explodes.
 */
using UnityEngine;
using static ASM;

public class PlasmaBolt : MonoBehaviour
{
	public GameObject spriteAnchor;
	private int _damage;
	private MovableActor _actor;
	private Vector3 _facingDirection;
	private PixelUnit _knockBack = new PixelUnit(100);
	public GameObject[] explosionParticles = new GameObject[0];
	public PixelUnit explosionRadius = new PixelUnit(50);
	private bool _exploded = false;

	public PlasmaBolt()
	{
	}

	public void init(int damage, PixelUnit knockBack, MovableActor actor, Vector3 facingDirection)
	{
		this._damage = damage;
		this._knockBack = knockBack;
		this._actor = actor;
		this._facingDirection = facingDirection;
	    
        // Ranks 0–1 give 100, ranks 2–3 give 250 and ranks 4–5 give 400. Any other rank leaves the
        // radius as it was.
        switch (DataManager.PlayerData.ActiveCharacter.GetWeaponRank("PlasmaCannon"))
        {
            case 0:
                // Rank 0
                explosionRadius.Count = 100;
                break;
            case 1:
                // Rank 1
                explosionRadius.Count = 100;
                break;
            case 2:
                // Rank 2
                explosionRadius.Count = 250;
                break;
            case 3:
                // Rank 3
                explosionRadius.Count = 250;
                break;
            case 4:
                // Rank 4
                explosionRadius.Count = 400;
                break;
            case 5:
                // Rank 5
                explosionRadius.Count = 400;
                break;
        }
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
			// The sprite is moved far off to y 5000 so it disappears at once while the object
			// waits to be destroyed.
			this.spriteAnchor.transform.position = new Vector3(0f, 5000f, 0f);
		}
        // The object is kept for 1 second before removal.
        DestructionManager.Instance.MarkForDestruction(this.gameObject, 1f);
	}

	private void OnTriggerEnter(Collider other)
	{
		// Only the first active object on the Zombies layer that carries a MovableActor sets off
		// the explosion.
		if (_exploded || !other.gameObject.activeSelf || other.gameObject.layer != LayerMask.NameToLayer("Zombies") || other.gameObject.GetComponent<MovableActor>() == null)
		{
			return;
		}
		// The flag stops a second trigger arriving before destruction from exploding again.
		_exploded = true;
		iTween.Stop(base.gameObject);
        this.Explode();
		this.OnCannisterLand(true);
	}

    public void Explode()
	{
		// The radius value is used as the full box width along x, centred on the bolt, with height
		// and depth of 1.
		Bounds bounds = new Bounds(base.transform.position, new Vector3(this.explosionRadius.Value, 1f, 1f));
		GameObject[] zombies = ZombieManager.SceneInstance.ActiveZombies;
		GameObject[] hits = CameraManager.CheckOverlap(bounds, CameraManager.OverlapType.X, zombies);
		for (int i = 0; i < hits.Length; i++)
		{
			GameObject hitObject = hits[i].GetComponent<Collider>().gameObject;
			MovableActor target = hitObject.GetComponent<MovableActor>();
			if (target != null && hitObject.activeSelf && LayerMask.NameToLayer("Zombies") == hitObject.layer)
			{
				// Every zombie in the blast takes the same torso damage, with a null weapon and no
				// crit.
				target.DealDamage(this._damage, null, false, Actor.AimType.TORSO);
			}
		}
        this.DoExplosionEffects();
	}
    
    private void DoExplosionEffects()
    {
        for(int i=0;i<this.explosionParticles.Length;i++)
        {
            if(this.explosionParticles[i] != null)
            {
                var particle = GameObject.Instantiate(this.explosionParticles[i]) as GameObject;
                
                particle.transform.position = this.transform.position;
                // The particle is re-parented under the NGUI effect container, and its local z is
                // then zeroed so it sits on that container's plane.
                particle.transform.parent = GameManager.SceneInstance.effectContainerNGUI.transform;
                particle.transform.localPosition = new Vector3(particle.transform.localPosition.x, particle.transform.localPosition.y, 0f);
                particle.transform.localScale = Vector3.one;
                // The rotation is copied from the prefab, not from this bolt.
                particle.transform.rotation = this.explosionParticles[i].transform.rotation;
            }
        }
    }
}
