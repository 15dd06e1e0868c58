/*
 * A projectile that explodes on its first contact with an active "Zombies"-layer MovableActor.
 * Explode runs two X-only overlap checks against the active zombie list, an inner and a larger
 * width, each dealing half of the damage, so a zombie found by both takes half twice. It then
 * spawns particle copies under the effect container, and the object is destroyed after 1 second.
 */
using UnityEngine;

public class Firework : MonoBehaviour {

	public GameObject spriteAnchor;
    public GameObject[] explosionParticles = new GameObject[0];
	public PixelUnit innerExplosionRadius = new PixelUnit(50);
	public PixelUnit largeExplosionRadius = new PixelUnit(200);
    private PixelUnit _knockBack = new PixelUnit(100);
    private int _damage = 0;
    private MovableActor _actor;
    private Vector3 _facingDirection;
    private bool _exploded = false;

    public void init(int damage, PixelUnit knockBack, MovableActor actor, Vector3 facingDirection)
    {
        AudioController.Play("BoHiya");
        // Cleared on init so a reused object can explode again.
        _exploded = false;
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
        DestructionManager.Instance.MarkForDestruction(gameObject, 1f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!_exploded && other.gameObject.activeSelf && other.gameObject.layer == LayerMask.NameToLayer("Zombies") && other.gameObject.GetComponent<MovableActor>() != null)
        {
            _exploded = true;
            iTween.Stop(gameObject);
            Explode();
            OnCannisterLand(true);
        }
    }
    
    public void Explode(){
        // Bounds takes a full size, so the radius value is the box's width and reaches half of it
        // on each side of the center.
        Bounds explosionBounds = new Bounds(transform.position, new Vector3(innerExplosionRadius.Value, 1, 1));
        GameObject[] nearbyZombies = ZombieManager.SceneInstance.ActiveZombies;
        GameObject[] zombies = CameraManager.CheckOverlap(explosionBounds, CameraManager.OverlapType.X, nearbyZombies);
        for (int i = 0; i < zombies.Length; i++)
        {
            // Each zombie must carry a Collider, since the MovableActor lookup goes through it.
            MovableActor ma = zombies[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
            if (ma != null && ma.gameObject.activeSelf && LayerMask.NameToLayer("Zombies") == ma.gameObject.layer)
            {
                // Integer division: a damage of 7 deals 3 per check, 6 in total to a zombie in
                // both.
                ma.DealDamage(_damage / 2, null, false, Actor.AimType.TORSO);
            }
        }
		explosionBounds = new Bounds(transform.position, new Vector3(largeExplosionRadius.Value, 1, 1));
		zombies = CameraManager.CheckOverlap(explosionBounds, CameraManager.OverlapType.X, nearbyZombies);
		for (int i = 0; i < zombies.Length; i++)
		{
			MovableActor ma = zombies[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
			if (ma != null && ma.gameObject.activeSelf && LayerMask.NameToLayer("Zombies") == ma.gameObject.layer)
			{
				ma.DealDamage(_damage / 2, null, false, Actor.AimType.TORSO);
			}
		}
        
        DoExplosionEffects();
    }
    
    private void DoExplosionEffects()
    {
        for (int i = 0; i < explosionParticles.Length; i++)
        {
            if (explosionParticles[i] != null)
            {
                // The world position is set before reparenting, so the local X and Y follow from
                // it and only local Z is then zeroed.
                GameObject go = Instantiate(explosionParticles[i]) as GameObject;
                go.transform.position = transform.position;
                go.transform.parent = GameManager.SceneInstance.effectContainerNGUI.transform;
				go.transform.localPosition = new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,0);
				go.transform.localScale = Vector3.one;
                go.transform.rotation = explosionParticles[i].transform.rotation;
            }
        }

    }

}
