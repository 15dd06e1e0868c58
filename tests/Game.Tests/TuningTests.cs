/*
 * Each test adds a DatabaseAccessSwitch and runs time past the half second, then reads the static
 * database assets that the download writes into in place. Because the assets are shared, the
 * values read depend on whether the download ran in that test.
 */
using System.Globalization;
using Servers;
using UnityEngine;
using Xunit;

// Half a second after a DatabaseAccessSwitch starts, DatabaseAccess reads the tuning server's
// tables (its fixed host name reaches the stand-in through GAME_HOSTS) into the databases.
public class TuningTests : OnlineTest {
	static WeaponRank PistolRank(int rank) {
		return WeaponDatabase.Asset.GetWeaponData("Pistol").WeaponRanks[rank];
	}

	[Fact]
	public void TheDownloadPutsTheServedValuesIntoTheDatabases() {
		new GameObject("DatabaseAccessSwitch").AddComponent<DatabaseAccessSwitch>();
		Engine.Run(0.4f);
		// At 0.4 s the read has not started, so rank 1 still holds its stored 5. After the
		// download it holds the served 7.
		Assert.Equal(5, PistolRank(1).minDamage);

		Engine.Run(0.2f);
		WeaponRank pistol = PistolRank(1);
		// The seven integer fields of pistol rank 1 are compared in one go, in the order they are
		// listed.
		Assert.Equal(new[] { 300, 7, 12, 420, -1, 30, 3 }, new[] { pistol.goldCost, pistol.minDamage, pistol.maxDamage, pistol.range, pistol.ammo, pistol.knockback, pistol.armoryBulletValues.damage });
		Assert.Equal(3.2f, pistol.speed);
		Assert.Equal(0.05f, pistol.critRate);
		Assert.Equal(15, WeaponDatabase.Asset.GetWeaponData("Machete").WeaponRanks[0].maxDamage);
		Assert.Equal(6, PistolRank(0).minDamage);
		Assert.Equal(12, ZombieDatabase.Asset.GetZombieData("Zombie_Generic").maxHealth);
		Assert.Equal(6, ZombieDatabase.Asset.GetZombieData("Zombie_Generic").maxGold);
		SkillData vanish = SkillDatabase.Asset.GetSkillData(SkillType.VANISH);
		Assert.Equal(900, vanish.perkRanks[1].goldCost);
		Assert.Equal(1.5f, vanish.PerkRanks[2].modifier);
		Assert.Equal(120, ItemDatabase.Asset.GetItemData("WhiteFlare").goldCost);
		Assert.Equal(220, CharacterDatabase.Asset.GetCharacterData("Talvebex").runSpeedPx);
	}

	[Fact]
	public void OnACommaDecimalDeviceTheFractionsStillComeThrough() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		try {
			// fr-FR writes decimals with a comma, yet the served fractions must still come out as
			// 3.2, 0.75 and 1.5. The culture is put back in finally so later tests keep theirs.
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			new GameObject("DatabaseAccessSwitch").AddComponent<DatabaseAccessSwitch>();
			Engine.Run(0.6f);
			Assert.Equal(3.2f, PistolRank(1).speed);
			Assert.Equal(0.75f, ZombieDatabase.Asset.GetZombieData("Zombie_Generic").goldDropChance);
			Assert.Equal(1.5f, SkillDatabase.Asset.GetSkillData(SkillType.VANISH).PerkRanks[2].modifier);
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void WithTheTuningServerDownTheDatabasesKeepTheirValues() {
		// With the local servers stopped, the read gets nothing and the checked values keep their
		// stored 5, 10 and 100 rather than the served 7, 12 and 120.
		LocalServers.Stop();
		new GameObject("DatabaseAccessSwitch").AddComponent<DatabaseAccessSwitch>();
		Engine.Run(1f);
		Assert.Equal(5, PistolRank(1).minDamage);
		Assert.Equal(10, ZombieDatabase.Asset.GetZombieData("Zombie_Generic").maxHealth);
		Assert.Equal(100, ItemDatabase.Asset.GetItemData("WhiteFlare").goldCost);
	}
}
