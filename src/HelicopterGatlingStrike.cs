/*
 * Spawns a NapalmMissile at the loot manager's position, places it under the player's parent, and
 * sends it across the level between its left and right bounds.
 */
using UnityEngine;
using InControl;

public class HelicopterGatlingStrike : MonoBehaviour {
	
	public GameObject missilePrefab;

	public void Activate()
	{
		GameObject missileClone = (GameObject)Instantiate(missilePrefab, LootManager.SceneInstance.transform.position, Quaternion.identity);
		// Scale is reset after reparenting so the missile keeps unit size in the new parent's
		// space.
		missileClone.transform.parent = GameManager.SceneInstance.playerController.transform.parent;
		missileClone.transform.localScale = Vector3.one;
		missileClone.transform.rotation = missilePrefab.transform.rotation;	
		NapalmMissile missileScript = (NapalmMissile)missileClone.GetComponent<NapalmMissile>();
		// The sweep runs from the left bound's x to the right bound's x, and the other arguments
		// are passed as fixed values.
		missileScript.AttackPosition(GameManager.SceneInstance.levelLeftBounds.transform.position.x, GameManager.SceneInstance.levelRightBounds.transform.position.x, 100, 0.0f, false);
	}
}
