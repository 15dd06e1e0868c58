/*
 * A one-shot bomb that walks along x toward currentTarget and blows up near it. Update faces the
 * target and moves until close enough, then calls Explode. Explode damages overlapping zombies,
 * spawns particle effects and hands the object to DestructionManager. A null target makes it
 * explode at once, and nothing in this class sets currentTarget.
 */
using UnityEngine;

public class ExplosiveBot : MovableActor 
{
	public UnityEngine.GameObject currentTarget = null;

	public UnityEngine.GameObject[] explosionParticles = new UnityEngine.GameObject[0];

	public int explosionDamage = 15;
	public PixelUnit explosionRadius = new PixelUnit(150);

	#region Updating

	protected override void Update()
	{

		if (!IsDead)
		{
			base.Update();

			if (currentTarget != null)
			{
				// Attack
				Vector3 distVector = (currentTarget.transform.position - Transform.position).normalized;

				if (distVector.x < 0)
				{
					Facing = FacingType.LEFT;
				}
				else
				{
					Facing = FacingType.RIGHT;
				}

				// Move towards target
				// Explode when in range
				if (Vector2.Distance(transform.position, currentTarget.transform.position) >= (explosionRadius.Value * 0.8f))
				{
					// Keeps closing until within 80% of explosionRadius.Value; e.g. with a Value
					// of 150 it explodes once nearer than 120.
					Move(Facing);
				}
				else
				{
					Explode();
				}
			}
			// Self Destruct if the target is null
			else
			{
				Explode();
			}
		}
	}

	protected override void Move(FacingType direction)
	{
		if (direction == FacingType.LEFT)
		{
			Transform.Translate(new Vector3(-1, 0, 0) * PixelUnit.ConvertToWorldUnit(MoveSpeed) * Time.deltaTime);
		}
		
		if (direction == FacingType.RIGHT)
		{
			Transform.Translate(new Vector3(1, 0, 0) * PixelUnit.ConvertToWorldUnit(MoveSpeed) * Time.deltaTime);
		}
	}

	/// <summary>
	/// Bounds takes a full size, so the box spans explosionRadius.Value across x in total, half on
	/// each side. Only on-screen zombies that overlap on x, are active and are on the Zombies layer
	/// take explosionDamage.
	/// </summary>
	protected void Explode()
	{
		// Make the bounds as a "horizontal" box
		Bounds checkBounds = new Bounds(Transform.position, new Vector3(explosionRadius.Value, 1, 1));

		UnityEngine.GameObject[] zombiesOnScreen = ZombieManager.SceneInstance.GetZombiesOnScreen();

		UnityEngine.GameObject[] overlaps = CameraManager.CheckOverlap(checkBounds, CameraManager.OverlapType.X, zombiesOnScreen);

		for(int i = 0; i < overlaps.Length; i++)
		{
			MovableActor actor = overlaps[i].GetComponent<UnityEngine.Collider>().gameObject.GetComponent<MovableActor>();

			if (actor != null)
			{
				// If it is an zombie, attack
				if (actor.gameObject.activeSelf && LayerMask.NameToLayer("Zombies") == actor.gameObject.layer)
				{
					actor.DealDamage(explosionDamage, null, false, Actor.AimType.TORSO);
				}
			}
		}

		DoExplosionEffects();
		
		DestructionManager.Instance.MarkForDestruction(gameObject);
	}

	private void DoExplosionEffects()
	{
		for(int i = 0; i < explosionParticles.Length; i++)
		{
			if(explosionParticles[i] != null)
			{
				// Each non-null prefab is spawned at the bot and moved under the effect container.
				// It is then flattened to local z 0 and given unit scale and the prefab's own
				// rotation.
				UnityEngine.GameObject explosionPartInstance = (UnityEngine.GameObject)GameObject.Instantiate(explosionParticles[i]);

				explosionPartInstance.transform.position = Transform.position;

				explosionPartInstance.transform.parent = GameManager.SceneInstance.effectContainerNGUI.transform;

				explosionPartInstance.transform.localPosition = new Vector3(explosionPartInstance.transform.localPosition.x, explosionPartInstance.transform.localPosition.y, 0);

				explosionPartInstance.transform.localScale = Vector3.one;

				explosionPartInstance.transform.rotation = explosionParticles[i].transform.rotation;
				
			}
		}
	}

	#endregion

}
