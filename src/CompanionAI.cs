/*
 * Drives a player companion that stays near the player and chases the zombie nearest the player.
 * Start sizes preferredDistance from operationRange, kills any earlier companion, registers this
 * one in GameManager.SceneInstance.playerCompanion and picks a first target. Update then faces the
 * target and steps toward it, but getting back to the player always comes before the chase.
 * Subclasses read currentTarget and moving after base.Update. FindTarget and SetAttackTarget both
 * set currentTarget, and Update clears it.
 */
using UnityEngine;

/*
* If you want companions to abide by certain contracts (functioning with
* listeners or whatever), then this is the class you want to derive from.
*/
public class CompanionAI : MovableActor
{

	protected UnityEngine.GameObject currentTarget = null;
	/// <summary>
	/// Cleared at the start of every Update and set only by the branches that call Move, so false
	/// means the companion stood still this frame.
	/// </summary>
	protected bool moving = false;

	public e_CompanionBehavior companionBehavior = e_CompanionBehavior.PROXIMITY;
	public e_OperationRange operationRange = e_OperationRange.SMALL;
	public e_CompanionAggression aggression = e_CompanionAggression.LOW;

	public PixelUnit preferredDistance = new PixelUnit(100);
	public PixelUnit attackRange = new PixelUnit(100);
	public PixelUnit targetDetectionRange = new PixelUnit(200);

	protected new virtual void Start()
	{
		base.Start();

		#region Range determination

		// Overwrites preferredDistance.Count for each of the four ranges, so any inspector value
		// is replaced; e.g. MEDIUM sets 250.
		switch(operationRange)
		{
			case e_OperationRange.SMALL:
				preferredDistance.Count = 100;
				break;
			case e_OperationRange.MEDIUM:
				preferredDistance.Count = 250;
				break;
			case e_OperationRange.LARGE:
				preferredDistance.Count = 800;
				break;
			case e_OperationRange.EXTRALARGE:
				preferredDistance.Count = 2000;
				break;
		}

		#endregion

		// Only one companion at a time
		if (GameManager.SceneInstance.playerCompanion != null)
		{
			GameManager.SceneInstance.playerCompanion.Kill();
		}

		// Set as the player's companion
		GameManager.SceneInstance.playerCompanion = this;

		// Do an initial scan for a target to change to
		FindTarget();
	}

	#region Stat Handling

	[ExposeProperty]
	public override float Health
	{
		get { return _health; }
		// Any assignment that brings health to zero or below kills the companion, including damage
		// that overshoots into negatives.
		set
		{
			_health = value;

			if (_health <= 0)
				Kill();
		}
	}

	#endregion

	protected override void Update()
	{
		// Reset the moving flag
		moving = false;

		if (!IsDead)
		{
			base.Update();

			// Change our current target if we are hyper pro-active
			if (aggression == e_CompanionAggression.HIGH && currentTarget == null)
			{
				FindTarget();
			}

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
				
				activeWeapon.GenerateCollider();

				// AI is PROXIMITY based
				if (Vector2.Distance(transform.position, GameManager.SceneInstance.playerController.transform.position) >= preferredDistance.Value) 
				{
					// Being too far from the player beats chasing: the companion heads back, going
					// left when its x is greater than the player's and right otherwise.
					if (Transform.position.x - GameManager.SceneInstance.playerController.transform.position.x > 0)
					{
						moving = true;
						Move(FacingType.LEFT);
					}
					else
					{
						moving = true;
						Move(FacingType.RIGHT);
					}
				}
				// If we are not in proximity of our target, move towards our target
				else if (Vector2.Distance(transform.position, currentTarget.transform.position) >= attackRange.Value)
				{
					moving = true;
					Move(Facing);
				}

				// If our target is out of range, find another target
				if (Vector2.Distance(currentTarget.transform.position, GameManager.SceneInstance.playerController.transform.position) >= targetDetectionRange.Value)
				{
					// Measured from the player, not the companion, so a zombie is dropped once it
					// leaves the player's detection radius; with HIGH aggression a new one is
					// sought next frame.
					currentTarget = null;
				}

			}

			// Always stay in preferred distance of player!
			if (!moving && Vector2.Distance(transform.position, GameManager.SceneInstance.playerController.transform.position) >= preferredDistance.Value)
			{
				if (Transform.position.x - GameManager.SceneInstance.playerController.transform.position.x > 0)
				{
					moving = true;
					Move(FacingType.LEFT);
				}
				else
				{
					moving = true;
					Move(FacingType.RIGHT);
				}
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
	/// Picks the zombie horizontally closest to the player within targetDetectionRange along x;
	/// currentTarget becomes null when none qualifies or the list is empty.
	/// </summary>
	protected virtual void FindTarget()
	{
		GameObject[] targets = ZombieManager.SceneInstance.ActiveZombies;

		GameObject closestTarget = null;

		for(int i = 0; i < targets.Length; i++)
		{
			if (targets[i] != null && closestTarget == null)
			{
				if (Mathf.Abs(targets[i].transform.position.x - GameManager.SceneInstance.playerController.transform.position.x) <= targetDetectionRange.Value)
				{
					closestTarget = targets[i];
				}
			}
		}

		for(int i = 0; i < targets.Length; i++)
		{
			if (targets[i] != null && closestTarget != null)
			{
				if (Mathf.Abs(targets[i].transform.position.x - GameManager.SceneInstance.playerController.transform.position.x) <= targetDetectionRange.Value)
				{
					// Uses <=, so on a tie the later zombie in the array wins; e.g. with the
					// player at x 100, zombies at 40 and 160 are both 60 away and the higher index
					// is kept.
					if (Mathf.Abs(targets[i].transform.position.x - GameManager.SceneInstance.playerController.transform.position.x) <= Mathf.Abs(closestTarget.transform.position.x - GameManager.SceneInstance.playerController.transform.position.x))
					{
						closestTarget = targets[i];
					}
				}
			}
		}

		currentTarget = closestTarget;
	}

	/// <summary>
	/// Counts non-null zombies left of the player against those at or right of it; a tie, including
	/// no zombies at all, returns RIGHT, e.g. 2 left and 2 right gives RIGHT.
	/// </summary>
	protected virtual FacingType FindPreferredDirection()
	{
		GameObject[] targets = ZombieManager.SceneInstance.ActiveZombies;

		GameObject closestTarget = null;

		int numberLeft = 0;
		int numberRight = 0;

		if(targets.Length > 0)
		{
			for(int i = 0; i < targets.Length; i++)
			{
				if (targets[i] != null)
				{
					if(targets[i].transform.position.x < GameManager.SceneInstance.playerController.transform.position.x)
					{
						numberLeft++;
					}
					else
					{
						numberRight++;
					}
				}
			}
		}

		if (numberLeft > numberRight)
			return FacingType.LEFT;

		return FacingType.RIGHT;
	}

	public void ResetAttackTarget()
	{
		FindTarget();
	}

	public void SetAttackTarget(Actor target)
	{
		// If the companion is in independent mode, ignore the player's orders.
		if (companionBehavior != e_CompanionBehavior.INDEPENDENT)
		{
			// Dereferences target, so a null target throws; in INDEPENDENT mode the call is
			// ignored and only FindTarget changes the target.
			currentTarget = target.gameObject;
		}
	}

	#region Dependancies
	public enum e_CompanionBehavior
	{
		PROXIMITY,
		INDEPENDENT
	}

	public enum e_OperationRange
	{
		SMALL,
		MEDIUM,
		LARGE,
		EXTRALARGE
	}

	public enum e_CompanionAggression
	{
		LOW,
		HIGH
	}
	#endregion
}
