/*
 * Drives UnityDataConnector against the in-process sheet server that OnlineTest starts.
 * UpdateGdocsDatabase uploads one database, Working stays true while requests are out, and Sync
 * downloads them all. The tests show a Sync keeping local edits until ResetDatabaseVersions has
 * been called, so each test resets before the Sync it wants to take effect.
 */
using System;
using System.Linq;
using Servers;
using UnityEngine;
using Xunit;

// The admin side of UnityDataConnector: a database goes up to its sheet (clear, one request
// a row, sort), and after a version reset the next sync brings the sheet back down.
public class SheetTests : OnlineTest {
	readonly UnityDataConnector connector;

	public SheetTests() {
		connector = new GameObject("UnityDataConnector").AddComponent<UnityDataConnector>();
		connector.webServiceUrl = LocalServers.SheetsUrl;
		connector.spreadsheetId = "tuning";
		// One step lets the new component start before any coroutine is run on it.
		Engine.Step();
	}

	void Sync() {
		connector.StartCoroutine(connector.UpdateAllLocalDatabases());
		// Runs one second of engine time so the coroutine's requests complete before the asserts.
		Engine.Run(1f);
	}

	[Fact]
	public void UploadedWeaponsComeBackSortedAfterAVersionReset() {
		string[] names = WeaponDatabase.Asset.weaponDatas.Select(w => w.weaponName).ToArray();
		connector.UpdateGdocsDatabase("WeaponDatabase");
		// Uploading twice must not double the rows: the sheet is cleared first, so the names come
		// back once each, sorted ignoring case.
		connector.UpdateGdocsDatabase("WeaponDatabase");
		RunWhile(() => connector.Working);
		Sync();
		Assert.Equal(names.OrderBy(n => n, StringComparer.OrdinalIgnoreCase), WeaponDatabase.Asset.weaponDatas.Select(w => w.weaponName));

		WeaponData pistol = WeaponDatabase.Asset.GetWeaponData("Pistol");
		pistol.weaponRanks[3].maxDamage = 99;
		pistol.description = "Edited";
		// Without a version reset, this download leaves the edit in place.
		Sync();
		Assert.Equal(99, pistol.weaponRanks[3].maxDamage);
		connector.ResetDatabaseVersions();
		Sync();
		// The download updates the existing WeaponData in place rather than replacing the object.
		Assert.Same(pistol, WeaponDatabase.Asset.GetWeaponData("Pistol"));
		Assert.Equal("Never runs dry.", pistol.description);
		Assert.Equal(6, pistol.weaponRanks.Length);
		WeaponRank rank = pistol.weaponRanks[3];
		Assert.Equal(new[] { 3, 750, 6, 11, 9, 17, 400, -1, 30 }, new[] { rank.rank, rank.goldCost, rank.minDamage, rank.maxDamage, rank.minCritDamage, rank.maxCritDamage, rank.range, rank.ammo, rank.knockback });
		Assert.Equal(3.45f, rank.speed);
		Assert.True(WeaponDatabase.Asset.GetWeaponData("Machete").isMeleeWeapon);
	}

	[Fact]
	public void AWrongPasswordUploadsNothing() {
		LocalServers.SheetsPassword = "secret";
		connector.password = "guess";
		// The wrong password makes the upload fail, so the Sync that follows brings nothing back;
		// the edit stays and versionID remains 0.
		connector.UpdateGdocsDatabase("TipDatabase");
		RunWhile(() => connector.Working);
		connector.password = "secret";
		TipDatabase.Asset.tips[0].tipContent = "Edited";
		connector.ResetDatabaseVersions();
		Sync();
		Assert.Equal("Edited", TipDatabase.Asset.tips[0].tipContent);
		Assert.Equal(0, TipDatabase.Asset.versionID);
	}

	[Fact]
	public void TextWithTheSignsOfAQueryComesBackAsItWasSent() {
		// &, +, =, # and % all have meaning in a URL query, so each must survive the upload's
		// encoding.
		string text = "Aim & fire: 1+1=2 #hits, 100% sure";
		TipDatabase.Asset.tips[0].tipContent = text;
		connector.UpdateGdocsDatabase("TipDatabase");
		RunWhile(() => connector.Working);
		TipDatabase.Asset.tips[0].tipContent = "Edited";
		connector.ResetDatabaseVersions();
		Sync();
		Assert.Contains(text, TipDatabase.Asset.tips.Select(t => t.tipContent));
	}

	[Fact]
	public void AFailedDownloadAfterAnotherLeavesTheTipsAlone() {
		Sync();
		string[] tips = TipDatabase.Asset.tips.Select(t => t.tipContent).ToArray();
		LocalServers.SheetsPassword = "secret";
		connector.password = "guess";
		connector.UpdateLocalDatabase("TipDatabase");
		RunWhile(() => connector.Working);
		// The extra 0.2 seconds gives a late failed response time to land before the check.
		Engine.Run(0.2f);
		Assert.Equal(tips, TipDatabase.Asset.tips.Select(t => t.tipContent));
	}
}
