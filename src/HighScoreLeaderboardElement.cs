/*
 * Fills a leaderboard panel with the top three high scores from a ScoreFramework. Refresh starts a
 * query when the framework is idle, along with a QueryComplete coroutine that waits for it to go
 * idle before SetData copies the results into the labels. If a query is already running, Refresh
 * instead schedules QueryDelay, which waits and then calls Refresh again. While that delayed
 * refresh waits, m_DelayQuery is false, so further Refresh calls do only the base refresh. The
 * same three scores are written to both the global and the social label sets.
 */
using System.Collections;

using UnityEngine;


public class HighScoreLeaderboardElement : UIElement
{
    public ScoreFramework scoreFramework;

    public UILabel globalRank1;
    public UILabel globalRank2;
    public UILabel globalRank3;
    public UILabel globalName1;
    public UILabel globalName2;
    public UILabel globalName3;
    public UILabel globalScore1;
    public UILabel globalScore2;
    public UILabel globalScore3;

    public UILabel socialRank1;
    public UILabel socialRank2;
    public UILabel socialRank3;
    public UILabel socialName1;
    public UILabel socialName2;
    public UILabel socialName3;
    public UILabel socialScore1;
    public UILabel socialScore2;
    public UILabel socialScore3;

    private LevelReport _highScore;
    /// <summary>
    /// Its enum name, through ToString, is the filter string passed to GetHighScores.
    /// </summary>
    public ScoreFramework.TimeFilter timeFilter = ScoreFramework.TimeFilter.AllTime;

    private Score[] _globalScores = new Score[0];
    private Score[] _socialScores = new Score[0];

    protected override void _Initialize()
    {
        base._Initialize();

        // Read once at initialization from the player's attributes under the key High Score.
        _highScore = DataManager.PlayerData.attributes.GetValue<LevelReport>("High Score");
    }

    public override void Refresh()
    {
        base.Refresh();

        // Running is compared with 1, so any other value counts as idle and lets a new query
        // start.
        if (scoreFramework.Running == 1)
        {
            // QueryDelay waits for that query to finish and then refreshes again; only one
            // delayed refresh is pending at a time.
            if (m_DelayQuery)
            {
                CoroutineManager.Instance.StartCoroutine(QueryDelay());
            }
            return;
        }
        else
        {
            QueryGlobal();
        }

        // Waits for the framework to go idle before filling the board.
        CoroutineManager.Instance.StartCoroutine(QueryComplete());
    }

    private IEnumerator QueryDelay()
    {
        m_DelayQuery = false;

        // Polls once per frame until the framework stops running.
        while (scoreFramework.Running == 1)
        {
            yield return null;
        }

        m_DelayQuery = true;
        // Refresh now finds the framework idle, so it starts a fresh query and does not reuse the
        // finished one.
        Refresh();
    }

    private IEnumerator QueryComplete()
    {
        // Polls each frame; SetData runs on the first frame where Running is not 1.
        while (scoreFramework.Running == 1)
        {
            yield return null;
        }

        SetData();
    }

    /// <summary>
    /// True when no delayed refresh is waiting; QueryDelay clears it while waiting and sets it back
    /// before refreshing.
    /// </summary>
    private bool m_DelayQuery = true;

    private void QueryGlobal()
    {
        // Asks for the top three with the given time filter and the player's name.
        CoroutineManager.Instance.StartCoroutine(scoreFramework.GetHighScores(timeFilter.ToString(), 3, DataManager.PlayerData.Name));
    }

    private void SetData()
    {
        Score[] scores = scoreFramework.Scores;

        // Each row checks the array, its length and its entry, so a short result dashes out the
        // remaining rows; two results fill rows one and two and leave row three as placeholders.
        if (scores != null && scores.Length > 0 && scores[0] != null)
        {
            // A score with Rank 4 and ScoreAmount 1200 shows as 4. then its name then - 1200.
            globalRank1.text = scores[0].Rank.ToString() + ".";
            globalName1.text = scores[0].Name;
            globalScore1.text = "- " + scores[0].ScoreAmount.ToString();
            socialRank1.text = scores[0].Rank.ToString() + ".";
            socialName1.text = scores[0].Name;
            socialScore1.text = "- " + scores[0].ScoreAmount.ToString();
        }
        else
        {
            // Placeholder text for an empty row, shaped like a filled one.
            globalRank1.text = "-";
            globalName1.text = "----";
            globalScore1.text = "- ----";
            socialRank1.text = "-";
            socialName1.text = "----";
            socialScore1.text = "- ----";
        }

        if (scores != null && scores.Length > 1 && scores[1] != null)
        {
            globalRank2.text = scores[1].Rank.ToString() + ".";
            globalName2.text = scores[1].Name;
            globalScore2.text = "- " + scores[1].ScoreAmount.ToString();
            socialRank2.text = scores[1].Rank.ToString() + ".";
            socialName2.text = scores[1].Name;
            socialScore2.text = "- " + scores[1].ScoreAmount.ToString();
        }
        else
        {
            globalRank2.text = "-";
            globalName2.text = "----";
            globalScore2.text = "- ----";
            socialRank2.text = "-";
            socialName2.text = "----";
            socialScore2.text = "- ----";
        }

        if (scores != null && scores.Length > 2 && scores[2] != null)
        {
            globalRank3.text = scores[2].Rank.ToString() + ".";
            globalName3.text = scores[2].Name;
            globalScore3.text = "- " + scores[2].ScoreAmount.ToString();
            socialRank3.text = scores[2].Rank.ToString() + ".";
            socialName3.text = scores[2].Name;
            socialScore3.text = "- " + scores[2].ScoreAmount.ToString();
        }
        else
        {
            globalRank3.text = "-";
            globalName3.text = "----";
            globalScore3.text = "- ----";
            socialRank3.text = "-";
            socialName3.text = "----";
            socialScore3.text = "- ----";
        }
    }
}
