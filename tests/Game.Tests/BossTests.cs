/*
 * Both tests enter TropicoBoss through EnterBossLevel, which starts it with a play command, waits
 * up to 5 s for the scene to load and 1.1 s more, then hands back the level's player. The first
 * drives the boss's health down by hand and follows the level to its end and its reports; the
 * second waits for loot to appear during the boss sequence and checks that none is added once the
 * boss's health is set to zero.
 */
using UnityEngine;
using Xunit;

// The boss level: the player it holds, the boss's sequence and state, its sound, and the victory
// its death brings.
public class BossTests : GameTest {
	static PlayerController EnterBossLevel() {
		Program.Run(new[] { "play", "TropicoBoss" });
		LevelTests.RunUntil(() => Application.loadedLevelName == "TropicoBoss", 5f);
		Engine.Run(1.1f);
		return GameManager.SceneInstance.playerController;
	}

	static int Loot() { return LootManager.SceneInstance.ActiveLoot.Length; }

	[Fact]
	public void TheBossLevelsPlayerBeatsTheBossAndTheLevelEndsInVictory() {
		PlayerController player = EnterBossLevel();
		GameManager game = GameManager.SceneInstance;
		Assert.True(game.isBossLevel);
		Assert.Equal("Talvebex", player.name);
		Assert.Equal(100f, player.Health);
		Assert.Equal("Players", player.transform.parent.name);
		Assert.Equal("BOSS!", LevelTests.Label("LevelTimer"));

		BossManager state = BossManager.SceneInstance;
		Boss boss = state.BossInstance;
		Assert.Equal(500, state.BossMaxHealth);
		// 500 - 120 = 380 leaves the boss alive; a further 400 takes it to -20, below zero, which
		// counts as dead.
		boss.Health -= 120;
		Assert.Equal(380, state.BossHealth);
		Assert.False(state.IsBossDead);
		boss.Health -= 400;
		Assert.True(state.IsBossDead && boss.IsDead);
		Engine.Step();
		Assert.True(AudioController.IsPlaying("BossDead"));
		Assert.False(AudioController.IsPlaying("Boss"));

		LevelTests.RunUntil(() => game.GameDidEnd, 11f);
		Assert.True(game.DidWin);
		Assert.False(InputManager.SceneInstance.IsEnabled);
		Engine.Run(5.5f);
		// 5.5 s after the end, the cutscene package is expected to name BossDefeated and the level
		// report to record the win.
		Assert.Equal("BossDefeated", PackageManager.Instance.RequestPackage<StringsPackage>("Package_Cutscene_Info").strings[0]);
		Assert.True(PackageManager.Instance.RequestPackage<LevelReportPackage>("Package_Level_Report").levelReport.DidWin);
	}

	[Fact]
	public void BossSequenceOpensWithAPauseThenDropsLootUntilTheBossDies() {
		EnterBossLevel();
		Assert.Equal(0, Loot());
		LevelTests.RunUntil(() => Loot() > 0, 10f);
		Assert.True(Loot() > 0);

		BossManager.SceneInstance.BossInstance.Health = 0;
		int drops = Loot();
		Engine.Run(4.5f);
		// Nothing more drops; the player may have picked one up.
		Assert.True(Loot() <= drops);
	}
}
