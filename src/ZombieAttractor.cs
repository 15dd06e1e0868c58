/*
 * From its context menu, points each active zombie's Zombie component at this GameObject and skips
 * objects that lack that component.
 */
using UnityEngine;

public class ZombieAttractor : MonoBehaviour {
	
	[ContextMenu ("Set Zombie Target")]
	public void SetZombieTarget () {
		
		foreach (GameObject z in ZombieManager.SceneInstance.ActiveZombies) {
			
			Zombie zombieTest = z.GetComponent<Zombie>();
			
			if (zombieTest != null) {
				zombieTest.targetObject = this.gameObject;
			}
			
		}
		
	}
	
	
}
