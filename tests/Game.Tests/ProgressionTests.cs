/*
 * ReturnFromLevel repeats by hand what a level does at its end. It records the report on the
 * profile, sends the report and a routing package that shows the LevelSummary group, and loads the
 * main menu, which reads both. The tests check the profile right away and the summary as it
 * animates. At first the labels show the old values; only after the engine runs do gold, XP, level
 * and the XP bar reach the report's values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Player progression as the level report the level sends back to the main menu shows it: the
// summary with gold, XP, the level-up and its unlocks, then the menu's level and XP bar.
public class ProgressionTests : MenuTest {
	/// What the level does at its end (GameManager.GenerateBattleReport): records the run, sends the
	/// report and the routing to the summary; then the main menu loads.
	static void ReturnFromLevel(LevelReport report) {
		// The run is recorded before the menu loads, so the profile already holds the new gold and
		// level when the summary appears.
		DataManager.PlayerData.RecordLevelScore(report);
		LevelReportPackage package = PackageManager.Instance.CreatePackage<LevelReportPackage>("Package_Level_Report");
		package.levelReport = report;
		PackageManager.Instance.SendPackage(package);
		StringsPackage routing = PackageManager.Instance.CreatePackage<StringsPackage>("SceneRouting_Package");
		routing.strings.Add("method:ShowGroup:method-name:LevelSummary:name");
		PackageManager.Instance.SendPackage(routing);
		// Both packages are sent before the load, so the new menu finds them waiting.
		Engine.LoadScene("Menu_Main");
		Engine.Step();
	}

	[Fact]
	public void ALevelUpIsSummedUpWithItsUnlocksAndShownOnTheMenu() {
		ReturnFromLevel(new LevelReport { LevelName = "Level_Farm", CharacterUsed = "Talvebex", Kills = 60, Gold = 150, TotalGold = 150, XPGained = 2400, TotalXP = 2400,
			PlayerLevel = 2, LevelsGained = 1, CurrentXP = 400, XpPercent = 0.15f });
		Assert.Equal(2, DataManager.PlayerData.PlayerLevel);
		Assert.Equal(60, DataManager.PlayerData.Kills);
		// The starting 5000 gold plus the report's 150 gives 5150.
		Assert.Equal(5150, DataManager.PlayerData.Gold);
		Assert.Equal("LEVEL SUMMARY", Label("Label_Title"));
		// The summary first shows the level the player had before the run.
		Assert.Equal("1", Label("Label_PlayerLevel"));

		string[] unlocks = GameObject.Find("Rewards/Grid").GetComponentsInChildren<UnlockSummaryInfo>().Select(u => u.description.text).ToArray();
		Assert.Equal(new[] { "SMG!", "Shotgun!", "Bow!", "Barricade!", "NinjaDash!", "Level_Prison!", "Bully!", "Endurance Training!", "Reflexes!", "Strongman!", "Swordmaster!" }, unlocks);
		Assert.Equal("SMG", Label("Element_UnlockCard/Label_Name"));
		// Each click shows the next card, and a click on the last card closes the cards.
		for (int i = 0; i < unlocks.Length; i++) Click("Button_NextCard");
		Assert.False(Shown("UnlockCards"));

		Engine.Run(8f);
		Assert.Equal("150", Label("Element_LevelSummary/Label_Gold"));
		Assert.Equal("2400", Label("Element_LevelSummary/Label_XP"));
		Assert.Equal("150", Label("Label_TotalGold"));
		Assert.Equal("2", Label("Label_PlayerLevel"));
		// The new XP bar ends at the report's 0.15, checked to three decimals.
		Assert.Equal(0.15f, GameObject.Find("Slider_NewXP").GetComponent<UISlider>().value, 3);
		Assert.False(Shown("BonusGold") || Shown("Tip"));

		Click("Button_Continue");
		Assert.Equal("Level 2", Label("Element_Progression/Label_Rank"));
		// 400 is the XP carried into level 2, and 2600 is what that level needs.
		Assert.Equal("400/2600", Label("Element_Progression/Label_XP"));
		Assert.Equal("60", Label("Element_Progression/Label_Kills"));

		Engine.LoadScene("Menu_Main");
		Engine.Step();
		// Loading the menu again does not apply the report a second time.
		Assert.Equal(60, DataManager.PlayerData.Kills);
		Assert.Equal(5150, DataManager.PlayerData.Gold);
	}

	[Fact]
	public void ARunWithoutALevelUpShowsTheTipAndTheBoostItEarnedUnder() {
		// With the boost active, the summary shows the bonus gold and XP labels and the boost's
		// remaining time.
		DataManager.PlayerData.AddStimBonusTime(1);
		ReturnFromLevel(new LevelReport { LevelName = "Level_Farm", CharacterUsed = "Talvebex", Kills = 10, Gold = 100, BonusGold = 50, TotalGold = 150, XPGained = 200, BonusXP = 100, TotalXP = 300,
			BonusActive = true, PlayerLevel = 1, CurrentXP = 300, PrevXpPercent = 0.05f, XpPercent = 0.15f });
		Assert.True(Shown("Tip"));
		Assert.False(Shown("Rewards") || Shown("UnlockCards"));
		Assert.Equal("50", Label("Label_BonusGold"));
		Assert.Equal("100", Label("Label_BonusXP"));
		Engine.Run(5f);
		// A day minus the seconds already run shows as 0 days, 23 hours and 59 minutes. The check
		// is a prefix match, so the seconds that follow do not matter.
		Assert.StartsWith("0 Day(s) 23 Hour(s) 59 Min(s)", Label("Label_BonusTime"));
		Assert.Equal("1", Label("Label_PlayerLevel"));
		Assert.Equal(0.15f, GameObject.Find("Slider_NewXP").GetComponent<UISlider>().value, 3);
	}
}
