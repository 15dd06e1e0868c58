/*
 * Drives scene changes in two steps and keeps a back-navigation history, all in static fields that
 * outlive scene loads. A request records the target, loads the intermediate loading scene and
 * frees unused assets. A LoadingManager in that scene then calls StartLoading, which raises
 * onLevelLoading and loads the stored target. Forward loads push the previous scene name onto the
 * history, and backward loads pop it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LoadingManager : MonoBehaviour
{
    private static string lastGameLevel;
    public enum LoadingDirection { FORWARD = 0, BACKWARD = 1 };

    /// <summary>
    /// Called when the level was successfully called to load
    /// </summary>
    public static event System.Action<string> onLevelWillLoad;

    /// <summary>
    /// Called before the level loads
    /// </summary>
    public static event System.Action<string> onLevelLoading;

    private static string loadingLevelName = "Menu_Loading";
    private static string lastLevelName = "Menu_Main";
    private static List<string> levelHistory = new List<string>();
    private static string levelToLoad = string.Empty;

    /// <summary>
    /// Relies on levelToLoad having been set by an earlier load request; if none was made, it still
    /// holds the empty string.
    /// </summary>
    public void StartLoading()
    {
        if(onLevelLoading != null)
        {
            onLevelLoading(levelToLoad);
        }

        Application.LoadLevel(levelToLoad);
    }

    public static void LoadLevel(string levelName, LoadingDirection dir = LoadingDirection.FORWARD)
    {
        if (dir == LoadingDirection.FORWARD)
        {
            LoadLevelForward(levelName);
        }
        else if (dir == LoadingDirection.BACKWARD)
        {
            LoadLevelBackward(levelName);
        }
    }

    /// <summary>
    /// The lastLevelName parameter shadows the static field. LoadLevel never passes it, so the name
    /// of the currently loaded scene is recorded, and an empty levelName falls back to "Menu_Main".
    /// </summary>
    private static void LoadLevelForward(string levelName, string lastLevelName = ("") )
    {
        if (string.IsNullOrEmpty(levelName))
        {
            levelName = "Menu_Main";
        }


        if (string.IsNullOrEmpty(lastLevelName) == true)
        {
            LastLevelName = Application.loadedLevelName;
        }
        else
        {
            LastLevelName = lastLevelName;
        }

        if(onLevelWillLoad != null)
        {
            onLevelWillLoad(levelName);
        }

        // Qualified with the class name so it reads the static field just assigned through
        // LastLevelName rather than the parameter. For example, going forward from Menu_Main to
        // Level1 pushes "Menu_Main".
        levelHistory.Add(LoadingManager.lastLevelName);
        OutputMenuHistory();
        _LoadLevel(levelName);
    }

    private static void LoadLevelBackward(string levelName)
    {
        if (string.IsNullOrEmpty(levelName))
        {
            levelName = "Menu_Main";
        }

		if (string.IsNullOrEmpty(lastLevelName) == true) 
		{
			LastLevelName = Application.loadedLevelName;
		} 
		else 
		{
			LastLevelName = levelName;
		}

        if (onLevelWillLoad != null)
        {
            onLevelWillLoad(levelName);
        }

        // Pops the entry that the matching forward load pushed; an empty top entry is left in
        // place.
        RemoveLastLevelHistory();
        OutputMenuHistory();
        _LoadLevel(levelName);
    }

    /// <summary>
    /// Loads a new level without adding current level to history.
    /// </summary>
    public static void LoadLevelWithoutHistory(string levelName)
    {
        if (string.IsNullOrEmpty(levelName))
        {
            levelName = "MainMenu";
        }

        if (onLevelWillLoad != null)
        {
            onLevelWillLoad(levelName);
        }

        OutputMenuHistory();
        _LoadLevel(levelName);
    }

    /// <summary>
    /// Peeks without removing anything, and returns an empty string when the history is empty or
    /// its top entry is empty.
    /// </summary>
    public static string GetLastLevelHistory()
    {
        OutputMenuHistory();
        if (levelHistory.Count > 0)
        {
            string value = levelHistory[levelHistory.Count - 1];
            if (string.IsNullOrEmpty(value) == false)
            {
                return value;
            }
            return string.Empty;
        }
        else
        {
            return string.Empty;
        }
    }

    public static bool RemoveLastLevelHistory()
    {
        if (levelHistory.Count > 0)
        {
            string value = levelHistory[levelHistory.Count - 1];
            if (string.IsNullOrEmpty(value) == false)
            {
                levelHistory.RemoveAt(levelHistory.Count - 1);
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    private static void _LoadLevel(string levelName)
    {
        // Application.LoadLevel switches scenes at the end of the frame, so levelToLoad is still
        // set before any component in the loading scene runs.
        Application.LoadLevel(loadingLevelName);
        Resources.UnloadUnusedAssets();
        GC.Collect();
        levelToLoad = levelName;
    }

    public static void OutputMenuHistory()
    {
        for (int i = 0; i < levelHistory.Count; i++)
        {
            Logger.Log("Level History Slot " + i + ": " + levelHistory[i]);
        }
    }

    public static string LastLevelName
    {
        get
        {
            return lastLevelName;
        }
        private set
        {
            lastLevelName = value;
        }
    }

    public static string LastGameLevel
    {
        get
        {
            return lastGameLevel;
        }
        set
        {
            lastGameLevel = value;
        }
    }
}
