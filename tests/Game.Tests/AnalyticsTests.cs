using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Tests that read what the analytics, ad and sign-in stand-ins log, as a player would see the
// requests leave the device.
public abstract class LoggedTest : GameTest {
	protected readonly List<string> log = new List<string>();

	protected LoggedTest() {
		Application.logMessageReceived += Logged;
	}

	void Logged(string message, string stackTrace, LogType type) {
		log.Add(message);
	}

	public override void Dispose() {
		Application.logMessageReceived -= Logged;
		base.Dispose();
	}

	protected int Logged(string start) {
		return log.Count(m => m.StartsWith(start));
	}
}

// CustomUpsightManager opens the analytics session, sends the game's events with the
// player's level, asks for the ad placements some events lead to, and follows pause and resume.
public class AnalyticsTests : LoggedTest {
	public AnalyticsTests() {
		new GameObject("CustomUpsightManager").AddComponent<CustomUpsightManager>();
		Engine.Step();
	}

	[Fact]
	public void EventsGoOutWithThePlayerLevelAndSomeAskForAPlacement() {
		Assert.Equal(1, Logged("Upsight: init"));
		Assert.Equal(1, Logged("Upsight: requestAppOpen"));
		Assert.Equal(1, Logged("Kontagent: startSession"));

		CustomUpsightManager.CustomEvent("menu_gun", new Dictionary<string, string> { { "tab", "weapons" } });
		CustomUpsightManager.CustomEvent("decline_revive", new Dictionary<string, string>());
		CustomUpsightManager.CustomEvent("menu_skill", new Dictionary<string, string>());
		Assert.Equal(new[] { "Upsight: sendContentRequest equipment_screen (no content)", "Upsight: sendContentRequest game_over (no content)" },
			log.Where(m => m.StartsWith("Upsight: sendContentRequest")));
		string level = DataManager.PlayerData.PlayerLevel.ToString();
		Assert.Contains("Kontagent: customEvent menu_gun {tab=weapons, event_name=menu_gun, player_level=" + level + "}", log);
		Assert.Contains("Kontagent: customEvent menu_skill {event_name=menu_skill, player_level=" + level + "}", log);
	}

	[Fact]
	public void PauseEndsTheSessionAndResumeReopensIt() {
		log.Clear();
		Engine.Pause(true);
		Assert.Equal(1, Logged("Kontagent: stopSession"));
		Assert.Equal(0, Logged("Upsight: requestAppOpen"));
		Assert.Equal(1, Logged("Upsight: sendContentRequest game_launch"));

		Engine.Pause(false);
		Assert.Equal(1, Logged("Upsight: requestAppOpen"));
		Assert.Equal(1, Logged("Kontagent: startSession"));
		Assert.Equal(2, Logged("Upsight: sendContentRequest game_launch"));
	}
}
