/*
 * Equips consumables in PlayerData before a level, then reads the HUD tray and the inventory as
 * tray buttons are pressed or loot is picked up. Near freezes the first zombie at a known
 * distance, so a push or a hit shows up as a change in position or health.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The consumables equipped before a level wait in the HUD tray, one button per kind with the
// uses left; pressing one applies it and spends it from the inventory.
public class ConsumableTests : GameTest {
	/// The first zombie, standing still 100 px ahead of the player.
	static Zombie Near(PlayerController player) {
		Zombie zombie = null;
		// The assignment inside the lambda keeps the zombie found; the wait gives up after 10 s.
		LevelTests.RunUntil(() => (zombie = ZombieManager.SceneInstance.ActiveZombies.Select(z => z.GetComponent<Zombie>()).FirstOrDefault()) != null, 10f);
		// All AI is paused and health is raised to 1000, so no zombie moves or dies on its own
		// while the effects are measured.
		ZombieManager.SceneInstance.PauseAllZombieAI(true);
		zombie.maxHealth = 1000;
		zombie.Health = 1000;
		// Dividing by 240 turns the 100 pixels into world position units; FacingDirection puts the
		// zombie ahead whichever way the player faces.
		zombie.transform.position = new Vector3(player.transform.position.x + player.FacingDirection.x * 100f / 240f, zombie.transform.position.y, zombie.transform.position.z);
		return zombie;
	}

	static string[] Tray() {
		// Each button reads as its consumable's name and stack label, for example "WhiteFlare 2".
		return HUDControl.SceneInstance.useableButtonTray.buttons.Select(b => b.consumable.Name + " " + b.stackLabel.text).ToArray();
	}

	static void Press(int button) {
		// Calls the button's onClick directly, then steps one frame so the effect applies.
		HUDControl.SceneInstance.useableButtonTray.buttons[button].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Engine.Step();
	}

	[Fact]
	public void EquippedConsumablesWaitInTheTrayAndEachPressAppliesOneAndSpendsIt() {
		PlayerData data = DataManager.PlayerData;
		data.inventory.AddItem("PushGenerator", 1);
		data.inventory.AddItem("WhiteFlare", 2);
		// WhiteFlare is equipped twice, and the tray shows it as a single button with 2 uses.
		data.EquipItem("PushGenerator");
		data.EquipItem("WhiteFlare");
		data.EquipItem("WhiteFlare");
		GameManager game = LevelTests.Play();
		Zombie zombie = Near(game.playerController);
		float distance = Mathf.Abs(zombie.transform.position.x - game.playerController.transform.position.x);
		Assert.Equal(new[] { "PushGenerator 1", "WhiteFlare 2" }, Tray());

		// The push stuns at once and moves the zombie farther away within 0.5 s. Its single use
		// leaves the inventory and equip slot 1, and WhiteFlare moves up to become button 0.
		Press(0);
		Assert.True(zombie.asm.IsActive(ASM.ASM_OverrideStateType.STUN));
		Engine.Run(0.5f);
		Assert.True(Mathf.Abs(zombie.transform.position.x - game.playerController.transform.position.x) > distance);
		Assert.Null(data.inventory.GetItem("PushGenerator"));
		Assert.Null(data.EquippedItem1);
		Assert.Equal(new[] { "WhiteFlare 2" }, Tray());

		Press(0);
		Assert.Equal(new[] { "WhiteFlare 1" }, Tray());
		Assert.Equal(1, data.inventory.GetItem("WhiteFlare").Quantity);
		// One equip of WhiteFlare remains after one of the two flares is spent; the last press
		// empties the tray, the inventory and the equips.
		Assert.Single(data.IsItemEquipped("WhiteFlare"));
		Press(0);
		Assert.Empty(Tray());
		Assert.Null(data.inventory.GetItem("WhiteFlare"));
		Assert.Empty(data.IsItemEquipped("WhiteFlare"));
	}

	[Fact]
	public void AConsumablePickedUpActsAtOnceAndLeavesTheTrayAndInventoryAlone() {
		PlayerData data = DataManager.PlayerData;
		data.inventory.AddItem("OrbitalLaser", 1);
		data.EquipItem("OrbitalLaser");
		GameManager game = LevelTests.Play();
		Zombie zombie = Near(game.playerController);
		// Nothing in the tray is pressed: the dropped laser alone hurts the zombie within 10 s.
		// The equipped laser keeps its 1 use in the tray and the inventory.
		LootManager.SceneInstance.DropCustomLoot("OrbitalLaser");
		LevelTests.RunUntil(() => zombie.Health < 1000, 10f);
		Assert.True(zombie.Health < 1000);
		Assert.Empty(LootManager.SceneInstance.CustomActiveLoot);
		Assert.Equal(new[] { "OrbitalLaser 1" }, Tray());
		Assert.Equal(1, data.inventory.GetItem("OrbitalLaser").Quantity);
		Assert.Equal("OrbitalLaser", data.EquippedItem1.itemName);
	}
}
