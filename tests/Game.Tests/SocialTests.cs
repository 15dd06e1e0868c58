/*
 * Each test starts with the static SocialManager.failedAuthentication cleared, so a failed sign-in
 * cannot carry over from an earlier test. Achievement and FarmScores read back what the platform
 * holds through callbacks, and they need those callbacks to run before the call returns. If
 * Achievement's callback never ran, loaded would stay null and FirstOrDefault would throw.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// SuperSimpleSocialScript turns Play Games on and signs in; SocialManager reports the
// platform achievements PlayerData unlocks, LeaderboardManager the level's kills.
public class SocialTests : LoggedTest {
	public SocialTests() {
		SocialManager.failedAuthentication = false;
	}

	static IAchievement Achievement(string id) {
		IAchievement[] loaded = null;
		Social.LoadAchievements(a => loaded = a);
		return loaded.FirstOrDefault(a => a.id == id);
	}

	static string[] FarmScores() {
		IScore[] loaded = new IScore[0];
		LeaderboardManager.GetLeaderboard(LeaderboardManager.e_leaderboardLevels.FARM, s => loaded = s);
		return loaded.Select(s => s.formattedValue).ToArray();
	}

	[Fact]
	public void SigningInNamesThePlayerAndSendsAchievementsAndScores() {
		new GameObject("SuperSimpleSocialScript").AddComponent<SuperSimpleSocialScript>();
		Engine.Step();
		Assert.Same(PlayGamesPlatform.Instance, Social.Active);
		Assert.True(Social.localUser.authenticated);
		// Exactly one login event is logged, matched by its prefix.
		Assert.Equal(1, Logged("Kontagent: customEvent login {player_id=LocalPlayer,"));

		bool reported = false;
		SocialManager.Instance.ReportAchievementProgress("Wastelander", 1d, ok => reported = ok);
		Engine.Step();
		Assert.True(reported);
		// A progress of 1 is reported back as a percentCompleted of 1.
		Assert.Equal(1d, Achievement("Wastelander").percentCompleted);
		Assert.Equal("LocalPlayer", DataManager.PlayerData.Name);

		LeaderboardManager.RecordScore(LeaderboardManager.e_leaderboardLevels.FARM, 4242);
		Assert.Contains("4242", FarmScores());
	}

	[Fact]
	public void TheBootScenesSocialSessionNamesTheProfileAfterTheSignedInUser() {
		Engine.LoadScene(Scenes.Boot);
		Engine.Step();
		Assert.Equal("LocalPlayer", DataManager.PlayerData.Name);
	}

	[Fact]
	public void AnAchievementWaitsForTheSignInButAScoreIsDropped() {
		PlayGamesPlatform.Activate();
		// The score and the achievement are both sent before the step that completes sign-in. Only
		// the achievement is held until then, while the score is lost.
		LeaderboardManager.RecordScore(LeaderboardManager.e_leaderboardLevels.FARM, 4343);
		SocialManager.Instance.ReportAchievementProgress("Citified", 1d, null);
		Engine.Step();
		Assert.True(Social.localUser.authenticated);
		Assert.NotNull(Achievement("Citified"));
		Assert.DoesNotContain("4343", FarmScores());
	}
}
