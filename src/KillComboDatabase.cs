/*
 * Loads the kill combo config asset from Resources on first access, caches it, and finds a combo's
 * config by name.
 */
using System;
using UnityEngine;

/// <summary>
/// Kill combo config, loaded once from Resources.
/// </summary>
public class KillComboDatabase : ScriptableObject {

	private static KillComboDatabase _asset;
	public static readonly String path = "Config/" + typeof(KillComboDatabase);

	public static KillComboDatabase Asset {
		get {
			// A failed load leaves the cache null, so each later access tries again.
			if (_asset == null) {
				_asset = Resources.Load(path) as KillComboDatabase;
			}

			return _asset;
		}
	}

	public int versionID;

	public KillComboData[] comboDatas = new KillComboData[0];

	/// <summary>
	/// Exact-name linear search; the first match wins, and a miss returns null.
	/// </summary>
	public KillComboData GetKillComboData(string killComboName) {
		for (int i = 0; i < comboDatas.Length; ++i) {
			if (killComboName == comboDatas[i].killComboName) {
				return comboDatas[i];
			}
		}

		return null;
	}
}
