// Shared test set-up: the engine stand-in is one static world, so tests run one at a time, each
// on a fresh scene, time and data folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest() {
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Environment.SetEnvironmentVariable("GAME_SEED", "1");
		Engine.Reset();
		Scenes.Register();
	}

	public virtual void Dispose() {
		Engine.Reset();
		if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
	}
}
