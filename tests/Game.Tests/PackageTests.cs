using UnityEngine;
using Xunit;

// Packages handed from one scene to the next through PackageManager, between the scenes as
// the host builds them.
public class PackageTests : GameTest {
	[Fact]
	public void TheLevelsSummaryRoutingReplacesTheMenusAndOpensTheLevelSummary() {
		Engine.LoadScene("Menu_Main");
		Engine.Step();
		Program.Run(new[] { "play", "Level_Farm" });
		LevelTests.RunUntil(() => Application.loadedLevelName == "Level_Farm", 5f);
		Engine.Run(1.1f);
		PlayerController player = GameManager.SceneInstance.playerController;
		player.SetImmunityTimer(0f);
		player.DealDamage(1000);
		Engine.Run(1.6f);
		Program.Run(new[] { "click", "Button_SkipRevive" });
		LevelTests.RunUntil(() => Application.loadedLevelName == "Menu_Main", 10f);
		Engine.Step();

		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.Equal("LEVEL SUMMARY", LevelTests.Label("Label_Title"));
		Assert.True(GameObject.Find("Element_LevelSummary").activeSelf);
	}
}
