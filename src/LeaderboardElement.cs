/*
 * Drives a tabbed leaderboard panel that shows global and chase score lists, achievements and
 * daily quests for the level named by the score framework. Showing the panel or changing a filter
 * calls Refresh, which starts a score query coroutine and a QueryComplete coroutine. QueryComplete
 * polls scoreFramework.Running until the query ends, then hands the shared Scores array to
 * SetData. SetData routes it to a per-tab filler that reuses pooled row elements and creates new
 * ones from a prefab only when the pool is too short. A query already in flight defers the refresh
 * through QueryDelay, which reruns Refresh once the framework is idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardElement : TabMasterElement
{
	/// <summary>
	/// Supplies the level name, the Running flag and the Scores array read after each query.
	/// Refresh starts a new query only when Running is not 1.
	/// </summary>
	public ScoreFramework scoreFramework;

	/// <summary>
	/// Fetched from AchievementManager.GetInstance the first time achievements or quests are
	/// filled.
	/// </summary>
	private AchievementManager achieveMan;

	public GameObject scoreElementPrefab;

	public GameObject achievementElementPrefab;

	public GameObject questElementPrefab;

	public UILabel levelNameLabel;

	public UILabel status;

	public UIElement globalTabElement;

	public UIGrid globalGrid;

	public UIScrollView globalPanel;

	public UIElement socialTabElement;

	public UIGrid socialGrid;

	public UIScrollView socialPanel;

	public UIElement chaseTabElement;

	public UIGrid chaseGrid;

	public UIScrollView chasePanel;

	public UIElement achievementTabElement;

	public UIGrid achievementGrid;

	public UIScrollView achievementPanel;

	public UIElement questTabElement;

	public UIGrid questGrid;

	public UIScrollView questPanel;

	public string tabGroupName = "Leaderboard";

	/// <summary>
	/// Sent to the queries as its enum name. It is set from the time prompt, or to NONE after a
	/// failed parse.
	/// </summary>
	public ScoreFramework.TimeFilter timeFilter = ScoreFramework.TimeFilter.AllTime;

	/// <summary>
	/// Chooses which query Refresh runs and which tab SetData fills. NONE and Social show UNDER
	/// CONSTRUCTION instead of querying.
	/// </summary>
	public ScoreFramework.UserFilter userFilter = ScoreFramework.UserFilter.Global;

	/// <summary>
	/// Overwritten from scoreFramework.LevelName on every Refresh, so a value set here directly
	/// does not last.
	/// </summary>
	public string levelName = string.Empty;

	/// <summary>
	/// Empty means no character filter, and the query overloads without a character argument are
	/// used.
	/// </summary>
	public string characterName = string.Empty;

	/// <summary>
	/// Set by the game mode prompt, or to NONE after a failed parse.
	/// </summary>
	public DayNightFilter dayOrNight = DayNightFilter.DAY;

	/// <summary>
	/// Last results per tab. They start empty and are replaced from scoreFramework.Scores by
	/// SetData; the global and chase fillers report a null array as NO DATA.
	/// </summary>
	private Score[] m_globalScores = new Score[0];

	private Score[] m_socialScores = new Score[0];

	private Score[] m_chaseScores = new Score[0];

	/// <summary>
	/// Pooled rows per tab, parented under the matching grid. Rows are hidden and reused rather
	/// than destroyed.
	/// </summary>
	private List<LeaderboardScoreElement> _globalElements = new List<LeaderboardScoreElement>();

	private List<LeaderboardScoreElement> _socialElements = new List<LeaderboardScoreElement>();

	private List<LeaderboardScoreElement> _chaseElements = new List<LeaderboardScoreElement>();

	private List<LeaderboardAchievementElement> _achievementElements = new List<LeaderboardAchievementElement>();

	private List<LeaderboardQuestElement> _questElements = new List<LeaderboardQuestElement>();

	/// <summary>
	/// The status label starts visible with the loading text until QueryComplete hides it.
	/// </summary>
	protected override void _Initialize()
	{
		base._Initialize();
		status.text = "LOADING...";
		status.gameObject.SetActive(true);
	}

	/// <summary>
	/// parameters is a keyword string. Each tab keyword found is stripped, that tab is shown
	/// immediately with the remainder, and -didshowtab is appended. For example, "chase" shows the
	/// chase tab with "", calls Show("") on its rows, and base._Show receives "-didshowtab".
	/// Refresh runs first, so the query has already started when the tab appears.
	/// </summary>
	protected override void _Show(string parameters)
	{
		Refresh();

		if (parameters.Contains("global"))
		{
			parameters = parameters.Replace("global", string.Empty);

			UIController.SceneInstance.ShowTab(globalTabElement.gameObject.name, parameters, "immediate");

			foreach (LeaderboardScoreElement elem in _globalElements)
			{
				elem.Show(parameters);
			}

			parameters += "-didshowtab";
		}

		// Each check runs on the string already changed by the checks before it. So "globalchase"
		// first shows the global tab with "chase", then shows the chase tab with "-didshowtab".
		if (parameters.Contains("chase"))
		{
			parameters = parameters.Replace("chase", string.Empty);

			UIController.SceneInstance.ShowTab(chaseTabElement.gameObject.name, parameters, "immediate");

			foreach (LeaderboardScoreElement elem in _chaseElements)
			{
				elem.Show(parameters);
			}

			parameters += "-didshowtab";
		}

		if (parameters.Contains("social"))
		{
			parameters = parameters.Replace("social", string.Empty);

			UIController.SceneInstance.ShowTab(socialTabElement.gameObject.name, parameters, "immediate");

			foreach (LeaderboardScoreElement elem in _socialElements)
			{
				elem.Show(parameters);
			}

			parameters += "-didshowtab";
		}

		// The achievement and quest tabs are only switched here; their rows are filled by SetData
		// after Refresh.
		if (parameters.Contains("achievement"))
		{
			parameters = parameters.Replace("achievement", string.Empty);

            UIController.SceneInstance.ShowTab(achievementTabElement.gameObject.name, parameters, "immediate");

			parameters += "-didshowtab";
		}

		if (parameters.Contains("quest"))
		{
			parameters = parameters.Replace("quest", string.Empty);

            UIController.SceneInstance.ShowTab(questTabElement.gameObject.name, parameters, "immediate");

			parameters += "-didshowtab";
		}

		base._Show(parameters);
	}

	/// <summary>
	/// Hides every pooled score row, shows the loading status and looks up the level. When no
	/// LevelData matches the name, it shows LEVEL DATA ERROR and starts no query.
	/// </summary>
	public override void Refresh()
	{
		base.Refresh();

		foreach (LeaderboardScoreElement elem in _globalElements)
		{
			elem.gameObject.SetActive(false);
		}

		foreach (LeaderboardScoreElement elem in _socialElements)
		{
			elem.gameObject.SetActive(false);
		}

		foreach (LeaderboardScoreElement elem in _chaseElements)
		{
			elem.gameObject.SetActive(false);
		}

		status.text = "LOADING...";
		status.gameObject.SetActive(true);

		levelName = scoreFramework.LevelName;
		LevelData level = LevelDatabase.Asset.GetLevelData(levelName);

		if (level != null)
		{
			// Cleared on the paths that must not start QueryComplete: a deferred refresh, or a
			// filter with nothing to query.
			bool updateStatus = true;

			// A query is still in flight. QueryDelay waits for it to finish and then refreshes
			// again; only one delayed refresh is pending at a time.
			if (scoreFramework.Running == 1)
			{
			    updateStatus = false;
			    if (m_DelayQuery == true)
                {
                    CoroutineManager.Instance.StartCoroutine(QueryDelay());
                }
			}
			else
			{
				// Global and Chase start a score query here. Achievements and Quests need no query
				// and hide the status at once.
				switch (this.userFilter)
				{
				case ScoreFramework.UserFilter.NONE:

					status.text = "UNDER CONSTRUCTION";
					status.gameObject.SetActive(true);

					updateStatus = false;
					break;
				case ScoreFramework.UserFilter.Global:

					QueryGlobalData();

					break;
				case ScoreFramework.UserFilter.Social:

					status.text = "UNDER CONSTRUCTION";
					status.gameObject.SetActive(true);

					updateStatus = false;
					break;
				case ScoreFramework.UserFilter.Chase:

					QueryChaseData();

					break;
				case ScoreFramework.UserFilter.Achievements:

					status.gameObject.SetActive(false);

					break;
                case ScoreFramework.UserFilter.Quests:

                    status.gameObject.SetActive(false);

                    break;
            }
			}
            
			// Set on every path that has level data, including the deferred and unsupported ones.
			levelNameLabel.text = level.displayName.ToUpper();

			if (updateStatus)
			{
				// The filter is passed by value. Results therefore go to the tab selected when the
				// query began, even if userFilter changes while it runs.
				CoroutineManager.Instance.StartCoroutine(QueryComplete(this.userFilter));
			}
		}
		else 
		{
			status.text = "LEVEL DATA ERROR";
			status.gameObject.SetActive(true);
		}
	}

    /// <summary>
    /// True when no delayed refresh is pending.
    /// </summary>
    private bool m_DelayQuery = true;

    /// <summary>
    /// Clearing the flag first stops further Refresh calls during the wait from starting a second
    /// delay. The flag is set back before Refresh so that call can defer again if a new query is
    /// running.
    /// </summary>
    private IEnumerator QueryDelay()
    {
        m_DelayQuery = false;

        while (scoreFramework.Running == 1)
        {
            yield return null;
        }

        m_DelayQuery = true;
        Refresh();
    }
	
	/// <summary>
	/// Waits one frame at a time until scoreFramework.Running is no longer 1, then hides the status
	/// and fills the tab. Achievements and Quests skip the wait because they read
	/// AchievementManager directly.
	/// </summary>
	private IEnumerator QueryComplete(ScoreFramework.UserFilter i_userFilter)
	{
		if (i_userFilter != ScoreFramework.UserFilter.Achievements && i_userFilter != ScoreFramework.UserFilter.Quests)
        {
            while (scoreFramework.Running == 1)
            {
                yield return null;
            }
        }

		status.gameObject.SetActive(false);

		SetData(i_userFilter);
	}
	
	/// <summary>
	/// Asks for 25 high scores for the current time filter, player and level, adding the character
	/// name only when one is set.
	/// </summary>
	private void QueryGlobalData()
	{
		if (string.IsNullOrEmpty(characterName))
		{
			CoroutineManager.Instance.StartCoroutine(scoreFramework.GetHighScores(this.timeFilter.ToString(), 25, DataManager.PlayerData.Name, levelName));
		}
		else
		{
			CoroutineManager.Instance.StartCoroutine(scoreFramework.GetHighScores(this.timeFilter.ToString(), 25, DataManager.PlayerData.Name, levelName, characterName));
		}
	}

	/// <summary>
	/// Chooses between overloads the same way as QueryGlobalData, but passes no row count.
	/// </summary>
	private void QueryChaseData()
	{
		if (string.IsNullOrEmpty(characterName))
		{
			CoroutineManager.Instance.StartCoroutine(scoreFramework.GetChaseLeaderboardData(this.timeFilter.ToString(), DataManager.PlayerData.Name, levelName));
		}
		else
		{
			CoroutineManager.Instance.StartCoroutine(scoreFramework.GetChaseLeaderboardData(this.timeFilter.ToString(), DataManager.PlayerData.Name, levelName, characterName));
		}
	}
	
	/// <summary>
	/// Enum.Parse matches names exactly and is case-sensitive, so the names offered by the prompt
	/// parse back. Any other text is logged and falls back to NONE.
	/// </summary>
	private void SetGameMode(string mode)
	{
		try
		{
			this.dayOrNight = (DayNightFilter)System.Enum.Parse(typeof(DayNightFilter), mode);
		}
		catch (System.Exception e)
		{
			Logger.LogError("Exception caught for LeaderboardElement. Exception: " + e.Message.ToString() + "\nSource: " + e.Source.ToString() + "\nTrace: \n" + e.StackTrace.ToString());
			this.dayOrNight = DayNightFilter.NONE;
		}
	}
	
	/// <summary>
	/// A failed parse leaves NONE, which makes Refresh show UNDER CONSTRUCTION.
	/// </summary>
	private void SetUserFilterType(string queryType)
	{
		try
		{
			this.userFilter = (ScoreFramework.UserFilter)System.Enum.Parse(typeof(ScoreFramework.UserFilter), queryType);
		}
		catch (System.Exception e)
		{
			Logger.LogError("Exception caught for LeaderboardElement. Exception: " + e.Message.ToString() + "\nSource: " + e.Source.ToString() + "\nTrace: \n" + e.StackTrace.ToString());
			this.userFilter = ScoreFramework.UserFilter.NONE;
		}
	}

	/// <summary>
	/// A failed parse leaves NONE, which later queries send as the string NONE.
	/// </summary>
	private void SetTimeFilterType(string queryType)
	{
		try
		{
			this.timeFilter = (ScoreFramework.TimeFilter)System.Enum.Parse(typeof(ScoreFramework.TimeFilter), queryType);
		}
		catch (System.Exception e)
		{
			Logger.LogError("Exception caught for LeaderboardElement. Exception: " + e.Message.ToString() + "\nSource: " + e.Source.ToString() + "\nTrace: \n" + e.StackTrace.ToString());
			this.timeFilter = ScoreFramework.TimeFilter.NONE;
		}
	}
	
	/// <summary>
	/// Copies the shared scoreFramework.Scores into the array for the finished filter before
	/// filling it. NONE does nothing.
	/// </summary>
	private void SetData(ScoreFramework.UserFilter i_userFilter)
	{
		switch (i_userFilter)
		{
		case ScoreFramework.UserFilter.NONE:
		
			break;
		case ScoreFramework.UserFilter.Global:
		
			m_globalScores = scoreFramework.Scores;

			SetGlobalData();
			
			break;
		case ScoreFramework.UserFilter.Social:
		
			m_socialScores = scoreFramework.Scores;

			SetSocialData();
			
			break;
		case ScoreFramework.UserFilter.Chase:
		
			m_chaseScores = scoreFramework.Scores;

			SetChaseData();
			
			break;
        case ScoreFramework.UserFilter.Achievements:

            SetAchievementData();

            break;

        case ScoreFramework.UserFilter.Quests:

            SetQuestData();

            break;
        }
	}

	/// <summary>
	/// Hides the whole pool first, then gives each score one row, advancing both indexes together.
	/// Existing rows are updated and shown again; extra rows are created. For example, a pool of 5
	/// with 8 scores updates 5 rows and creates 3, while 3 scores leave rows 4 and 5 hidden.
	/// </summary>
	private void SetGlobalData()
	{
        foreach (LeaderboardScoreElement elem in _globalElements)
        {
            elem.gameObject.SetActive(false);
        }

		if (m_globalScores == null)
		{
			status.text = "NO DATA";
			status.gameObject.SetActive(true);
			return;
		}

		int arrayIndex = 0;
		int elementIndex = 0;
		while (arrayIndex < m_globalScores.Length)
		{
			if (_globalElements.Count > elementIndex)
			{
				_globalElements[elementIndex].SetData(m_globalScores[arrayIndex], levelName, scoreFramework);
				_globalElements[elementIndex].gameObject.SetActive(true);
			}
			else
			{
				LeaderboardScoreElement elem = UIController.SceneInstance.CreateElement(scoreElementPrefab, globalGrid.transform) as LeaderboardScoreElement;
				elem.SetData(m_globalScores[arrayIndex], levelName, scoreFramework);
				_globalElements.Add(elem);
			}

			++elementIndex;
			++arrayIndex;
		}

		// Asks the grid to lay out its children again on its next update, because rows were shown,
		// hidden or added.
		globalGrid.repositionNow = true;
	}

    /// <summary>
    /// Refresh never queries the Social filter, so this runs only if SetData is called with Social.
    /// </summary>
    private void SetSocialData()
    {
		LeaderboardScoreElement elem = UIController.SceneInstance.CreateElement(scoreElementPrefab, socialGrid.transform) as LeaderboardScoreElement;
		foreach (Score score in m_socialScores)
		{
			elem.SetData(score, levelName, scoreFramework);
			_socialElements.Add(elem);
		}

		socialGrid.repositionNow = true;
	}

	/// <summary>
	/// Pools rows the same way as SetGlobalData, except null scores are skipped. The index still
	/// advances past a null entry, so a pooled row already in that slot stays hidden.
	/// </summary>
	private void SetChaseData()
	{
		foreach (LeaderboardScoreElement elem in _chaseElements)
		{
            elem.gameObject.SetActive(false);
		}

		if (m_chaseScores == null)
		{
			status.text = "NO DATA";
			status.gameObject.SetActive(true);
			return;
		}
		
		int arrayIndex = 0;
		int elementIndex = 0;
		while (arrayIndex < m_chaseScores.Length)
		{
			if (m_chaseScores[arrayIndex] != null)
			{
				if (_chaseElements.Count > elementIndex)
				{
					_chaseElements[elementIndex].SetData(m_chaseScores[arrayIndex], levelName, scoreFramework);
					_chaseElements[elementIndex].gameObject.SetActive(true);
				}
				else
				{
					LeaderboardScoreElement elem = UIController.SceneInstance.CreateElement(scoreElementPrefab, chaseGrid.transform) as LeaderboardScoreElement;
					elem.SetData(m_chaseScores[arrayIndex], levelName, scoreFramework);
					_chaseElements.Add(elem);
				}
			}
		
			++elementIndex;
			++arrayIndex;
		}
		
		chaseGrid.repositionNow = true;
	}

	/// <summary>
	/// Sorts the manager's own achievements list in place, so anyone else reading that list also
	/// sees the new order. It then fills rows in that order and shows every pooled row.
	/// </summary>
	private void SetAchievementData()
	{
		if (achieveMan == null)
		{
			achieveMan = AchievementManager.GetInstance();
		}

        // Orders by completed ascending, then by name, so achievements with equal completion state
        // are listed alphabetically.
        Comparison<Achievement> adf = delegate (Achievement x, Achievement y)
        {
            int er = x.completed.CompareTo(y.completed);
            if (er == 0)
            {
                return x.name.CompareTo(y.name);
            }
            return er;
        };

        List<Achievement> aList = achieveMan.achievements;

        aList.Sort(adf);
		
		int arrayIndex = 0;
		int elementIndex = 0;
		while (arrayIndex < aList.Count)
		{
			if (aList[arrayIndex] != null)
			{
				if (_achievementElements.Count > elementIndex)
				{
					_achievementElements[elementIndex].setData(aList[arrayIndex]);
				}
				else
				{
					LeaderboardAchievementElement elem = UIController.SceneInstance.CreateElement(achievementElementPrefab, achievementGrid.transform) as LeaderboardAchievementElement;
					elem.setData(aList[arrayIndex]);
					_achievementElements.Add(elem);
				}
			}
			
			++elementIndex;
			++arrayIndex;
		}
		
		foreach (LeaderboardAchievementElement elem in _achievementElements)
		{
			elem.gameObject.SetActive(true);
		}
		
		achievementGrid.repositionNow = true;
	}

    /// <summary>
    /// Fills quest rows from the manager's dailies in list order, reusing pooled rows before
    /// creating new ones.
    /// </summary>
    private void SetQuestData()
    {
        if (achieveMan == null)
        {
            achieveMan = AchievementManager.GetInstance();
        }

        int arrayIndex = 0;
        int elementIndex = 0;

        while (arrayIndex < achieveMan.dailies.Count)
        {
            if (achieveMan.dailies[arrayIndex] != null)
            {
                if (_questElements.Count > elementIndex)
                {
                    _questElements[elementIndex].setData(achieveMan.dailies[arrayIndex]);
                }
                else
                {
                    LeaderboardQuestElement elem = UIController.SceneInstance.CreateElement(questElementPrefab, questGrid.transform) as LeaderboardQuestElement;
                    elem.setData(achieveMan.dailies[arrayIndex]);
                    _questElements.Add(elem);
                }
            }

            ++elementIndex;
            ++arrayIndex;
        }

        // Rows past the current number of dailies are hidden and kept for reuse, e.g. 3 elements
        // with 2 dailies shows 2.
        for (int i = 0; i < _questElements.Count; i++)
        {
            _questElements[i].gameObject.SetActive(i < achieveMan.dailies.Count);
        }

        questGrid.repositionNow = true;
    }

    /// <summary>
    /// Starts the prompt on CoroutineManager, so the wait is not tied to this component's own
    /// coroutines.
    /// </summary>
    public void OpenCharacterFilterPrompt()
	{
		CoroutineManager.Instance.StartCoroutine(_OpenCharacterFilterPrompt());
	}

	/// <summary>
	/// Offers every character name with the current filter preselected and polls each frame until
	/// the prompt reports a selection. It then stores the selection as given as the character
	/// filter and refreshes.
	/// </summary>
	private IEnumerator _OpenCharacterFilterPrompt()
	{
		string[] characterNames = CharacterDatabase.Asset.GetCharacterNames();
		string defaultOption = this.characterName;
		UIController.SceneInstance.SelectionPrompt.SetPrompt("FILTER BY CHARACTER", null, defaultOption, "SELECT", characterNames);
		UIController.SceneInstance.SelectionPrompt.Show();
		while (UIController.SceneInstance.SelectionPrompt.FinalSelection == null)
		{
			yield return null;
		}
		
		UIController.SceneInstance.SelectionPrompt.Hide();
		
		this.characterName = UIController.SceneInstance.SelectionPrompt.FinalSelection;
		
		Refresh();
	}

	public void OpenTimeFilterPrompt()
	{
		CoroutineManager.Instance.StartCoroutine(_OpenTimeFilterPrompt());
	}

	/// <summary>
	/// Offers AllTime and Weekly by their enum names, so the selection parses back through
	/// SetTimeFilterType.
	/// </summary>
	private IEnumerator _OpenTimeFilterPrompt()
	{
		string[] times = new string[] {
			ScoreFramework.TimeFilter.AllTime.ToString(), 
			ScoreFramework.TimeFilter.Weekly.ToString()
		};

		string defaultOption = this.timeFilter.ToString();
		UIController.SceneInstance.SelectionPrompt.SetPrompt("FILTER BY TIME", null, defaultOption, "SELECT", times);
		UIController.SceneInstance.SelectionPrompt.Show();
		while (UIController.SceneInstance.SelectionPrompt.FinalSelection == null)
		{
			yield return null;
		}
		
		UIController.SceneInstance.SelectionPrompt.Hide();
		
		SetTimeFilterType(UIController.SceneInstance.SelectionPrompt.FinalSelection);
		
		Refresh();
	}

	public void OpenGameModeFilterPrompt()
	{
		CoroutineManager.Instance.StartCoroutine(_OpenGameModeFilterPrompt());
	}

	/// <summary>
	/// Offers DAY and NIGHT by their enum names. The parsed value is stored before Refresh runs.
	/// </summary>
	private IEnumerator _OpenGameModeFilterPrompt()
	{
		string[] gameModes = new string[] {
			DayNightFilter.DAY.ToString(), 
			DayNightFilter.NIGHT.ToString()
		};

		string defaultOption = this.dayOrNight.ToString();
		UIController.SceneInstance.SelectionPrompt.SetPrompt("FILTER BY GAME MODE", null, defaultOption, "SELECT", gameModes);
		UIController.SceneInstance.SelectionPrompt.Show();
		while (UIController.SceneInstance.SelectionPrompt.FinalSelection == null)
		{
			yield return null;
		}
		
		UIController.SceneInstance.SelectionPrompt.Hide();
		
		SetGameMode(UIController.SceneInstance.SelectionPrompt.FinalSelection);
		
		Refresh();
	}
}
