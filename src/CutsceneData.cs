using System;
using UnityEngine;

/// <summary>
/// One cutscene: its name and its frames in play order.
/// </summary>
[Serializable]
public class CutsceneData {
	public string cutsceneName = "Cutscene";
	public Texture2D[] cutsceneTextures = new Texture2D[0];

	public Texture2D[] GetCutsceneTextures() {
		return cutsceneTextures;
	}
}
