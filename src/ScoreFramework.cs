/*
 * Submits, fetches and maintains leaderboard scores and "chase" links between players by posting
 * forms to server scripts under rootURL and parsing their plain-text replies into shared fields
 * (scores, userChase, status, serverRank, serverScore). Each network operation is a coroutine that
 * builds a WWWForm, yields until the reply arrives, then updates those fields. Two int flags act
 * as busy guards: runningHsServer for table-level operations and runningTrack for user and chase
 * operations. A coroutine whose flag is already 1 returns early; otherwise it sets the flag while
 * working and clears it at the end. Most requests carry a "hash" field from GetHash. Awake builds
 * gameModes from the level database, and several operations end with SynchTable, which reloads the
 * table for the current mode and scope.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;

/// <summary>
/// Because of this attribute Awake also runs in the editor, so the level database lookup in Awake
/// runs outside play mode as well.
/// </summary>
[ExecuteInEditMode]
public class ScoreFramework : MonoBehaviour
{
    #region Members

    /// <summary>
    /// Class used with Module
    /// </summary>
    [Serializable]
    public class Module
    {
        /// <summary>
        /// These display toggles are grouped under displayOptions; nothing in this class reads
        /// them.
        /// </summary>
        public bool showStatus = true;
        public bool showScores = true;
        public bool showUserScore = true;
        public bool showSendScore = true;
        public bool showDifficultySwitch = true;
        public bool showScopeSwitch = true;
    }

    /// <summary>
    /// Class used with gameModes
    /// </summary>
    [Serializable]
    public class Mode
    {
        /// <summary>
        /// One leaderboard table under three names: displayName goes into status text,
        /// playerPrefsName prefixes local PlayerPrefs keys such as playerPrefsName + "score", and
        /// databaseName is sent as the "table" form field. Awake sets all three to the same level
        /// name.
        /// </summary>
        public string displayName = "Easy";
        public string playerPrefsName = "Easy";
        public string databaseName = "Easy";
    }

    /// <summary>
    /// Class used with ScoreScope
    /// </summary>
    [Serializable]
    public class ScoreScopeSettings
    {
        /// <summary>
        /// Only allTimeName is read here; Awake copies it into scoreScopeText.
        /// </summary>
        public string dailyName = "Daily";
        public string allTimeName = "Global";
    }

    /// <summary>
    /// Development Type for ScorePostTime restriction
    /// with the idea being preventing script
    /// automation from spamming the database
    /// </summary>
    public enum DeveloperType
    {
        /// <summary>
        /// Only live enforces the rule in SendHighScores that a new score must beat the best one
        /// stored locally for that table; debug skips that check so scores can be posted
        /// repeatedly.
        /// </summary>
        debug,
        live
    }

    /// <summary>
    /// DateTime used with filters for Score retrieval
    /// </summary>
    public enum TimeFilter
    {
        /// <summary>
        /// AllTime.ToString() is what Awake stores in currentScope, which SynchTable then sends as
        /// the "scope" field.
        /// </summary>
        NONE,
        AllTime,
        Weekly,
    }

    /// <summary>
    /// User filters used with retrieval
    /// of ScoreFramework
    /// </summary>
    public enum UserFilter
    {
        NONE,
        Global,
        Social,
        Chase,
        Achievements,
        Quests,
    }

    public enum TrackingType
    {
        /// <summary>
        /// TrackProgress makes SendHighScores register the name on first submit and send
        /// updating=1. It also makes the GetHighScores overloads follow up with GetUserScore once
        /// the name is registered. FreeEntry does neither.
        /// </summary>
        FreeEntry,
        TrackProgress,
    }

    /// <summary>
    /// Mode codes DatabaseTools sends to DatabaseTools.php
    /// </summary>
    public enum DatabaseCommandType
    {
        /// <summary>
        /// These take the default values 0, 1 and 2. That matches DatabaseTools(int, string), where
        /// mode 1 sends deleteScore and mode 2 sends the year/month/day date, so callers can pass
        /// (int)DatabaseCommandType.deleteBelowScore and the like.
        /// </summary>
        create,
        deleteBelowScore,
        deleteBelowDate,
    }

    #region Vars

    /// <summary>
    /// Read by SendHighScores and by the GetHighScores overloads to decide whether registration and
    /// per-user follow-ups happen.
    /// </summary>
    public TrackingType trackingType;

    public Module displayOptions;

    /// <summary>
    /// State to control debug or live state
    /// to allow rapid programmatic testing
    /// of a database without time restriction
    /// </summary>
    public DeveloperType developmentMode = DeveloperType.live;

    /// <summary>
    /// Used to encode access
    /// </summary>
    private string secretKey = "YOUR_SECRET_KEY"; // Edit this value and make sure it's the same as the one stored on the server

    // URL for highscore database loadup
    public string rootURL = "http://scores.example/Scores/";

    /// <summary>
    /// Score Display
    /// </summary>

    public Mode[] gameModes;

    /// <summary>
    /// Awake clamps this into 0..gameModes.Length-1 and copies it to modeIndex; for example 5 with
    /// three modes becomes 2.
    /// </summary>
    public int startGameModes = 0;

    /// <summary>
    /// Index into gameModes. SynchTable and the TrackProgress follow-up in GetHighScores both use
    /// gameModes[modeIndex].databaseName.
    /// </summary>
    protected int modeIndex = 0;

    /// <summary>
    /// Set from scoreScope.allTimeName in Awake.
    /// </summary>
    protected string scoreScopeText = "Global";

    /// <summary>
    /// Scope string that SynchTable sends; Awake sets it to "AllTime".
    /// </summary>
    protected string currentScope = "AllTime";

    public ScoreScopeSettings scoreScope;

    /// <summary>
    /// Always holds levelNames[currentLevelIndex] after Awake, NextLevel or PreviousLevel.
    /// </summary>
    private string currentLevel   = "";
    private int currentLevelIndex = 0;

    /// <summary>
    /// Filled in Awake with the same levels, in the same order, that become gameModes, so index i
    /// in both lists refers to the same level.
    /// </summary>
    List<string> levelNames = new List<string>();

    #endregion

    #region PHP Streams

    /// <summary>
    /// Property for Score Set
    /// </summary>
    public string sendScoreURL
    {
        get
        {
            // Each URL property appends a script name and "?" directly to rootURL with no
            // separator, so rootURL has to end with a slash.
            return rootURL + "SendHighScores.php?";
        }
    }

    /// <summary>
    /// Property for Score Retrieval
    /// </summary>
    public string getScoresURL
    {
        get
        {
            return rootURL + "GetHighScores2.php?";
        }
    }

    /// <summary>
    /// Property for Score Reset
    /// </summary>
    public string resetScoresURL
    {
        get
        {
            return rootURL + "ResetHighScores.php?";
        }
    }

    public string registerUserURL
    {
        get
        {
            return rootURL + "RegisterUser.php?";
        }
    }

    public string getUserScoreURL
    {
        get
        {
            return rootURL + "GetUserScore.php?";
        }
    }
    public string DatabaseToolsURL
    {
        get
        {
            return rootURL + "DatabaseTools.php?";
        }
    }

    public string createUserURL
    {
        get
        {
            return rootURL + "CreateUser.php?";
        }
    }

    public string setUserChaseURL
    {
        get
        {
            return rootURL + "SetUserChase.php?";
        }
    }

    public string removeUserChaseURL
    {
        get
        {
            return rootURL + "RemoveUserChase.php?";
        }
    }

    public string WhoIChaseURL
    {
        get
        {
            return rootURL + "GetWhoAmIChasing.php?";
        }
    }

    public string WhoChaseMeURL
    {
        get
        {
            return rootURL + "GetWhosChasingMe.php?";
        }
    }

    public string getChaseScoreURL
    {
        get
        {
            return rootURL + "GetChaseScore.php?";
        }
    }

    public string getLevelHighScoreURL
    {
        get
        {
            return rootURL + "GetLevelHighScore.php?";
        }
    }

    /// <summary>
    /// Returns all high scores
    /// </summary>
    public Score[] Scores
    {
        get
        {
            // Returns the field itself. Fetching coroutines set it to null at the start and
            // replace it when a reply is parsed, so read it only after Running has dropped back to
            // 0.
            return scores;
        }
    }

    public UserChaseData UserChase
    {
        get
        {
            // Rebuilt as a new UserChaseData by the chase lookups in GetChaseLeaderboardData and
            // GetHighScores.
            return userChase;
        }
    }
    #endregion

    #region Status Vars

    //Main Controls

    public int Running
    {
        get
        {
            // Reports busy if either guard is set, so a caller can wait on one value regardless of
            // which kind of request is in flight.
            if(runningHsServer == 1)
                return 1;
            if(runningTrack == 1)
                return 1;

            return 0;
        }
    }

    /// <summary>
    /// Score Containers
    /// </summary>
    public string scoreType = "Points";

    /// <summary>
    /// Passed as the "limit" field by SynchTable.
    /// </summary>
    public int maxHighScores = 100;

    /// <summary>
    /// Shared result of every fetch. It is replaced wholesale rather than merged, and it can be
    /// null or, after the three-argument GetChaseLeaderboardData, contain null slots.
    /// </summary>
    public Score[] scores;

    /// <summary>
    /// Holds the Chasing and ChasedBy name lists from the last chase lookup.
    /// </summary>
    public UserChaseData userChase;

    //Scroll Position for GUI
    protected Vector2 scrollView;

    /// <summary>
    /// Awake overwrites this from PlayerPrefs under existingNamePlayerPrefs. The TrackProgress
    /// follow-up in GetHighScores sends it as the name for GetUserScore.
    /// </summary>
    protected string serverHighScoreName = "Zombocalypse Player";

    /// <summary>
    /// SendHighScores rejects a score whose Name is longer than this, with status "Name Too Long".
    /// </summary>
    public int maxNameCharacters = 30;

    /// <summary>
    /// characterName is read only by the status and log messages of GetLevelScore(scope, levelName)
    /// and GetHighScores(scope, limit, name), which have no character parameter of their own.
    /// </summary>
    protected string characterName = "Talvebex";
    protected int characterLevel = 0;
    protected int rank = 0;

    public int maxNameCharacterNameCharacters = 30;

    protected string perk = "None";

    public int maxPerkCharacters = 30;

    protected string weapon1 = "Pistol";
    protected string weapon2 = "Machete";
    protected string weapon3 = "Machete";

    public int maxWeaponCharacters = 30;

    protected string combo1 = "None";
    protected string combo2 = "None";
    protected string combo3 = "None";

    protected string consumable1 = "None";
    protected string consumable2 = "None";
    protected string consumable3 = "None";

    protected string uber = "None";

    public int maxComboCharacters = 30;

    /// <summary>
    /// Admin Function Vars
    /// </summary>
    public int resetNames    = 100;
    /// <summary>
    /// resetNames, minResetScore and maxResetScore are sent unchanged by ResetHighScores as
    /// "count", "min" and "max".
    /// </summary>
    public int minResetScore = 100;
    public int maxResetScore = 1000;

    /// <summary>
    /// When true, RegisterName and SendHighScores run CheckName, which reads badNamesList, so the
    /// list must be assigned whenever this is on.
    /// </summary>
    public bool blockBadNames = true;

    public TextAsset badNamesList;

    /// <summary>
    /// PlayerPrefs key Awake reads the player's name from; an empty string skips that load and
    /// keeps the current serverHighScoreName.
    /// </summary>
    public string existingNamePlayerPrefs = "playerName";

    #endregion

    #region Date / Time

    /// <summary>
    /// Joined as year + "/" + month + "/" + day for DatabaseTools mode 2. There is no zero padding,
    /// so single-digit months and days are sent as one digit.
    /// </summary>
    protected int year  = 2014;
    protected int month = 2;
    protected int day   = 22;

    #endregion

    /// <summary>
    /// Sent as the "score" field only when DatabaseTools(int, string) runs with mode 1.
    /// </summary>
    protected int deleteScore = 0;
    protected int localScore = 0;
    /// <summary>
    /// serverRank and serverScore are reset to 0 at the start of each GetUserScore and filled from
    /// the second and third ':' fields of a "User Found" reply.
    /// </summary>
    protected int serverScore = 0;
    protected int serverRank = 0;
    #endregion

    #region Status Vars

    /// <summary>
    /// Shared by every coroutine. RegisterName, AddChase and StopChase read the value their inner
    /// coroutine left here ("true" or "false") to decide which result to pass to the callback.
    /// </summary>
    protected string status = string.Empty;
    /// <summary>
    /// Guard for DatabaseTools, ResetHighScores, GetLevelScore, GetHighScores and SendHighScores.
    /// </summary>
    protected int runningHsServer;
    /// <summary>
    /// Guard for CreateUser, chase changes, chase leaderboards and GetUserScore; independent of
    /// runningHsServer, so one request of each kind can run at once.
    /// </summary>
    protected int runningTrack;

    #endregion

    #region Public Methods

    /// <summary>
    /// Steps forward through levelNames with wrap-around; with three levels, index 2 advances to 3,
    /// which is reset to 0. levelNames must not be empty.
    /// </summary>
    public void NextLevel()
    {
        currentLevelIndex++;
        if(currentLevelIndex >= levelNames.Count)
        {
            currentLevelIndex = 0;
        }

        currentLevel = levelNames[currentLevelIndex];
    }

    /// <summary>
    /// Steps backward with wrap-around: from index 0 it goes to -1, which becomes Count - 1.
    /// </summary>
    public void PreviousLevel()
    {
        currentLevelIndex--;
        if(currentLevelIndex < 0)
        {
            currentLevelIndex = levelNames.Count - 1;
        }

        currentLevel = levelNames[currentLevelIndex];
    }

    public string LevelName
    {
        get
        {
            return currentLevel;
        }
    }

    /// <summary>
    /// Sends one request per entry in tables and waits for each reply before the next. status is
    /// overwritten per reply, so afterward it reflects only the last table: "Database Created" for
    /// a "Created" reply, otherwise "Error Occured". An empty array sends nothing and leaves status
    /// at "Running" before the refresh.
    /// </summary>
    public IEnumerator DatabaseTools(int mode, Mode[] tables)
    {
        // A second call while any table operation runs only sets status and returns, without
        // queuing.
        if(runningHsServer == 1)
        {
            status = "Still Running";
            yield break;
        }
        runningHsServer = 1;
        status = "Running";

        WWWForm hsFm = new WWWForm();
        hsFm.AddField("mode", mode);

        foreach(Mode md in tables)
        {
        hsFm.AddField("table", md.databaseName);

        WWW hs = new WWW(DatabaseToolsURL, hsFm);


            yield return hs;
            if(hs.text.Equals("Created"))
            {
                status = "Database Created";
            }
            else
            {
                status = "Error Occured";
            }
        }

        runningHsServer = 0;
        // Reloads the current table once the flag is clear. SynchTable indexes
        // gameModes[modeIndex], so at least one mode must exist.
        SynchTable();
    }

    #endregion

    #region IEnumerators

    /// <summary>
    /// Single-table maintenance call. Mode 1 adds the table and deleteScore, mode 2 adds the table
    /// and the year/month/day date, and any other mode sends only the mode number.
    /// </summary>
    public IEnumerator DatabaseTools(int mode, string table)
    {
        if(runningHsServer == 1)
        {
            status = "Still Running";
            yield break;
        }
        runningHsServer = 1;
        status = "Running";

        WWWForm hsFm = new WWWForm();
        hsFm.AddField("mode", mode);
        if(mode == 1)
        {
            hsFm.AddField("table", table);
            hsFm.AddField("score", deleteScore);
        }
        else if(mode == 2)
        {
            hsFm.AddField("table", table);
            hsFm.AddField("date", year + "/" + month + "/" + day);
        }

        WWW hs = new WWW(DatabaseToolsURL, hsFm);

        yield return hs;

        Debug.Log(hs.text);
        // Replies are matched exactly: "Created" and "Deleted" get their own messages, and any
        // other text, including an empty reply, becomes "Error Occured".
        if(hs.text.Equals("Created"))
        {
            status = "Database Created";
        }

        else if(hs.text.Equals("Deleted"))
        {
            status =  table + " Entries Cleaned";
        }

        else
        {
            status = "Error Occured";
        }

        Debug.Log(hs.text);
        runningHsServer = 0;
        SynchTable();
    }

    /// <summary>
    /// Posts the table, the mode string and the count/min/max settings, then stores the server's
    /// raw reply text as status before refreshing the table.
    /// </summary>
    public IEnumerator ResetHighScores(string table, string mode)
    {
        if(runningHsServer == 1)
        {
            status = "Still Running";
            yield break;
        }
        runningHsServer = 1;
        status = "Running";

        WWWForm hsFm = new WWWForm();
        hsFm.AddField("table", table);
        hsFm.AddField("mode", mode);
        hsFm.AddField("count", resetNames);
        hsFm.AddField("min", minResetScore);
        hsFm.AddField("max", maxResetScore);

        WWW hs = new WWW(resetScoresURL, hsFm);

        yield return hs;

        Debug.Log(hs.text);
        status = hs.text;
        runningHsServer = 0;
        SynchTable();
    }

    /// <summary>
    /// Validates the name and then waits for CreateUser, reporting success through callback. If a
    /// user or chase request is already running it returns without ever calling callback, so
    /// callers must not rely on always being called back.
    /// </summary>
    public IEnumerator RegisterName(string name, Action<bool> callback)
    {
        if(runningTrack == 1)
        {
            yield break;
        }

        // CompareTo returns 0 only when CheckName produced "offensive".
        if(blockBadNames == true && CheckName(name).CompareTo("offensive") == 0)
        {
            status = "Chosen Name Is Offensive";
            if(callback != null)
            {
                callback(false);
            }
            yield break;
        }
        // Yielding on StartCoroutine suspends this coroutine until CreateUser has finished, so
        // status holds CreateUser's result on the next line.
        yield return StartCoroutine(CreateUser(name));

        if(callback != null)
        {
            if(status == "true")
            {
                callback(true);
            }
            else
            {
                callback(false);
            }
        }
    }

    /// <summary>
    /// Posts the name with its hash and sets status to "true" only when the reply is exactly
    /// "true"; any other reply, including whitespace around "true", counts as failure.
    /// </summary>
    public IEnumerator CreateUser(string name)
    {
        if(runningTrack == 1)
        {
            yield break;
        }
        runningTrack    = 1;
        status          = "CreatingUser";

        WWWForm cuFm = new WWWForm();
        cuFm.AddField("name", name);
        cuFm.AddField("hash", GetHash(name));

        WWW cu = new WWW(createUserURL, cuFm);
        yield return cu;

        if(cu.text == "true")
        {
            status = "true";
        }
        else
        {
            status = "false";
        }

        runningTrack = 0;
    }

    /// <summary>
    /// Wrapper that waits for SetChase and turns its status string into a bool for callback,
    /// logging the status on failure. Like RegisterName, it returns without calling back when
    /// runningTrack is already set.
    /// </summary>
    public IEnumerator AddChase(string username, string chaseName, Action<bool> callback)
    {
        if(runningTrack == 1)
        {
            yield break;
        }

        yield return StartCoroutine(SetChase(username, chaseName));

        if(callback != null)
        {
            if(status == "true")
            {
                callback(true);
            }
            else
            {
                Debug.Log("Status: " + status);
                callback(false);
            }
        }
    }

    /// <summary>
    /// Records that username chases chaseName; the hash is computed from the chaser's name only.
    /// </summary>
    private IEnumerator SetChase(string username, string chaseName)
    {
        if(runningTrack == 1)
        {
            yield break;
        }
        runningTrack    = 1;
        status          = "SettingChase";

        WWWForm scFm = new WWWForm();
        scFm.AddField("chaser", username);
        scFm.AddField("chasing", chaseName);
        scFm.AddField("hash", GetHash(username));

        WWW sc = new WWW(setUserChaseURL, scFm);
        yield return sc;

        if(sc.text == "true")
        {
            status = "true";
        }
        else
        {
            status = "false";
        }

        runningTrack = 0;
    }

    /// <summary>
    /// Same pattern as AddChase, but waits for RemoveChase.
    /// </summary>
    public IEnumerator StopChase(string username, string chaseName, Action<bool> callback)
    {
        if(runningTrack == 1)
        {
            yield break;
        }

        yield return StartCoroutine(RemoveChase(username, chaseName));

        if(callback != null)
        {
            if(status == "true")
            {
                callback(true);
            }
            else
            {
                callback(false);
            }
        }
    }

    /// <summary>
    /// Mirror of SetChase against the remove script, with the same exact-"true" success rule.
    /// </summary>
    private IEnumerator RemoveChase(string username, string chaseName)
    {
        if(runningTrack == 1)
        {
            yield break;
        }
        runningTrack    = 1;
        status          = "RemoveChase";

        WWWForm rcFm = new WWWForm();
        rcFm.AddField("chaser", username);
        rcFm.AddField("chasing", chaseName);
        rcFm.AddField("hash", GetHash(username));

        WWW rc = new WWW(removeUserChaseURL, rcFm);
        yield return rc;

        if(rc.text == "true")
        {
            status = "true";
        }
        else
        {
            status = "false";
        }

        runningTrack = 0;
    }

    /// <summary>
    /// Builds a leaderboard of only the players that name is chasing. It asks who name chases, then
    /// who chases name, then requests each chased player's score one at a time, tags each result
    /// and stores the array in scores. The scope parameter is not sent by this overload.
    /// </summary>
    public IEnumerator GetChaseLeaderboardData(string scope, string name, string levelName)
    {
        if(runningTrack == 1)
        {
            yield break;
        }
        runningTrack    = 1;

        WWWForm wIChaseFm = new WWWForm();
        wIChaseFm.AddField("mode", 0);
        wIChaseFm.AddField("name", name);
        wIChaseFm.AddField("hash", GetHash(name));
        wIChaseFm.AddField("level", levelName);
        wIChaseFm.AddField("character", string.Empty);
        wIChaseFm.AddField("hash", GetHash(name));

        WWW wIChase = new WWW(WhoIChaseURL, wIChaseFm);

        yield return wIChase;

        userChase = new UserChaseData(name);
        string webText = wIChase.text;

        // Any reply containing "false" anywhere is treated as "no chase data" and leaves the list
        // empty.
        if(!webText.Contains("false"))
        {
            // "::"[0] is the single character ':', so the reply is split on each colon.
            // "true::A::B" becomes "true", "", "A", "", "B", and the filter below keeps only A and
            // B.
            string[] ChasingNames = webText.Split("::"[0]);

            foreach(string tName in ChasingNames)
            {
                if(!tName.Contains("true") && !tName.Contains("::") && !string.IsNullOrEmpty(tName))
                {
                    userChase.AddToChasing(tName);
                }
            }
        }

        WWWForm wChasingFm = new WWWForm();
        wChasingFm.AddField("name", name);
        wChasingFm.AddField("hash", GetHash(name));

        WWW wChasing = new WWW(WhoChaseMeURL, wChasingFm);

        yield return wChasing;

        webText = wChasing.text;
        if(!webText.Contains("false"))
        {
            string[] ChasedByNames = webText.Split("::"[0]);
            foreach(string tName in ChasedByNames)
            {
                if(!tName.Contains("true") && !tName.Contains("::") && !string.IsNullOrEmpty(tName))
                {
                    userChase.AddToChasedBy(tName);
                }
            }
        }

        // Slot i belongs to the i-th chased name; it stays null when that player's reply is empty
        // or contains "Query failed".
        Score[] t_Chasingscores = new Score[userChase.Chasing.Count];
        WWWForm chScoreFm = new WWWForm();
        for(int i = 0; i < userChase.Chasing.Count; i++)
        {
            chScoreFm.AddField("mode", 0);
            chScoreFm.AddField("name", userChase.Chasing[i]);
            chScoreFm.AddField("level", levelName);
            chScoreFm.AddField("character", string.Empty);
            chScoreFm.AddField("hash", GetHash(userChase.Chasing[i]));

            WWW chScore = new WWW(getChaseScoreURL, chScoreFm);
            yield return chScore;

            if(chScore.text.Length > 0 && !chScore.text.Contains("Query failed"))
            {
            // The reply is split on ':'. After Tools.Remove(scoreData, 0), the first remaining
            // element is overwritten with the chased player's name and the parts are rejoined with
            // ':' so Score.Scores parses an entry under that name; only its first Score is kept,
            // and replies with a single field leave the slot null.
            string[] scoreData = chScore.text.Split(':');
            string scoreString = chScore.text;
            if(scoreData.Length > 1)
            {
                scoreData = Tools.Remove(scoreData, 0);
                scoreData[0] = userChase.Chasing[i];
                scoreString = String.Join(":", scoreData);
                t_Chasingscores[i] = Score.Scores(scoreString)[0];
            }
            }
        }

        // A score whose name is chased gets ChasedByuser. If that player also chases name, the
        // second check runs afterwards and leaves ChasingUser set instead.
        foreach(Score tscore in t_Chasingscores)
        {
            if(tscore == null)
            {
                continue;
            }

            if(userChase.Chasing.Contains(tscore.Name))
            {
                tscore.ChasedByuser = true;
                tscore.ChasingUser  = false;
            }
            if(userChase.ChasedBy.Contains(tscore.Name))
            {
                tscore.ChasedByuser = false;
                tscore.ChasingUser  = true;
            }
        }

        // Unlike the four-argument overload, this one neither removes null slots nor sorts, so
        // readers of scores must skip nulls.
        scores = t_Chasingscores;

        runningTrack = 0;
    }

    /// <summary>
    /// Same chase flow as the three-argument version, but each score request also sends scope and
    /// characterName with mode 1. The reply goes straight to the Score constructor, and empty or
    /// failed slots are dropped before the list is sorted by rank.
    /// </summary>
    public IEnumerator GetChaseLeaderboardData(string scope, string name, string levelName, string characterName)
    {
        if(runningTrack == 1)
        {
            yield break;
        }
        runningTrack    = 1;

        WWWForm wIChaseFm = new WWWForm();
        wIChaseFm.AddField("name", name);
        wIChaseFm.AddField("hash", GetHash(name));

        WWW wIChase = new WWW(WhoIChaseURL, wIChaseFm);

        yield return wIChase;

        userChase = new UserChaseData(name);
        string webText = wIChase.text;

        if(!webText.Contains("false"))
        {
            string[] ChasingNames = webText.Split("::"[0]);

            foreach(string tName in ChasingNames)
            {
                if(!tName.Contains("true") && !tName.Contains("::") && !string.IsNullOrEmpty(tName))
                {
                    userChase.AddToChasing(tName);
                }
            }
        }

        WWWForm wChasingFm = new WWWForm();
        wChasingFm.AddField("name", name);
        wChasingFm.AddField("hash", GetHash(name));

        WWW wChasing = new WWW(WhoChaseMeURL, wChasingFm);

        yield return wChasing;

        webText = wChasing.text;
        if(!webText.Contains("false"))
        {
            string[] ChasedByNames = webText.Split("::"[0]);
            foreach(string tName in ChasedByNames)
            {
                if(!tName.Contains("true") && !tName.Contains("::") && !string.IsNullOrEmpty(tName))
                {
                    userChase.AddToChasedBy(tName);
                }
            }
        }

        Score[] t_cs = new Score[userChase.Chasing.Count];
        WWWForm chScoreFm = new WWWForm();

        for(int i = 0; i < userChase.Chasing.Count; i++)
        {
            chScoreFm.AddField("mode", 1);
            chScoreFm.AddField("name", userChase.Chasing[i]);
            chScoreFm.AddField("level", levelName);
            chScoreFm.AddField("scope", scope);
            chScoreFm.AddField("character", characterName);
            chScoreFm.AddField("hash", GetHash(userChase.Chasing[i]));

            WWW chScore       = new WWW(getChaseScoreURL, chScoreFm);
            yield return chScore;

            if(chScore.text.Length > 0 && !chScore.text.Contains("Query failed"))
            {
                Score t_score = new Score(chScore.text);
                t_cs[i] = t_score;
            }
        }

        // Both checks run in turn, so a mutual chase ends up marked ChasingUser, as in the other
        // overload.
        foreach(Score t_score in t_cs)
        {
            if(t_score != null)
            {
                if(userChase.Chasing.Contains(t_score.Name))
                {
                    t_score.ChasedByuser = true;
                    t_score.ChasingUser  = false;
                }
                if(userChase.ChasedBy.Contains(t_score.Name))
                {
                    t_score.ChasedByuser = false;
                    t_score.ChasingUser  = true;
                }
            }
        }

        List<Score> t_scores = new List<Score>();
        foreach(Score t_score in t_cs)
        {
            if(t_score != null)
            {
                t_scores.Add(t_score);
            }
        }

        // Sorter orders by ascending Rank, so rank 1 comes first; equal ranks compare as 0 and may
        // appear in either order.
        t_scores.Sort(Sorter);
        scores       = t_scores.ToArray();

        runningTrack = 0;
    }

    /// <summary>
    /// Comparison for List.Sort. With a.Rank 3 and b.Rank 1, b is not greater, so it returns 1 and
    /// a is placed after b.
    /// </summary>
    private int Sorter(Score a, Score b)
    {
        if(a.Rank != b.Rank)
        {
            if(b.Rank > a.Rank)
            {
                return -1;
            }

            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Fetches the named player's own entry with mode 0 and an empty table. scores is cleared
    /// before the request and replaced by the parsed reply; the reply's first field is swapped for
    /// name in the same way as in the chase lookup.
    /// </summary>
    public IEnumerator GetUserScore(string name)
    {
        if(runningTrack == 1)
        {
            yield break;
        }
        scores     = null;
        runningTrack = 1;

        serverRank  = 0;
        serverScore = 0;

        WWWForm hsFm = new WWWForm();
        hsFm.AddField("name", name);
        hsFm.AddField("table", string.Empty);
        hsFm.AddField("mode", 0);
        hsFm.AddField("hash", GetHash(name));

        WWW hs = new WWW(getUserScoreURL, hsFm);
        yield return hs;

        if(hs.text.Length > 0 && !hs.text.Contains("Query failed:"))
        {
            Debug.Log("HS Text: " + hs.text);
            string[] scoreData = hs.text.Split(':');
            string scoreString = hs.text;
            if(scoreData.Length > 1)
            {
                scoreData = Tools.Remove(scoreData, 0);
                scoreData[0] = name;
                scoreString = String.Join(":", scoreData);
            }

            Debug.Log("Score String: " + scoreString);
            scores = Score.Scores(scoreString);
            Debug.Log("ScoreFramework Status: " + status);
        }

        // A "User Found" reply is split on ':' and expects integers in its second and third
        // fields; "User Found:12:3400" gives serverRank 12 and serverScore 3400. Shorter or
        // non-numeric replies throw at the indexing or int.Parse.
        if(hs.text.Contains("User Found"))
        {
            Debug.Log("ScoreFramework Status: " + hs.text);
            string[] userData = hs.text.Split(':');
            if(userData[1] != null)
            {
                serverRank = int.Parse(userData[1]);
            }

            if(userData[2] != null)
            {
                serverScore = int.Parse(userData[2]);
            }
        }
        else if(hs.text == "Not Found")
        {
            PlayerPrefs.SetInt("nameRegistered", 0);
            Debug.Log("ScoreFramework Status: " + hs.text);
        }

        runningTrack = 0;
    }

    /// <summary>
    /// Table-specific version sending mode 1. A null table returns before any state changes, and a
    /// successful parse also sets status to "Found &lt;table&gt; HighScores".
    /// </summary>
    public IEnumerator GetUserScore(string table, string name)
    {
        if(table == null)
        {
            yield break;
        }

        if(runningTrack == 1)
        {
            yield break;
        }
        scores     = null;
        runningTrack = 1;

        serverRank  = 0;
        serverScore = 0;

        WWWForm hsFm = new WWWForm();
        hsFm.AddField("name", name);
        hsFm.AddField("table", table);
        hsFm.AddField("mode", 1);
        hsFm.AddField("hash", GetHash(name));

        WWW hs = new WWW(getUserScoreURL, hsFm);
        yield return hs;

        if(hs.text.Length > 0 && !hs.text.Contains("Query failed:"))
        {
            Debug.Log("HS Text: " + hs.text);
            string[] scoreData = hs.text.Split(':');
            string scoreString = hs.text;
            if(scoreData.Length > 1)
            {
                scoreData = Tools.Remove(scoreData, 0);
                scoreData[0] = name;
                scoreString = String.Join(":", scoreData);
            }

            Debug.Log("Score String: " + scoreString);
            scores = Score.Scores(scoreString);
            status = "Found " + table + " HighScores";
            Debug.Log("ScoreFramework Status: " + status);
        }

        if(hs.text.Contains("User Found"))
        {
            Debug.Log("ScoreFramework Status: " + hs.text);
            string[] userData = hs.text.Split(':');
            if(userData[1] != null)
            {
                serverRank = int.Parse(userData[1]);
            }

            if(userData[2] != null)
            {
                serverScore = int.Parse(userData[2]);
            }
        }
        else if(hs.text == "Not Found")
        {
            PlayerPrefs.SetInt("nameRegistered", 0);
            Debug.Log("ScoreFramework Status: " + hs.text);
        }

        runningTrack = 0;
    }

    /// <summary>
    /// Fetches a level's table with mode 0 and an empty character. The hash is computed from
    /// levelName, not from a player name. A null levelName returns after the busy check without
    /// setting the flag.
    /// </summary>
    public IEnumerator GetLevelScore(string scope, string levelName)
    {
        if(runningHsServer == 1)
        {
            status = "Still Running";
            yield break;
        }
        if(levelName == null)
        {
            yield break;
        }
        runningHsServer = 1;
        status           = "Running";

        WWWForm t_levelHSForm = new WWWForm();

        t_levelHSForm.AddField("levelName", levelName);
        t_levelHSForm.AddField("scope", scope);
        t_levelHSForm.AddField("mode", 0);
        t_levelHSForm.AddField("character", string.Empty);
        t_levelHSForm.AddField("hash", GetHash(levelName));

        WWW t_www = new WWW(getLevelHighScoreURL, t_levelHSForm);
        yield return t_www;

        if(t_www.text.Length > 0 && !t_www.text.Contains("Query failed:"))
        {
            scores = Score.Scores(t_www.text);
            // characterName here is the field, since this overload has no parameter of that name.
            status = "Found " + characterName + " HighScores";
            Debug.Log("Found HighScores: " + scope + " :" + characterName);
        }
        else
        {
            status = "No " + scope + " Scores";
            Debug.Log("No " + scope + " Scores");
        }

        runningHsServer = 0;
    }

    /// <summary>
    /// Same request as the two-argument overload, but sends the given characterName, so the status
    /// message names that character.
    /// </summary>
    public IEnumerator GetLevelScore(string scope, string levelName, string characterName)
    {
        if(runningHsServer == 1)
        {
            status = "Still Running";
            yield break;
        }
        if(levelName == null)
        {
            yield break;
        }
        runningHsServer = 1;
        status           = "Running";

        WWWForm t_levelHSForm = new WWWForm();

        t_levelHSForm.AddField("levelName", levelName);
        t_levelHSForm.AddField("scope", scope);
        t_levelHSForm.AddField("mode", 0);
        t_levelHSForm.AddField("character", characterName);
        t_levelHSForm.AddField("hash", GetHash(levelName));

        WWW t_www = new WWW(getLevelHighScoreURL, t_levelHSForm);
        yield return t_www;

        if(t_www.text.Length > 0 && !t_www.text.Contains("Query failed:"))
        {
            scores = Score.Scores(t_www.text);
            status = "Found " + characterName + " HighScores";
            Debug.Log("Found HighScores: " + scope + " :" + characterName);
        }
        else
        {
            status = "No " + scope + " Scores";
            Debug.Log("No " + scope + " Scores");
            runningHsServer = 0;
            yield break;
        }

        runningHsServer = 0;
    }

    /// <summary>
    /// Fetches a table in mode 2 for name with an empty levelName and character, then loads the
    /// chase lists and tags every entry. scores is cleared before the busy check, so even a call
    /// rejected as "Still Running" empties the shown table.
    /// </summary>
    public IEnumerator GetHighScores(string scope, int limit, string name)
    {
        scores = null;
        if(runningHsServer == 1)
        {
            status = "Still Running";
            yield break;
        }

        if(name == null)
        {
            yield break;
        }

        runningHsServer = 1;
        status           = "Running";

        WWWForm hsFm = new WWWForm();
        hsFm.AddField("levelName", string.Empty);
        hsFm.AddField("scope", scope);
        hsFm.AddField("limit", limit);
        hsFm.AddField("character", string.Empty);
        hsFm.AddField("mode", 2);
        hsFm.AddField("name", name);
        hsFm.AddField("hash", GetHash(name));

        WWW hs = new WWW(getScoresURL, hsFm);
        yield return hs;

        // Empty replies and replies containing "Query failed:" end the coroutine here, leaving
        // scores null and skipping the chase lookups.
        if(hs.text.Length > 0 && !hs.text.Contains("Query failed:"))
        {
            scores = Score.Scores(hs.text);
            status = "Found " + characterName + " HighScores";
            Debug.Log("Found HighScores: " + scope + " :" + characterName);
        }
        else
        {
            status = "No " + scope + " Scores";
            Debug.Log("No " + scope + " Scores");
            runningHsServer = 0;
            yield break;
        }

        userChase = new UserChaseData(name);
        WWWForm wIChaseFm = new WWWForm();
        wIChaseFm.AddField("name", name);
        wIChaseFm.AddField("hash", GetHash(name));

        WWW wIChase = new WWW(WhoIChaseURL, wIChaseFm);

        yield return wIChase;

        string webText = wIChase.text;
        if(!webText.Contains("false"))
        {
            string[] ChasingNames = webText.Split("::"[0]);
            userChase = new UserChaseData(name);

            foreach(string tName in ChasingNames)
            {
                if(!tName.Contains("true") && !tName.Contains("::") && !string.IsNullOrEmpty(tName))
                {
                    userChase.AddToChasing(tName);
                }
            }
        }

        WWWForm wChasingFm = new WWWForm();
        wChasingFm.AddField("name", name);
        wChasingFm.AddField("hash", GetHash(name));

        WWW wChasing = new WWW(WhoChaseMeURL, wChasingFm);

        yield return wChasing;

        webText = wChasing.text;
        if(!webText.Contains("false"))
        {
            string[] ChasedByNames = webText.Split("::"[0]);
            foreach(string tName in ChasedByNames)
            {
                if(!tName.Contains("true") && !tName.Contains("::") && !string.IsNullOrEmpty(tName))
                {
                    userChase.AddToChasedBy(tName);
                }
            }
        }

        // Chasing takes precedence: a name in both lists is marked ChasedByuser only, and names in
        // neither list get both flags cleared.
        foreach(Score tscore in scores)
        {
            if(userChase.Chasing.Contains(tscore.Name) && userChase.Chasing.Count > 0)
            {
                tscore.ChasedByuser = true;
                tscore.ChasingUser  = false;
            }
            else if(userChase.ChasedBy.Contains(tscore.Name) && userChase.ChasedBy.Count > 0)
            {
                tscore.ChasedByuser = false;
                tscore.ChasingUser  = true;
            }
            else
            {
                tscore.ChasedByuser = false;
                tscore.ChasingUser  = false;
            }
        }

        // The flag is cleared first so the table is free before the follow-up starts. GetUserScore
        // is guarded by runningTrack and is started without waiting for it.
        runningHsServer = 0;
        if(trackingType == TrackingType.TrackProgress && PlayerPrefs.GetInt("nameRegistered") == 1)
        {
            StartCoroutine(GetUserScore(gameModes[modeIndex].databaseName, serverHighScoreName));
        }
    }

    /// <summary>
    /// Per-level variant with mode 0. SynchTable calls it with an empty name and the current mode's
    /// databaseName as levelName, so the chase lookups then run for the empty name. A null
    /// levelName returns after scores has already been cleared.
    /// </summary>
    public IEnumerator GetHighScores(string scope, int limit, string name, string levelName)
    {
        scores      = null;
        if(runningHsServer == 1)
        {
            status = "Still Running";
            yield break;
        }
        if(levelName == null)
        {
            yield break;
        }
        runningHsServer = 1;
        status           = "Running";

        WWWForm hsFm = new WWWForm();
        hsFm.AddField("levelName", levelName);
        hsFm.AddField("scope", scope);
        hsFm.AddField("limit", limit);
        hsFm.AddField("character", string.Empty);
        hsFm.AddField("mode", 0);
        hsFm.AddField("name", name);
        hsFm.AddField("hash", GetHash(name));

        WWW hs = new WWW(getScoresURL, hsFm);
        yield return hs;

        if(hs.text.Length > 0 && !hs.text.Contains("Query failed:"))
        {
            scores = Score.Scores(hs.text);
            status = "Found " + levelName + " HighScores";
            Debug.Log("Found HighScores: " + scope + " :" + levelName);
        }
        else
        {
            status = "No " + scope + " Scores";
            Debug.Log("No " + scope + " Scores");
            runningHsServer = 0;
            yield break;
        }

        userChase = new UserChaseData(name);
        WWWForm wIChaseFm = new WWWForm();
        wIChaseFm.AddField("name", name);
        wIChaseFm.AddField("hash", GetHash(name));

        WWW wIChase = new WWW(WhoIChaseURL, wIChaseFm);

        yield return wIChase;

        string webText = wIChase.text;
        if(!webText.Contains("false"))
        {
            string[] ChasingNames = webText.Split("::"[0]);
            userChase = new UserChaseData(name);

            foreach(string tName in ChasingNames)
            {
                if(!tName.Contains("true") && !tName.Contains("::") && !string.IsNullOrEmpty(tName))
                {
                    userChase.AddToChasing(tName);
                }
            }
        }

        WWWForm wChasingFm = new WWWForm();
        wChasingFm.AddField("name", name);
        wChasingFm.AddField("hash", GetHash(name));

        WWW wChasing = new WWW(WhoChaseMeURL, wChasingFm);

        yield return wChasing;

        webText = wChasing.text;
        if(!webText.Contains("false"))
        {
            string[] ChasedByNames = webText.Split("::"[0]);
            foreach(string tName in ChasedByNames)
            {
                if(!tName.Contains("true") && !tName.Contains("::") && !string.IsNullOrEmpty(tName))
                {
                    userChase.AddToChasedBy(tName);
                }
            }
        }

        foreach(Score tscore in scores)
        {
            if(userChase.Chasing.Contains(tscore.Name) && userChase.Chasing.Count > 0)
            {
                tscore.ChasedByuser = true;
                tscore.ChasingUser  = false;
            }
            else if(userChase.ChasedBy.Contains(tscore.Name) && userChase.ChasedBy.Count > 0)
            {
                tscore.ChasedByuser = false;
                tscore.ChasingUser  = true;
            }
            else
            {
                tscore.ChasedByuser = false;
                tscore.ChasingUser  = false;
            }
        }
        runningHsServer = 0;

        if(trackingType == TrackingType.TrackProgress && PlayerPrefs.GetInt("nameRegistered") == 1)
        {
            StartCoroutine(GetUserScore(gameModes[modeIndex].databaseName, serverHighScoreName));
        }
    }

    /// <summary>
    /// Level-and-character variant with mode 3. The chase tagging below is wrapped in a null check
    /// on scores, unlike the other two overloads.
    /// </summary>
    public IEnumerator GetHighScores(string scope, int limit, string name, string levelName, string characterName)
    {
        scores = null;
        if(runningHsServer == 1)
        {
            status = "Still Running";
            yield break;
        }

        if(name == null)
        {
            yield break;
        }

        runningHsServer = 1;
        status           = "Running";

        WWWForm hsFm = new WWWForm();
        hsFm.AddField("levelName", levelName);
        hsFm.AddField("scope", scope);
        hsFm.AddField("limit", limit);
        hsFm.AddField("character", characterName);
        hsFm.AddField("mode", 3);
        hsFm.AddField("name", name);
        hsFm.AddField("hash", GetHash(name));

        WWW hs = new WWW(getScoresURL, hsFm);
        yield return hs;
        if(hs.text.Length > 0 && !hs.text.Contains("Query failed:"))
        {
            scores = Score.Scores(hs.text);
            status = "Found " + characterName + " HighScores";
            Debug.Log("Found HighScores: " + scope + " :" + characterName);
        }
        else
        {
            status = "No " + scope + " Scores";
            Debug.Log("No " + scope + " Scores");
            runningHsServer = 0;
            yield break;
        }

        userChase = new UserChaseData(name);
        WWWForm wIChaseFm = new WWWForm();
        wIChaseFm.AddField("name", name);
        wIChaseFm.AddField("hash", GetHash(name));

        WWW wIChase = new WWW(WhoIChaseURL, wIChaseFm);

        yield return wIChase;

        string webText = wIChase.text;
        if(!webText.Contains("false"))
        {
            string[] ChasingNames = webText.Split("::"[0]);
            userChase = new UserChaseData(name);

            foreach(string tName in ChasingNames)
            {
                if(!tName.Contains("true") && !tName.Contains("::") && !string.IsNullOrEmpty(tName))
                {
                    userChase.AddToChasing(tName);
                }
            }
        }

        WWWForm wChasingFm = new WWWForm();
        wChasingFm.AddField("name", name);
        wChasingFm.AddField("hash", GetHash(name));

        WWW wChasing = new WWW(WhoChaseMeURL, wChasingFm);

        yield return wChasing;

        webText = wChasing.text;
        if(!webText.Contains("false"))
        {
            string[] ChasedByNames = webText.Split("::"[0]);
            foreach(string tName in ChasedByNames)
            {
                if(!tName.Contains("true") && !tName.Contains("::") && !string.IsNullOrEmpty(tName))
                {
                    userChase.AddToChasedBy(tName);
                }
            }
        }

        if(scores != null)
        {
            foreach(Score tscore in scores)
            {
                if(userChase.Chasing.Contains(tscore.Name) && userChase.Chasing.Count > 0)
                {
                    tscore.ChasedByuser = true;
                    tscore.ChasingUser  = false;
                }
                else if(userChase.ChasedBy.Contains(tscore.Name) && userChase.ChasedBy.Count > 0)
                {
                    tscore.ChasedByuser = false;
                    tscore.ChasingUser  = true;
                }
                else
                {
                    tscore.ChasedByuser = false;
                    tscore.ChasingUser  = false;
                }
            }
        }

        runningHsServer = 0;
        if(trackingType == TrackingType.TrackProgress && PlayerPrefs.GetInt("nameRegistered") == 1)
        {
            StartCoroutine(GetUserScore(gameModes[modeIndex].databaseName, serverHighScoreName));
        }
    }

    /// <summary>
    /// Submits one score to table. Checks run in this order, each ending the coroutine with its own
    /// status: busy, null table, not better than the local best (live only), name too long, name
    /// offensive. Under TrackProgress a first submission also registers the name for every table in
    /// gameModesSet. The score is then posted, the local best is updated when the reply contains
    /// "Accepted", and after one second the current table is refreshed.
    /// </summary>
    public IEnumerator SendHighScores(Mode table, Score score, Mode[] gameModesSet)
    {
        if(runningHsServer == 1)
        {
            status = ("Still Running");
            Debug.Log("ScoreFramework Status: " + status);
            yield break;
        }

        if(table == null)
        {
            yield break;
        }

        runningHsServer = 1;
        status           = "Running";

        // Compares against the best stored under playerPrefsName + "score", which reads 0 before
        // any submission. With 500 stored, a new 500 is rejected and 501 goes on; a first score of
        // 0 is rejected too.
        if(developmentMode == DeveloperType.live && score.ScoreAmount <= PlayerPrefs.GetInt(table.playerPrefsName + "score"))
        {
            status = table.displayName + " Score Previously Submitted";
            runningHsServer = 0;
            Debug.Log("ScoreFramework Status: " + status);
            yield break;
        }

        if(score.Name.Length > maxNameCharacters)
        {
            runningHsServer = 0;
            status = "Name Too Long";
            Debug.Log("ScoreFramework Status: " + status);
            yield break;
        }

        if(blockBadNames == true)
        {
            if(CheckName(score.Name).CompareTo("offensive") == 0)
            {
                runningHsServer = 0;
                status = "Chosen Name Is Offensive";
                Debug.Log("ScoreFramework Status: " + status);
                yield break;
            }
        }

        int updating = 0;
        int newRegistration = 0;
        if(trackingType == TrackingType.TrackProgress)
        {
            if(PlayerPrefs.GetInt("nameRegistered") == 0)
            {
                newRegistration = 1;

                status = "Registering User";
                string finalResult = string.Empty;

                string tables = string.Empty;
                // Joins every mode's databaseName with single spaces and no trailing space;
                // databaseNames L1, L2 and L3 give "L1 L2 L3".
                for(int m = 0; m < gameModesSet.Length; m++)
                {
                    if(m < gameModesSet.Length - 1)
                    {
                        tables += gameModesSet[m].databaseName + " ";
                    }
                    else
                    {
                        tables += gameModesSet[m].databaseName;
                    }
                }

                WWWForm rsFm = new WWWForm();
                rsFm.AddField("name", score.Name);
                rsFm.AddField("tables", tables);
                rsFm.AddField("hash", GetHash(score.Name));
                Debug.Log(registerUserURL);

                WWW rs = new WWW(registerUserURL, rsFm);
                yield return rs;
                Debug.Log(rs.text + " : " + table.displayName);

                finalResult = rs.text;
                // Only the exact reply "Registration Complete" marks the name as registered
                // locally. "Already Used" and any other text end the submission with the flag
                // cleared.
                if(finalResult.Equals("Already Used"))
                {
                    runningHsServer = 0;
                    status = "Name Already Used";
                    yield break;
                }
                else
                {
                    if(finalResult.Equals("Registration Complete"))
                    {
                        PlayerPrefs.SetInt("nameRegistered", 1);
                        PlayerPrefs.SetString("registeredName", score.Name);
                    }
                    else
                    {
                        runningHsServer = 0;
                        status = finalResult;
                        Debug.Log("ScoreFramework Status: " + status);
                        yield break;
                    }
                }
            }
            // Every TrackProgress submission, new or already registered, sends updating=1;
            // FreeEntry sends 0.
            scores = null;
            updating = 1;
        }

        status = "Running";

        WWWForm hsFm = new WWWForm();
        hsFm.AddField("table", table.databaseName);
        hsFm.AddField("name", score.Name);
        hsFm.AddField("score", score.ScoreAmount);
        hsFm.AddField("characterName", score.CharacterName);
        hsFm.AddField("characterLevel", score.CharacterLevel);
        hsFm.AddField("perk", score.Perk);
        hsFm.AddField("weapon1", score.Weapon1);
        hsFm.AddField("weapon2", score.Weapon2);
        hsFm.AddField("weapon3", score.Weapon3);
        hsFm.AddField("combo1", score.Combo1);
        hsFm.AddField("combo2", score.Combo2);
        hsFm.AddField("combo3", score.Combo3);
        hsFm.AddField("consumable1", score.Consumable1);
        hsFm.AddField("consumable2", score.Consumable2);
        hsFm.AddField("consumable3", score.Consumable3);
        hsFm.AddField("uber", score.Uber);
        hsFm.AddField("updating", updating);
        hsFm.AddField("hash", GetHash(score.Name));

        WWW hs = new WWW(sendScoreURL, hsFm);
        yield return hs;

        Debug.Log(hs.text + " : " + table.displayName);
        // Any reply that does not contain "Accepted" leaves status at "Running", and the local
        // best is not updated.
        if(hs.text.Contains("Accepted"))
        {
            PlayerPrefs.SetInt("sent" + table.playerPrefsName, PlayerPrefs.GetInt(table.playerPrefsName));
            // Records the submitted amount as the new local best, which the live-mode check
            // compares against on the next submission.
            PlayerPrefs.SetInt(table.playerPrefsName + "score", score.ScoreAmount);
            if(newRegistration == 1)
            {
                status = "Registered & " + table.displayName + " Score Submitted";
            }
            else
            {
                status = "New " + table.displayName + " Score Submitted";
            }
        }

        runningHsServer = 0;
        // runningHsServer is already 0 here, so the GetHighScores started by SynchTable after the
        // one-second wait is not refused as "Still Running".
        yield return new WaitForSeconds(1);
        SynchTable();
        Debug.Log("ScoreFramework Status: " + status);
    }

    #endregion

    #region Local Tracking

    /// <summary>
    /// Reloads the current mode's table using the current scope and maxHighScores, with an empty
    /// player name. If another table operation is running at that moment, the refresh only sets
    /// status to "Still Running".
    /// </summary>
    private void SynchTable()
    {
        StartCoroutine(GetHighScores(currentScope, maxHighScores, string.Empty, gameModes[modeIndex].databaseName));
    }

    /// <summary>
    /// Matches the trimmed, lower-cased name against each non-blank line of badNamesList as a
    /// substring. For example, a list line "bad" matches "xBADx". Trim also removes a trailing '\r'
    /// from files with CRLF line endings.
    /// </summary>
    private string CheckName(string usedName)
    {
        string[] seachWords = badNamesList.text.Split('\n');

        foreach(string searchword in seachWords)
        {
            if(searchword.Trim().Length == 0)
            {
                continue;
            }

            if(usedName.Trim().ToLower().IndexOf(searchword.Trim().ToLower()) > -1)
            {
                return "offensive";
            }
        }
        return "clean";
    }

    #endregion

    #region MD5 Functions

    /// <summary>
    /// Appends secretKey to the input, takes the ASCII bytes, computes an MD5 digest and writes its
    /// 16 bytes as 32 lowercase hex characters. The server has to repeat the same steps for the
    /// hash field to match. Encoding.ASCII turns non-ASCII characters into '?' before hashing.
    /// </summary>
    private string GetHash(string usedString)
    {
        MD5CryptoServiceProvider keyGenerator = new MD5CryptoServiceProvider();
        byte[] hashBytes            = keyGenerator.ComputeHash(Encoding.ASCII.GetBytes(usedString + secretKey));

        if(keyGenerator == null)
        {
            Debug.Log("MD5 NULL");
        }
        StringBuilder hashString    = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString.Append(hashBytes[i].ToString("x2"));
        }
        return hashString.ToString();
    }

    #endregion
    #region Awake and Start

    /// <summary>
    /// Awake & Start Methods
    /// </summary>
    void Awake()
    {
        // Rebuilds gameModes from the level database, replacing any modes set in the inspector,
        // and keeps only levels flagged showOnLeaderboards. At least one such level is required,
        // because levelNames[currentLevelIndex] is read right after the loop.
        List<Mode> newModes = new List<Mode>();
        foreach(LevelData data in LevelDatabase.Asset.GetAllLevelData())
        {
            if(!data.showOnLeaderboards)
            {
                continue;
            }

            levelNames.Add(data.levelName);

            Mode newMode            = new Mode();
            newMode.databaseName    = data.levelName;
            newMode.displayName     = data.levelName;
            newMode.playerPrefsName = data.levelName;
            newModes.Add(newMode);
        }

        currentLevel = levelNames[currentLevelIndex];
        gameModes    = newModes.ToArray();

        status      = string.Empty;

        runningHsServer = 0;
        runningTrack    = 0;

        // Stops any coroutines still running on this component, so the flags cleared just above
        // match reality.
        StopAllCoroutines();

        if(existingNamePlayerPrefs != string.Empty)
        {
            serverHighScoreName = PlayerPrefs.GetString(existingNamePlayerPrefs);
        }
        // Keeps modeIndex inside gameModes so that SynchTable and the follow-up in GetHighScores
        // can index it.
        startGameModes      = Mathf.Clamp(startGameModes, 0, gameModes.Length - 1);
        modeIndex           = startGameModes;
        scoreScopeText      = scoreScope.allTimeName;
        currentScope        = TimeFilter.AllTime.ToString();
        scores              = null;
    }

    #endregion
}
