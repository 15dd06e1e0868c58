/*
 * Each test builds a saved profile, then either plays a level or loads the main menu, and steps
 * the engine while it checks quest state, the notice panel and the saved data. Returning sets up
 * the profile as past the tutorial, with quests last given on a chosen date. Because of that date,
 * a test's hand-made quests are not joined by new dailies unless the date is old. Kill makes one
 * kill per frame, so quest counters are updated before the next kill. The Engine.Reset calls come
 * before the checks on what the profile kept.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Daily quests: granted and refilled by date, followed through the level's stats, completed
// with their notice and rewards, saved at the level's end and listed on the leaderboard's quest tab.
public class AchievementTests : GameTest {
	/// Spawns zombies of a type beside the camera and kills each with a hit of the player's weapon.
	internal static void Kill(string zombie, int count) {
		// Each pass spawns one zombie, takes the last entry of ActiveZombies as that zombie, hits
		// it with the player's active weapon and steps a frame so the kill is counted before the
		// next spawn.
		for (int i = 0; i < count; i++) {
			ZombieManager.SceneInstance.SpawnZombieManual(zombie, Actor.FacingType.LEFT);
			GameObject[] active = ZombieManager.SceneInstance.ActiveZombies;
			active[active.Length - 1].GetComponent<Zombie>().DealDamage(10000, GameManager.SceneInstance.playerController.activeWeapon);
			Engine.Step();
		}
	}

	/// The notice panel the HUD or the menu holds.
	static GameObject Notice() { return Achievement_InGame.GetInstance().gameObject; }

	/// <summary>
	/// Reads the uGUI Text on a child path of the notice, such as "Title", "Gold" or "Description".
	/// </summary>
	static string Text(GameObject notice, string child) { return notice.transform.Find(child).GetComponent<Text>().text; }

	/// <summary>
	/// Quest-tab rows use UILabel rather than uGUI Text, so their fields are read through this
	/// helper.
	/// </summary>
	static string Label(Component row, string child) { return row.transform.Find(child).GetComponent<UILabel>().text; }

	/// <summary>
	/// Today's date keeps the menu or level from granting dailies on top of the test's own quests;
	/// the refill test passes a date two days back to make them due again.
	/// </summary>
	static PlayerData Returning(DateTime lastGiven) {
		PlayerData profile = DataManager.PlayerData;
		profile.SetFTUECompete();
		profile.QuestInit = true;
		profile.SetLastQuestGivenDay(lastGiven);
		return profile;
	}

	[Fact]
	public void QuestFollowsTheLevelKillsShowsItsNoticeAndPaysAtTheLevelEnd() {
		PlayerData profile = Returning(DateTime.Now);
		// Needs 30 Zombie_Generic kills on the Farm, paying 150 gold and 200 XP, so its gold can
		// be told apart from the level's own.
		Achievement quest = new Achievement { name = "Zombie Challenge", info = "Kill 30 Zombie zombies", currentLoc = Achievement.e_location.Farm, goldReward = 150, xpReward = 200 };
		quest.requirements.Add(new AchievementReq("Zombie_Generic", 30));
		profile.savedQuest.Add(quest);
		int gold = profile.Gold, xp = profile.CurrentXP;
		GameManager game = LevelTests.Play("DAY_TIMED");
		GameObject notice = Notice();

		// The 29th kill leaves it one short and the 30th completes it, so completion comes when
		// the count reaches countToReach.
		Kill("Zombie_Generic", 29);
		Assert.False(quest.completed);
		Kill("Zombie_Generic", 1);
		Assert.True(quest.completed);
		// The per-level "game_" stat holds this level's count, while the 150 gold waits in
		// levelAchievementGold until the level ends.
		Assert.Equal(30f, AchievementManager.GetInstance().GetValue("game_Zombie_Generic"));
		Assert.Contains(quest, game.completedAchievements);
		Assert.Equal(150, game.levelAchievementGold);
		// After 0.7 s the notice shows the quest with its zombie's icon at y 300; 4.5 s later it
		// has moved to y 400.
		Engine.Run(0.7f);
		Assert.Equal("Zombie Challenge", Text(notice, "Title"));
		Assert.Equal("150", Text(notice, "Gold"));
		Assert.True(notice.transform.Find("Icons/Icon_Zombie_Generic").gameObject.activeSelf);
		Assert.Equal(new Vector3(0f, 300f, 0f), notice.transform.localPosition);
		Engine.Run(4.5f);
		Assert.Equal(new Vector3(0f, 400f, 0f), notice.transform.localPosition);

		// Adds the time the timed level still needs to end, then waits up to 12 s for the main
		// menu.
		game.AddSessionTime(1f - game.LevelTimeSeconds);
		LevelTests.RunUntil(() => Application.loadedLevelName == "Menu_Main", 12f);
		Engine.Step();
		// The gold gained minus the level's own gold must be exactly the quest's 150, so the
		// reward is paid once.
		Assert.Equal(150, DataManager.PlayerData.Gold - gold - game.levelGold);
		LevelReport report = PackageManager.Instance.RequestPackage<LevelReportPackage>("Package_Level_Report").levelReport;
		Assert.Equal(report.TotalXP, DataManager.PlayerData.CurrentXP - xp);
		AchievementSummaryInfo row = Assert.Single(GameObject.Find("Rewards/Grid").GetComponentsInChildren<AchievementSummaryInfo>());
		Assert.Equal("Zombie Challenge", row.title.text);
		// After the reset, the completed quest is gone from the profile and the lifetime "global_"
		// stat kept the 30 kills.
		Engine.Reset();
		Assert.Empty(DataManager.PlayerData.savedQuest);
		Assert.Equal(30f, DataManager.PlayerData.savedStats.Find(s => s.name == "global_Zombie_Generic").value);
	}

	[Fact]
	public void ANoticeQueuedWhileThePanelIsOffShowsWhenItIsBackAndTheNextOneToo() {
		// The first quest completes on the first kill while the panel is off; its notice must wait
		// for the panel and show within 1.5 s of it coming back. The second kill completes the
		// other quest, whose notice follows once the first has had its time.
		Achievement first = new Achievement { name = "General Challenge" }, second = new Achievement { name = "Zombie Challenge" };
		first.requirements.Add(new AchievementReq("kills", 1));
		second.requirements.Add(new AchievementReq("Zombie_Generic", 2));
		Returning(DateTime.Now).savedQuest.AddRange(new[] { first, second });
		LevelTests.Play("DAY_TIMED");
		GameObject notice = Notice();
		notice.SetActive(false);
		Kill("Zombie_Generic", 1);
		notice.SetActive(true);
		Engine.Run(1.5f);
		Assert.Equal("General Challenge", Text(notice, "Title"));
		Kill("Zombie_Generic", 1);
		Engine.Run(5.5f);
		Assert.Equal("Zombie Challenge", Text(notice, "Title"));
	}

	[Fact]
	public void EachLevelFollowsItsOwnAndAnywhereQuestsFromAFreshCount() {
		PlayerData profile = Returning(DateTime.Now);
		Achievement farm = new Achievement { name = "General Challenge", currentLoc = Achievement.e_location.Farm };
		farm.requirements.Add(new AchievementReq("kills", 25));
		Achievement anywhere = new Achievement { name = "Weapon Challenge" };
		anywhere.requirements.Add(new AchievementReq("Machete", 20));
		profile.savedQuest.AddRange(new[] { farm, anywhere });
		LevelTests.Play("DAY_TIMED", "Level_Zoo");
		Kill("Zombie_ZooGoer", 25);
		Assert.False(farm.completed);
		Assert.True(anywhere.completed);

		// Switching to the Farm resets "game_kills" to 0, so the 25 Zoo kills don't carry over and
		// the Farm quest completes exactly on its 25th kill there.
		Program.Run(new[] { "play", "Level_Farm" });
		LevelTests.RunUntil(() => Application.loadedLevelName == "Level_Farm", 5f);
		Engine.Step();
		Assert.Equal(0f, AchievementManager.GetInstance().GetValue("game_kills"));
		Kill("Zombie_Generic", 24);
		Assert.False(farm.completed);
		Kill("Zombie_Generic", 1);
		Assert.True(farm.completed);
	}

	[Fact]
	public void DailyQuestsAreGrantedOnTheFirstRunAndRefilledOncePerDay() {
		DataManager.PlayerData.SetFTUECompete();
		Engine.LoadScene("Menu_Main");
		GameObject notice = Notice();
		GameObject summary = new GameObject("UI - Summary");
		AchievementManager quests = AchievementManager.GetInstance();
		Engine.Run(0.2f);
		Assert.Equal(3, quests.dailies.Count);
		Assert.Same(quests.dailies, DataManager.PlayerData.savedQuest);
		Assert.Equal("", Text(notice, "Title"));
		UnityEngine.Object.Destroy(summary);
		Engine.Run(1f);
		Assert.Equal(quests.dailies[0].name, Text(notice, "Title"));
		Engine.Run(5.5f);
		Assert.Equal(quests.dailies[1].info, Text(notice, "Description"));
		foreach (Achievement daily in quests.dailies) {
			Assert.Single(daily.requirements);
			Assert.InRange(daily.goldReward, 50, 190);
			Assert.False(Achievement.CheckDuplicate(daily, quests.dailies.FindAll(d => d != daily)));
		}

		// With one daily left and the last grant two days back, the next load refills the list to
		// three and stamps today.
		DataManager.PlayerData.savedQuest.RemoveRange(1, 2);
		Returning(DateTime.Now.AddDays(-2)).SaveXML();
		Engine.Reset();
		Engine.LoadScene("Menu_Main");
		quests = AchievementManager.GetInstance();
		Engine.Step();
		Assert.Equal(3, quests.dailies.Count);
		Assert.Equal(DateTime.Now.Date, DataManager.PlayerData.LastQuestGiven.Date);

		// On the same day, a removed daily is not replaced.
		quests.dailies.RemoveAt(0);
		DataManager.PlayerData.SaveXML();
		Engine.Reset();
		Engine.LoadScene("Menu_Main");
		quests = AchievementManager.GetInstance();
		Engine.Step();
		Assert.Equal(2, quests.dailies.Count);
	}

	[Fact]
	public void DailiesForAnotherCharacterOnOneLevelAllHaveARequirementAndAName() {
		PlayerData profile = DataManager.PlayerData;
		profile.SetFTUECompete();
		profile.UnlockCharacter("Rae");
		profile.SetActiveCharacter("Rae");
		profile.LockLevel("Level_FTUE");
		Engine.LoadScene("Menu_Main");
		AchievementManager quests = AchievementManager.GetInstance();
		Engine.Step();
		quests.SendMessage("ConstructNewDaily");
		// Rae has no weapon quests and one level gives no zombie quest, so all four are general ones.
		Assert.Equal(4, quests.dailies.Count);
		foreach (Achievement daily in quests.dailies) {
			Assert.Single(daily.requirements);
			Assert.Equal("General Challenge", daily.name);
		}

		// A lifetime kills quest asks in its text for the kills it counts, none made yet.
		Achievement lifetimeKills = null;
		// Dailies are drawn at random, so up to 200 draws are made until one is a global-scope
		// kills quest.
		for (int i = 0; i < 200 && lifetimeKills == null; i++) {
			quests.dailies.Clear();
			quests.SendMessage("ConstructNewDaily");
			lifetimeKills = quests.dailies.Find(d => d.info.EndsWith(" kills") && d.requirements[0].currentScope == AchievementReq.e_Scope.global);
		}
		Assert.Equal("Get " + lifetimeKills.requirements[0].countToReach + " kills", lifetimeKills.info);
	}

	[Fact]
	public void QuestTabShowsTheQuestsAndASkipReplacesAQuestOncePerDay() {
		Achievement quest = new Achievement { name = "General Challenge", info = "Get 200 kills", currentLoc = Achievement.e_location.Farm, goldReward = 100 };
		quest.requirements.Add(new AchievementReq("kills", 200));
		Returning(DateTime.Now).savedQuest.Add(quest);
		Engine.LoadScene("Menu_Main");
		AchievementManager quests = AchievementManager.GetInstance();
		Engine.Step();
		UIController ui = UIController.SceneInstance;
		LeaderboardElement board = (LeaderboardElement)ui.ShowElement("Element_Leaderboard", "quest");
		board.SendMessage("SetUserFilterType", "Quests");
		ui.RefreshElement("Element_Leaderboard");
		Engine.Run(0.1f);
		LeaderboardQuestElement row = board.questGrid.GetComponentInChildren<LeaderboardQuestElement>();
		Assert.True(board.questTabElement.gameObject.activeSelf);
		Assert.Equal("Get 200 kills", Label(row, "Label_Description"));
		Assert.Equal("100", Label(row, "Gold/Label"));
		Assert.False(row.xpInfo.activeSelf);
		Assert.Equal("Farm", Label(row, "Label_Map"));
		Assert.Equal("achievement_farm", row.locationSprite.spriteName);
		Assert.True(row.transform.Find("Icons/Icon_kills").gameObject.activeSelf);

		// The first skip asks for confirmation and, on yes, replaces the quest with a new daily.
		// It also stamps LastQuestReroll with today and hides the skip button.
		ConfirmationPrompt prompt = ui.ConfirmationPrompt;
		UICamera.Click(row.skip.gameObject);
		Engine.Step();
		Assert.StartsWith("Are you sure you want to skip this quest?", prompt.promptLabel.text);
		prompt.ReplyYes();
		Engine.Run(0.1f);
		Assert.DoesNotContain(quest, quests.dailies);
		Assert.Single(quests.dailies);
		Assert.Equal(DateTime.Now.Date, DataManager.PlayerData.LastQuestReroll.Date);
		Assert.Equal(quests.dailies[0].info, Label(row, "Label_Description"));
		Assert.False(row.skip.gameObject.activeSelf);

		// Calling skipQuest directly after the button is hidden shows that a second skip that day
		// only removes the quest, leaving the list empty and the row hidden.
		row.skipQuest();
		Engine.Step();
		prompt.ReplyYes();
		Engine.Step();
		Assert.Empty(quests.dailies);
		Assert.False(row.gameObject.activeSelf);
	}
}
