/*
 * A placed turret that, while the game is unpaused, fires a projectile every rateOfFire seconds
 * along its facing, starts a camera shake after cameraShakeDelay and explodes once lifetime has
 * elapsed. Each shot spawns a projectile, hands it damage and knockback, and tweens it over a
 * two-point path with iTween. The explosion damages zombies by horizontal distance, spawns
 * particle effects and marks the turret for destruction.
 */
using UnityEngine;
using System.Collections;

public class GunTurretActor : Actor {
	public int frameAIDelay = 30;
	private int AIDelayCount;

	public float rateOfFire = 0.5f;
	private float fireTimer;
	
	public int damage = 5;
	public PixelUnit knockback = new PixelUnit(20);
	public PixelUnit range = new PixelUnit(100);//5 for shotguns, 100 for miniguns, 500 for snipers
	public GameObject projectilePrefab;

	public float timeToTarget = 5.0f;//flight time for the "bullets"

	public float lifetime = 15.0f; //How long until the turret self-destructs
	private float lifeTimer;
	private bool exploded = false;

	public GameObject[] explosionParticles = new GameObject[0];

	public int maxDamage = 100;
	public PixelUnit explosionRadius = new PixelUnit(700);
	public PixelUnit impactRadius = new PixelUnit(100);

	public float cameraShakeDelay = 1.0f;
	private float cameraShakeTimer;
	private bool startedShake = false;

	public GameObject LeftEffectAnchor;
	public GameObject RightEffectAnchor;
	public GameObject LeftRigObject;
	public GameObject RightRigObject;


	[ContextMenu("Flip Turret")]
	public void FlipActor()
	{
		// Each call toggles facing, swaps which side's rig is visible and moves effectAnchor to
		// that side, so shots and effects come from the visible side.
		if(Facing == FacingType.LEFT)
		{
				Facing = FacingType.RIGHT;
				RightRigObject.SetActive(true);
				LeftRigObject.SetActive(false);
				effectAnchor = RightEffectAnchor;
		}
		else
		{
			Facing = FacingType.LEFT;
			RightRigObject.SetActive(false);
			LeftRigObject.SetActive(true);	
					effectAnchor = LeftEffectAnchor;
		}


		if(controller != null && controller.animationController != null){
			controller.animationController.RefreshAnimation(); //SET ANIMATION IMMEDIATELY
		}
	}

	public GunTurretController controller;


	// Use this for initialization
	protected override void Start () {
		base.Start();
		// Start flips once, so the turret ends up facing the opposite way from its serialized
		// Facing, with the matching rig and anchor set before the first shot.
		FlipActor();


	}
	
	// Update is called once per frame
	void Update () {
		if(!GameManager.SceneInstance.Paused)
		{
			fireTimer += Time.deltaTime;
			// The timer resets to zero instead of subtracting rateOfFire, so at most one shot is
			// fired per frame and leftover time is dropped.
			if(fireTimer >= rateOfFire){
				fireTimer = 0;
				FireTurret();
			}

			lifeTimer += Time.deltaTime;
			// The exploded flag keeps this check from passing again on later frames while
			// destruction is pending, so Explode runs only once.
			if(!exploded && lifeTimer >= lifetime) //if this thing's been alive for its lifespan, make it explode
			{
				exploded = true;
				Explode();
			}

			cameraShakeTimer += Time.deltaTime;
			if(!startedShake && cameraShakeTimer >= cameraShakeDelay)
			{
				// The shake lasts for the time left until the explosion; with lifetime 15 and
				// lifeTimer near 1, that is about 14 seconds.
				CameraManager.SceneInstance.ShakeCamera(50, 0.6f, lifetime - lifeTimer);
				cameraShakeTimer = 0.0f;
				startedShake = true;
			}


		}else{
	 		 // While paused no shots are fired, so the looping fire sounds are stopped; FireTurret
	 		 // starts them again once firing resumes.
	 		 if(AudioController.IsPlaying("GunTurretFire"))
	  		{
	  		  AudioController.Stop("GunTurretFire");
	  		  AudioController.Stop("MinigunBelt");
	  	  }
		}
	}


