/*
 * MenuTest collects every exception Unity logs while a test runs and fails the test in Dispose if
 * there were any. Its helpers drive the menu: Click goes through Program.Run by object name, Press
 * invokes a button inside a card directly, and Shown, Label and Prompt read the scene.
 * GameObject.Find sees only active objects, so these helpers treat hidden objects as missing.
 * MenuTests uses them to walk the menu's screens, routing, settings, leaderboards and name entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main menu as the host builds it, driven by clicks and swipes; shared by the menu's tests.
public abstract class MenuTest : GameTest {
	readonly List<string> exceptions = new List<string>();

	/// <summary>
	/// The handler is attached in the constructor, so exceptions from the whole test, set-up
	/// included, are collected.
	/// </summary>
	protected MenuTest() { Application.logMessageReceived += Logged; }

	/// Every menu test also fails on an exception the game logged (Unity would only log it).
	public override void Dispose() {
		// The handler is detached before teardown, and the assert comes after base.Dispose, so
		// teardown still runs when the assert fails.
		Application.logMessageReceived -= Logged;
		base.Dispose();
		Assert.Empty(exceptions);
	}

	void Logged(string message, string stackTrace, LogType type) {
		// Only exceptions are gathered; errors and warnings the game logs do not fail the test.
		if (type == LogType.Exception) exceptions.Add(message + stackTrace);
	}

	/// Loads the main menu and leaves its start screen.
	protected void OpenMenu() {
		Engine.LoadScene("Menu_Main");
		Engine.Step();
		Click("Button_Start");
		// 0.6 seconds lets the start screen close before the caller goes on.
		Engine.Run(0.6f);
	}

	protected static void Click(string name) { Program.Run(new[] { "click", name }); }

	/// Clicks a button inside one card or row, as the player's tap on it does.
	protected static void Press(Component card, string button) {
		// Find takes a path relative to the card. If the button is missing, GetComponent is called
		// on null and throws.
		card.transform.Find(button).GetComponent<Button>().onClick.Invoke();
		Engine.Step();
	}

	protected static bool Shown(string name) { return GameObject.Find(name) != null; }

	/// The text of the active uGUI or NGUI label at that path.
	protected static string Label(string path) {
		GameObject go = GameObject.Find(path);
		Text text = go.GetComponent<Text>();
		// uGUI Text is tried first, with NGUI's UILabel as the fallback.
		return text != null ? text.text : go.GetComponent<UILabel>().text;
	}

	/// <summary>
	/// This is null whenever no confirmation prompt is shown.
	/// </summary>
	protected string Prompt { get { return Shown("ConfirmationPrompt_UGUI") ? Label("ConfirmationPrompt_UGUI/Label_Prompt") : null; } }
}

// The menu's elements, groups, tabs, return stack and routing; the loadout, profile, settings
// and name entry on it.
public class MenuTests : MenuTest {
	[Fact]
	public void StartScreenOpensTheMenuAndBackWalksTheReturnStack() {
		Engine.LoadScene("Menu_Main");
		Engine.Step();
		Assert.Equal("TOUCH TO START", Label("Label_Start"));
		Assert.False(Shown("Element_Navigation"));
		Click("Button_Start");
		Engine.Run(0.6f);
		Assert.False(Shown("Element_Start"));
		Assert.Equal("MAIN MENU", Label("Label_Title"));
		// The starting 5000 gold is shown with a thousands separator.
		Assert.Equal("5,000", Label("Label_Coins"));
		Assert.Equal("Level 1", Label("Label_Rank"));
		Assert.Equal("0/2000", Label("Label_XP"));
		Assert.True(Shown("LoadOut/Tab_Gear") && !Shown("LoadOut/Tab_Profile"));
		Assert.False(Shown("Button_Back"));

		Click("Button_Armory");
		Assert.Equal("ARMORY", Label("Label_Title"));
		Assert.False(Shown("Element_Navigation") || Shown("LoadOut"));
		Assert.True(Shown("Element_Armory/Tab_Weapons") && Shown("Button_Back") && Shown("Label_Coins"));
		WeaponStoreElementUGUI smg = Object.FindObjectOfType<ArmoryElementUGUI>().GetWeaponStoreElement("SMG");
		Press(smg, "Button_Upgrade");
		// The upgrade page replaces the armory, which puts a second entry on the return stack.
		Assert.True(Shown("WeaponUpgrade") && !Shown("Element_Armory"));
		Assert.Equal("SMG", Label("WeaponUpgrade/Label_Name"));

		Click("Button_Back");
		Assert.True(Shown("Element_Armory/Tab_Weapons") && !Shown("WeaponUpgrade"));
		// The second Back empties the stack, which brings back the navigation and hides the Back
		// button.
		Click("Button_Back");
		Assert.True(Shown("Element_Navigation") && Shown("LoadOut"));
		Assert.False(Shown("Element_Armory") || Shown("Button_Back"));
	}

	[Fact]
	public void RoutingFromTheLastSceneOpensTheProfileTabWithTheBestRun() {
		DataManager.PlayerData.attributes.SetValue(PlayerData.KEY_HIGH_SCORE, new LevelReport { LevelName = "Level_Farm", CharacterUsed = "Rae", Kills = 42, TotalGold = 300 });
		DataManager.PlayerData.Kills = 120;
		StringsPackage routing = PackageManager.Instance.CreatePackage<StringsPackage>("SceneRouting_Package");
		routing.strings.Add("method:HideAllParents:method");
		routing.strings.Add("method:ShowElement:method-name:LoadOut:name-mainparams:profile:mainparams");
		// The package is sent before the menu loads. The menu then carries out its method strings
		// in order, hiding every parent and then showing LoadOut with "profile".
		PackageManager.Instance.SendPackage(routing);
		Engine.LoadScene("Menu_Main");
		Engine.Step();

		Assert.False(Shown("Element_Start"));
		Assert.True(Shown("LoadOut/Tab_Profile") && !Shown("LoadOut/Tab_Gear"));
		Assert.Equal("120", Label("Label_LifetimeKills"));
		// The best-run card reads the report saved under the high-score key.
		Assert.Equal("Level_Farm Rae 42 300", Label("Element_BestRun/Label_Level") + " " + Label("Element_BestRun/Label_Character") + " " + Label("Element_BestRun/Label_Kills") + " " + Label("Element_BestRun/Label_Gold"));
		Click("Button_GearTab");
		Assert.True(Shown("LoadOut/Tab_Gear") && !Shown("LoadOut/Tab_Profile"));
	}

	[Fact]
	public void SettingsSetTheSavedOptionsAndTheMixerAndResetRestoresTheProfile() {
		DataManager.PlayerData.SpendGold(1000);
		OpenMenu();
		Click("Button_Settings");
		Assert.Equal("SETTINGS", Label("Label_Title"));
		Assert.False(Shown("Button_Quit"));
		OptionsSliderUGUI music = GameObject.Find("Slider_Music").GetComponent<OptionsSliderUGUI>();
		float level;

		// At -10 the slider value reaches the mixer unchanged.
		music.slider.value = -10f;
		music.mainMixer.GetFloat("mxVol", out level);
		Assert.Equal(-10f, DataManager.Options.musicVolume);
		Assert.Equal(-10f, level);
		music.slider.value = -30f;
		music.mainMixer.GetFloat("mxVol", out level);
		Assert.Equal(-30f, DataManager.Options.musicVolume);
		// At -30 the option keeps -30, but the mixer is set to -80.
		Assert.Equal(-80f, level);
		Click("Toggle_Vibration");
		Assert.False(DataManager.Options.vibrationOn);
		Click("Toggle_Vibration");
		Assert.True(DataManager.Options.vibrationOn);

		Assert.Equal("4,000", Label("Label_Coins"));
		Click("Button_ResetData");
		// Reset brings gold back from 4000 to the default 5000 and updates the label.
		Assert.Equal(5000, DataManager.PlayerData.Gold);
		Assert.Equal("5,000", Label("Label_Coins"));
	}

	[Fact]
	public void TheNextControlsButtonSavesSchemeBForTheNextLevel() {
		OpenMenu();
		Click("Button_Settings");
		Assert.Equal("TypeA", Label("Label_Controls"));
		Click("Button_NextControls");
		Assert.Equal("TypeB", Label("Label_Controls"));
		// LoadXML reads the options from disk, so the scheme was saved as soon as the button was
		// clicked.
		Assert.Equal("TypeB", Options.LoadXML().activeControlScheme);
		GameManager game = LevelTests.Play();
		// Under TypeB, a sideways swipe from 900 to 1100 leaves the Pistol as the active weapon.
		Program.Run(new[] { "swipe", "900", "500", "1100", "500" });
		Assert.Equal("Pistol", game.playerController.activeWeapon.name);
	}

	[Fact]
	public void TheLeaderboardsButtonOpensTheBoardsWithTheDaysQuestsAfterTheWalkthrough() {
		DataManager.PlayerData.LevelPlayerUp();
		OpenMenu();
		Click("Button_Armory");
		Click("Button_SkillsTab");
		// The player is levelled up first so that DUALPISTOLS can be bought here.
		Press(Object.FindObjectOfType<ArmoryElementUGUI>().GetSkillStoreElement(SkillType.DUALPISTOLS), "Button_Purchase");
		Click("Button_Back");
		Click("Button_Back");
		Click("Button_Leaderboards");
		Assert.Equal("LEADERBOARDS", Label("Label_Title"));
		Assert.True(Shown("Element_Leaderboard") && !Shown("Element_Navigation"));
		Click("Button_QuestsTab");
		Engine.Run(0.1f);
		Assert.True(Shown("Tab_LeaderboardQuests") && !Shown("Tab_LeaderboardGlobal"));
		// The quests tab lists the first daily quest's text.
		Assert.Equal(AchievementManager.GetInstance().dailies[0].info, Label("Tab_LeaderboardQuests/Grid/Element_LeaderboardQuest/Label_Description"));
	}

	[Fact]
	public void NameEntryKeepsOnlyLettersAndDigits() {
		OpenMenu();
		Click("Button_ProfileTab");
		UIInput input = GameObject.Find("Input_Name").GetComponent<UIInput>();

		input.value = "Zed42";
		input.Submit();
		Assert.Equal("Zed42", DataManager.PlayerData.Name);
		Assert.Null(Prompt);

		input.value = "Zed 42!";
		input.Submit();
		// The rejected name leaves the saved name and the field's label at the last valid value,
		// and a prompt explains why.
		Assert.Equal("Zed42", DataManager.PlayerData.Name);
		Assert.Equal("Zed42", Label("Input_Name/Label_Name"));
		Assert.Equal("Names cannot contain spaces or special characters.", Prompt);
		Click("Button_Yes");
		Assert.Null(Prompt);
	}
}
