/*
 * Reaches the cutscene scene either through a boss-level victory or by sending the info package
 * and loading the scene. It then reads the shown frame and buttons as simulated time passes or
 * skip is clicked. RunUntilMenu waits up to 10 s for Menu_Main to load.
 */
using UnityEngine;
using Xunit;

// A cutscene plays the frames CutsceneDatabase lists for the name the "Package_Cutscene_Info"
// package gives ([cutscene, next scene, allow back, allow skip]), one every 2.5 s with the next
// button flashing, then loads the next scene; skip jumps a frame.
public class CutsceneTests : GameTest {
	/// <summary>
	/// Reads the texture of the first UITexture found; it gives null when none is set.
	/// </summary>
	static string Frame() {
		Texture frame = Object.FindObjectOfType<UITexture>().mainTexture;
		return frame == null ? null : frame.name;
	}

	static bool Shown(string name) { return GameObject.Find(name) != null; }

	static void PlayCutscene(params string[] info) {
		// The package is filled and sent before the scene loads, so the cutscene finds it when it
		// starts.
		StringsPackage package = PackageManager.Instance.CreatePackage<StringsPackage>("Package_Cutscene_Info");
		package.strings.AddRange(info);
		PackageManager.Instance.SendPackage(package);
		Engine.LoadScene(Scenes.Cutscene);
		Engine.Step();
	}

	static void RunUntilMenu() { LevelTests.RunUntil(() => Application.loadedLevelName == "Menu_Main", 10f); }

	[Fact]
	public void BossVictoryCutsceneShowsItsFramesInOrderThenTheMenusLevelSummary() {
		GameManager game = LevelTests.Play();
		game.isBossLevel = true;
		// On a boss level, Victory leads to the cutscene scene; skip is shown but back is not.
		game.StartCoroutine(game.Victory(0f));
		LevelTests.RunUntil(() => Application.loadedLevelName == Scenes.Cutscene, 10f);
		Engine.Step();
		Assert.Equal("BossDefeated_1", Frame());
		Assert.True(Shown("Button_Skip") && !Shown("Button_Back"));

		Engine.Run(2.5f);
		Assert.Equal("BossDefeated_2", Frame());
		// At each frame change, the next button shows its pressed sprite for under 0.3 s.
		Assert.Equal("Button_Next_Pressed", GameObject.Find("Button_Next").GetComponent<UISprite>().spriteName);
		Engine.Run(0.3f);
		Assert.Equal("Button_Next", GameObject.Find("Button_Next").GetComponent<UISprite>().spriteName);
		Engine.Run(2.5f);
		Assert.Equal("BossDefeated_3", Frame());
		Engine.Run(2.5f);
		RunUntilMenu();
		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.True(Shown("Element_LevelSummary"));
	}

	[Fact]
	public void SkipJumpsAFrameAndPastTheLastEndsTheCutscene() {
		PlayCutscene("BossDefeated", "Menu_Main", "true", "true");
		Assert.True(Shown("Button_Skip") && Shown("Button_Back"));
		Program.Run(new[] { "click", "Button_Skip" });
		Assert.Equal("BossDefeated_2", Frame());
		Engine.Run(2f);
		Program.Run(new[] { "click", "Button_Skip" });
		Assert.Equal("BossDefeated_3", Frame());
		// Skipping past the last frame ends the cutscene at once.
		Program.Run(new[] { "click", "Button_Skip" });
		RunUntilMenu();
		Assert.Equal("Menu_Main", Application.loadedLevelName);
	}

	[Fact]
	public void AnUnknownCutsceneGoesStraightOnAndAnIncompletePackagePlaysNothing() {
		PlayCutscene("NoSuchCutscene", "Menu_Main", "false", "false");
		Assert.False(Shown("Button_Skip") || Shown("Button_Back"));
		RunUntilMenu();
		Assert.Equal("Menu_Main", Application.loadedLevelName);

		// With three strings instead of four, no frame plays and the scene stays loaded for 10 s.
		PlayCutscene("BossDefeated", "false", "true");
		Engine.Run(10f);
		Assert.Equal(Scenes.Cutscene, Application.loadedLevelName);
		Assert.Null(Frame());
	}
}
