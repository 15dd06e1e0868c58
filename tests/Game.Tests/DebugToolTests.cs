/*
 * Adds the test components to a running level or menu and checks their effects on game state
 * through keys, clicks and SendMessage. ScoreAdminTests runs an admin panel against a local score
 * server and waits between button presses while the panel reports it is running.
 */
using System;
using System.Collections.Generic;
using Servers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The testers' tools: the cheats' inspector switches and context menu, the on-screen console,
// the HUD's QA buttons and the test components driven by keys and buttons.
public class DebugToolTests : GameTest {
	static void Click(string name) { Program.Run(new[] { "click", name }); }

	static void Key(KeyCode key) { Program.Run(new[] { "key", key.ToString() }); }

	[Fact]
	public void CheatsKeepThePlayerAliveHoldTheClockAndGiveStreakGoldAndBoost() {
		// A timed level ("DAY_TIMED") gives the level clock that pauseTimer holds.
		GameManager game = LevelTests.Play("DAY_TIMED");
		Cheats cheats = new GameObject("Cheats").AddComponent<Cheats>();
		cheats.pauseTimer = true;
		cheats.killStreakOverride = 50;
		cheats.addStimpackDays = 1;
		// One step applies the cheats: a streak of 50 makes MissileStrike ready, and one stimpack
		// day sets the boost to end about 24 h from now.
		Engine.Step();
		Assert.Equal(50, game.killStreakCount);
		Assert.Equal("MissileStrike", game.playerController.ActiveCombo.Name);
		TimeSpan boost = DataManager.PlayerData.Bonus_End_Time - DateTime.Now;
		Assert.InRange(boost.TotalHours, 23.9, 24.1);

		// Immunity is zeroed so the 30 damage lands. A second later health is back at 100, and the
		// clock and the streak are unchanged.
		game.playerController.SetImmunityTimer(0f);
		game.playerController.DealDamage(30);
		float left = game.LevelTimeSeconds;
		Engine.Run(1f);
		Assert.Equal(100f, game.playerController.Health);
		Assert.Equal(left, game.LevelTimeSeconds);
		Assert.Equal(50, game.killStreakCount);

		// SendMessage calls the cheat by name: GiveGold brings gold to 6000, and AddBoost extends
		// the boost by about 60 s.
		cheats.SendMessage("GiveGold");
		Assert.Equal(6000, DataManager.PlayerData.Gold);
		cheats.SendMessage("AddBoost");
		Assert.InRange((DataManager.PlayerData.Bonus_End_Time - DateTime.Now - boost).TotalSeconds, 55, 65);

		cheats.pauseTimer = false;
		// With the timer running again, instantVictory ends the level as a win within 1.5 s.
		cheats.instantVictory = true;
		Engine.Run(1.5f);
		Assert.True(game.GameDidEnd && game.DidWin);
	}

	[Fact]
	public void ConsoleStartsHiddenAndKeepsTheLatestLines() {
		// The console text is static, so it is cleared to keep lines from earlier tests out.
		ConsoleController.consoleTextString = string.Empty;
		ConsoleController console = ConsoleController.SceneInstance;
		Engine.Step();
		Assert.False(console.gameObject.activeSelf);
		for (int i = 1; i <= 17; i++) console.LogText("line " + i);
		Assert.StartsWith("\nline 2;", ConsoleController.consoleTextString);
		Assert.EndsWith("\nline 17;", ConsoleController.consoleTextString);

		console.gameObject.SetActive(true);
		Engine.Step();
		Assert.Equal(ConsoleController.consoleTextString, console.consoleText.text);
	}

	[Fact]
	public void QAButtonsMakeTheStreakTiersReadyLevelUpAndGiveGoldAndLoot() {
		Character talvebex = DataManager.PlayerData.ActiveCharacter;
		// GunTurret goes into combo slot 2 so that the Tier2 button has a combo to make ready.
		talvebex.UnlockKillCombo("GunTurret");
		talvebex.EquipKillCombo(2, "GunTurret");
		GameManager game = LevelTests.Play();
		Assert.Null(GameObject.Find("QATools"));
		// QATools exists but stays hidden until it is activated.
		HUDControl.SceneInstance.QATools.SetActive(true);
		Click("Button_QA_Tier1");
		Assert.Equal("MissileStrike", game.playerController.ActiveCombo.Name);
		Click("Button_QA_Tier2");
		Assert.Equal("GunTurret", game.playerController.ActiveCombo.Name);
		Assert.Equal(2, game.killComboLevel);

		// LevelUp takes the player to level 2 and relabels itself; Gold gives 6000, and Drop makes
		// one loot, a Pistol.
		Click("Button_QA_LevelUp");
		Assert.Equal(2, DataManager.PlayerData.PlayerLevel);
		Assert.Equal("LvL - 2", GameObject.Find("Button_QA_LevelUp/Label").GetComponent<Text>().text);
		Click("Button_QA_Gold");
		Assert.Equal(6000, DataManager.PlayerData.Gold);
		Click("Button_QA_Drop");
		Assert.Single(LootManager.SceneInstance.ActiveLoot);
		Assert.Equal("Pistol", LootManager.SceneInstance.CustomActiveLoot[0].GetComponent<Loot>().lootName);
	}