	protected void FireTurret(){
		// Fire sounds begin only after the camera shake has started, and are not restarted while
		// still playing.
		if(startedShake && !AudioController.IsPlaying("GunTurretFire")){
		AudioController.Play("GunTurretFire");
		AudioController.Play("MinigunBelt");
		}

		
		Vector3 EndPoint = effectAnchor.transform.position;
		// The end point lies range.Value along x in the facing direction, at the anchor's height
		// and depth.
		EndPoint.x += range.Value * FacingDirection.x;

		Vector3[] PathArray = new Vector3[2];
		

		
		GameObject activePoint = (GameObject)(GameObject.Instantiate (projectilePrefab, this.transform.position, projectilePrefab.transform.rotation));
		activePoint.transform.parent = this.transform.parent;
		activePoint.transform.localScale = Vector3.one;


		PathArray[1] = new Vector3(EndPoint.x, EndPoint.y, EndPoint.z);
		PathArray[0] = new Vector3(effectAnchor.transform.position.x, effectAnchor.transform.position.y, effectAnchor.transform.position.z); 


			
		KillComboProjectile killcomp = activePoint.GetComponent<KillComboProjectile>();
		killcomp.init(damage, knockback, this, FacingDirection);
		
		Hashtable args = new Hashtable();
		args.Add("name", "Gun_Turret_Projectile");
		args.Add("path", PathArray);
		args.Add("time", timeToTarget);
		args.Add("orienttopath",true);
		args.Add("looktime",0.0f);
		args.Add("movetopath",false); //don't actually set the object's transform to follow the path, just use it for position reference
		// When the tween completes, iTween calls OnCannisterLand on the projectile.
		args.Add("oncompletetarget",activePoint);
		args.Add("oncomplete","OnCannisterLand");
		args.Add("easetype",iTween.EaseType.linear);		
		iTween.MoveTo(activePoint,args);

	}

	public void Explode()
	{
		AudioController.Stop("GunTurretFire");
		AudioController.Stop("MinigunBelt");
		AudioController.Play("MinigunSpoolDown");
			AudioController.Play("Explosion");
			CameraManager.SceneInstance.ShakeCamera(4, 1.5f, 1.0f);
		GameObject[] zombieArray = ZombieManager.SceneInstance.ActiveZombies;
		foreach(GameObject zombieObj in zombieArray)
		{
			// Zombies within impactRadius take full maxDamage; farther ones up to explosionRadius
			// take damage falling linearly with distance, floored and never below 16.
			if(Mathf.Abs(zombieObj.transform.position.x - this.transform.position.x) <= explosionRadius.Value)
			{
				Zombie zomb = zombieObj.GetComponent<Zombie>();

				if(zomb != null)
				{
					//Within Explosion
					if(Mathf.Abs(zomb.transform.position.x - this.transform.position.x) <= impactRadius.Value) //impact
					{
						zomb.DealDamage(maxDamage, null);
					}
					else //not impact
					{
						// Example with maxDamage 100 and explosionRadius 700: at 350 units 100 -
						// 100*0.5 gives 50; at 650 it gives 7, which is raised to 16.
						int damageToDeal = Mathf.FloorToInt(maxDamage - maxDamage * (Mathf.Abs(zomb.transform.position.x - this.transform.position.x) / explosionRadius.Value));
						if(damageToDeal < 16)
							damageToDeal = 16;
						zomb.DealDamage(damageToDeal, null);
					}
				}
			}
		}

		DoExplosionEffects();
		DestructionManager.Instance.MarkForDestruction(gameObject);
	}

	void DoExplosionEffects()
	{
		//Explosion Effect
		for(int i = 0; i < explosionParticles.Length; i++)
		{
			if(explosionParticles[i] != null)
			{
				GameObject particleInstance = GameObject.Instantiate(explosionParticles[i]) as GameObject;
				particleInstance.transform.position = transform.position;
				// Setting parent keeps the world position, then local z is zeroed so the effect
				// sits on the container's plane, with unit scale and the prefab's rotation.
				particleInstance.transform.parent = GameManager.SceneInstance.effectContainerNGUI.transform;

				particleInstance.transform.localPosition = new Vector3(particleInstance.transform.localPosition.x, particleInstance.transform.localPosition.y, 0.0f);
				particleInstance.transform.localScale = Vector3.one;
				particleInstance.transform.rotation = explosionParticles[i].transform.rotation;

			}
		}
	}
}
