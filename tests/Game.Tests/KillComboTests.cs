/*
 * Spends every kill combo type through the HUD tray and checks that each has an observable effect.
 * Target is shared by all three tests: it keeps one zombie in the level, stops further spawns and
 * freezes it so every strike lands on the same actor. The first test resets the zombie's position
 * and the baselines before each combo. The other two activate combos directly and check summoned
 * helpers and the end of FocusedRage.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A full kill streak readies the player's kill combo in the HUD tray; spending it strikes the
// zombies, summons a helper or buffs the player.
public class KillComboTests : GameTest {
	/// The level with one tough zombie standing still 150 px ahead of the player; no more come.
	static Zombie Target() {
		Zombie zombie = null;
		// The predicate assigns the first active zombie as it polls, up to 10 s, so zombie is set
		// when the wait ends.
		LevelTests.RunUntil(() => (zombie = ZombieManager.SceneInstance.ActiveZombies.Select(z => z.GetComponent<Zombie>()).FirstOrDefault()) != null, 10f);
		ZombieManager.SceneInstance.DisableSpawning();
		ZombieManager.SceneInstance.PauseAllZombieAI(true);
		// 100000 health keeps the zombie alive through every strike in the loop.
		zombie.maxHealth = 100000;
		zombie.Health = zombie.maxHealth;
		return zombie;
	}

	[Fact]
	public void EachKillComboSpentFromTheTrayHasItsEffect() {
		GameManager game = LevelTests.Play();
		PlayerController player = game.playerController;
		Zombie zombie = Target();
		Transform helpers = game.etcActorContainer.transform;
		player.DealDamage(40);  // room for the healing
		float zombieHealth = 0f, playerHealth = 0f, damage = 0f, cooldown = 0f;
		int loot = 0;
		// Compares against a baseline refreshed before each combo, so only the current combo's
		// damage counts.
		Func<bool> hurt = () => zombie.Health < zombieHealth;
		Func<bool> Summoned(string name) { return () => helpers.Find(name + "(Clone)") != null; }
		// The strikes that leave zombies burning come last of those that hurt. NinjaDash and
		// LaserTrap have no effect in the code.
		var combos = new (string name, Func<bool> done)[] {
			("AirStrike", hurt), ("MissileStrike", hurt), ("FanOfKunai", hurt), ("FlyingLeap", hurt),
			("NapalmStrike", hurt), ("HellfireStrike", hurt), ("StaticField", hurt),
			("Decoy", () => game.playerDecoy != null), ("AncientDemon", () => game.playerDemon != null),
			("AncientSentry", () => game.playerSentry != null), ("PlasmaShield", () => game.playerPlasmaShield != null),
			("Barricade", () => game.etcActors.Any(a => a.name == "Barricade(Clone)")), ("GunTurret", Summoned("GunTurret")),
			("MeatDecoy", Summoned("MeatDecoy")), ("MeatDecoyBomb", Summoned("MeatDecoyBomb")),
			("CrateBomb", Summoned("CrateBomb")), ("Helicopter", Summoned("Helicopter")),
			("HealingWave", () => player.Health > playerHealth),
			("FocusedRage", () => player.defaultWeapon.maxDamage == 2 * damage && player.defaultWeapon.CooldownDuration == cooldown / 2),
			("BallisticVest", () => player.shield == 50f), ("DeathTouch", () => player.activeWeapon.name == "DeathTouch"),
			("HappyBirthdayTalvebex", () => LootManager.SceneInstance.ActiveLoot.Length > loot),
		};
		// Each combo starts with the zombie 150/240 = 0.625 world units (150 px) in front of the
		// player, its hit immunity cleared and a zero damage-over-time applied. The step that
		// follows lets this settle before the baselines are read.
		foreach (var (name, done) in combos) {
			zombie.transform.position = new Vector3(player.transform.position.x + player.FacingDirection.x * 150f / 240f, zombie.transform.position.y, zombie.transform.position.z);
			zombie.SetImmunityTimer(0f);
			zombie.ApplyDOT(0f, 0f);
			Engine.Step();
			zombieHealth = zombie.Health;
			playerHealth = player.Health;
			damage = player.defaultWeapon.maxDamage;
			cooldown = player.defaultWeapon.CooldownDuration;
			loot = LootManager.SceneInstance.ActiveLoot.Length;

			// With the combo in slot 1, a streak of 50 must ready exactly one tray button, and it
			// must be for this combo.
			game.comboLevel1 = (KillCombo)ScriptableObject.CreateInstance(name);
			game.killStreakCount = 50;
			Assert.Equal(name, HUDControl.SceneInstance.useableButtonTray.buttons.Single().killCombo.Name);
			// ActiveCombo being null right after the click shows the combo was spent at once. Its
			// effect is then awaited for up to 5 s. The FocusedRage check needs damage doubled and
			// cooldown halved, for example 10 damage becoming 20.
			Program.Run(new[] { "click", "UseableButton(Clone)" });
			Assert.Null(player.ActiveCombo);
			LevelTests.RunUntil(done, 5f);
			Assert.True(done(), name);
			Engine.Run(0.5f);
		}
	}

	[Fact]
	public void SummonedHelpersFightTheZombiesInFrontOfThem() {
		GameManager game = LevelTests.Play();
		Zombie zombie = Target();
		// Each helper is summoned straight from its combo and found as a clone in the helper
		// container.
		foreach (string name in new[] { "AncientSentry", "AncientDemon", "GunTurret", "Barricade" }) {
			((KillCombo)ScriptableObject.CreateInstance(name)).Activate();
			Engine.Step();
			Actor helper = game.etcActorContainer.transform.Find(name + "(Clone)").GetComponent<Actor>();
			// The zombie is placed 50/240 world units (50 px) along the helper's facing, and the
			// helper has up to 3 s to hurt it.
			zombie.transform.position = new Vector3(helper.transform.position.x + helper.FacingDirection.x * 50f / 240f, zombie.transform.position.y, zombie.transform.position.z);
			float health = zombie.Health;
			LevelTests.RunUntil(() => zombie.Health < health, 3f);
			Assert.True(zombie.Health < health, name);
			// Disabling the helper keeps it from hitting the zombie during the next helper's
			// check.
			helper.gameObject.SetActive(false);
			// The hit's knockback and immunity wear off before the next helper.
			Engine.Run(1f);
		}
	}

	[Fact]
	public void FocusedRageEndsOnTheWeaponsItBuffedAndLeavesOnePickedUpMeanwhile() {
		// The Shotgun is unlocked so that it can be picked up while the buff is active.
		DataManager.PlayerData.ActiveCharacter.UnlockWeapon("Shotgun");
		PlayerController player = LevelTests.Play().playerController;
		Weapon pistol = player.secondaryWeapon;
		int pistolDamage = pistol.maxDamage;
		((KillCombo)ScriptableObject.CreateInstance("FocusedRage")).Activate();
		// The shotgun's damage is read after pickup, while FocusedRage is still active. After 5.5
		// s the pistol must be back to its own damage and the shotgun must still have what it had
		// when picked up.
		WeaponTests.PickUp("Shotgun");
		Weapon shotgun = player.activeWeapon;
		int shotgunDamage = shotgun.maxDamage;
		Engine.Run(5.5f);
		Assert.Equal(pistolDamage, pistol.maxDamage);
		Assert.Equal(shotgunDamage, shotgun.maxDamage);
	}
}
