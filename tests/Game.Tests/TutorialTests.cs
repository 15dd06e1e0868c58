/*
 * Runs the tutorial scenes with the touch and click commands a player gives. Hold walks by
 * pressing an edge, a swipe across the middle attacks, and Button_Continue moves a step on. Shown
 * returns null when the object is absent, so a closed dialog or reminder reads as null. The zombie
 * list is taken fresh from ZombieManager on each read, and killStreakCount is set directly to
 * reach the streak steps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tutorials. The first level walks a new player through moving, fighting, crates and
// waves, each step shown in the dialog box and moved on by the player's own input, before free
// play; the kill streak tutorial stops the game at the first full streak until the missile is
// called in; the main menu's walkthrough ends with the first skill bought.
public class TutorialTests : GameTest {
	static void Run(params string[] words) { Program.Run(words); }

	/// Holds a finger on the screen's left (x 30) or right (x 1250) edge: scheme A walks there.
	static void Hold(float x, float seconds) {
		Run("down", "0", x.ToString(), "360");
		Engine.Run(seconds);
		Run("up", "0", x.ToString(), "360");
	}

	static string Shown(string path) { GameObject go = GameObject.Find(path); return go == null ? null : go.GetComponent<Text>().text; }
	static string Dialog { get { return Shown("DialogBox/Panel/Text"); } }
	static string Reminder { get { return Shown("DialogBox/Reminder"); } }
	static Zombie[] Zombies { get { return ZombieManager.SceneInstance.ActiveZombies.Select(z => z.GetComponent<Zombie>()).ToArray(); } }

	static void KillAll() {
		// Damage equal to maxHealth kills each zombie; the step after it lets the tutorial react
		// before the next count.
		foreach (Zombie zombie in Zombies) zombie.DealDamage(zombie.maxHealth);
		Engine.Step();
	}

	/// Loads the tutorial level and waits out the walk-in until the first step is asked for.
	static GameManager StartTutorial() {
		Engine.LoadScene("Level_FTUE");
		// Waits up to 10 seconds for the first reminder to appear.
		LevelTests.RunUntil(() => Reminder != null, 10f);
		return GameManager.SceneInstance;
	}

	[Fact]
	public void FirstLevelMovesOnAtEachStepTheyAreTaughtThenPlaysFreeAndReturnsToTheMenu() {
		GameManager game = StartTutorial();
		PlayerController player = game.playerController;
		// The player stands near x 0 when the first step is asked for.
		Assert.InRange(player.transform.localPosition.x, -10f, 10f);
		Assert.Equal("Move Left to proceed", Reminder);
		Assert.Empty(Zombies);

		// Two seconds at the left edge completes the first step.
		Hold(30, 2f);
		Assert.Equal("John: I feel fine.", Dialog);
		Run("click", "Button_Continue");
		Assert.Equal("Move Right to proceed", Reminder);
		Hold(1250, 2f);
		Assert.Equal("John: Hang on. It looks like I found a friend", Dialog);
		Engine.Run(2f);
		Assert.Equal("Kill the Zombie to proceed", Reminder);
		// At most 12 rounds of walking right and swiping, about 0.8 seconds each, until the zombie
		// is dead.
		for (int i = 0; i < 12 && Zombies.Length > 0; i++) {
			Hold(1250, 0.3f);
			Run("swipe", "500", "360", "700", "360");
			Engine.Run(0.5f);
		}
		Assert.Empty(Zombies);

		Assert.Equal("Pick up the crate to proceed", Reminder);
		Run("click", "Button_Continue");
		// Continuing at the crate step turns auto loot on in the options.
		Assert.True(DataManager.Options.autoLootOn);
		Hold(30, 1.5f);
		// Walking left starts a wave of 3; killing them brings 7 more, and killing those moves on
		// to the dialog.
		Assert.Equal(3, Zombies.Length);
		KillAll();
		Assert.Equal(7, Zombies.Length);
		KillAll();
		Assert.StartsWith("Base: We’ll drop more weapons", Dialog);
		Run("click", "Button_Continue");
		Hold(30, 1.5f);
		Assert.Equal("Survive", Reminder);
		// At the Survive step spawning is still off; only Continue turns on spawning and loot
		// drops.
		Assert.False(ZombieManager.SceneInstance.IsSpawningEnabled());
		Run("click", "Button_Continue");
		Assert.True(ZombieManager.SceneInstance.IsSpawningEnabled() && LootManager.SceneInstance.enableDrop);
		LevelTests.RunUntil(() => Zombies.Length > 0, 5f);
		Assert.NotEmpty(Zombies);

		// Ends the level the way the LevelTests timed case does; the tutorial then returns to the
		// menu without leaving a level report.
		game.AddSessionTime(1f - game.LevelTimeSeconds);
		LevelTests.RunUntil(() => Application.loadedLevelName == "Menu_Main", 15f);
		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.Null(PackageManager.Instance.RequestPackage<LevelReportPackage>("Package_Level_Report"));
	}

	[Fact]
	public void EachStepRefusesTheOtherControlsAndExplainsWhy() {
		GameManager game = StartTutorial();
		PlayerController player = game.playerController;
		float x = player.transform.localPosition.x;
		Hold(1250, 1f);
		// Walking right during the left step is refused: x is unchanged, the dialog explains why
		// and the tutorial overlay is up.
		Assert.Equal(x, player.transform.localPosition.x);
		Assert.Equal("Base: Let’s take it slow. Try walking to the left first.", Dialog);
		Assert.True(GameObject.Find("PopupOverlay_Tutorial") != null);
		Run("swipe", "500", "360", "700", "360");
		// A swipe does not attack at this step either.
		Assert.False(player.asm.IsActive(ASM.ASM_ActionStateType.ATTACK));

		Hold(30, 2f);
		Run("click", "Button_Continue");
		x = player.transform.localPosition.x;
		Hold(30, 1f);
		// After the left step, walking left again is refused until the right step is done.
		Assert.Equal(x, player.transform.localPosition.x);
		Hold(1250, 2f);
		Assert.Equal("John: Hang on. It looks like I found a friend", Dialog);
		x = player.transform.localPosition.x;
		Hold(30, 0.5f);
		Assert.Equal(x, player.transform.localPosition.x);
		Run("swipe", "500", "360", "700", "360");
		// At the zombie step, walking left is still refused but attacking is allowed.
		Assert.True(player.asm.IsActive(ASM.ASM_ActionStateType.ATTACK));
	}

	[Fact]
	public void KillStreakTutorialStopsThePlayAtTheFirstFullStreakUntilTheMissileIsCalledIn() {
		GameManager game = StartTutorial();
		Assert.Null(GameObject.Find("Button_Missile"));
		// The missile button is absent at first, so this click does nothing and the kill streak
		// flag stays false.
		Run("click", "Button_Missile");
		Assert.False(DataManager.PlayerData.flags_ftue.GetValue<bool>(PlayerData.KEY_FTUE_KILL_STREAK_COMPLETE));
		// Setting the count alone, with no engine step, brings up the dialog and pauses the game
		// at 45.
		game.killStreakCount = 45;
		Assert.StartsWith("Base: Wow! You’re on a roll!", Dialog);
		Assert.True(game.Paused);
		Run("click", "Button_Continue");
		Assert.False(game.Paused);

		// At 50 the reminder replaces Continue, the timer stops and input is off; the missile
		// button appears only after the next step.
		game.killStreakCount = 50;
		Assert.Equal("Tap the missile to the right to call in your killstreak!", Reminder);
		Assert.Null(GameObject.Find("Button_Continue"));
		Assert.True(game.stopTimer && !InputManager.SceneInstance.IsEnabled);
		Engine.Step();
		Assert.NotNull(GameObject.Find("Button_Missile"));
		Assert.Equal("MissileStrike", game.playerController.ActiveCombo.Name);

		Run("click", "Button_Missile");
		// Calling in the missile completes the tutorial, restores the timer, input and spawning,
		// clears the combo and resets the streak.
		Assert.True(DataManager.PlayerData.flags_ftue.GetValue<bool>(PlayerData.KEY_FTUE_KILL_STREAK_COMPLETE));
		Assert.Null(Reminder);
		Assert.Null(GameObject.Find("Button_Missile"));
		Assert.False(game.stopTimer);
		Assert.True(InputManager.SceneInstance.IsEnabled && ZombieManager.SceneInstance.IsSpawningEnabled());
		Assert.Null(game.playerController.ActiveCombo);
		Assert.Equal(0, game.killStreakCount);
		// Beside the combo's own strike, the call brings three, two seconds apart; each missile
		// is gone soon after its blast.
		Engine.Run(2.2f);
		Assert.Equal(2, Object.FindObjectsOfType<Missile>().Length);
		Engine.Run(4f);
		Assert.Single(Object.FindObjectsOfType<Missile>());

		game.killStreakCount = 45;
		game.killStreakCount = 50;
		// With the flag set, a second streak to 50 neither pauses the game nor stops the timer,
		// but the combo is still granted.
		Assert.False(game.Paused || game.stopTimer);
		Assert.Equal("MissileStrike", game.playerController.ActiveCombo.Name);
	}

	[Fact]
	public void MainMenuWalkthroughHintsUntilTheFirstSkillIsBought() {
		DataManager.PlayerData.LevelPlayerUp();
		Engine.LoadScene("Menu_Main");
		Engine.Step();
		Assert.Equal("Buy a skill in the Armory", Shown("MainTutorial/Hint_Skills"));
		Run("click", "Button_Start");
		Engine.Run(0.6f);
		Run("click", "Button_Armory");
		Run("click", "Button_SkillsTab");
		SkillStoreElementUGUI skill = Object.FindObjectOfType<ArmoryElementUGUI>().GetSkillStoreElement(SkillType.DUALPISTOLS);
		// Invoking the card's own purchase button is enough: the hint goes and KEY_FTUE_COMPLETE
		// is set, with no confirmation run.
		skill.transform.Find("Button_Purchase").GetComponent<Button>().onClick.Invoke();
		Assert.Null(GameObject.Find("MainTutorial/Hint_Skills"));
		Assert.True(DataManager.PlayerData.flags_ftue.GetValue<bool>(PlayerData.KEY_FTUE_COMPLETE));

		// Engine.Reset keeps the saved flag, so the reloaded menu shows no hint.
		Engine.Reset();
		Engine.LoadScene("Menu_Main");
		Engine.Step();
		Assert.Null(GameObject.Find("MainTutorial/Hint_Skills"));
	}
}