	[Fact]
	public void KeyAndButtonTestComponentsDoWhatTheySay() {
		GameManager game = LevelTests.Play();
		GameObject tools = new GameObject("TestTools");
		PrefabTest prefabTest = tools.AddComponent<PrefabTest>();
		prefabTest.trigger = KeyCode.Space;
		prefabTest.prefab = (GameObject)Resources.Load("Prefabs/Loot/Crate");
		prefabTest.prefabParent = game.effectContainer;
		WeaponDropper dropper = tools.AddComponent<WeaponDropper>();
		dropper.dropKeys = new[] { new WeaponDropper.WeaponDropKey { dropKey = KeyCode.D, dropName = "SMG" } };
		tools.AddComponent<CoroutineTest>();
		Engine.Step();

		// Space spawns one crate under effectContainer; P pauses and then resumes time; D drops
		// the SMG mapped to it.
		Key(KeyCode.Space);
		Assert.Equal(1, game.effectContainer.transform.childCount);
		Key(KeyCode.P);
		Assert.Equal(0f, Time.timeScale);
		Key(KeyCode.P);
		Assert.Equal(1f, Time.timeScale);
		Key(KeyCode.D);
		Assert.Equal("SMG", LootManager.SceneInstance.CustomActiveLoot[0].GetComponent<Loot>().lootName);

		// TimescaleDebug sets the time scale after one step.
		tools.AddComponent<TimescaleDebug>().Timescale = 0.5f;
		Engine.Step();
		Assert.Equal(0.5f, Time.timeScale);

		ListSortTest sort = tools.AddComponent<ListSortTest>();
		// Only the name and the amount vary between scores.
		Func<string, int, Score> score = (name, amount) => new Score(name, amount, "Talvebex", 1, "", "", "", "", "", "", "", "", "", "", "", 0);
		sort.scores = new List<Score> { score("Bob", 40), score("Ann", 40), score("Cy", 50) };
		sort.Execute();
		// Higher amounts come first; the two scores of 40 come out as Ann, then Bob.
		Assert.Equal(new[] { "Cy", "Ann", "Bob" }, sort.scores.ConvertAll(s => s.Name));
	}

	[Fact]
	public void DurationButtonsSetTheStateSpeedAndTheTesterHighlightsTheOneInUse() {
		// DURATION_MOD is static, so it is restored in finally to keep other tests unaffected.
		float before = ASM.ASM_State.DURATION_MOD;
		var buttons = new SetASMStateDurationMod[2];
		for (int i = 0; i < 2; i++) {
			GameObject go = new GameObject("Button_Speed" + (i + 1));
			UIImageButtonSelected image = go.AddComponent<UIImageButtonSelected>();
			image.target = go.AddComponent<UISprite>();
			image.normalSprite = "Off";
			image.selectedSprite = "On";
			buttons[i] = go.AddComponent<SetASMStateDurationMod>();
			buttons[i].imageButton = image;
			// Button n gets scalar n, so Button_Speed2 gives 2 and sets DURATION_MOD to 2/24.
			buttons[i].scalar = i + 1;
		}
		new GameObject("Tester").AddComponent<ASMStateDurationModTester>().buttons = buttons;
		try {
			Click("Button_Speed2");
			Engine.Step();
			Assert.Equal(2f / 24, ASM.ASM_State.DURATION_MOD, 5);
			// The tester gives the button in use its "On" sprite and leaves the other "Off".
			Assert.Equal("On", buttons[1].imageButton.target.spriteName);
			Assert.Equal("Off", buttons[0].imageButton.target.spriteName);
		} finally {
			ASM.ASM_State.DURATION_MOD = before;
		}
	}
}

// The score-server admin panel (ScoreFrameworkTester's OnGUI buttons in debug mode).
public class ScoreAdminTests : OnlineTest {
	[Fact]
	public void AdminButtonsFillAndEmptyATableAndClearTheRegistration() {
		GameObject panel = new GameObject("ScoreFrameworkTester");
		// The object stays inactive until the fields are set, so the component starts with the
		// local URL and debug mode.
		panel.SetActive(false);
		ScoreFrameworkTester tester = panel.AddComponent<ScoreFrameworkTester>();
		tester.rootURL = LocalServers.ScoreUrl;
		tester.developmentMode = ScoreFramework.DeveloperType.debug;
		tester.resetNames = 5;
		tester.displayOptions = new ScoreFramework.Module();
		tester.scoreScope = new ScoreFramework.ScoreScopeSettings();
		// Registration is set to 1 so that "Null Registration" has something to clear.
		PlayerPrefs.SetInt("nameRegistered", 1);
		panel.SetActive(true);
		Engine.Step();

		Press(tester, "Create Tables");
		// Resetting fills resetNames (5) scores within the min and max reset range; deleting
		// leaves scores null.
		Press(tester, "Reset All Level_Farm");
		Assert.Equal(5, tester.scores.Length);
		Assert.All(tester.scores, s => Assert.InRange(s.ScoreAmount, tester.minResetScore, tester.maxResetScore));
		Press(tester, "Delete All Level_Farm");
		Assert.Null(tester.scores);

		Press(tester, "Null Registration");
		Assert.Equal(0, PlayerPrefs.GetInt("nameRegistered"));
	}

	/// <summary>
	/// Clicks the OnGUI button with that label, then waits while the panel's Running is 1.
	/// </summary>
	static void Press(ScoreFrameworkTester tester, string button) {
		GUI.Click(button);
		Engine.Step();
		RunWhile(() => tester.Running == 1);
	}
}
