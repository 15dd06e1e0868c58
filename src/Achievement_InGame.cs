/*
 * Shows earned achievements one at a time as a sliding in-game banner. QueueAchievement appends to
 * a queue and, if no display is running, starts a chain of coroutines. SlideOut fills the banner
 * from the queue head through SetUIData and tweens it to the stored show position. SlideIn tweens
 * it back, drops the head, and either schedules the next SlideOut or ends the chain. The playing
 * and questShown flags record where the chain stands, so OnEnable can resume it when the object is
 * re-enabled. A static instance gives other code access while the component exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Achievement_InGame : MonoBehaviour
{
    public GameObject goldInfo;
    public GameObject xpInfo;

    public Text goldField;
    public Text xpField;
    public Text title;
    public Text description;
    public TweenPositionUGUI tween;
    /// <summary>
    /// True while a SlideOut/SlideIn chain is pending, so that QueueAchievement and OnEnable do not
    /// start a second chain.
    /// </summary>
    private bool playing = false;
    public EarnedIconContainer earnedIconContainer;
    public Image locationSprite;
    public SpriteLibraryEntry[] bgLibrary;
    private int currentIndex;
    /// <summary>
    /// True from when SlideOut shows a banner until SlideIn starts hiding it; OnEnable uses it to
    /// choose between hiding the current banner and showing the next.
    /// </summary>
    private bool questShown = false;


    /// <summary>
    /// On-screen position, taken in Awake from the tween's inspector 'to' value; tween.to is
    /// switched between this and tween.from to show or park the banner.
    /// </summary>
    private Vector3 showPosition = Vector3.zero;
    /// <summary>
    /// Pending achievements; index 0 is the one on screen and is removed only in SlideIn.
    /// </summary>
    private List<Achievement> achievementQueue = new List<Achievement>();

    public static Achievement_InGame _instance = null;
    /// <summary>
    /// Seconds a banner stays fully shown before SlideIn starts hiding it.
    /// </summary>
    float timeToShow = 4f;
    private void Awake()
    {
        _instance = this;
        // Stores the show position, then points the tween's target at its start, so the banner
        // begins parked and sampling the tween cannot move it on screen.
        showPosition = tween.to;
        tween.to = tween.from;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    void OnDisable()
    {
        // Clearing the flag lets OnEnable or QueueAchievement start a fresh chain when the object
        // comes back.
        playing = false;
    }
    void OnEnable()
    {
        // Resumes the chain: a banner that was on screen gets a full display time before hiding,
        // otherwise the head is shown after the hide time plus a half-second gap.
        if (!playing && achievementQueue.Count > 0) {
            playing = true;
            if (questShown)
            {
                StartCoroutine(SlideIn(timeToShow));
            }
            else {
                StartCoroutine(SlideOut(.5f + tween.duration));
            }
        }
        else if (tween.to != tween.from)
        {   // The correct achievement tab should already be open.
            // Snaps to the shown end and reverses, so a banner left out is tweened away, then
            // parks the target once the reverse is done.
            tween.Sample(1, false);
            tween.PlayReverse();
            StartCoroutine(SetToHidePosition(tween.duration + 0.1f));
        }
    }

    public static Achievement_InGame GetInstance()
    {
        if (_instance != null)
        {
            return _instance;
        }
        else
        {
            // Returns null when no instance exists, so callers must check before queueing.
            Debug.LogWarning("Attempting to call in-game UI while not in a level.");
            return null;
        }
    }

    public void QueueAchievement(Achievement a) {
        achievementQueue.Add(a);
        // While inactive, the achievement only waits in the queue, and OnEnable starts the display
        // later.
        if (!playing && isActiveAndEnabled)
        {
            playing = true;
            StartCoroutine(SlideOut(.1f));
        }
    }

    private void SetIcons(Achievement achievement) {
        // Usually only the first requirement picks an icon, because each branch ends the outer
        // loop with break; the levelsUnlocked and weaponsUnlocked branches instead go on to the
        // next requirement.
        foreach (AchievementReq req in achievement.requirements)
        {
            string request = req.stat.ToString();
            // DualPistol is tested before Pistol, and DualSMG before SMG, because Contains would
            // find the shorter name inside the longer one; a DualPistol stat would otherwise light
            // Icon_Pistol.
            if (request.Contains("DualPistol"))
            {
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name == "Icon_DualPistol")
                    {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            else if (request.Contains("DualSMG"))
            {
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name.Contains("Icon_DualSMG"))
                    {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            else if (request.Contains("Pistol"))
            {
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name == "Icon_Pistol")
                    {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            else if (request.Contains("SMG"))
            {
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name == "Icon_SMG")
                    {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            else if (request.Contains("Zombie_HospitalFarmer"))
            {
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name == "Icon_Zombie_HospitalFarmer")
                    {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            else if (request.Contains("Zombie_Farmer_Pitchfork"))
            {
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name == "Icon_Zombie_Farmer_Pitchfork")
                    {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            else if (request.Contains("playerLevel"))
            {
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name == "Icon_playerLevel")
                    {
                        icon.gameObject.SetActive(true);

                        // Level looks special, display how far they have leveled.
                        Text levelText = icon.GetComponentInChildren<Text>();
                        if (levelText != null)
                        {
                            levelText.text = req.countToReach.ToString();
                        }
                        break;
                    }
                }
                break;
            }
            else if (request.Contains("killstreak"))
            {
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name == "Icon_killstreak")
                    {
                        icon.gameObject.SetActive(true);

                        // Icon looks special, need to display how high the count has to go.
                        Text killText = icon.GetComponentInChildren<Text>();
                        if (killText != null)
                        {
                            killText.text = req.countToReach.ToString();
                        }
                        break;
                    }
                }
                break;
            }
            else if (request.Contains("levelsUnlocked"))
            {
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name == "Icon_levelsUnlocked")
                    {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
            }
            else if (request.Contains("weaponsUnlocked"))
            {
                Debug.Log("weapons?");
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name == "Icon_weaponsUnlocked")
                    {
                        Debug.Log("weapon icons?");
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
            }
            else
            {
                // Fallback: enables the first icon whose name contains the stat text, then stops
                // at this requirement.
                foreach (Image icon in earnedIconContainer.questIconsUGUI)
                {
                    if (icon.gameObject.name.Contains(request))
                    {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
        }
    }

    public void SetLocationIcon(Achievement a)
    {
        // Any other location gets the generic background; findSpriteInBGLibrary yields null when a
        // name is absent from bgLibrary.
        if (a.currentLoc == Achievement.e_location.Farm)
        {
            locationSprite.sprite = findSpriteInBGLibrary("achievement_farm");
        }
        else if (a.currentLoc == Achievement.e_location.Prison)
        {
            locationSprite.sprite = findSpriteInBGLibrary("achievement_prison");
        }
        else if (a.currentLoc == Achievement.e_location.Zoo)
        {
            locationSprite.sprite = findSpriteInBGLibrary("achievement_zoo");
        }
        else if (a.currentLoc == Achievement.e_location.Hospital)
        {
            locationSprite.sprite = findSpriteInBGLibrary("achievement_hospital");
        }
        else
        {
            locationSprite.sprite = findSpriteInBGLibrary("achievement_generic");
        }
    }

    public void SetUIData()
	{
        // Reads the queue head, so the queue must not be empty, since List indexing throws on an
        // empty list.
        Achievement a = achievementQueue[0];
        // Hides every icon first so icons from the previous banner do not stay visible.
        foreach (Image icon in earnedIconContainer.questIconsUGUI)
        {
            icon.gameObject.SetActive(false);
        }

		if (a != null)
		{
			title.text = a.name;
			description.text = a.info;
			goldField.text = a.goldReward.ToString();
			xpField.text = a.xpReward.ToString();

            // A reward field is shown only for a positive amount; zero or negative rewards hide
            // it.
            if (a.goldReward > 0)
            {
                goldField.gameObject.SetActive(true);
            }
            else
            {
                goldField.gameObject.SetActive(false);
            }
            if (a.xpReward > 0)
            {
                xpField.gameObject.SetActive(true);
            }
            else
            {
                xpField.gameObject.SetActive(false);
            }

            SetIcons(a);
            SetLocationIcon(a);
        }
    }

	IEnumerator SetToHidePosition(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Parking tween.to at tween.from after the reverse finishes makes OnEnable's tween.to !=
        // tween.from check false while the banner is hidden.
        tween.to = tween.from;
    }

    IEnumerator SlideIn(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Samples at the shown end before reversing, so the hide always starts from the fully
        // shown position.
        tween.Sample(1, false);
        tween.PlayReverse();

        
        // The head is dropped as the hide starts, and questShown is cleared so a re-enable would
        // show the next entry rather than hide again.
        achievementQueue.RemoveAt(0);
        questShown = false;
        if (achievementQueue.Count > 0)
        {
            // Waits for the reverse tween plus half a second; with a duration of 0.5, the next
            // banner starts 1.0 s later.
            StartCoroutine(SlideOut(.5f + tween.duration));
        }
        else
        {
            
            playing = false;
            StartCoroutine(SetToHidePosition(tween.duration + 0.1f));
        }

    }

    IEnumerator SlideOut(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Banners are held back while the summary screen object is active, with a retry every
        // second.
        GameObject summaryGO = GameObject.Find("UI - Summary");
        if(summaryGO == null || !summaryGO.gameObject.activeSelf)
        {
            questShown = false;
            SetUIData();
            // Restores the real target and starts from the parked end, so the tween moves from
            // hidden to shown.
            tween.to = showPosition;
            tween.Sample(0, false);
            tween.PlayForward();
            questShown = true;

            AudioController.Play("Blip");

            // Hides after the display time plus the slide time; with a duration of 0.5, that is
            // 4.5 s after the show starts.
            StartCoroutine(SlideIn(timeToShow + tween.duration));
        }
        else
        {
            StartCoroutine(SlideOut(1f));
        }
    }

    public Sprite findSpriteInBGLibrary(string name)
    {
        // Linear search by exact name; the first match wins and null means no entry.
        for (int i = 0; i < bgLibrary.Length; i++)
        {
            if (name == bgLibrary[i].name) { return bgLibrary[i].sprite; }
        }
        return null;
    }
}
