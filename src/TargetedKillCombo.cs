using UnityEngine;

/// <summary>
/// Kill combo aimed at a position, which the subclasses implement in Activate(Vector3). Activated
/// without a target (PlayerController.ActivateKillCombo), it aims one facing unit ahead of the
/// player, the point MissileStrike also takes when its strike lands.
/// </summary>
[System.Serializable]
public class TargetedKillCombo : KillCombo {
	public override void Activate() {
		base.Activate();
		Transform player = GameManager.SceneInstance.playerController.transform;
		Activate(new Vector3(player.position.x + GameManager.SceneInstance.playerController.FacingDirection.x, player.position.y, player.position.z));
	}

	public virtual void Activate(Vector3 targetPosition) {
	}
}
