using UnityEngine;


/***
 * Data class that stores the name of a weapon it's attached to
 * DO NOT remove it without first altering code where it is referenced!
 ***/
public class WeaponTextureData : MonoBehaviour {
	/// <summary>
	/// Lets other code find out which weapon this texture object belongs to.
	/// </summary>
	public string weaponName = string.Empty;
}
