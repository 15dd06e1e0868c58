/*
 * Thrown weapon attack that runs the reclaimable weapon's own attack as a separate coroutine. At
 * once, without waiting for the delay, it spawns a projectile at the player's effect anchor under
 * the player container, turned to match the player's facing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ThrowableWeapon : ReclaimableWeapon 
{
	public GameObject projectile;
		
    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {				
		CoroutineManager.Instance.StartCoroutine(base.DoAttack(delay, aim));
		
		if(projectile != null)
		{
			GameObject projObj = Instantiate(projectile, GameManager.SceneInstance.playerController.effectAnchor.transform.position, projectile.transform.rotation) as GameObject;
			projObj.transform.parent = GameManager.SceneInstance.playerContainer.transform;
			projObj.transform.position = GameManager.SceneInstance.playerController.effectAnchor.transform.position;
			projObj.transform.localScale = Vector3.one;
			
			if(GameManager.SceneInstance.playerController.Facing == Actor.FacingType.LEFT)
			{
				// A 180-degree turn about z points the projectile left; any other facing leaves it
				// unrotated.
				projObj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));	
			}
			else
			{
				projObj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));	
			}
		}
		
        yield break;
    }
}
