using UnityEngine;

/// <summary>
/// Attacks its target as soon as it is inside attackRange, then drops it so the next target comes
/// from a rescan or an order.
/// </summary>
public class DirectAttackBot : CompanionAI 
{
	protected override void Update()
	{
		base.Update();

		// Attack de zombie!
		if (activeWeapon != null && currentTarget != null)
		{
			// Attack when our target is within range
			if (Vector2.Distance(currentTarget.transform.position, transform.position) < attackRange.Value)
			{
				activeWeapon.Attack(currentTarget);
				// Without clearing, the bot would attack every frame; LOW aggression leaves it
				// idle until given a new target.
				currentTarget = null;
			}
		}
	}

}
