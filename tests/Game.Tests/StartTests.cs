using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void BootSceneLoadsTheMainMenuAfterItsDelay() {
		Engine.LoadScene(Scenes.Boot);
		Engine.Run(1f);
		Assert.Equal(Scenes.Boot, Application.loadedLevelName);
		Engine.Run(1.5f);
		Assert.Equal("Menu_Main", Application.loadedLevelName);
	}
}
