using System;
using UnityEngine;

/// <summary>
/// Playable character config, loaded once from Resources.
/// </summary>
public class CharacterDatabase : ScriptableObject {

	private static CharacterDatabase _asset;
	public static readonly String path = "Config/" + typeof(CharacterDatabase);

	public static CharacterDatabase Asset {
		get {
			if (_asset == null) {
				_asset = Resources.Load(path) as CharacterDatabase;
			}

			return _asset;
		}
	}

	public int versionID;

	public CharacterData[] characterDatas = new CharacterData[0];

	/// <summary>
	/// The player progression values of the character sheet's last row, seven "-"-joined values
	/// that the sheet sync reads and writes as they are.
	/// </summary>
	[GdocFieldAttribute("Player Progression")]
	public string playerProgressionData = string.Empty;

	/// <summary>
	/// Returns null on a miss, without logging.
	/// </summary>
	public CharacterData GetCharacterData(string characterName) {
		for (int i = 0; i < characterDatas.Length; ++i) {
			if (characterName == characterDatas[i].name) {
				return characterDatas[i];
			}
		}

		return null;
	}

	public string[] GetCharacterNames() {
		string[] names = new string[characterDatas.Length];
		for (int i = 0; i < characterDatas.Length; ++i) {
			names[i] = characterDatas[i].name;
		}
		return names;
	}

	public string GetPlayerProgressionData() {
		return playerProgressionData;
	}
}
