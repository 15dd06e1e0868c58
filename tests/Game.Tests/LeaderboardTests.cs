/*
 * Drives the main menu's leaderboard prefab against the score server that OnlineTest starts. The
 * constructor puts the prefab under a UIController root and points its ScoreFramework at that
 * server. SendFromAnotherDevice posts rivals' scores straight to the server, and EndLevel submits
 * the player's own score through the summary element. Rows and Row read the active score rows of a
 * grid back as text. Rival scores are posted before EndLevel, and the seconds EndLevel runs give
 * the posts and the summary's query time to finish.
 */
using System.Linq;
using Servers;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// The main menu's leaderboard elements send scores to the score server, read them back
// ranked and set chases on rivals. The menu's leaderboard prefab stands under a UIController;
// other players' scores are posted to the server as their devices would.
public class LeaderboardTests : OnlineTest {
	readonly UIController ui;
	readonly ScoreFramework framework;
	readonly LevelSummaryLeaderboardElement summary;

	public LeaderboardTests() {
		// Unity's local social platform is set as active, so social calls made by the leaderboard
		// elements work without a real platform.
		Social.Active = new Local();
		GameObject root = new GameObject("UIRoot");
		GameObject boards = (GameObject)Object.Instantiate(Resources.Load("Scenes/Menu_Main/Leaderboards"));
		// The prefab is parented under the root that becomes uiRoot, so UIController can reach the
		// prefab's elements by name.
		boards.transform.parent = root.transform;
		ui = root.AddComponent<UIController>();
		ui.uiRoot = root;
		framework = boards.GetComponentInChildren<ScoreFramework>();
		// Without this, the framework would send its requests to whatever URL the prefab holds
		// rather than to the in-process score server.
		framework.rootURL = LocalServers.ScoreUrl;
		// The true flag also searches inactive objects, so the summary element is found even while
		// it is not shown.
		summary = boards.GetComponentInChildren<LevelSummaryLeaderboardElement>(true);
		// This is the name the player's own row shows, which the asserts compare as "Hero".
		DataManager.PlayerData.Name = "Hero";
		Engine.Step();
	}

	/// <summary>
	/// The request is fired and not awaited, so the score only lands during a later engine run.
	/// </summary>
	static void SendFromAnotherDevice(string name, int kills) {
		WWWForm form = new WWWForm();
		// This uses the same table as the report in EndLevel, so both kinds of score end up on one
		// board.
		form.AddField("table", "Level_Farm");
		form.AddField("name", name);
		form.AddField("score", kills);
		form.AddField("characterName", "Talvebex");
		form.AddField("characterLevel", 1);
		new WWW(LocalServers.ScoreUrl + "SendHighScores.php", form);
	}

	void EndLevel(int kills) {
		summary.Show();
		summary.SetData(new LevelReport { LevelName = "Level_Farm", CharacterUsed = "Talvebex", Kills = kills });
		// Two seconds of engine time let the summary post the score and read the ranked board
		// back.
		Engine.Run(2f);
	}

	static string[] Rows(Component grid) {
		// Hidden rows that the grid still holds are skipped. Each row reads as rank, name and
		// score, for example "2 Hero 200".
		return grid.GetComponentsInChildren<LeaderboardScoreElement>(true).Where(r => r.gameObject.activeSelf)
			.Select(r => r.rank.text + " " + r.name.text + " " + r.score.text).ToArray();
	}

	static LeaderboardScoreElement Row(Component grid, string name) {
		// First throws when no active row carries the name.
		return grid.GetComponentsInChildren<LeaderboardScoreElement>(true).First(r => r.gameObject.activeSelf && r.name.text == name);
	}

	[Fact]
	public void TheLevelScoreIsSentAndTheBoardsShowItRanked() {
		SendFromAnotherDevice("Rival", 300);
		SendFromAnotherDevice("Other", 100);
		EndLevel(200);
		// The scores 300, 200 and 100 give ranks 1, 2 and 3, with the player's own score in
		// between.
		Assert.Equal(new[] { "1 Rival 300", "2 Hero 200", "3 Other 100" }, Rows(summary.grid));
		Assert.Equal("FARM", summary.levelNameLabel.text);
		// The player's own row offers no chase button.
		Assert.False(Row(summary.grid, "Hero").chaseButton.gameObject.activeSelf);

		HighScoreLeaderboardElement top = (HighScoreLeaderboardElement)ui.ShowElement("Element_HighScores");
		Engine.Run(0.5f);
		// The high-score element writes ranks with a trailing dot and scores with a leading "- ".
		// The third name is read from the social column.
		Assert.Equal(new[] { "1.", "Rival", "- 300", "2.", "Hero", "3.", "Other" }, new[] { top.globalRank1.text, top.globalName1.text, top.globalScore1.text, top.globalRank2.text, top.globalName2.text, top.globalRank3.text, top.socialName3.text });
	}

