using UnityEngine;

/// <summary>
/// Spawns the push generator (PushGeneratorHelper) at the player; in its first frame it knocks
/// back and stuns the zombies around the player, then removes itself.
/// </summary>
public class PushGenerator : Consumable {
	public override void Activate() {
		base.Activate();
		GameObject pushPrefab = (GameObject)Resources.Load(path + Name);
		GameObject push = (GameObject)Instantiate(pushPrefab, GameManager.SceneInstance.playerController.transform.position, Quaternion.identity);
		push.transform.parent = GameManager.SceneInstance.effectContainer.transform;
		push.transform.localScale = pushPrefab.transform.localScale;
		push.transform.rotation = pushPrefab.transform.rotation;
	}
}
