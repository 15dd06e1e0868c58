/*
 * The first test drives the boot scene by simulated time and reads which scene is loaded. The
 * second captures console output to collect the lines the inspector commands print. The real
 * writer is put back in finally, so a failing command cannot leave later tests writing into the
 * capture.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void BootSceneLoadsTheTutorialAfterItsDelayUntilTheWalkthroughIsDone() {
		Engine.LoadScene(Scenes.Boot);
		Engine.Run(1f);
		// The boot scene is still loaded at 1 s and has switched by 2.5 s, so its delay falls
		// between the two.
		Assert.Equal(Scenes.Boot, Application.loadedLevelName);
		Engine.Run(1.5f);
		Assert.Equal("Level_FTUE", Application.loadedLevelName);

		DataManager.PlayerData.SetFTUECompete();
		Engine.LoadScene(Scenes.Boot);
		Engine.Run(2.5f);
		Assert.Equal("Menu_Main", Application.loadedLevelName);
	}

	// The editor's part: an unknown object, component or member is told and changes nothing.
	[Fact]
	public void InspectorCommandsTellWhatTheyCannotFind() {
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			Program.Run(new[] { "add", "Cheats" });
			Program.Run(new[] { "set", "Cheats", "Cheats", "goldIncrease", "5" });
			Program.Run(new[] { "set", "Nobody", "Cheats", "goldIncrease", "7" });
			Program.Run(new[] { "set", "Cheats", "Boss", "Health", "0" });
			Program.Run(new[] { "set", "Cheats", "Cheats", "goldIncrement", "7" });
		} finally {
			Console.SetOut(console);
		}
		// Only lines starting with "?" are kept, since that marker is printed for a failed lookup.
		// The first set succeeded, as goldIncrease then reads 5 and none of the later 7s lands.
		string[] told = output.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("?")).ToArray();
		Assert.Equal(new[] { "? no object named Nobody", "? Cheats has no component Boss", "? Cheats has no member goldIncrement" }, told);
		Assert.Equal(5, GameObject.Find("Cheats").GetComponent<Cheats>().goldIncrease);
	}
}
