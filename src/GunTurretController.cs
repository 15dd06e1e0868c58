using UnityEngine;

/// <summary>
/// The gun turret's controller: holds the animation controller that GunTurretActor refreshes
/// after flipping to the other rig.
/// </summary>
public class GunTurretController : MonoBehaviour {
	public GunTurretAnimationController animationController;
}
