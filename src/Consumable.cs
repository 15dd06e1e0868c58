using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Base of the boosts used from the HUD tray or picked up as loot. They are created by class name
/// from the item name, so Name is the class name. Activating one plays the HUD's consumable effect
/// for its slot and uses it up through GameManager (inventory count, slot cleared).
/// </summary>
[System.Serializable]
public class Consumable : ScriptableObject {
	[XmlIgnore]
	public readonly string path = "Consumable Assets/";

	[XmlIgnore]
	public virtual string Name {
		get {
			return GetType().Name;
		}
	}

	public virtual void Initialize() {
	}

	public virtual void Activate() {
		HUDControl.SceneInstance.UseConsumable(Name);
		GameManager.SceneInstance.UseConsumable(this);
	}
}
