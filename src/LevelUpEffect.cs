using UnityEngine;

/// <summary>
/// Shows the level-up text (the LVLUP floating text) over the player.
/// </summary>
public static class LevelUpEffect {
	public static void PlayLevelUp(int level) {
		FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.LVLUP,
			"LEVEL " + level, GameManager.SceneInstance.playerController.effectAnchor.transform.position);
	}
}
