/*
 * A Weapon subclass whose Attack override returns the base result unchanged.
 */
using UnityEngine;

public class BotWeapon : Weapon {

	public override bool Attack(GameObject other)
	{
		return base.Attack (other);
	}
	
}
