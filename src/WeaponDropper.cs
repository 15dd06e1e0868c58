/*
 * Each frame, a press of any key in dropKeys makes the scene's LootManager drop the loot named
 * alongside that key.
 */
using UnityEngine;

public class WeaponDropper : MonoBehaviour {
	
	public WeaponDropKey[] dropKeys = new WeaponDropKey[0];
		
	void Update () {
		
		for (int i = 0; i < dropKeys.Length; i++) {
			
			if (Input.GetKeyDown(dropKeys[i].dropKey)) {
				LootManager.SceneInstance.DropCustomLoot(dropKeys[i].dropName);
			}
			
		}
		
	}
	
	
	/// <summary>
	/// Serializable so the key and name pairs show in the inspector.
	/// </summary>
	[System.Serializable]
	public class WeaponDropKey {
		
		public KeyCode dropKey;
		public string dropName = "Drop Name";
		
	}
	
	
}
