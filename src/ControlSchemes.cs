using System;
using UnityEngine;

/// <summary>
/// The control scheme prefabs, loaded once from Resources; InputManager builds the one the options
/// (or the scene) name.
/// </summary>
public class ControlSchemes : ScriptableObject {

	private static ControlSchemes _asset;
	public static readonly String path = "Config/" + typeof(ControlSchemes);

	public static ControlSchemes Asset {
		get {
			if (_asset == null) {
				_asset = Resources.Load(path) as ControlSchemes;
			}

			return _asset;
		}
	}

	public ControlScheme[] controlSchemes = new ControlScheme[0];

	/// <summary>
	/// Finds a prefab by its scheme's name field; returns null on a miss.
	/// </summary>
	public ControlScheme GetControlScheme(string schemeName) {
		for (int i = 0; i < controlSchemes.Length; ++i) {
			if (schemeName == controlSchemes[i].name) {
				return controlSchemes[i];
			}
		}

		return null;
	}
}
