using System;
using UnityEngine;

/// <summary>
/// Cutscene config, loaded once from Resources.
/// </summary>
public class CutsceneDatabase : ScriptableObject {

	private static CutsceneDatabase _asset;
	public static readonly String path = "Config/" + typeof(CutsceneDatabase);

	public static CutsceneDatabase Asset {
		get {
			if (_asset == null) {
				_asset = Resources.Load(path) as CutsceneDatabase;
			}

			return _asset;
		}
	}

	public CutsceneData[] cutscenes = new CutsceneData[0];

	/// <summary>
	/// Looks up a cutscene by exact name and logs a warning on a miss.
	/// </summary>
	public CutsceneData GetCutsceneData(string cutsceneName) {
		for (int i = 0; i < cutscenes.Length; ++i) {
			if (cutsceneName == cutscenes[i].cutsceneName) {
				return cutscenes[i];
			}
		}

		Logger.LogWarning("No cutscene data found for " + cutsceneName);

		return null;
	}
}
