using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Application state manager.
/// Tracks session time and cold start state across pause and quit events.
/// </summary>
public class ApplicationStateManager : MonoBehaviour
{
    private float sessionTime = 0;
    public bool coldStart = false;

    private void Awake()
    {
        // Kept alive across scene loads so session and cold start tracking survive level changes.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        coldStart = true;
    }

    IEnumerator yieldforSeconds()
    {
        yield return new WaitForSeconds(5f);
    }

    void OnLevelWasLoaded(int level)
    {

    }

    void OnApplicationQuit()
    {
        // Written on quit, so the flag reads true only until the first quit after a boot.
        DataManager.PlayerData.properties_dataCortex.SetValue("First Boot", false);
    }

    // Pause Events
    void OnApplicationPause(bool pauseStatus)
    {
        // Both branches do the same: any pause or resume ends the cold start and restarts the
        // session clock.
        if (pauseStatus) // Paused
        {
            coldStart = false;
            sessionTime = 0;
        }
        else          // Resuming
        {
            coldStart = false;
            sessionTime = 0;
        }
    }

    void Update()
    {
        sessionTime += Time.deltaTime;

    }
}
