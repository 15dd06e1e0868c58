/*
 * Posts the finished level's score to the online score service and then shows that level's
 * leaderboard as a list of rows. _Initialize requests the level report package and passes the
 * report to SetData, which derives the day/night mode, starts a submission and calls Refresh.
 * Refresh picks a query by userFilter. Coroutines started on CoroutineManager wait until
 * scoreFramework.Running is no longer 1, then send, refresh again, or copy scoreFramework.Scores
 * into rows. Rows are pooled in _elements: all are hidden on each refresh, reused by index, and
 * created from scoreElementPrefab only when the pool is too short.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles the loading of the Leaderboards from the online server.
/// </summary>
public class LevelSummaryLeaderboardElement : UIElement
{
    /// <summary>
    /// Reference to the ScoreFramework component.
    /// </summary>
    public ScoreFramework scoreFramework;

    /// <summary>
    /// Reference to the prefab that has LeaderboardScoreElement component.
    /// </summary>
    public GameObject scoreElementPrefab;

    /// <summary>
    /// Reference to the name label.
    /// </summary>
    public UILabel levelNameLabel;

    /// <summary>
    /// Label used to indicate that the Level Report is loading.
    /// </summary>
    public UILabel status;

    /// <summary>
    /// Reference to the grid component.
    /// </summary>
    public UIGrid grid;

    /// <summary>
    /// Reference to the scroll view.
    /// </summary>
    public UIScrollView panel;

    /// <summary>
    /// The  timeFilter used for querying the server.
    /// </summary>
    public ScoreFramework.TimeFilter timeFilter = ScoreFramework.TimeFilter.AllTime;

    /// <summary>
    /// The userFilter used for querying the server.
    /// </summary>
    public ScoreFramework.UserFilter userFilter = ScoreFramework.UserFilter.Global;
    
    /// <summary>
    /// The gameMode used for the filter
    /// </summary>
    public DayNightFilter dayOrNight = DayNightFilter.DAY;
    /// <summary>
    /// Holds the report whose level name, character and stats drive both the submission and the
    /// queries; it stays null until SetData runs.
    /// </summary>
    LevelReport _levelReport;
    /// <summary>
    /// Filled from scoreFramework.Scores once a query has finished. It starts as an empty array
    /// rather than null, so the display methods' "NO DATA" branch only fires on a null coming from
    /// the framework.
    /// </summary>
    Score[] m_scores = new Score[0];

    /// <summary>
    /// Rows are added to this pool and never removed here; later refreshes reuse them in order
    /// before creating more.
    /// </summary>
    List<LeaderboardScoreElement> _elements = new List<LeaderboardScoreElement>();

    /// <summary>
    /// When true, a busy ScoreFramework starts a wait coroutine that refreshes again once it is
    /// free; false while that refresh is pending.
    /// </summary>
    bool m_DelayQuery = true;

    protected override void _Initialize()
    {
        // Base setup runs before the package is read, so SetData can go on to reach Refresh on an
        // initialized element.
        base._Initialize();

        //Add Data
        LevelReportPackage p = PackageManager.Instance.RequestPackage<LevelReportPackage>("Package_Level_Report");

        //Set Status
        status.text = "LOADING...";
        status.gameObject.SetActive(true);

        // The report the level sent is posted and its board listed; without one, Refresh shows
        // "DATA ERROR".
        if (p != null)
            SetData(p.levelReport);
    }

    /// <summary>
    /// Display the data for the element.
    /// </summary>
    public override void Refresh()
    {
        // Initialize comes first because _Initialize can call SetData, which calls Refresh again.
        Initialize();
        base.Refresh();

        // Every pooled row is hidden before a new query, so no rows from an earlier filter or
        // level stay visible while loading.
        foreach (LeaderboardScoreElement element in _elements)
            element.gameObject.SetActive(false);

        status.text = "LOADING...";
        status.gameObject.SetActive(true);

        if (_levelReport == null)
        {
            status.text = "DATA ERROR";
            status.gameObject.SetActive(true);
            return;
        }
            

        // The report's level name must match an entry in LevelDatabase; with no match the element
        // shows "LEVEL DATA ERROR" and sends no query.
        LevelData data = LevelDatabase.Asset.GetLevelData(_levelReport.LevelName);       
        if (data != null)
        {
            // Stays true whenever a query was started; a busy framework and the "UNDER
            // CONSTRUCTION" filters clear it.
            bool queryComplete = true;
            //This can occur when the scene loads, but there's a wait before CoroutineManager is initialized.  So just wait a second.
            if (scoreFramework.Running == 1)
            {
                queryComplete = false;
                // Allows only one QueryDelay to be pending. Further Refresh calls made while the
                // framework is busy do not stack more waiting coroutines.
                if (m_DelayQuery)
                    CoroutineManager.Instance.StartCoroutine(QueryDelay());
            }
            else
            {
                // Only Global and Chase send a request. Any value not listed falls through to
                // default with queryComplete still true, so QueryComplete runs, but its switch in
                // SetData has no case for that value.
                switch (userFilter)
                {
                    case ScoreFramework.UserFilter.NONE:
                        status.text = "UNDER CONSTRUCTION";
                        status.gameObject.SetActive(true);
                        queryComplete = false;
                        break;
                    case ScoreFramework.UserFilter.Global:
                        QueryGlobalData();
                        break;
                    case ScoreFramework.UserFilter.Social:
                        status.text = "UNDER CONSTRUCTION";
                        status.gameObject.SetActive(true);
                        queryComplete = false;
                        break;
                    case ScoreFramework.UserFilter.Chase:
                        QueryChaseData();
                        break;
                    default:
                        break;
                }
            }

            // The level title is set on every path that reaches here, including the busy and
            // "UNDER CONSTRUCTION" paths.
            levelNameLabel.text = data.displayName.ToUpper();

            if (queryComplete)
            {
                // The filter is passed in by value, so the results are read for the filter that
                // issued the query even if userFilter changes before the framework is free.
                CoroutineManager.Instance.StartCoroutine(QueryComplete(userFilter));
            }
        }
        else
        {
            status.text = "LEVEL DATA ERROR";
            status.gameObject.SetActive(true);
        }
    }

    public void SubmitScore()
    {
        // The submission runs as a coroutine owned by CoroutineManager, not by this element.
        CoroutineManager.Instance.StartCoroutine(_SubmitScore());
    }

    IEnumerator _SubmitScore()
    {
        // Waits for any request in flight before building the Score. The name comes from the
        // player data and is replaced by the platform user name when the local user is
        // authenticated.
        while (scoreFramework.Running == 1)
            yield return null;

        //player settings scores
        Score scoreToSend = new Score(
            DataManager.PlayerData.Name, 
            _levelReport.Kills, 
            _levelReport.CharacterUsed, 
            DataManager.PlayerData.ActiveCharacter.Rank,
            _levelReport.Skill1.ToString(),
            _levelReport.Weapon1,
            _levelReport.Weapon2,
            _levelReport.Weapon3,
            _levelReport.Combo1,
            _levelReport.Combo2,
            _levelReport.Combo3,
            _levelReport.Item1,
            _levelReport.Item2,
            _levelReport.Item3,
            string.Empty,
            0
        );

        if (Social.localUser.authenticated)
            scoreToSend.Name = Social.localUser.userName;

        //Setup the game mode
        ScoreFramework.Mode submissionMode = null;
        // Uses the first entry of gameModes whose displayName equals the report's level name. If
        // none matches, nothing is sent and no refresh is queued.
        for (int i = 0; i < scoreFramework.gameModes.Length; ++i)
        {
            if (scoreFramework.gameModes[i].displayName == _levelReport.LevelName)
            {
                submissionMode = scoreFramework.gameModes[i];
                break;
            }
        }

        if (submissionMode == null)
        {
            yield break;
        }

        Logger.Log("Submitting score: " + scoreToSend.ToString() + "\nActive Mode: " + submissionMode.databaseName.ToString()); ;
        CoroutineManager.Instance.StartCoroutine(scoreFramework.SendHighScores(submissionMode, scoreToSend, scoreFramework.gameModes));
        // QueryRefresh waits while Running is 1 and then calls Refresh, so the board is reloaded
        // after the send.
        CoroutineManager.Instance.StartCoroutine(QueryRefresh());
    }

    IEnumerator QueryRefresh()
    {
        while (scoreFramework.Running == 1)
            yield return null;

        Refresh();
    }

    IEnumerator QueryDelay()
    {
        // The flag is cleared before the one-second wait so that Refresh calls made in the
        // meantime do not start another delay. It is set again only after the framework is free,
        // just before the retry.
        m_DelayQuery = false;
        yield return new WaitForSeconds(1.0f);

        while (scoreFramework.Running == 1)
            yield return null;

        m_DelayQuery = true;
        Refresh();
    }

    /// <summary>
    /// Runs after Refresh has started a query. Once Running is no longer 1 it hides the
    /// "LOADING..." label and reads the framework's scores for the given filter.
    /// </summary>
    IEnumerator QueryComplete(ScoreFramework.UserFilter i_userFilter)
    {
        while (scoreFramework.Running == 1)
            yield return null;

        status.gameObject.SetActive(false);

        SetData(i_userFilter);
    }

    void QueryGlobalData()
    {
        // Asks for 25 entries. The overload that also takes the report's character is used only
        // when CharacterUsed is neither null nor empty.
        if (string.IsNullOrEmpty(_levelReport.CharacterUsed))
            CoroutineManager.Instance.StartCoroutine(scoreFramework.GetHighScores(timeFilter.ToString(), 25, DataManager.PlayerData.Name, _levelReport.LevelName));
        else
            CoroutineManager.Instance.StartCoroutine(scoreFramework.GetHighScores(timeFilter.ToString(), 25, DataManager.PlayerData.Name, _levelReport.LevelName, _levelReport.CharacterUsed));
    }

    void QueryChaseData()
    {
        // Follows the same character rule as the global query but passes no entry count.
        if (string.IsNullOrEmpty(_levelReport.CharacterUsed))
            CoroutineManager.Instance.StartCoroutine(scoreFramework.GetChaseLeaderboardData(timeFilter.ToString(), DataManager.PlayerData.Name, _levelReport.LevelName));
        else
            CoroutineManager.Instance.StartCoroutine(scoreFramework.GetChaseLeaderboardData(timeFilter.ToString(), DataManager.PlayerData.Name, _levelReport.LevelName, _levelReport.CharacterUsed));
    }

    void SetUserFilterType(string queryType)
    {
        try
        {
            // Enum.Parse with this overload matches names case-sensitively: "Global" parses,
            // "global" throws. An unknown name logs the exception and falls back to NONE, which
            // Refresh shows as "UNDER CONSTRUCTION".
            userFilter = (ScoreFramework.UserFilter)Enum.Parse(typeof(ScoreFramework.UserFilter), queryType);
        }
        catch (Exception e)
        {
            Logger.LogError("Exception caught for LeaderboardElement. Exception: " + e.Message.ToString() + "\nSource: " + e.Source.ToString() + "\nTrace: \n" + e.StackTrace.ToString());
            userFilter = ScoreFramework.UserFilter.NONE;
        }
    }

    void SetTimeFilterType(string queryType)
    {
        try
        {
            // The time filter is sent to the server as its name through ToString, so the NONE
            // fallback is sent as "NONE".
            timeFilter = (ScoreFramework.TimeFilter)Enum.Parse(typeof(ScoreFramework.TimeFilter), queryType);
        }
        catch (Exception e)
        {
            Logger.LogError("Exception caught for LeaderboardElement. Exception: " + e.Message.ToString() + "\nSource: " + e.Source.ToString() + "\nTrace: \n" + e.StackTrace.ToString());
            timeFilter = ScoreFramework.TimeFilter.NONE;
        }
    }

    void SetGameMode(string mode)
    {
        try
        {
            // An unparsable mode falls back to DAY, whereas SetData falls back to NONE.
            dayOrNight = (DayNightFilter)Enum.Parse(typeof(DayNightFilter), mode);
        }
        catch (Exception e)
        {
            Logger.LogError("Exception caught for LeaderboardElement. Exception: " + e.Message.ToString() + "\nSource: " + e.Source.ToString() + "\nTrace: \n" + e.StackTrace.ToString());
            dayOrNight = DayNightFilter.DAY;
        }
    }

    public void SetData(LevelReport levelReport)
    {
        _levelReport = levelReport;

        //set the day night
        try
        {
            // A null or unknown GameMode makes Enum.Parse throw, and the bare catch turns that
            // into NONE.
            dayOrNight = (DayNightFilter)Enum.Parse(typeof(DayNightFilter), _levelReport.GameMode);
        }
        catch
        {
            dayOrNight = DayNightFilter.NONE;
        }

        // StartCoroutine runs _SubmitScore up to its first yield at once. When the framework is
        // idle, the send therefore starts before Refresh checks Running.
        SubmitScore();
        Refresh();
    }

    void SetData(ScoreFramework.UserFilter i_userFilter)
    {
        // Every filter that shows rows reads the same scoreFramework.Scores. NONE leaves both
        // m_scores and the rows untouched.
        switch (i_userFilter)
        {
            case ScoreFramework.UserFilter.NONE:
                break;
            case ScoreFramework.UserFilter.Global:
                m_scores = scoreFramework.Scores;
                SetGlobalData();
                break;
            case ScoreFramework.UserFilter.Social:
                m_scores = scoreFramework.Scores;
                SetSocialData();
                break;
            case ScoreFramework.UserFilter.Chase:
                m_scores = scoreFramework.Scores;
                SetChaseData();
                break;
        }
    }

    void SetGlobalData()
    {
        //clear out the old data
        foreach (LeaderboardScoreElement element in _elements)
            element.gameObject.SetActive(false);

        // A null result shows "NO DATA". An empty array shows no rows while the status label stays
        // hidden.
        if(m_scores == null)
        {
            status.text = "NO DATA";
            status.gameObject.SetActive(true);
            return;
        }
        //create the number of elements we need
        int j = 0;
        // Example: with 3 pooled rows and 5 scores, rows 0 to 2 are refilled and shown and 2 new
        // rows are created. With 2 scores, rows 0 and 1 are shown and row 2 stays hidden.
        for (int i = 0; i < m_scores.Length; ++i)
        {
            if (_elements.Count > j)
            {
                _elements[j].SetData(m_scores[i], _levelReport.LevelName, scoreFramework);
                _elements[j].gameObject.SetActive(true);
            }
            else
            {
                LeaderboardScoreElement element = UIController.SceneInstance.CreateElement(scoreElementPrefab, grid.transform) as LeaderboardScoreElement;
                element.SetData(m_scores[i], _levelReport.LevelName, scoreFramework);
                _elements.Add(element);
            }            
            j++;
        }

        // Asks the grid to lay out its children again so the reused and new rows are stacked in
        // order.
        grid.repositionNow = true;
    }

    void SetSocialData()
    {
        foreach (LeaderboardScoreElement oldElement in _elements)
            oldElement.gameObject.SetActive(false);

        if (m_scores == null)
        {
            status.text = "NO DATA";
            status.gameObject.SetActive(true);
            return;
        }
        int j = 0;
        foreach (Score score in m_scores)
        {
            // Null scores get no row, but j still advances past them.
            if (score != null)
            {
                if (_elements.Count > j)
                {
                    _elements[j].SetData(score, _levelReport.LevelName, scoreFramework);
                    _elements[j].gameObject.SetActive(true);
                }
                else
                {
                    LeaderboardScoreElement element = UIController.SceneInstance.CreateElement(scoreElementPrefab, grid.transform) as LeaderboardScoreElement;
                    element.SetData(score, _levelReport.LevelName, scoreFramework);
                    _elements.Add(element);
                }
            }
            j++;
        }
        grid.repositionNow = true;
    }

    void SetChaseData()
    {
        //clear out the old data
        foreach (LeaderboardScoreElement element in _elements)
            element.gameObject.SetActive(false);

        if (m_scores == null)
        {
            status.text = "NO DATA";
            status.gameObject.SetActive(true);
            return;
        }
        //create the number of elements we need
        int j = 0;
        for (int i = 0; i < m_scores.Length; ++i)
        {
            // Like the social list, null entries are skipped while j still advances.
            if (m_scores[i] != null)
            {
                if (_elements.Count > j)
                {
                    _elements[j].SetData(m_scores[i], _levelReport.LevelName, scoreFramework);
                    _elements[j].gameObject.SetActive(true);
                }
                else
                {
                    LeaderboardScoreElement element = UIController.SceneInstance.CreateElement(scoreElementPrefab, grid.transform) as LeaderboardScoreElement;
                    element.SetData(m_scores[i], _levelReport.LevelName, scoreFramework);
                    _elements.Add(element);
                }
            }
            j++;
        }

        grid.repositionNow = true;
    }
}
