using System;

/// <summary>
/// A skin a character owns, saved by name.
/// </summary>
[Serializable]
public class SkinEntry {
	public string Name;

	public void SetData(SkinInfo data)
	{
		Name = data.skinName;
	}
}
