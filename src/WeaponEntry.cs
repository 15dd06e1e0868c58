using System;
using System.Xml.Serialization;

/// <summary>
/// A weapon a character owns, saved by name with its upgrade rank (0 when unlocked).
/// </summary>
[Serializable]
public class WeaponEntry {
	public string Name;
	public int Rank;

	[XmlIgnore]
	public WeaponData Data {
		get { return WeaponDatabase.Asset.GetWeaponData(Name); }
	}

	public void SetData(WeaponData data)
	{
		Name = data.weaponName;
	}
}
