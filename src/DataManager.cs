/*
 * Holds the player profile and options as static data behind a lazily created singleton that
 * persists across scenes. Both are loaded from XML on first access and saved on quit, on every
 * pause or resume, and before each level load. Before each save, the remaining bonus seconds are
 * recomputed from Bonus_End_Time, so the bonus is stored as a duration as well as a wall-clock
 * end.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

public class DataManager : MonoBehaviour
{
    #region variables (private)
    private static DataManager _instance;
	
	//Data
	private static PlayerData _playerData; // person's profile's information; determines level availability, etc.
	private static Options	_options; // person's options
	#endregion

	private DataManager()
	{
	}
	
	#region Properties (static)
	// property -- static -- returns the singleton and creates if need be
	public static DataManager Instance
	{
		get
		{
			if(_instance == null)
			{
				// A DataManager already in the scene is reused as is. Only a newly created one
				// runs Initialize, so only that path loads data and subscribes to level loads.
				_instance = FindObjectOfType<DataManager>();
				if(_instance == null)
				{
					GameObject newInstance = new GameObject();
					DontDestroyOnLoad(newInstance);
					newInstance.name = "_DataManager";
					// _instance is assigned before Initialize, so the PlayerData and Options
					// getters used inside LoadData see a non-null instance and do not re-enter
					// creation.
					_instance = newInstance.AddComponent<DataManager>();
					_instance.Initialize();
				}
			}
			
			return _instance;
		}
	}
	#endregion
	
	#region Methods (public)
	public void Create(){} // simple call to force instance creation
	#endregion
	
	#region Methods (MonoBehaviour)
    void OnApplicationQuit()
    {
        if (PlayerData != null)
            PlayerData.Bonus_Time_Remaining = (PlayerData.Bonus_End_Time - DateTime.Now).TotalSeconds;
        SaveData();
    }

	private void OnApplicationPause(bool paused)
	{
        if (PlayerData != null)
        {
            // On resume, the end time is pulled in if it now lies further away than the seconds
            // stored at pause. For example, 100 s stored and 150 s to go gives an end of now plus
            // 100. If less remains, the end stays, so the bonus keeps counting down through the
            // pause.
            if (!paused)
            {
                // restore Bonus End time if it is more than before pausing (time progresses on its own)
                Debug.Log((PlayerData.Bonus_End_Time - DateTime.Now).TotalSeconds + ", " + PlayerData.Bonus_Time_Remaining);
                if ((PlayerData.Bonus_End_Time - DateTime.Now).TotalSeconds > PlayerData.Bonus_Time_Remaining)
                    PlayerData.Bonus_End_Time = DateTime.Now.AddSeconds(PlayerData.Bonus_Time_Remaining); // add the remaining time
            }
            else
                PlayerData.Bonus_Time_Remaining = (PlayerData.Bonus_End_Time - DateTime.Now).TotalSeconds;
        }
			
        SaveData();
	}
    #endregion

    #region properties (static)
    public static PlayerData PlayerData
    {
        get
        {
            if (_instance == null) 
                Instance.Create();
            return _playerData;
        }
        private set
        {
            _playerData = value;
        }
    }
	
	public static Options Options
	{
		get
		{
            if (_instance == null) 
                Instance.Create();
            return _options;
		}
		private set
		{
			_options = value;
		}
	}
    #endregion

    #region methods (static)
    /// <summary>
    /// A null result from LoadXML is treated as missing data and replaced by a freshly created and
    /// initialized object.
    /// </summary>
    public static void LoadData()
    {
        PlayerData = PlayerData.LoadXML();
        Options = Options.LoadXML();

        if (PlayerData == null)
        {
            PlayerData = PlayerData.CreateXML();
            PlayerData.Initialize ();
        }

        if (Options == null)
        {
            Options = Options.CreateXML();
            Options.Initialize();
        }
    }
    
    public static void SaveData()
    {
        if (PlayerData != null) 
            PlayerData.Bonus_Time_Remaining = (PlayerData.Bonus_End_Time - DateTime.Now).TotalSeconds;

        PlayerData.SaveXML();
        Options.SaveXML();
    }

    /// <summary>
    /// Resets both objects to newly initialized defaults and saves them at once, overwriting what
    /// was stored.
    /// </summary>
    public static void ClearData()
    {
		PlayerData = PlayerData.CreateXML();
		PlayerData.Initialize();
		PlayerData.SaveXML();
		Options = Options.CreateXML();
		Options.Initialize();
		Options.SaveXML();
    }
    #endregion

    #region Methods (Private)
    private void Initialize()
    {
        LoadData();
        LoadingManager.onLevelWillLoad += OnLevelWillLoad;
    }
    #endregion

    #region Callback Functions (Private)
    private void OnLevelWillLoad(string levelName)
    {
        if (PlayerData != null) 
            PlayerData.Bonus_Time_Remaining = (PlayerData.Bonus_End_Time - DateTime.Now).TotalSeconds;

        SaveData();
    }
    #endregion
}
