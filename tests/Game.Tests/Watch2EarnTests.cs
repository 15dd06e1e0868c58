/*
 * The tests walk through the store's flow by clicking and running time. An offer has to be
 * provided and given time to load before Button_Watch shows, and each finished video raises a
 * prompt that must be dismissed. The gold goes from 5000 before the video to 5025 after the 25
 * reward.
 */
using SponsorPay;
using UnityEngine;
using Xunit;

// The store's watch-to-earn through the ad stand-in, which has no offers unless the test
// provides one: a finished video pays 25 gold, an aborted one nothing.
public class Watch2EarnTests : MenuTest {
	[Fact]
	public void AVideoIsOfferedOnlyWhenAvailableAndPaysWhenWatchedToTheEnd() {
		OpenMenu();
		Click("Button_Store");
		Engine.Run(1.5f);
		Assert.True(Shown("Element_Watch2Earn/Label_Buffering"));
		Assert.False(Shown("Button_Watch"));

		SponsorPayPlugin.TestProvideOffer("CLOSE_FINISHED");
		Engine.Run(2.5f);
		Assert.False(Shown("Element_Watch2Earn/Label_Buffering"));
		Click("Button_Watch");
		Engine.Run(1.1f);
		Assert.Equal(5025, DataManager.PlayerData.Gold);
		Assert.Equal("5,025", Label("Label_Coins"));
		Assert.Equal("HERE'S YOUR 25 GOLD!", Prompt);
		Click("Button_Yes");
		Assert.Null(Prompt);
		Assert.True(Shown("Element_Watch2Earn/Label_Buffering"));

		SponsorPayPlugin.TestProvideOffer("CLOSE_ABORTED");
		Engine.Run(2.5f);
		Click("Button_Watch");
		Engine.Run(1.1f);
		// An aborted video only raises this prompt and leaves the gold at 5025.
		Assert.Equal("YOU MUST COMPLETE THE AD TO RECIEVE YOUR REWARD", Prompt);
		Assert.Equal(5025, DataManager.PlayerData.Gold);
	}

	[Fact]
	public void AfterTheMenuIsLoadedAgainAFinishedVideoPaysOnce() {
		// The menu is loaded twice in one test. The check 5025 + 25 × i makes the second pass
		// reach 5050, so each load pays the reward once and does not pay it again.
		for (int i = 0; i < 2; i++) {
			OpenMenu();
			Click("Button_Store");
			Engine.Run(1.5f);
			SponsorPayPlugin.TestProvideOffer("CLOSE_FINISHED");
			LevelTests.RunUntil(() => Shown("Button_Watch"), 3f);
			Click("Button_Watch");
			Engine.Run(1.1f);
			Assert.Equal(5025 + 25 * i, DataManager.PlayerData.Gold);
			Click("Button_Yes");
		}
	}
}
