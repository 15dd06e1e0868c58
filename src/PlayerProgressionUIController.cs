using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Displays the progression information of the user.
/// </summary>
public class PlayerProgressionUIController : MonoBehaviour
{
    /// <summary>
    /// Reference to the label displaying the user's rank.
    /// </summary>
    public UILabel rankLabel;

    /// <summary>
    /// Reference to the rank meter.
    /// </summary>
    public UISlider xpMeter;

    /// <summary>
    /// Reference to the amount of xp remaining to reach the next rank.
    /// </summary>
    public UILabel xpRemainingLabel;

    /// <summary>
    /// Reference to the amount of time remaining on the bonus.
    /// </summary>
    public UILabel stimpackTimeRemainingLabel;

    /// <summary>
    /// Reference to the game object that indicates an active bonus.
    /// </summary>
    public GameObject stimpackIconSet;
    /// <summary>
    /// Each enable starts a new self-restarting update chain; Unity stops it on disable.
    /// </summary>
    void OnEnable()
    {
        UpdateElements();
        StartCoroutine(UpdateTimeEverySecond());
    }

    /// <summary>
    /// Udpate the rank, xp bar, and stimpack UI elements.
    /// </summary>
    void UpdateElements()
    {
        if (rankLabel != null)
        {
            // Shows only the bare level number, unlike the UGUI version's "Level " prefix.
            rankLabel.text = DataManager.PlayerData.PlayerLevel + string.Empty;
        }
        if (xpMeter != null)
            xpMeter.value = (float)DataManager.PlayerData.CurrentXP / (float)PlayerProgression.CalcRequiredXP(DataManager.PlayerData.PlayerLevel + 1);
        if (xpRemainingLabel != null)
            xpRemainingLabel.text = string.Empty + DataManager.PlayerData.CurrentXP + "/" + PlayerProgression.CalcRequiredXP(DataManager.PlayerData.PlayerLevel + 1);
        UpdateStimpackTime();
    }

    /// <summary>
    /// Update the stimpack UI elements.
    /// </summary>
    void UpdateStimpackTime()
    {
        if (stimpackTimeRemainingLabel != null)
        {
            // Uses local time; an ended bonus gives a negative span that is not clamped.
            TimeSpan timeRemaining = DataManager.PlayerData.Bonus_End_Time - DateTime.Now;

            string daySubstring = timeRemaining.Days + "d ";
            // Spans under a day drop the day part; hours and minutes get a leading zero when
            // single-digit.
            if (daySubstring == "0d ") { daySubstring = string.Empty; }

            string hourSubstring = timeRemaining.Hours + ":";
            if (hourSubstring.Length == 2) { hourSubstring = 0 + hourSubstring; }

            string minuteSubstring = timeRemaining.Minutes + ":";
            if (minuteSubstring.Length == 2) { minuteSubstring = 0 + minuteSubstring; }

            string secondSubstring = timeRemaining.Seconds + string.Empty;
            if (secondSubstring.Length == 1) { secondSubstring = 0 + secondSubstring; }

            stimpackTimeRemainingLabel.text = string.Empty + daySubstring + hourSubstring + minuteSubstring + secondSubstring;
        }

        if (stimpackIconSet != null)
        {
            // A bonus ending exactly now already counts as inactive.
            if ((DataManager.PlayerData.Bonus_End_Time - DateTime.Now).TotalMilliseconds <= 0)
            {
                stimpackIconSet.SetActive(false);
            }
            else
            {
                stimpackIconSet.SetActive(true);
            }
        }
    }

    IEnumerator UpdateTimeEverySecond()
    {
        yield return new WaitForSeconds(1.0f);
        UpdateStimpackTime();
        StartCoroutine(UpdateTimeEverySecond());
    }
}
