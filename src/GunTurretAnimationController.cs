using UnityEngine;

/// <summary>
/// Plays the gun turret's rig animation: RefreshAnimation restarts the default clip on the rigs
/// that are active, so a rig just switched on by a flip is animated at once.
/// </summary>
public class GunTurretAnimationController : MonoBehaviour {
	public Animation[] rigAnimations = new Animation[0];

	public void RefreshAnimation() {
		for (int i = 0; i < rigAnimations.Length; i++) {
			if (rigAnimations[i].gameObject.activeInHierarchy) {
				rigAnimations[i].Play(rigAnimations[i].clip.name);
			}
		}
	}
}
