using UnityEngine;

/// <summary>
/// Scripted tutorial zombie placed in the scene: it walks toward targetPosition, stops within
/// distanceThreshold (world units, on x) and calls callbackOnDeath when it dies. Not spawned by
/// ZombieManager, so it registers itself as an active zombie when it first runs.
/// </summary>
public class ControlledZombie : Zombie {
	public Transform targetPosition;
	public float distanceThreshold = 0.5f;
	public System.Action callbackOnDeath;

	protected override void Start() {
		base.Start();
		Initialize();
		ZombieManager.SceneInstance.AddToActive(gameObject);
	}

	protected override void Update() {
		if (targetPosition != null) {
			targetObject = targetPosition.gameObject;
		}
		base.Update();
	}

	protected override void Move(FacingType direction) {
		if (Mathf.Abs(targetPosition.position.x - Transform.position.x) > distanceThreshold) {
			base.Move(direction);
		}
	}

	protected override void DoKill() {
		base.DoKill();
		if (callbackOnDeath != null) {
			callbackOnDeath();
		}
	}
}
