/*
 * With always runs before WeaponTests.Play, so the level that loads reads the profile as it was
 * just set. A later With in the same test swaps the active character and the equipped skill, and a
 * fresh Play rebuilds the level with them. The checks then read what the level worked out: a
 * weapon's ammo or cooldown, the player's speed or health, or how far a move carried the player.
 */
using UnityEngine;
using Xunit;

// The skill in a character's skill slot changes what the game works out in the level: the
// rounds a picked-up gun holds, how fast a weapon attacks, the damage taken and dealt, the pistol a
// pick-up turns into, and the flip a move action makes.
public class SkillTests : GameTest {
	/// The character with the skill unlocked at that rank and put in the slot, as the loadout does.
	static PlayerData With(string character, SkillType skill, int rank) {
		// The profile is the shared DataManager one, so this set-up carries into the level loaded
		// next. EquipSkill comes last, after the skill is unlocked and ranked, and the assert
		// makes a refused equip fail here rather than in a later check.
		PlayerData profile = DataManager.PlayerData;
		profile.UnlockCharacter(character);
		profile.SetActiveCharacter(character);
		profile.ActiveCharacter.UnlockSkill(skill);
		profile.ActiveCharacter.SetSkillRank(skill, rank);
		Assert.True(profile.ActiveCharacter.EquipSkill(skill));
		return profile;
	}

	[Fact]
	public void CommandoFillsAPickedUpGunFullerAndNinjaSpeedQuickensTheBlade() {
		With("Talvebex", SkillType.COMMANDO, 1).ActiveCharacter.UnlockWeapon("SMG");
		WeaponTests.Play();
		WeaponTests.PickUp("SMG");
		// Without the skill, WeaponTests shows a picked-up SMG holding 120 rounds, so COMMANDO at
		// rank 1 adds a fifth: 120 × 1.2 = 144.
		Assert.Equal(144, GameManager.SceneInstance.playerController.activeWeapon.Ammo);

		// Rank 0 is the first rank, and the next Play reloads the level with Rae as the active
		// character.
		With("Rae", SkillType.NINJASPEED, 0);
		PlayerController rae = WeaponTests.Play().playerController;
		Assert.Equal("Katana", rae.activeWeapon.name);
		// The expected cooldown is 1 / (2.5 × 1.1) ≈ 0.3636 s, a rate of 2.5 quickened by a tenth,
		// compared to four decimal places.
		Assert.Equal(1f / (2.5f * 1.1f), rae.activeWeapon.CooldownDuration, 4);
	}

	[Fact]
	public void LegDayQuickensTheStepAndEnduranceTrainingTakesAShareOffEveryHit() {
		// No With here: the default profile's active character already has LEGDAY equipped and
		// reads 115. With ENDURANCETRAINING instead it reads 100, so LEGDAY adds 15.
		PlayerController player = WeaponTests.Play().playerController;
		Assert.Equal(SkillType.LEGDAY, DataManager.PlayerData.ActiveCharacter.EquippedSkill);
		Assert.Equal(115, player.MoveSpeed);

		With("Talvebex", SkillType.ENDURANCETRAINING, 2);
		player = WeaponTests.Play().playerController;
		Assert.Equal(100, player.MoveSpeed);
		// Clearing the immunity timer lets the next DealDamage land in full.
		player.SetImmunityTimer(0f);
		player.DealDamage(40);
		// From 100 health, 66 left means 34 was taken from the 40 dealt, so rank 2 took 6 off,
		// which is 15%.
		Assert.Equal(66f, player.Health);
	}

	[Fact]
	public void FocusDoublesTheBladeOnceHealthIsLow() {
		With("Talvebex", SkillType.FOCUS, 1);
		PlayerController player = WeaponTests.Play().playerController;
		player.SetImmunityTimer(0f);
		// With no immunity, 85 damage leaves the player low on health, the condition FOCUS depends
		// on.
		player.DealDamage(85);
		Zombie zombie = WeaponTests.ZombieAhead(player);
		// Setting health to 100 lets the size of the single hit be read as 100 minus what is left.
		zombie.maxHealth = 100;
		zombie.Health = 100f;
		WeaponTests.HoldAttack(() => zombie.Health < 100f, 2f);
		// 16 is the smallest drop that counts as a doubled machete hit, and the message reports
		// the actual hit if it falls short.
		Assert.True(zombie.Health <= 100f - 16f, "a machete hit of " + (100f - zombie.Health));
	}

	[Fact]
	public void DualPistolsTurnAPickedUpPistolIntoTwoThatGiveWayToOneWhenSpent() {
		With("Talvebex", SkillType.DUALPISTOLS, 0);
		PlayerController player = WeaponTests.Play().playerController;
		WeaponTests.PickUp("Pistol");
		DualWeapon dual = player.secondaryWeapon as DualWeapon;
		Assert.Equal("DualPistol", dual.name);
		// Each pistol of the pair starts with its own count of 60.
		Assert.Equal(60, dual.Ammo);
		Assert.Equal(60, dual.DualAmmo);

		// The pick-up lands in the secondary slot, so the swap makes it the active weapon before
		// attacking.
		InputManager.SceneInstance.SwapWeapon(Actor.FacingType.RIGHT);
		Assert.Same(dual, player.activeWeapon);
		WeaponTests.HoldAttack(() => dual.Ammo < 60, 1f);
		// Running on after the first shot shows that one attack spends a round from each count,
		// leaving both at 59.
		Engine.Run(0.2f);
		Assert.Equal(59, dual.Ammo);
		Assert.Equal(59, dual.DualAmmo);

		// Once the rounds are spent, the pair gives way to a single pistol in the secondary slot
		// with ammo -1. That is the same ammo value the tuning tests read for the pistol rank.
		WeaponTests.HoldAttack(() => dual.Ammo == 0, 30f);
		LevelTests.RunUntil(() => player.activeWeapon != dual, 2f);
		Assert.Equal("Pistol", player.activeWeapon.name);
		Assert.Same(player.secondaryWeapon, player.activeWeapon);
		Assert.Equal(-1, player.activeWeapon.Ammo);
	}

	[Fact]
	public void CombatFlipLeapsRaeAwayOnADoubleTapThenRestsAWhile() {
		With("Rae", SkillType.COMBATFLIP, 0);
		// The control scheme is set before Play so the level builds its input with TypeB.
		DataManager.Options.activeControlScheme = "TypeB";
		PlayerController rae = WeaponTests.Play().playerController;
		float x = rae.transform.localPosition.x;
		// Each double tap is followed by 1.3 s so the flip can finish before the distance is
		// measured.
		Program.Run(new[] { "tap", "1000", "100", "2" });
		Engine.Run(1.3f);
		Assert.InRange(rae.transform.localPosition.x - x, 295f, 310f);
		// After the flip, both Rae's collider and the input are back on.
		Assert.True(rae.GetComponent<Collider>().enabled && InputManager.SceneInstance.IsEnabled);

		x = rae.transform.localPosition.x;
		Program.Run(new[] { "tap", "1000", "100", "2" });
		Engine.Run(1.3f);
		// A second double tap right away falls within the rest and moves her less than 10 pixels.
		// After 4 s more, a third carries her the full 295 to 310 pixels from the same x.
		Assert.InRange(rae.transform.localPosition.x - x, 0f, 10f);
		Engine.Run(4f);
		Program.Run(new[] { "tap", "1000", "100", "2" });
		Engine.Run(1.3f);
		Assert.InRange(rae.transform.localPosition.x - x, 295f, 310f);
	}
}
