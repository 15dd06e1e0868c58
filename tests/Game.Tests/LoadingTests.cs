using UnityEngine;
using Xunit;

// J2: LoadingManager goes through the loading scene, which syncs the databases from the
// spreadsheet service before it loads the scene asked for; the history leads back.
public class LoadingTests : OnlineTest {
	// Someone edits the Tips sheet at the spreadsheet service.
	static void EditTipsSheet(string name, string content) {
		new WWW(Servers.LocalServers.SheetsUrl + "?ssid=&sheet=Tips&action=SetTipData&tipname=" + name + "&tipcontent=" + System.Uri.EscapeDataString(content));
	}

	static void RunLoading() {
		Engine.Step();
		RunWhile(() => Application.loadedLevelName == "Menu_Loading");
	}

	[Fact]
	public void LoadingSyncsTheChangedSheetThenLoadsTheSceneAndHistoryLeadsBack() {
		EditTipsSheet("Reload", "Reload before the horde arrives.");
		Engine.LoadScene(Scenes.Boot);
		string earlier = LoadingManager.GetLastLevelHistory();
		LoadingManager.LoadLevel("Menu_Main");
		Engine.Step();
		Assert.Equal("Menu_Loading", Application.loadedLevelName);
		Assert.StartsWith("LOADING", GameObject.Find("Label_Loading").GetComponent<UILabel>().text);

		RunLoading();
		Assert.Equal("Menu_Main", Application.loadedLevelName);
		TipData tip = Assert.Single(TipDatabase.Asset.tips);
		Assert.Equal("Reload before the horde arrives.", tip.tipContent);
		Assert.Equal(1, TipDatabase.Asset.versionID);
		Assert.Equal(Scenes.Boot, LoadingManager.GetLastLevelHistory());

		LoadingManager.LoadLevel(LoadingManager.GetLastLevelHistory(), LoadingManager.LoadingDirection.BACKWARD);
		RunLoading();
		Assert.Equal(Scenes.Boot, Application.loadedLevelName);
		Assert.Equal(earlier, LoadingManager.GetLastLevelHistory());
	}

	[Fact]
	public void ARefusedOrUnchangedSyncKeepsTheDatabasesAndStillLoads() {
		EditTipsSheet("Reload", "Reload before the horde arrives.");
		Servers.LocalServers.SheetsPassword = "secret";
		Engine.LoadScene(Scenes.Boot);
		LoadingManager.LoadLevel("Menu_Main");
		RunLoading();
		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.Equal(3, TipDatabase.Asset.tips.Length);

		Servers.LocalServers.SheetsPassword = string.Empty;
		TipDatabase.Asset.versionID = 1;
		LoadingManager.LoadLevelWithoutHistory("Menu_Main");
		RunLoading();
		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.Equal(3, TipDatabase.Asset.tips.Length);
	}
}
