/*
 * Serializable record of rank-specific weapon effect objects, plus two player controller
 * subclasses whose Start does not call the base Start.
 */
using UnityEngine;

[System.Serializable]
public class RankSpecificWeaponFX 
{		
	public string enabler = string.Empty;
	public bool onAttack;
	public bool disregardAim;
	
	public int rank;
	
	public GameObject leftEnableObj;
	public GameObject rightEnableObj;
}

public class RaeController : PlayerController
{
	protected override void Start ()
	{
		Logger.LogError("ASM REFACTOR ISSUE - FIX!");
	}
}

public class SlashController : PlayerController
{
	protected override void Start()
	{
		Logger.LogError("ASM REFACTOR ISSUE - FIX!");
	}
}
