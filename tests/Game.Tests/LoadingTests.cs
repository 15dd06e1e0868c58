/*
 * Checks loading through the loading scene against the sheets server that OnlineTest starts.
 * EditSheet changes rows on that server before a load. RunLoading steps the engine until the
 * loading scene has been left. The asserts then read the databases and LoadingManager's history.
 * The history records the scene that was left, so loading it BACKWARD returns there and restores
 * the entry that came before.
 */
using UnityEngine;
using Xunit;

// LoadingManager goes through the loading scene, which syncs the databases from the
// spreadsheet service before it loads the scene asked for; the history leads back.
public class LoadingTests : OnlineTest {
	// Someone edits a row of a sheet at the spreadsheet service.
	static void EditSheet(string sheet, string action, string fields) {
		// The request is not awaited, so the edit reaches the server while later engine steps run.
		new WWW(Servers.LocalServers.SheetsUrl + "?ssid=&sheet=" + sheet + "&action=" + action + "&" + fields);
	}

	static void EditTipsSheet(string name, string content) {
		// The tip text is escaped so that its spaces and punctuation survive in the query string.
		EditSheet("Tips", "SetTipData", "tipname=" + name + "&tipcontent=" + System.Uri.EscapeDataString(content));
	}

	static void RunLoading() {
		Engine.Step();
		// RunWhile gives up after its default five seconds, even if the loading scene is still
		// active.
		RunWhile(() => Application.loadedLevelName == "Menu_Loading");
	}

	[Fact]
	public void LoadingSyncsTheChangedSheetsThenLoadsTheSceneAndHistoryLeadsBack() {
		EditSheet("Items", "SetItemData", "id=WhiteFlare&itemtype=CONSUMABLE&name=White%20Flare&price=120");
		EditSheet("KillCombos", "SetKillComboData", "id=MissileStrike&name=Missile%20Strike&combolevel=1&goldcost=50");
		Engine.LoadScene(Scenes.Boot);
		string earlier = LoadingManager.GetLastLevelHistory();
		LoadingManager.LoadLevel("Menu_Main");
		Engine.Step();
		Assert.Equal("Menu_Loading", Application.loadedLevelName);
		Assert.StartsWith("LOADING", GameObject.Find("Label_Loading").GetComponent<UILabel>().text);

		RunLoading();
		Assert.Equal("Menu_Main", Application.loadedLevelName);
		ItemData flare = Assert.Single(ItemDatabase.Asset.consumables);
		Assert.Equal(("WhiteFlare", 120), (flare.itemName, flare.goldCost));
		KillComboData missile = Assert.Single(KillComboDatabase.Asset.comboDatas);
		Assert.Equal(("MissileStrike", 50), (missile.killComboName, missile.goldCost));
		// The first sync stores the version it downloaded, and the assert expects 1.
		Assert.Equal(1, ItemDatabase.Asset.versionID);
		// The history now holds Boot, the scene left by the forward load.
		Assert.Equal(Scenes.Boot, LoadingManager.GetLastLevelHistory());

		LoadingManager.LoadLevel(LoadingManager.GetLastLevelHistory(), LoadingManager.LoadingDirection.BACKWARD);
		RunLoading();
		Assert.Equal(Scenes.Boot, Application.loadedLevelName);
		Assert.Equal(earlier, LoadingManager.GetLastLevelHistory());
	}

	[Fact]
	public void ARefusedOrUnchangedSyncKeepsTheDatabasesAndStillLoads() {
		EditTipsSheet("Reload", "Reload before the horde arrives.");
		// With a password required, the sync is refused, so the edited tip is not added and the
		// tips stay at 3.
		Servers.LocalServers.SheetsPassword = "secret";
		Engine.LoadScene(Scenes.Boot);
		LoadingManager.LoadLevel("Menu_Main");
		RunLoading();
		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.Equal(3, TipDatabase.Asset.tips.Length);

		Servers.LocalServers.SheetsPassword = string.Empty;
		// With the password cleared and the version set to 1, this load is expected to find
		// nothing new, so the tip count still stays at 3.
		TipDatabase.Asset.versionID = 1;
		LoadingManager.LoadLevelWithoutHistory("Menu_Main");
		RunLoading();
		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.Equal(3, TipDatabase.Asset.tips.Length);
	}
}
