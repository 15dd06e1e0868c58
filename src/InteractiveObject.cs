using UnityEngine;

/// <summary>
/// Scenery the player can use: PlayerController.Interact calls InteractWith on every object of
/// GameManager.interactiveObjects that it overlaps.
/// </summary>
public class InteractiveObject : MonoBehaviour {
	public virtual void InteractWith(PlayerController player) {
	}
}
