using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Every kind of player weapon attacks and hurts a zombie; ammo runs down, pick-ups and a
// caught glaive refill it, and a spent weapon gives way to the fallback one.
public class WeaponTests : GameTest {
	/// The level with no zombies about, so each check places its own.
	internal static GameManager Play() {
		GameManager game = LevelTests.Play();
		ZombieManager.SceneInstance.DisableSpawning();
		ZombieManager.SceneInstance.DestroyAllZombies();
		return game;
	}

	/// A zombie standing still the given pixels ahead of the player.
	internal static Zombie ZombieAhead(PlayerController player, int pixels = 60) {
		GameObject[] before = ZombieManager.SceneInstance.ActiveZombies;
		ZombieManager.SceneInstance.SpawnZombieManual("Zombie_Generic", Actor.FacingType.LEFT);
		Zombie zombie = ZombieManager.SceneInstance.ActiveZombies.Except(before).Single().GetComponent<Zombie>();
		zombie.pauseAI = true;
		zombie.transform.position = player.transform.position + player.FacingDirection * PixelUnit.ConvertToWorldUnit(pixels);
		return zombie;
	}

	/// A finger resting on the attack area: the control schemes call Attack every frame.
	internal static void HoldAttack(Func<bool> done, float seconds) {
		for (float t = 0f; t < seconds && !done(); t += Engine.FixedStep) {
			InputManager.SceneInstance.Attack();
			Engine.Step();
		}
	}

	/// A crate of that weapon dropped at the player's feet and looted.
	internal static void PickUp(string weapon) {
		LootManager.SceneInstance.DropCustomLoot(weapon);
		InputManager.SceneInstance.Loot();
	}

	[Fact]
	public void EveryKindOfWeaponHurtsTheZombieAhead() {
		PlayerController player = Play().playerController;
		// One weapon per class: PlayerWeapon (blade, gun), DualWeapon, StunBaton, Spear, Shotgun,
		// Minigun, TurnNBurn, BlowTorch, ReclaimableWeapon, ThrowableWeapon, ProjetileThrow,
		// FireworkLauncher, PlasmaWeapon, PoisonWeapon, WeedKiller, DeathTouchWeapon.
		foreach (string name in new[] { "Machete", "Pistol", "DualPistol", "Baton", "Spear", "Shotgun", "Minigun", "TurnNBurn", "BlowTorch",
			"Bow", "Glaive", "Shuriken", "FireworkLauncher", "PlasmaRifle", "PoisonDart", "WeedKiller", "DeathTouch" }) {
			Zombie zombie = ZombieAhead(player);
			Assert.True(player.Equip(LootManager.SceneInstance.GetWeapon(name)), name);
			Assert.Equal(name, player.activeWeapon.name);
			HoldAttack(() => zombie.Health < zombie.maxHealth, 3f);
			Assert.True(zombie.Health < zombie.maxHealth, name + " did not hurt the zombie");
		}
	}

	[Fact]
	public void DeathTouchReachesPastACorpseToKillTheZombieBehindIt() {
		PlayerController player = Play().playerController;
		Zombie corpse = ZombieAhead(player);
		Zombie zombie = ZombieAhead(player, 150);
		corpse.Kill();
		Assert.True(player.Equip(LootManager.SceneInstance.GetWeapon("DeathTouch")));
		HoldAttack(() => zombie.IsDead, 2f);
		Assert.True(zombie.IsDead);
	}

	[Fact]
	public void AmmoRunsDownPickUpsRefillItAndASpentWeaponGivesWayToTheMachete() {
		DataManager.PlayerData.ActiveCharacter.UnlockWeapon("SMG");
		PlayerController player = Play().playerController;
		PickUp("SMG");
		Weapon smg = player.activeWeapon;
		Assert.Equal(120, smg.Ammo);
		HoldAttack(() => false, 1f);
		int left = smg.Ammo;
		Assert.InRange(left, 100, 119);
		PickUp("SMG");
		Assert.Same(smg, player.activeWeapon);
		Assert.Equal(left + 120, smg.Ammo);

		// A glaive flies out and back and gives its round back when caught.
		Assert.True(player.Equip(LootManager.SceneInstance.GetWeapon("Glaive")));
		Weapon glaive = player.activeWeapon;
		HoldAttack(() => glaive.Ammo < 3, 1f);
		Assert.Equal(2, glaive.Ammo);
		LevelTests.RunUntil(() => glaive.Ammo == 3, 5f);
		Assert.Equal(3, glaive.Ammo);

		// Two shells left: once they are spent the shotgun is dropped and the machete taken up.
		Weapon machete = player.macheteWeapon;
		Assert.True(player.Equip(LootManager.SceneInstance.GetWeapon("Shotgun"), 2));
		Weapon shotgun = player.activeWeapon;
		HoldAttack(() => shotgun.Ammo == 0, 5f);
		Assert.Equal(0, shotgun.Ammo);
		LevelTests.RunUntil(() => player.activeWeapon != shotgun, 2f);
		Assert.Same(machete, player.activeWeapon);
		Assert.Equal(-1, player.IsEquipped("Shotgun"));
		Engine.Step();
		Assert.True(shotgun == null);
	}
}
