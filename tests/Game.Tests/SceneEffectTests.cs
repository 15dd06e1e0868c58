using System.Linq;
using UnityEngine;
using Xunit;

// The effects a level scene holds as the host builds it: the weather, the lightning, the crows
// of the background effect, the fade area the player walks through and the kill box the player walks
// into. Positions are the game's pixels under the level's root.
public class SceneEffectTests : GameTest {
	static Transform Level(string path) { return GameObject.FindGameObjectWithTag("UIRootMain").transform.Find(path); }

	static float PlayerX() { return GameManager.SceneInstance.playerController.transform.localPosition.x; }

	static void WalkRightUntil(System.Func<bool> done) {
		Program.Run(new[] { "down", "0", "1250", "360" });
		LevelTests.RunUntil(done, 10f);
		Program.Run(new[] { "up", "0", "1250", "360" });
	}

	[Fact]
	public void ALevelHasOneWeatherAtMostFlashesLightningSendsCrowsAndFadesItsAreaAroundThePlayer() {
		LevelTests.Play();
		BotTests.NoZombies();
		Assert.True(Level("Weather/WeatherFX").Cast<Transform>().Count(t => t.gameObject.activeSelf) <= 1);

		UISprite flash = Level("Lightning").GetComponent<UISprite>();
		LevelTests.RunUntil(() => flash.alpha > 0.5f, 6f);
		Assert.True(flash.alpha > 0.5f);
		Engine.Run(0.3f);
		Assert.Equal(0f, flash.alpha);

		UISprite fade = Level("FadeArea/FadeSprite").GetComponent<UISprite>();
		WalkRightUntil(() => PlayerX() > 220f);
		Engine.Run(0.6f);
		Assert.Equal(1f, fade.alpha);
		WalkRightUntil(() => PlayerX() > 360f);
		Engine.Run(0.6f);
		Assert.Equal(0f, fade.alpha);

		Transform crows = Level("Background/BackgroundEffect");
		LevelTests.RunUntil(() => crows.childCount > 0, 15f);
		Assert.Equal("CrowFlyBy(Clone)", crows.GetChild(0).name);
	}

	[Fact]
	public void WalkingIntoTheZoosKillBoxEndsInTheRevivePrompt() {
		LevelTests.Play(null, "Level_Zoo");
		BotTests.NoZombies();
		Program.Run(new[] { "down", "0", "30", "360" });
		LevelTests.RunUntil(() => GameObject.Find("RevivalPrompt/Prompt") != null, 6f);
		Assert.Equal("Revive? (2 left)", LevelTests.Label("RevivalPrompt/Prompt"));
	}
}
