using UnityEngine;

/// <summary>
/// Spawns the static field (StaticFieldHelper) at the player; it follows the player, burning and
/// slowing the zombies nearby until its lifetime runs out.
/// </summary>
public class StaticField : KillCombo {
	public override string Name {
		get {
			return "StaticField";
		}
	}

	public override void Activate() {
		base.Activate();
		GameObject fieldPrefab = (GameObject)Resources.Load(path + Name);
		GameObject field = (GameObject)Instantiate(fieldPrefab, GameManager.SceneInstance.playerController.transform.position, Quaternion.identity);
		field.transform.parent = GameManager.SceneInstance.effectContainer.transform;
		field.transform.localScale = fieldPrefab.transform.localScale;
		field.transform.rotation = fieldPrefab.transform.rotation;
	}
}
