using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Places a plasma shield ahead of the player, like the decoy, and stores its Actor as the
/// scene's player plasma shield: zombies attack it, the player cannot pass it, and
/// PlayerController removes it once it is deactivated.
/// </summary>
public class PlasmaShield : KillCombo {
	[XmlIgnore]
	public int xOffset = 800;

	public override string Name {
		get {
			return "PlasmaShield";
		}
	}

	public override void Activate() {
		base.Activate();
		PlayerController player = GameManager.SceneInstance.playerController;
		GameObject shieldPrefab = (GameObject)Resources.Load(path + Name);
		Vector3 startPos = new Vector3(player.transform.position.x, LootManager.SceneInstance.transform.position.y + 1, player.transform.position.z);
		GameObject shield = (GameObject)Instantiate(shieldPrefab, startPos, Quaternion.identity);
		shield.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
		shield.transform.localScale = Vector3.one;
		shield.transform.localPosition = new Vector3(player.transform.localPosition.x + xOffset * player.FacingDirection.x, shield.transform.localPosition.y, shield.transform.localPosition.z);
		shield.transform.rotation = shieldPrefab.transform.rotation;
		GameManager.SceneInstance.playerPlasmaShield = shield.GetComponent<Actor>();
	}
}
