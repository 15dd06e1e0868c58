using UnityEngine;
using System;
using System.Collections;

using UnityEngine.UI;

/// <summary>
/// Displays the progression information of the user.
/// </summary>
public class PlayerProgressionUGUIController : UIElement
{
    /// <summary>
    /// Reference to the label displaying the user's rank.
    /// </summary>
    public Text rankLabel;

    /// <summary>
    /// Reference to the rank meter.
    /// </summary>
    public Slider xpMeter;

    /// <summary>
    /// Reference to the amount of xp remaining to reach the next rank.
    /// </summary>
    public Text xpRemainingLabel;

    /// <summary>
    /// Reference to the amount of time remaining on the bonus.
    /// </summary>
    public Text stimpackTimeRemainingLabel;

    /// <summary>
    /// Reference to the game object that indicates an active bonus.
    /// </summary>
    public GameObject stimpackIconSet;

    /// <summary>
    /// Optional; a null reference skips the kill count.
    /// </summary>
    public Text totalKillCount;

    public GameObject boostsButton;

    /// <summary>
    /// Update the UI when refreshed.
    /// </summary>
    
    public override void Refresh()
    {
        UpdateElements();
        base.Refresh();
    }

    void OnEnable()
    {
        UpdateElements();
        // Starts a fresh one-second chain on each enable; Unity stops MonoBehaviour coroutines on
        // disable, so chains do not stack.
        StartCoroutine(UpdateTimeEverySecond());
    }

    /// <summary>
    /// Udpate the rank, xp bar, and stimpack UI elements.
    /// </summary>
    void UpdateElements()
    {
        if (rankLabel != null)
        {
            rankLabel.text = "Level " + DataManager.PlayerData.PlayerLevel;           
        }
        if (xpMeter != null)
            xpMeter.value = (float)DataManager.PlayerData.CurrentXP / (float)PlayerProgression.CalcRequiredXP(DataManager.PlayerData.PlayerLevel + 1);
        if (xpRemainingLabel != null)
            xpRemainingLabel.text = string.Empty + DataManager.PlayerData.CurrentXP + "/" + PlayerProgression.CalcRequiredXP(DataManager.PlayerData.PlayerLevel + 1);
        if (totalKillCount != null)
            totalKillCount.text = DataManager.PlayerData.Kills.ToString() + string.Empty;
        UpdateStimpackTime();
    }

    /// <summary>
    /// Update the stimpack UI elements.
    /// </summary>
    void UpdateStimpackTime()
    {
        if (stimpackTimeRemainingLabel != null)
        {
            // Uses local time; once the bonus has ended the span is negative and the fields show
            // minus signs.
            TimeSpan timeRemaining = DataManager.PlayerData.Bonus_End_Time - DateTime.Now;

            string daySubstring = timeRemaining.Days + "d ";
            // The day part is omitted for spans under a day, e.g. 0 days 3:05:09 shows "03:05:09".
            if (daySubstring == "0d ") { daySubstring = string.Empty; }

            string hourSubstring = timeRemaining.Hours + ":";
            // A single-digit value plus ":" has length 2 and gets a leading zero, e.g. "5:"
            // becomes "05:".
            if (hourSubstring.Length == 2) { hourSubstring = 0 + hourSubstring; }

            string minuteSubstring = timeRemaining.Minutes + ":";
            if (minuteSubstring.Length == 2) { minuteSubstring = 0 + minuteSubstring; }

            string secondSubstring = timeRemaining.Seconds + string.Empty;
            if (secondSubstring.Length == 1) { secondSubstring = 0 + secondSubstring; }

            stimpackTimeRemainingLabel.text = string.Empty + daySubstring + hourSubstring + minuteSubstring + secondSubstring;
        }

        if (stimpackIconSet != null)
        {
            if ((DataManager.PlayerData.Bonus_End_Time - DateTime.Now).TotalMilliseconds <= 0)
            {
                stimpackIconSet.SetActive(false);
                // boostsButton is used without a null check whenever stimpackIconSet is set, so
                // both must be assigned together.
                boostsButton.SetActive(true);
            }
            else
            {
                stimpackIconSet.SetActive(true);
                boostsButton.SetActive(false);
            }
        }
    }

    IEnumerator UpdateTimeEverySecond()
    {
        yield return new WaitForSeconds(1.0f);
        UpdateStimpackTime();
        // Restarts itself rather than looping, so the label updates about once a second while the
        // object is active.
        StartCoroutine(UpdateTimeEverySecond());
    }
}
