// Shared set-up of the tests that reach the web services: the stand-ins run in-process on a free
// port and the settings point the game at them. A download changes the databases for the rest of
// the run (as for the rest of a session), so they are put back as they were loaded.
using System;
using System.Reflection;
using Servers;
using UnityEngine;

public abstract class OnlineTest : GameTest {
	static readonly string[] settings = { "GAME_HOSTS", "GAME_SHEETS_URL", "GAME_SCORES_URL", "GAME_SHEETS_PASS" };
	readonly ScriptableObject[] databases = { WeaponDatabase.Asset, ZombieDatabase.Asset, SkillDatabase.Asset, ItemDatabase.Asset,
		KillComboDatabase.Asset, CharacterDatabase.Asset, LevelDatabase.Asset, TipDatabase.Asset, LootDatabase.Asset };
	readonly ScriptableObject[] saved;

	protected OnlineTest() {
		LocalServers.Start(0);
		Environment.SetEnvironmentVariable("GAME_HOSTS", LocalServers.GameHosts);
		Environment.SetEnvironmentVariable("GAME_SHEETS_URL", LocalServers.SheetsUrl);
		Environment.SetEnvironmentVariable("GAME_SCORES_URL", LocalServers.ScoreUrl);
		saved = Array.ConvertAll(databases, UnityEngine.Object.Instantiate);
	}

	public override void Dispose() {
		base.Dispose();
		LocalServers.Stop();
		LocalServers.SheetsPassword = string.Empty;
		foreach (string setting in settings) Environment.SetEnvironmentVariable(setting, null);
		for (int i = 0; i < databases.Length; i++) {
			for (Type t = databases[i].GetType(); t != typeof(ScriptableObject); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(databases[i], f.GetValue(saved[i]));
		}
	}

	/// Runs the loop until the condition fails, at most the given seconds.
	protected static void RunWhile(Func<bool> condition, float seconds = 5f) {
		for (float t = 0f; t < seconds && condition(); t += Engine.FixedStep) Engine.Step();
	}
}
