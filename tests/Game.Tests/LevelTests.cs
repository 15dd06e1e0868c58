/*
 * Drives whole level sessions the way a player would. Play, or the menu's play command, loads a
 * scene. The helpers kill the player or press named buttons. Each test then checks the
 * GameManager's state, the HUD labels, the player's gold and the LevelReportPackage left for the
 * main menu. RunUntil and Engine.Run advance the engine in fixed steps, so each assertion sees the
 * state after exactly the time run. Every report is read only after the menu scene has loaded
 * again.
 */
using System;
using UnityEngine;
using Xunit;

// A level session from setup to its end: the timer, pause, victory, defeat with the revive
// offer (paid or by watching a video), the battle report and the way back to the main menu.
public class LevelTests : GameTest {
	/// Sends the game mode the way the menu does, loads the level and waits out the second before
	/// the controls come on.
	internal static GameManager Play(string mode = null, string level = "Level_Farm") {
		// With no mode, no package is sent and the level starts in its default mode; the survival
		// tests rely on this to get NIGHT_SURVIVAL.
		if (mode != null) {
			StringsPackage package = PackageManager.Instance.CreatePackage<StringsPackage>("GameMode_Package");
			package.strings.Add(mode);
			PackageManager.Instance.SendPackage(package);
		}
		Engine.LoadScene(level);
		// 1.1 seconds is just past the one-second wait before the controls come on, so callers can
		// assert on the HUD and timer at once.
		Engine.Run(1.1f);
		return GameManager.SceneInstance;
	}

	/// <summary>
	/// Steps one fixed step at a time until done returns true or the given seconds of engine time
	/// pass. done is checked before each step, so the loop may take no step at all. A timeout does
	/// not fail, so callers assert the expected state afterwards.
	/// </summary>
	internal static void RunUntil(Func<bool> done, float seconds) {
		for (float t = 0f; t < seconds && !done(); t += Engine.FixedStep) Engine.Step();
	}