	[Fact]
	public void TheLevelSummaryPostsTheLevelsScoreAndListsItsBoard() {
		GameManager game = LevelTests.Play();
		game.killCount = 7;
		// A zero delay ends the level at once with 7 kills, so the game itself must post the
		// score.
		game.StartCoroutine(game.Victory(0f));
		LevelTests.RunUntil(() => Application.loadedLevelName == "Menu_Main", 10f);
		Engine.Run(2f);
		Assert.Equal(new[] { "1 Hero 7" }, Rows(Object.FindObjectOfType<LevelSummaryLeaderboardElement>().grid));
	}

	[Fact]
	public void LowerRepeatsAndOffensiveNamesAreNotSent() {
		// The 150 is lower than the 200 already posted, and the later name is rejected, so only
		// the first score reaches the board.
		EndLevel(200);
		EndLevel(150);
		DataManager.PlayerData.Name = "StupidHero";
		EndLevel(500);
		Assert.Equal(new[] { "1 Hero 200" }, Rows(summary.grid));
	}

	[Fact]
	public void ARivalIsChasedAndShownOnTheChaseTabUntilDropped() {
		SendFromAnotherDevice("Rival", 300);
		EndLevel(200);
		LeaderboardScoreElement rival = Row(summary.grid, "Rival");
		// The click swaps the row's chase button for its unchase button.
		UICamera.Click(rival.chaseButton.gameObject);
		Engine.Run(0.5f);
		Assert.True(rival.unchaseButton.gameObject.activeSelf);
		Assert.False(rival.chaseButton.gameObject.activeSelf);

		LeaderboardElement board = (LeaderboardElement)ui.GetElement("Element_Leaderboard");
		ui.ShowElement("Element_Leaderboard", "chase");
		Engine.Run(0.5f);
		// SendMessage calls SetUserFilterType by name, so the refresh that follows queries the
		// chase filter instead of the global one.
		board.SendMessage("SetUserFilterType", "Chase");
		ui.RefreshElement("Element_Leaderboard");
		Engine.Run(0.5f);
		Assert.True(board.chaseTabElement.gameObject.activeSelf);
		Assert.False(board.globalTabElement.gameObject.activeSelf);
		Assert.Equal(new[] { "1 Rival 300" }, Rows(board.chaseGrid));

		UICamera.Click(Row(board.chaseGrid, "Rival").unchaseButton.gameObject);
		Engine.Run(0.5f);
		// Unchasing removes the rival from the chase list, which leaves no active rows.
		Assert.Empty(Rows(board.chaseGrid));
	}

	[Fact]
	public void ARefreshDuringAnotherQueryWaitsAndThenQueriesItsOwnFilter() {
		SendFromAnotherDevice("Rival", 300);
		SendFromAnotherDevice("Other", 100);
		EndLevel(200);
		UICamera.Click(Row(summary.grid, "Rival").chaseButton.gameObject);
		Engine.Run(0.5f);

		// each first refresh starts a global query; the chase refresh comes while it runs
		summary.Refresh();
		summary.SendMessage("SetUserFilterType", "Chase");
		// This refresh arrives while the first query still runs. The assert below expects it to
		// wait and then query the chase filter.
		summary.Refresh();
		Engine.Run(2f);
		// Only the chased rival is listed, so the chase filter took effect over the global query
		// that was already running.
		Assert.Equal(new[] { "1 Rival 300" }, Rows(summary.grid));

		LeaderboardElement board = (LeaderboardElement)ui.GetElement("Element_Leaderboard");
		ui.ShowElement("Element_Leaderboard", "chase");
		board.SendMessage("SetUserFilterType", "Chase");
		ui.RefreshElement("Element_Leaderboard");
		Engine.Run(1f);
		Assert.Equal(new[] { "1 Rival 300" }, Rows(board.chaseGrid));

		// A refresh is still pending when the high scores open, and they must show all three names
		// all the same.
		ui.RefreshElement("Element_Leaderboard");
		HighScoreLeaderboardElement top = (HighScoreLeaderboardElement)ui.ShowElement("Element_HighScores");
		Engine.Run(1f);
		Assert.Equal(new[] { "Rival", "Hero", "Other" }, new[] { top.globalName1.text, top.globalName2.text, top.globalName3.text });
	}
}
