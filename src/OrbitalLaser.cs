using UnityEngine;

/// <summary>
/// Spawns the orbital laser (OrbitalLaserHelper) at the player; it sweeps from its start to its
/// end point over the helper's travelTime, hitting the zombies under it, and is removed when the
/// sweep ends.
/// </summary>
public class OrbitalLaser : Consumable {
	public override void Activate() {
		base.Activate();
		GameObject laserPrefab = (GameObject)Resources.Load(path + Name);
		GameObject laser = (GameObject)Instantiate(laserPrefab, GameManager.SceneInstance.playerController.transform.position, Quaternion.identity);
		laser.transform.parent = GameManager.SceneInstance.effectContainer.transform;
		laser.transform.localScale = laserPrefab.transform.localScale;
		laser.transform.rotation = laserPrefab.transform.rotation;
		Destroy(laser, laser.GetComponent<OrbitalLaserHelper>().travelTime);
	}
}
