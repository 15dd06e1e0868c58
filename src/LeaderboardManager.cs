/*
 * Maps the game's levels to platform leaderboard IDs and wraps Unity's Social API for reporting
 * and loading scores, echoing each step to the in-game console. GetLeaderboardName and
 * GetLevelFromLeaderboardName are inverse switches over the same four ID constants. The other
 * methods use GetLeaderboardName to pick the board, and report or load scores only when the local
 * user is authenticated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager
{
    /// <summary>
    /// NONE has no leaderboard. It maps to an empty ID, and unknown IDs map back to it.
    /// </summary>
    public enum e_leaderboardLevels
    {
        NONE,
        FARM,
        ZOO,
        PRISON,
        HOSPITAL
    }

    /// <summary>
    /// These are case labels in GetLevelFromLeaderboardName, so they must stay compile-time
    /// constants and differ from each other.
    /// </summary>
    private const string FarmLeaderboardId = "YOUR_FARM_LEADERBOARD_ID";

    private const string ZooLeaderboardId = "YOUR_ZOO_LEADERBOARD_ID";

    private const string PrisonLeaderboardId = "YOUR_PRISON_LEADERBOARD_ID";

    private const string HospitalLeaderboardId = "YOUR_HOSPITAL_LEADERBOARD_ID";

    private static Dictionary<string, int> checkRequirements;

    /// <summary>
    /// Any level without a case, such as NONE, returns an empty string.
    /// </summary>
    public static string GetLeaderboardName(e_leaderboardLevels level)
    {
        ConsoleController.SceneInstance.LogText("GetLeaderboardName:" + level.ToString());
        switch (level)
        {
            case e_leaderboardLevels.FARM:
                ConsoleController.SceneInstance.LogText("FARM: " + FarmLeaderboardId);
                return FarmLeaderboardId;
            case e_leaderboardLevels.ZOO:
                ConsoleController.SceneInstance.LogText("ZOO: " + ZooLeaderboardId);
                return ZooLeaderboardId;
            case e_leaderboardLevels.PRISON:
                ConsoleController.SceneInstance.LogText("PRISON: " + PrisonLeaderboardId);
                return PrisonLeaderboardId;
            case e_leaderboardLevels.HOSPITAL:
                ConsoleController.SceneInstance.LogText("HOSPITAL: " + HospitalLeaderboardId);
                return HospitalLeaderboardId;
        }
        return string.Empty;
    }

    /// <summary>
    /// Matching is an exact, case-sensitive string compare. Any other ID, including null, gives
    /// NONE.
    /// </summary>
    public static LeaderboardManager.e_leaderboardLevels GetLevelFromLeaderboardName(string leaderboardID)
    {
        ConsoleController.SceneInstance.LogText("GetLevelFromLeaderboardName:" + leaderboardID);
        switch (leaderboardID)
        {
            case FarmLeaderboardId:
                ConsoleController.SceneInstance.LogText("FARM: " + FarmLeaderboardId);
                return LeaderboardManager.e_leaderboardLevels.FARM;
            case ZooLeaderboardId:
                ConsoleController.SceneInstance.LogText("ZOO: " + ZooLeaderboardId);
                return LeaderboardManager.e_leaderboardLevels.ZOO;
            case PrisonLeaderboardId:
                ConsoleController.SceneInstance.LogText("PRISON: " + PrisonLeaderboardId);
                return LeaderboardManager.e_leaderboardLevels.PRISON;
            case HospitalLeaderboardId:
                ConsoleController.SceneInstance.LogText("HOSPITAL: " + HospitalLeaderboardId);
                return LeaderboardManager.e_leaderboardLevels.HOSPITAL;
        }
        return e_leaderboardLevels.NONE;
    }

    /// <summary>
    /// Reports kills as the score on the level's board, with ReportScoreFinish as the callback.
    /// When the user is not authenticated, the score is dropped and no callback runs.
    /// </summary>
    public static void RecordScore(e_leaderboardLevels level, long kills)
    {
        ConsoleController.SceneInstance.LogText("Social.localUser != null - " + (Social.localUser != null) + " - Social.localUser.authenticated - " + Social.localUser.authenticated + " - level - " + level.ToString() + " - Kills - " + kills);
        if (Social.localUser != null && Social.localUser.authenticated)
        {
            ConsoleController.SceneInstance.LogText("Is Authenticated, reporting scores...");
            Social.ReportScore(kills, GetLeaderboardName(level), ReportScoreFinish);
        }
    }

    /// <summary>
    /// The callback runs only when the user is authenticated. Otherwise nothing is called, so
    /// callers must not wait on it.
    /// </summary>
    public static void GetLeaderboard(e_leaderboardLevels level, Action<IScore[]> callback)
    {
        ConsoleController.SceneInstance.LogText("Try Get Leaderboard - " + level.ToString() + " - Social.localUser.authenticated - " + Social.localUser.authenticated);
        if (Social.localUser.authenticated)
        {
            ConsoleController.SceneInstance.LogText("Is Authenticated, pulling scores...");
            Social.LoadScores(LeaderboardManager.GetLeaderboardName(level), callback);
        }
    }

    /// <summary>
    /// Calls the Google Play Games platform directly rather than going through Social, so it opens
    /// that platform's UI for the level's board.
    /// </summary>
    public static void ShowNativeLeaderboardUI(LeaderboardManager.e_leaderboardLevels level)
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(LeaderboardManager.GetLeaderboardName(level));
    }

    /// <summary>
    /// Logs the result to both the in-game console and the Unity log, as an error on failure.
    /// </summary>
    public static void ReportScoreFinish(bool success)
    {
        if (success)
        {
            ConsoleController.SceneInstance.LogText("Score Reported Successfully");
            Debug.Log("Score Reported Successfully");
        }
        else
        {
            ConsoleController.SceneInstance.LogText("Score Failed to Report!");
            Debug.LogError("Score Failed to Report!");
        }
    }

}
