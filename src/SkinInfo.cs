using System;

/// <summary>
/// A skin a character can wear; skinName picks its textures (character name + "_" + skinName).
/// </summary>
[Serializable]
public class SkinInfo {
	public string skinName = "default";
}
