/*
 * Acts as a lazily created singleton hub: game code raises named events through wrapper methods,
 * and listeners subscribe to the matching public events. Each wrapper invokes its event only when
 * it has subscribers, so raising an event nobody listens to does nothing. A separate list of
 * disabler strings lets code flag a name as disabled for a short time: RegisterDisabler adds the
 * name, IsDisabled checks it, and Update clears the list.
 */
using UnityEngine;
using System.Collections.Generic;

// This singleton will manage ingame events...
public class EventManager : MonoBehaviour
{
	#region variables (private)
	private static EventManager _instance;
	
	/// <summary>
	/// Names registered since the last clear. Duplicates are allowed, since lookups only test
	/// presence.
	/// </summary>
	private List<string> _disablers = new List<string>();
	#endregion

	private EventManager()
	{
	}

	#region Delegates
	public delegate void WeaponEvent(Weapon weapon); // weapon event is raised with weapon object as the parameter
	#endregion
	#region Events
	// =============================== Player Weapon Events =============================== //
	public event WeaponEvent weaponEquipped;
	
	// =============================== Player Condition Events =============================== //
	public event System.Action playerLowHealth; 
	public event System.Action playerVeryLowHealth; 
	public event System.Action playerZeroHealth; 
	public event System.Action playerItemPickup;
	
	// =============================== Level Timer Events =============================== //
	public event System.Action levelTimerIncrement30;
	public event System.Action levelTimerIncrement15;
	public event System.Action levelTimerIncrement10;
	public event System.Action levelTimerIncrement1;
	
	// =============================== Level Events =============================== //
	public event System.Action levelLoad;
	public event System.Action levelEndTimerZero;
	#endregion

    #region Properties (Static)
    // singleton accessors
    public static EventManager Instance
	{
		get
		{
			// The getter does not search the scene, so an EventManager placed by hand is not
			// picked up, and a new one is created on first access.
			if(_instance == null)
			{
				GameObject newObj = new GameObject();
				newObj.name = "_EventManager";
				_instance = newObj.AddComponent<EventManager>();
			}
			return _instance;
		}
	}
    #endregion

    #region Methods (Public)
    // general create method //
    public void Create(){}

	#region Player Weapon Event Methods
	
	/// <summary>
	/// Raising is synchronous: every subscriber runs, in subscription order, before this call
	/// returns.
	/// </summary>
	public void WeaponEquipped(Weapon weapon)
	{
		if(weaponEquipped != null)
			weaponEquipped(weapon);
	}
	#endregion
	
	#region Player Condition Event Methods
	public void PlayerLowHealth()
	{
		if(playerLowHealth != null)
			playerLowHealth();
	}
	
	public void PlayerVeryLowHealth()
	{
		if(playerVeryLowHealth != null)
			playerVeryLowHealth();
	}
	
	public void PlayerZeroHealth()
	{
		if(playerZeroHealth != null)
			playerZeroHealth();
	}
	
	public void PlayerItemPickup()
	{
		if(playerItemPickup != null)
			playerItemPickup();
	}
	#endregion
	#region Level Timer Event Methods
	
	public void LevelTimerIncrement30()
	{
		if(levelTimerIncrement30 != null)
			levelTimerIncrement30();
	}
	
	public void LevelTimerIncrement15()
	{
		if(levelTimerIncrement15 != null)
			levelTimerIncrement15();
	}
	
	public void LevelTimerIncrement10()
	{
		if(levelTimerIncrement10 != null)
			levelTimerIncrement10();
	}
	
	public void LevelTimerIncrement1()
	{
		if(levelTimerIncrement1 != null)
			levelTimerIncrement1();
	}
	#endregion
	#region Level Event Methods
	
	public void LevelLoad()
	{
		if(levelLoad != null)
			levelLoad();
	}
	
	public void LevelEndTimerZero()
	{
		if(levelEndTimerZero != null)
			levelEndTimerZero();
	}
	
	#endregion
	#endregion

    #region Methods (MonoBehaviour)
    /// <summary>
    /// A disabler lasts from its registration until this manager's next Update, so code that needs
    /// it to hold must register it again every frame.
    /// </summary>
    void Update()
	{
		if(_disablers.Count > 0) _disablers.Clear();
	}
    #endregion

    #region Methods (Public)
    public void RegisterDisabler(string disabler)
	{
		_disablers.Add(disabler);
	}
	
	/// <summary>
	/// Matching uses exact, case-sensitive string equality.
	/// </summary>
	public bool IsDisabled(string disabler)
	{		
		return _disablers.Contains(disabler);
	}
    #endregion
}
