/*
 * Adds two Inspector-editable flags, disablePress and hideVisible, to a serializable
 * PrefabAndName.
 */
using System;

using UnityEngine;

using Holoville.HOTween;

[Serializable]
public class UseableButtonCasePrefab : PrefabAndName
{
	public bool disablePress = false;
	public bool hideVisible = false;
}
