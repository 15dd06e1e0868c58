/*
 * Wraps Unity's Social API in a singleton that survives scene loads. It signs in the local user,
 * records the result, copies the user name into DataManager.PlayerData and reports achievement
 * progress. Reports made before sign-in go into a static queue and start a sign-in attempt; a
 * successful sign-in drains that queue one item at a time. After a failed attempt,
 * failedAuthentication turns further attempts into no-ops until a new instance's Awake clears it.
 * Pausing or resuming the app also triggers an attempt.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SocialManager : MonoBehaviour 
{
    private static SocialManager _instance = null;
    public static SocialManager Instance
    {
        get
        {
            // _instance is set only in Start, which Unity runs after AddComponent returns, so
            // right after creation it is still null and the getter returns the new component
            // itself.
            if (_instance == null)
            {
                var obj = new GameObject();
                obj.name = "SocialManager";
                obj.AddComponent<SocialManager>();

                if (_instance == null)
                {
                    return obj.GetComponent<SocialManager>();
                }
            }

            return _instance;
        }
    }



    public bool AuthenticateOnStart = true;

    private bool _authenticated = false;
    public bool isAuthenticated
    {
        get
        {
            return _authenticated;

        }
    }

    /// <summary>
    /// The queue is static and shared by all instances; every Start, including one on a duplicate
    /// about to be destroyed, replaces it with an empty queue.
    /// </summary>
    static Queue<AchievementItem> achievementQueue;
    public static bool failedAuthentication = false;
    public bool loginAttemptComplete = false;

    // Use this for initialization
    void Awake()
    {
        // Clearing the static failure flag lets a freshly loaded manager try to sign in again.
        failedAuthentication = false;

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        if (!failedAuthentication)
        {
            // The first instance becomes the singleton; a later one asks the existing singleton to
            // authenticate and then destroys its own object.
            if (_instance == null)
            {
                _instance = this; // I am the nothing, nothing has been before me.
                Authenticate();
            }
            else
            {
                _instance.Authenticate();

                Destroy(this.gameObject); // I am the new and improved, anything previous bow before me
            }
        }

        achievementQueue = new Queue<AchievementItem>();
    }

    public void Authenticate()
    {
        if (!failedAuthentication)
        {
            // If the platform already has a signed-in user, ProcessAuthentication is called
            // directly so the local flag, the player name and the queue are still updated.
            if (!Social.localUser.authenticated)
            {
                Social.localUser.Authenticate(ProcessAuthentication);
            }
            else
            {
                ProcessAuthentication(true);
            }
        }
    }

    /// <summary>
    /// Returns the user name only if both the local flag and the platform report a signed-in user,
    /// at first or right after calling Authenticate; if the sign-in callback has not run by then,
    /// it returns an empty string.
    /// </summary>
    public string GetUsername()
    {
        if (isAuthenticated)
        {
            if (Social.localUser.authenticated)
            {
                return Social.localUser.userName;
            }
            else
            {
                Authenticate();

                if (isAuthenticated && Social.localUser.authenticated)
                {
                    return Social.localUser.userName;
                }
                else
                {
                    Logger.Log("GameCenter: Cannot aquire User, Authentication Failed");
                    return string.Empty;
                }
            }
        }
        else
        {
            Authenticate();

            if (isAuthenticated && Social.localUser.authenticated)
            {
                return Social.localUser.userName;
            }
            else
            {
                Logger.Log("GameCenter: Cannot aquire User, Authentication Failed");
                return string.Empty;
            }
        }
    }

    public void ReportAchievementProgress(string id, double progress, System.Action<bool> callback)
    {
        // Progress is reported at once only when this manager and the platform both count the user
        // as signed in; otherwise the item is queued and a sign-in attempt is made.
        if (this.isAuthenticated && Social.localUser.authenticated)
        {
            Logger.Log("Achievement: " + id + ", Progress: " + progress);
            Social.ReportProgress(id, progress, callback);
        }
        else
        {
            if (achievementQueue != null)
            {
                achievementQueue.Enqueue(new AchievementItem(id, progress, callback));
            }
            else
            {
                // The queue is created here if Start has not yet run.
                achievementQueue = new Queue<AchievementItem>();
                achievementQueue.Enqueue(new AchievementItem(id, progress, callback));
            }

            Authenticate();
        }
    }

    /// <summary>
    /// Removes one item at a time; since PerformAchievementUpdate calls back into this method,
    /// three queued items give three ReportProgress calls in queue order, stopping when Count
    /// reaches 0.
    /// </summary>
    private void UpdateAchievements()
    {
        if (achievementQueue != null)
        {
            if (achievementQueue.Count > 0)
            {
                PerformAchievementUpdate(achievementQueue.Dequeue());
            }
        }
        else
        {
            achievementQueue = new Queue<AchievementItem>();
        }
    }

    private void PerformAchievementUpdate(AchievementItem achievement)
    {
        try
        {
            Logger.Log("Achievement: " + achievement.id + ", Progress: " + achievement.progress);
            Social.ReportProgress(achievement.id, achievement.progress, achievement.callback);
            UpdateAchievements();
        }
        catch (Exception ex)
        {
            Logger.LogError("Achievement update failed. Exception:");
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// Success sets _authenticated, copies the user name into player data and drains the queue.
    /// Failure sets the static failedAuthentication flag, which makes Authenticate do nothing.
    /// loginAttemptComplete becomes true in both cases.
    /// </summary>
    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            _authenticated = true;
            Logger.Log("GameCenter: Authentication Successful.");

            string text = "Username: " + Social.localUser.userName +
                "\nUser ID: " + Social.localUser.id +
                "\nIsUnderage: " + Social.localUser.underage;

            Debug.Log(text);
            DataManager.PlayerData.Name = Social.localUser.userName;
            UpdateAchievements();
        }
        else
        {
            _authenticated = false;
            Logger.Log("GameCenter: Failed to authenticate.");

            failedAuthentication = true;
        }

        loginAttemptComplete = true;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // This runs on both pause and resume, and each time it tries to authenticate.
        paused = pauseStatus;

        Authenticate();
    }

    private bool paused;
}
