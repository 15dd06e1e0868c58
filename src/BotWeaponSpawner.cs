/*
 * Spawns a prefab loaded from Resources beside the player once, in Start, then parents it under
 * the scene's etcActorContainer and faces it the player's way. Placement runs in two passes: a
 * world position sets the height from the loot manager, then a local position sets x and z one
 * facing unit from the player.
 */
using UnityEngine;

public class BotWeaponSpawner : MonoBehaviour {
	public readonly string path = "Weapon Assets/";
	public string botToSpawn = string.Empty;

	private void Start()
	{
		GameObject prefab = Resources.Load(path + botToSpawn) as GameObject;
		Vector3 spawnPos = new Vector3(GameManager.SceneInstance.playerController.transform.position.x + 5 * -GameManager.SceneInstance.playerController.FacingDirection.x, LootManager.SceneInstance.transform.position.y + 1, GameManager.SceneInstance.playerController.transform.position.z);
		GameObject spawnedObj = Instantiate(prefab, spawnPos, Quaternion.identity) as GameObject;
		spawnedObj.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
		spawnedObj.transform.localScale = Vector3.one;
		// Example: a facing x of 1 and a player local x of 4 give a local x of 5, while y keeps
		// the height chosen for the world spawn.
		spawnedObj.transform.localPosition = new Vector3(GameManager.SceneInstance.playerController.transform.localPosition.x + GameManager.SceneInstance.playerController.FacingDirection.x, spawnedObj.transform.localPosition.y, GameManager.SceneInstance.playerController.transform.localPosition.z);
		spawnedObj.transform.rotation = prefab.transform.rotation;
		Actor spawnedActor = spawnedObj.GetComponent<Actor>();
		if(spawnedActor != null)
		{
			spawnedActor.Facing = GameManager.SceneInstance.playerController.Facing;
		}
	}
}
