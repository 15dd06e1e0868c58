/*
 * Checks drops in a running level. Victim takes the first active zombie, stops spawning and zombie
 * AI, places the zombie 100 px in front of the player and forces its gold chance to 1. The tests
 * then kill it or call LootManager's drop methods directly. The constructor saves LevelDatabase's
 * three drop rates and Victim saves the zombie's gold chance. Dispose writes both back, because
 * those assets keep their values after a test ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// What kills drop (gold coins and pick-ups from the level's drop tables) and what the player
// gets from picking them up.
public class LootTests : GameTest {
	readonly LevelDatabase levels = LevelDatabase.Asset;
	readonly float[] rates;
	ZombieData killed;
	float goldChance;

	/// <summary>
	/// Dispose restores the rates by index, so their order here must match its order.
	/// </summary>
	public LootTests() { rates = new[] { levels.itemDropRate, levels.consumableDroprate, levels.minReservedAutoDropChance }; }

	public override void Dispose() {
		levels.itemDropRate = rates[0];
		levels.consumableDroprate = rates[1];
		levels.minReservedAutoDropChance = rates[2];
		// killed stays null when a test never calls Victim.
		if (killed != null) killed.goldDropChance = goldChance;
		base.Dispose();
	}

	/// The first zombie to come, standing still 100 px ahead of the player (no more come, the others
	/// wait far off) and made sure to drop its gold.
	Zombie Victim(PlayerController player) {
		Zombie zombie = null;
		// RunUntil stops after 10 seconds. If no zombie has appeared by then, zombie is still null
		// and the next use of it throws.
		LevelTests.RunUntil(() => (zombie = ZombieManager.SceneInstance.ActiveZombies.Select(z => z.GetComponent<Zombie>()).FirstOrDefault()) != null, 10f);
		ZombieManager.SceneInstance.DisableSpawning();
		ZombieManager.SceneInstance.PauseAllZombieAI(true);
		// 100 px at 240 px per unit gives about 0.417 units. The sign of FacingDirection.x puts
		// the zombie in front of the player.
		zombie.transform.position = new Vector3(player.transform.position.x + player.FacingDirection.x * 100f / 240f, zombie.transform.position.y, zombie.transform.position.z);
		killed = ZombieDatabase.Asset.GetZombieData(zombie.zombieName);
		goldChance = killed.goldDropChance;
		// A chance of 1 makes the coin drop on every kill. The old value was saved first so
		// Dispose can restore it.
		killed.goldDropChance = 1f;
		return zombie;
	}

	static void WalkTo(PlayerController player, float x) { player.transform.position = new Vector3(x, player.transform.position.y, player.transform.position.z); }

	/// <summary>
	/// The swipe keeps x at 600 while y falls from 500 to 300.
	/// </summary>
	static void SwipeDown() { Program.Run(new[] { "swipe", "600", "500", "600", "300" }); }

	[Fact]
	public void AKilledZombieDropsItsGoldAndAPickUpWhereItFellForThePlayerToTake() {
		GameManager game = LevelTests.Play();
		// A reserved auto-drop chance of 1 makes the kill drop exactly one pick-up next to the
		// coin.
		levels.minReservedAutoDropChance = 1f;
		Zombie zombie = Victim(game.playerController);
		float x = zombie.transform.position.x;
		zombie.DealDamage(1000);
		Engine.Step();
		GoldDrop coin = Object.FindObjectOfType<GoldDrop>();
		GameObject pickUp = LootManager.SceneInstance.ActiveLoot.Single();
		Assert.Equal(x, coin.transform.position.x);
		Assert.Equal(x, pickUp.transform.position.x);
		// Gold is not counted when it drops; it is only counted once the player collects it.
		Assert.Equal(0, game.levelGold);

		WalkTo(game.playerController, x);
		Engine.Run(0.5f);
		// Walking onto the spot collects the coin, which pays between the zombie's min and max
		// gold.
		Assert.InRange(game.levelGold, killed.minGold, killed.maxGold);
		Assert.Equal(game.levelGold.ToString(), LevelTests.Label("TotalGold"));
		SwipeDown();
		Engine.Run(2f);
		Assert.Null(Object.FindObjectOfType<GoldDrop>());
		Assert.Empty(LootManager.SceneInstance.ActiveLoot);
	}

	[Fact]
	public void TableDropsComeFromTheTableTheRatesPickAndOnlyWhileEnableDropIsOn() {
		GameManager game = LevelTests.Play();
		LootManager loot = LootManager.SceneInstance;
		levels.minReservedAutoDropChance = 1f;
		// With drops disabled, DropLootManual adds nothing. The kill's coin and DropCustomLoot
		// still appear.
		loot.enableDrop = false;
		Victim(game.playerController).DealDamage(1000);
		loot.DropLootManual(3);
		Assert.Empty(loot.ActiveLoot);
		Assert.NotNull(Object.FindObjectOfType<GoldDrop>());
		loot.DropCustomLoot("SMG");
		Assert.Single(loot.CustomActiveLoot);

		loot.enableDrop = true;
		string[] Drops(float itemRate, float consumableRate) {
			levels.itemDropRate = itemRate;
			levels.consumableDroprate = consumableRate;
			// The snapshot is taken first so that Except keeps only this call's drops. Their names
			// are then made distinct and sorted.
			GameObject[] before = loot.ActiveLoot;
			loot.DropLootManual(10);
			return loot.ActiveLoot.Except(before).Select(l => l.GetComponent<Loot>().lootName).Distinct().OrderBy(n => n).ToArray();
		}
		// An item rate of 1 with a consumable rate of 0 yields only the coin crate. Reversing the
		// rates yields only consumables.
		Assert.Equal(new[] { "BonusCoinCrate" }, Drops(1f, 0f));
		Assert.Subset(new[] { "BallisticVest", "ChemEx", "HerbalTea", "WhiteFlare" }.ToHashSet(), Drops(0f, 1f).ToHashSet());
		// Of the table's weapons only the one the character owns drops.
		Assert.Equal(new[] { "Pistol" }, Drops(0f, 0f));
	}

	[Fact]
	public void PickingUpAWeaponEquipsItOrAddsItsAmmoWhenItIsAlreadyHeld() {
		GameManager game = LevelTests.Play();
		PlayerController player = game.playerController;
		// The SMG is unlocked first so that picking it up can equip it.
		DataManager.PlayerData.ActiveCharacter.UnlockWeapon("SMG");
		LootManager.SceneInstance.DropCustomLoot("SMG");
		SwipeDown();
		// Single also checks that exactly one of the three slots holds the SMG.
		Weapon smg = new[] { player.defaultWeapon, player.secondaryWeapon, player.tertiaryWeapon }.Single(w => w != null && w.name == "SMG");
		// The swipe down loots and then attacks, which spends a round.
		Assert.Equal(120 - 1, smg.Ammo);

		Engine.Run(0.5f);
		LootManager.SceneInstance.DropCustomLoot("SMG");
		SwipeDown();
		// The second pick-up adds 120 to the 119 left, making 239, and its attack spends one more
		// round, leaving 238.
		Assert.Equal(2 * 120 - 2, smg.Ammo);
		Assert.Empty(LootManager.SceneInstance.CustomActiveLoot);
	}
}
