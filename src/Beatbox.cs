/*
 * Zombie that, once the player comes close enough horizontally, spawns a copy of its boombox
 * prefab a fixed offset ahead of its facing and ignores all damage while that copy exists. Its
 * trigger callbacks keep the hitting flag set and keep attacking while it touches the player, and
 * clear the flag when contact ends.
 */
using UnityEngine;

public class Beatbox : Zombie
{
	public PixelUnit distanceFromPlayerToPlace = new PixelUnit(350);
	public Actor boombox;
	static MovableActor _player;
	static Actor _barricade;
	static Actor _decoy;
	static Actor _sentry;
	static CompanionAI _playerCompanion;

	readonly static string BEATBOX_DANCE = "DANCE";

	bool boomboxPlaced = false;
	bool shieldActive = false;

	protected override void Start ()
	{
		base.Start ();
	}

	/// <summary>
	/// While the shield is up, damage is dropped entirely. Otherwise only damage and source are
	/// passed on, so crit and aim fall back to the base defaults.
	/// </summary>
	public override void DealDamage (int damage, Weapon source, bool crit = false, Actor.AimType attackAim = Actor.AimType.TORSO) 
	{
		if(!shieldActive)
			base.DealDamage(damage, source);
	}

	protected override void Update ()
	{
		// Only horizontal distance counts. With a range value of 350, a player 300 away on either
		// side triggers placement, and boomboxPlaced keeps it from happening more than once.
		if(Mathf.Abs(GameManager.SceneInstance.playerController.transform.position.x - transform.position.x) <= distanceFromPlayerToPlace.Value && !boomboxPlaced) {
			PlaceBoomBox();
			shieldActive = true;
		}
		
		if(boomboxPlaced)
		{
			if(boombox != null)
			{
				shieldActive = true;
				Logger.LogError("ASM REFACTOR ISSUE - FIX!");
			}
			else
			{
				shieldActive = false;
				Logger.LogError("ASM REFACTOR ISSUE - FIX!");
				base.Update();
			}
		}
		else
			base.Update ();

	}

	void OnTriggerEnter(Collider other)
	{
		if(!IsDead && GameManager.SceneInstance.playerController.gameObject == other.gameObject)
		{
			_hittingPlayer = true;
			Attack();
		}
	}

	void OnTriggerStay(Collider other)
	{
		if(!IsDead && GameManager.SceneInstance.playerController.gameObject == other.gameObject)
		{
			_hittingPlayer = true;
			Attack();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(!IsDead && GameManager.SceneInstance.playerController.gameObject == other.gameObject)
		{
			_hittingPlayer = false;
		}
	}

	public void PlaceBoomBox()
	{
		Vector3 pos = transform.position;

		if(Facing == Actor.FacingType.LEFT)
		{
			pos.x -= PixelUnit.ConvertToWorldUnit(100);;
		}
		else
		{
			pos.x += PixelUnit.ConvertToWorldUnit(100);;
		}

		// spawn it and assign it
		GameObject newBB = Instantiate(boombox.gameObject, pos, boombox.gameObject.transform.rotation) as GameObject;

		newBB.transform.parent = gameObject.transform.parent;
		newBB.transform.localScale = Vector3.one;

		boomboxPlaced = true;
		// Until here the field held the prefab; from now on it holds the spawned copy, so the null
		// check in Update tracks whether that copy still exists.
		boombox = newBB.GetComponent<Actor>();
	}
}
