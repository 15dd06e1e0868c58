using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drops loot pick-ups on the ground line (this object's height and depth) under lootPanel, keeps
/// the loot lying there for PlayerController to pick up, and hands out weapon instances by name.
/// A kill drops the zombie's gold coin and maybe a pick-up where the zombie fell; the other drops
/// land at the player. enableDrop switches the drops made by the loot tables on and off.
/// </summary>
public class LootManager : MonoBehaviour {
	private static LootManager _sceneInstance;

	public static LootManager SceneInstance {
		get {
			if (_sceneInstance == null) {
				GameObject lmObject = GameObject.FindGameObjectWithTag("LootManager");
				if (lmObject != null) {
					_sceneInstance = lmObject.GetComponent<LootManager>();
				}
			}
			return _sceneInstance;
		}
	}

	public GameObject lootPanel;
	public GameObject goldDropPrefab;
	public bool enableDrop = true;

	private List<GameObject> _activeLoot = new List<GameObject>();
	private List<GameObject> _customActiveLoot = new List<GameObject>();

	/// <summary>
	/// Loot dropped by the tables or added with AddToActive that is still lying on the ground.
	/// </summary>
	public GameObject[] ActiveLoot {
		get {
			_activeLoot.RemoveAll(l => l == null);
			return _activeLoot.ToArray();
		}
	}

	/// <summary>
	/// Loot dropped by name with DropCustomLoot that is still lying on the ground.
	/// </summary>
	public GameObject[] CustomActiveLoot {
		get {
			_customActiveLoot.RemoveAll(l => l == null);
			return _customActiveLoot.ToArray();
		}
	}

	public void AddToActive(GameObject loot) {
		_activeLoot.Add(loot);
	}

	/// <summary>
	/// Drops count pick-ups chosen from the level's global drop tables.
	/// </summary>
	public void DropLootManual(int count) {
		if (!enableDrop) {
			return;
		}

		for (int i = 0; i < count; i++) {
			LootData lData = PickLoot();
			if (lData != null) {
				_activeLoot.Add(Drop(lData, PlayerX));
			}
		}
	}

	public void DropCustomLoot(string lootName) {
		LootData lData = LootDatabase.Asset.GetLootData(lootName);
		if (lData != null) {
			_customActiveLoot.Add(Drop(lData, PlayerX));
		}
	}

	/// <summary>
	/// What a kill drops where the zombie fell: a coin worth minGold to maxGold with the zombie's
	/// goldDropChance (counted by GameManager as dropped, credited when the player touches it), and,
	/// while enableDrop is on, one pick-up from the tables with the level's auto drop chance
	/// (minReservedAutoDropChance).
	/// </summary>
	public void DropKillLoot(ZombieData zData, Vector3 position) {
		if (Random.value < zData.goldDropChance) {
			int gold = Random.Range(zData.minGold, zData.maxGold + 1);
			GameObject coin = (GameObject)Instantiate(goldDropPrefab, new Vector3(position.x, transform.position.y, transform.position.z), goldDropPrefab.transform.rotation);
			coin.transform.parent = lootPanel.transform;
			coin.transform.localScale = Vector3.one;
			coin.GetComponent<GoldDrop>().SetGold(gold);
			GameManager.SceneInstance.coinDrop(gold);
		}

		if (enableDrop && Random.value < LevelDatabase.Asset.minReservedAutoDropChance) {
			LootData lData = PickLoot();
			if (lData != null) {
				_activeLoot.Add(Drop(lData, position.x));
			}
		}
	}

	/// <summary>
	/// A new instance of the weapon's prefab, or null when the weapon is unknown.
	/// </summary>
	public Weapon GetWeapon(string weaponName) {
		WeaponData wData = WeaponDatabase.Asset.GetWeaponData(weaponName);
		if (wData == null || wData.defaultWeaponPrefab == null) {
			Logger.LogWarning("No weapon prefab found for " + weaponName);
			return null;
		}

		GameObject weaponObj = (GameObject)Instantiate(wData.defaultWeaponPrefab);
		return weaponObj.GetComponent<Weapon>();
	}

	/// <summary>
	/// The dual version of a weapon is named "Dual" + its name (PlayerController turns a spent dual
	/// weapon back by removing "Dual").
	/// </summary>
	public Weapon GetDualWeapon(string weaponName) {
		return GetWeapon("Dual" + weaponName);
	}

	/// <summary>
	/// The roll picks the table: below itemDropRate an item, below itemDropRate +
	/// consumableDroprate a consumable, otherwise a weapon; then an entry by drop weight. Weapons
	/// the active character does not own are left out, since picking one up reads the character's
	/// rank for it.
	/// </summary>
	private LootData PickLoot() {
		LevelDatabase levels = LevelDatabase.Asset;
		DropData[] table = levels.globalWeaponDrops;
		float roll = Random.value;
		if (roll < levels.itemDropRate) {
			table = levels.globalItemDrops;
		} else if (roll < levels.itemDropRate + levels.consumableDroprate) {
			table = levels.globalConsumableDrops;
		}

		List<LootDrop> drops = new List<LootDrop>();
		float totalChance = 0f;
		for (int i = 0; i < table.Length; i++) {
			LootData lData = LootDatabase.Asset.GetLootData(table[i].name);
			if (lData == null) {
				continue;
			}
			if (lData.lootType == ItemType.WEAPON && !DataManager.PlayerData.ActiveCharacter.HasUnlockedWeapon(lData.lootName)) {
				continue;
			}
			LootDrop drop = new LootDrop(lData, table[i]);
			drops.Add(drop);
			totalChance += drop.dropChance;
		}

		float pick = Random.value * totalChance;
		for (int i = 0; i < drops.Count; i++) {
			if (pick < drops[i].dropChance) {
				return drops[i].lData;
			}
			pick -= drops[i].dropChance;
		}
		return null;
	}

	private float PlayerX {
		get { return GameManager.SceneInstance.playerController.transform.position.x; }
	}

	private GameObject Drop(LootData lData, float x) {
		Vector3 dropPos = new Vector3(x, transform.position.y, transform.position.z);
		GameObject lootObj = (GameObject)Instantiate(lData.lootPrefab, dropPos, lData.lootPrefab.transform.rotation);
		lootObj.transform.parent = lootPanel.transform;
		lootObj.transform.localScale = Vector3.one;

		Loot loot = lootObj.GetComponent<Loot>();
		loot.lootName = lData.lootName;
		loot.lootType = lData.lootType;

		GameManager.SceneInstance.DropsData(lData.lootType, lData.lootName);
		return lootObj;
	}
}
