/*
 * Plays a level and reads the HUD's labels, slot icons, health slider, damage edge and floating
 * texts while kills, gold, loot, hits and spawns drive them. Changes are made by calling game and
 * zombie methods directly, and simulated time checks that shown elements fade.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The HUD GameManager puts up, fed by the session (kills, streak, gold, ammo, weapon slots,
// health, damage edges) and the floating texts over the level.
public class HudTests : GameTest {
	static bool Shown(string name) { return GameObject.Find(name) != null; }

	/// <summary>
	/// Finds the sprite shown in the given weapon slot, counting slots from 1.
	/// </summary>
	static string SlotIcon(int slot) { return GameObject.Find("WeaponSlots/Slot" + slot + "/Icon").GetComponent<Image>().sprite.name; }

	static string[] FloatingTexts() { return Object.FindObjectsOfType<UILabel>().Select(l => l.text).ToArray(); }

	[Fact]
	public void HudFollowsKillsStreakGoldAmmoAndWeaponSlots() {
		GameManager game = LevelTests.Play();
		game.playerController.SetImmunityTimer(60f);  // no zombie hit stops the attack below
		Assert.Equal("0", LevelTests.Label("Kills"));
		Assert.Equal("0", LevelTests.Label("TotalGold"));
		// The starting Machete shows "inf." ammo, and no streak is shown until the first kill.
		Assert.Equal("inf.", LevelTests.Label("Ammo"));
		Assert.False(Shown("KillStreak"));
		Assert.True(Shown("ControlsOverlay_Simple"));
		Assert.Equal("Icon_Machete", SlotIcon(1));
		Assert.Equal("Icon_Pistol", SlotIcon(2));
		Assert.True(Shown("Slot1/Selected") && !Shown("Slot2/Selected") && !Shown("Slot3"));

		LevelTests.RunUntil(() => ZombieManager.SceneInstance.ActiveZombies.Length > 0, 5f);
		Zombie zombie = ZombieManager.SceneInstance.ActiveZombies[0].GetComponent<Zombie>();
		// Damage equal to maxHealth kills the zombie, which sets kills and streak to 1; the streak
		// label goes within 5.5 s.
		zombie.DealDamage(zombie.maxHealth, game.playerController.activeWeapon);
		game.NotifyGoldLooted(25);
		Assert.Equal("1", LevelTests.Label("Kills"));
		Assert.Equal("1", LevelTests.Label("KillStreak"));
		Assert.Equal("25", LevelTests.Label("TotalGold"));
		Engine.Run(5.5f);
		Assert.False(Shown("KillStreak"));

		// Looting the SMG fills slot 3 and selects it with 120 rounds; one attack leaves 119.
		LootManager.SceneInstance.DropCustomLoot("SMG");
		InputManager.SceneInstance.Loot();
		Assert.Equal("120", LevelTests.Label("Ammo"));
		Engine.Step();
		Assert.Equal("Icon_SMG", SlotIcon(3));
		Assert.True(Shown("Slot3/Selected") && !Shown("Slot1/Selected"));
		InputManager.SceneInstance.Attack();
		Assert.Equal("119", LevelTests.Label("Ammo"));
	}

	[Fact]
	public void DamageAndMessagesShowOnTheHudAndFadeAway() {
		GameManager game = LevelTests.Play();
		Image edge = GameObject.Find("DamageLeft").GetComponent<Image>();
		Assert.Equal(0f, edge.color.a);
		game.playerController.DealDamage(40);
		Engine.Step();
		// The 40 damage leaves the slider at 0.6, and the left edge's alpha rises above 0.2.
		Assert.Equal(0.6f, GameObject.Find("PlayerHealth").GetComponent<Slider>().value, 3);
		Assert.True(edge.color.a > 0.2f);

		LevelTests.RunUntil(() => ZombieManager.SceneInstance.ActiveZombies.Length > 0, 5f);
		Zombie zombie = ZombieManager.SceneInstance.ActiveZombies[0].GetComponent<Zombie>();
		// A damage call with true as its third argument shows "CRIT", which is gone after 1.5 s.
		zombie.DealDamage(1, null, true);
		Assert.Contains("CRIT", FloatingTexts());
		Engine.Run(1.5f);
		Assert.DoesNotContain("CRIT", FloatingTexts());

		ZombieManager.SceneInstance.SpawnZombieManual("Zombie_RiotGuard", Actor.FacingType.LEFT);
		Engine.Step();
		// A riot guard's spawn puts its name up as the main message for less than 4.5 s.
		Assert.Equal("RIOT GUARD", LevelTests.Label("MainMessage/Label"));
		Engine.Run(4.5f);
		Assert.False(Shown("MainMessage/Label"));
	}
}
