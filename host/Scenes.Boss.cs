// The boss level the host builds: the common level layout (BuildLevel) marked as a boss level, the
// player and the boss with its sound. A boss level already contains the player: the active character's
// prefab stands in the players container before the scene wakes, as GameManager.LoadCharacter places it
// in other levels, and GameManager's boss branch only applies the character's stats to it. BossManager,
// the boss state, makes itself when the boss first reports.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	static partial void AddBossScenes(Dictionary<string, System.Action> scenes) {
		scenes["TropicoBoss"] = BuildBossLevel;
	}

	static void BuildBossLevel() {
		Level level = BuildLevel();
		level.gameManager.isBossLevel = true;
		GameObject prefab = CharacterDatabase.Asset.GetCharacterData(DataManager.PlayerData.ActiveCharacter.Name).characterPrefab;
		GameObject player = (GameObject)Object.Instantiate(prefab);
		player.name = prefab.name;
		player.transform.SetParent(level.gameManager.playerContainer.transform, false);

		// Its sequence: a pause, a loot drop, the player-support step and the return to the base state.
		GameObject bossObject = LevelChild(level.root, "Boss", 700f, -120f);
		Boss boss = bossObject.AddComponent<Boss>();
		boss.maxHealth = 500;
		boss.baseSequence = new[] { Boss.e_SequenceIDs.P, Boss.e_SequenceIDs.D, Boss.e_SequenceIDs.S, Boss.e_SequenceIDs.R };

		// Its sound is the boss music ("Boss"); at the boss's death it stops that and plays "BossDead".
		BossAudio audio = bossObject.AddComponent<BossAudio>();
		audio.BossName = "Boss";
		audio.subItem = "Boss";
		audio.loopInterval = 30f;
	}
}