	/// <summary>
	/// GameObject.Find returns null for a missing or inactive object, so this throws there; absence
	/// is checked with GameObject.Find directly instead.
	/// </summary>
	internal static string Label(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

	static void Click(string name) { Program.Run(new[] { "click", name }); }

	static void Die(GameManager game) {
		// Clearing the immunity timer makes the 1000 damage count at once, also in the deaths that
		// follow a revive.
		game.playerController.SetImmunityTimer(0f);
		game.playerController.DealDamage(1000);
		// 1.6 seconds lets the death play out until the revive prompt is up, which callers read
		// straight after.
		Engine.Run(1.6f);
	}

	static LevelReport Report() { return PackageManager.Instance.RequestPackage<LevelReportPackage>("Package_Level_Report").levelReport; }

	[Fact]
	public void TimedLevelFromTheMenuEndsInVictoryAndReportsBackToTheMainMenu() {
		Engine.LoadScene("Menu_Main");
		// The level is not loaded by this call itself, so the test waits for the scene name and
		// then for the same 1.1 seconds that Play waits.
		Program.Run(new[] { "play", "Level_Farm", "DAY_TIMED" });
		RunUntil(() => Application.loadedLevelName == "Level_Farm", 5f);
		Engine.Run(1.1f);

		GameManager game = GameManager.SceneInstance;
		Assert.Equal(GameManager.GameType.DAY_TIMED, game.gameType);
		Assert.Equal("Talvebex", game.playerController.name);
		Assert.Equal("Machete", game.playerController.activeWeapon.name);
		Assert.Equal("MissileStrike", game.comboLevel1.Name);
		Assert.Equal("4:58", Label("LevelTimer"));
		Assert.Equal("Level_Farm", DataManager.PlayerData.GetLastLevelPlayed().LevelName);

		// Adds the amount that brings LevelTimeSeconds to 1, so the level ends within the 1.5
		// seconds run next.
		game.AddSessionTime(1f - game.LevelTimeSeconds);
		Engine.Run(1.5f);
		Assert.True(game.GameDidEnd && game.DidWin);
		// Input is switched off as soon as the game ends, before the scene changes.
		Assert.False(InputManager.SceneInstance.IsEnabled);
		RunUntil(() => Application.loadedLevelName == "Menu_Main", 10f);

		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.True(Report().DidWin);
		// The mode was sent as DAY_TIMED, but the report stores DAY.
		Assert.Equal("DAY", Report().GameMode);
		Assert.True(DataManager.PlayerData.GetLevelEntry("Level_Farm").LastSession.DidWin);
	}

	[Fact]
	public void DeathOffersTwoPaidRevivesThenOnlyTheSkipAndEndsInDefeat() {
		GameManager game = Play();
		Assert.Equal(GameManager.GameType.NIGHT_SURVIVAL, game.gameType);
		Assert.Equal("SURVIVE!", Label("LevelTimer"));

		Die(game);
		Assert.True(game.playerController.IsDead && game.Paused);
		Assert.Equal("Revive? (2 left)", Label("RevivalPrompt/Prompt"));
		// The first revive costs 1000 of the starting 5000 gold, leaving the 4000 checked below;
		// the second takes 2000 more, down to 2000.
		Assert.Equal("1000", Label("Button_Revive/Label"));
		Click("Button_Revive");
		// A single step is enough for the revive to take effect and for the prompt to close.
		Engine.Step();
		Assert.False(game.playerController.IsDead || game.Paused);
		Assert.Equal(100f, game.playerController.Health);
		Assert.Equal(4000, DataManager.PlayerData.Gold);
		Assert.Null(GameObject.Find("RevivalPrompt"));

		Engine.Run(1.1f);
		Die(game);
		Assert.Equal("Revive? (1 left)", Label("RevivalPrompt/Prompt"));
		Click("Button_Revive");
		Engine.Run(1.1f);
		Assert.Equal(2000, DataManager.PlayerData.Gold);

		Die(game);
		Assert.Equal("No revives left", Label("RevivalPrompt/Prompt"));
		// After two revives the pay button is gone and only Button_SkipRevive remains.
		Assert.Null(GameObject.Find("Button_Revive"));
		Click("Button_SkipRevive");
		Engine.Step();
		// Skipping ends the game at once as a defeat and unpauses it; the menu then loads within
		// 10 seconds.
		Assert.True(game.GameDidEnd && !game.DidWin && !game.Paused);
		RunUntil(() => Application.loadedLevelName == "Menu_Main", 10f);

		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.False(Report().DidWin);
		// revivesUsed is kept on the package itself, not in its LevelReport.
		Assert.Equal(2, PackageManager.Instance.RequestPackage<LevelReportPackage>("Package_Level_Report").revivesUsed);
		// Gold stays at 2000, so the skip costs nothing.
		Assert.Equal(2000, DataManager.PlayerData.Gold);
	}

	[Fact]
	public void ReviveWithoutTheGoldIsRefusedAndTheSkipDropsTheSessionLoot() {
		GameManager game = Play();
		// 5000 minus 4500 leaves 500, less than the 1000 the first revive costs.
		DataManager.PlayerData.SpendGold(4500);
		// The crate is session loot: skipping the revive drops it, so neither the report nor the
		// inventory holds it.
		game.AddSessionItem("BonusCoinCrate");
		Die(game);
		Click("Button_Revive");
		Engine.Step();
		// The refusal opens a confirmation prompt over the revive prompt; confirming closes only
		// that one.
		Assert.Equal("INSUFFICIENT GOLD TO REVIVE.", Label("ConfirmationPrompt/Prompt"));
		Assert.True(game.playerController.IsDead);
		Assert.Equal(500, DataManager.PlayerData.Gold);
		Click("Button_Confirm");
		Engine.Step();
		Assert.Null(GameObject.Find("ConfirmationPrompt"));
		Assert.NotNull(GameObject.Find("RevivalPrompt"));

		Click("Button_SkipRevive");
		RunUntil(() => Application.loadedLevelName == "Menu_Main", 10f);
		Assert.Empty(Report().Loot);
		// The minutes played, here the few seconds before the death.
		Assert.InRange(Report().SessionTime * 60f, 2f, 5f);
		Assert.Equal(0, DataManager.PlayerData.inventory.GetItem("BonusCoinCrate")?.Quantity ?? 0);
	}

	[Fact]
	public void TheVideoReviveWaitsForAnOfferAndWatchingItRevivesOnce() {
		GameManager game = Play();
		Die(game);
		// With no offer, the watch button is still hidden 2.5 seconds after the death, with the
		// buffering label shown in its place.
		Engine.Run(2.5f);
		Assert.Null(GameObject.Find("Button_WatchAd"));
		Assert.Equal("LOADING VIDEO...", Label("Label_Buffering"));

		// Hands the plugin an offer; 2.5 seconds later the buffering label is gone and the button
		// can be pressed.
		SponsorPay.SponsorPayPlugin.TestProvideOffer("CLOSE_FINISHED");
		Engine.Run(2.5f);
		Assert.Null(GameObject.Find("Label_Buffering"));
		Click("Button_WatchAd");
		// Watching revives after a delay, not on the click: the player is still dead here and
		// alive 1.1 seconds later.
		Assert.True(game.playerController.IsDead);
		Engine.Run(1.1f);
		Assert.False(game.playerController.IsDead || game.Paused);
		Assert.Equal(1, game.numRevivesUsed);
		// Unlike the paid revive, gold stays at the starting 5000.
		Assert.Equal(5000, DataManager.PlayerData.Gold);
		Assert.Null(GameObject.Find("RevivalPrompt"));
	}

	[Fact]
	public void PauseStopsTheClockAndTheControlsUntilResumed() {
		GameManager game = Play("DAY");
		Assert.Equal(GameManager.GameType.DAY_TIMED, game.gameType);
		Click("Button_Pause");
		Assert.True(game.Paused);
		Assert.NotNull(GameObject.Find("PauseMenu"));
		float left = game.LevelTimeSeconds;
		Vector3 at = game.playerController.transform.position;
		// Holds a touch at the right edge for a second while paused; neither the position nor the
		// timer may change.
		Program.Run(new[] { "down", "0", "1250", "360" });
		Engine.Run(1f);
		Program.Run(new[] { "up", "0", "1250", "360" });
		Assert.Equal(left, game.LevelTimeSeconds);
		Assert.Equal(at, game.playerController.transform.position);

		Click("Button_Resume");
		Engine.Run(1f);
		Assert.False(game.Paused);
		Assert.Null(GameObject.Find("PauseMenu"));
		// The timer counts down: after one unpaused second, LevelTimeSeconds is more than 0.9
		// below where it was.
		Assert.True(game.LevelTimeSeconds < left - 0.9f);
	}
}
