using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void BootSceneLoadsTheTutorialAfterItsDelayUntilTheWalkthroughIsDone() {
		Engine.LoadScene(Scenes.Boot);
		Engine.Run(1f);
		Assert.Equal(Scenes.Boot, Application.loadedLevelName);
		Engine.Run(1.5f);
		Assert.Equal("Level_FTUE", Application.loadedLevelName);

		DataManager.PlayerData.SetFTUECompete();
		Engine.LoadScene(Scenes.Boot);
		Engine.Run(2.5f);
		Assert.Equal("Menu_Main", Application.loadedLevelName);
	}
}
