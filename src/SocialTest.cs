/*
 * Exercises the Unity Social API. Start hides the result indicators, then authenticates the local
 * user unless an earlier attempt failed. On success it logs user info, loads achievements, shows
 * authSuccess and stores the user name in player data. On failure it records the failure in
 * SocialManager and shows authFail. The achievement callback then reports full progress on one
 * achievement and loads one leaderboard, logging the results.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialTest : MonoBehaviour
{
    public GameObject authSuccess;
    public GameObject authFail;
    public GameObject chieveSuccess;
    public GameObject chieveFail;
    public GameObject scoreSuccess;
    public GameObject scoreFail;

    public bool loginAttemptComplete = false;
    private bool paused = false;

    // Use this for initialization
    void Start()
    {
         // Each pair is hidden only when both of its objects are assigned; a half-assigned pair is
         // left unchanged.
         if(authFail != null && authSuccess != null)
        {
            authSuccess.SetActive(false);
            authFail.SetActive(false);
        }

        if(chieveFail != null && chieveSuccess != null)
        {
            chieveSuccess.SetActive(false);
            chieveFail.SetActive(false);
        }

        if(scoreFail != null && scoreSuccess != null)
        {
            scoreSuccess.SetActive(false);
            scoreFail.SetActive(false);
        }

        loginAttemptComplete = false;
        // The failure flag is static, so after any failed attempt later instances skip
        // authentication.
        if(!SocialManager.failedAuthentication)
            Social.localUser.Authenticate((bool success) => ProcessAuthentication(success));
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authentication successful");
            string userInfo = "Username: " + Social.localUser.userName +
                            "\nUser ID: " + Social.localUser.id +
                            "\nIsUnderage: " + Social.localUser.underage;
            Debug.Log(userInfo);


            Debug.Log("Checking achievements");
            // ProcessLoadedAchievements continues the flow once the achievement list arrives.
            Social.LoadAchievements(ProcessLoadedAchievements);
            if (authSuccess != null)
            {
                authSuccess.SetActive(true);
            }

            DataManager.PlayerData.Name = Social.localUser.userName;
        }
        else
        {
            Debug.Log("Failed to authenticate");
            SocialManager.failedAuthentication = true;
            if (authFail != null)
            {
                authFail.SetActive(true);
            }
        }
        // Set on both branches, so it marks that the callback ran, not that it succeeded.
        loginAttemptComplete = true;

    }

    void ProcessLoadedAchievements(IAchievement[] achievements)
    {

        // Even with no achievements, progress is still reported and scores are still loaded.
        if (achievements.Length == 0)
            Debug.Log("Error: no achievements found");
        else
            Debug.Log("Got " + achievements.Length + " achievements");
        // You can also call into the functions like this
        Social.ReportProgress("Achievement01", 100.0f, (bool result) => {
            if (result)
            {
                Debug.Log("Successfully reported achievement progress");
                if (chieveSuccess != null)
                {
                    chieveSuccess.SetActive(true);
                }
            }
            else
            {
                Debug.Log("Failed to report achievement");
                if (chieveFail != null)
                {
                    chieveFail.SetActive(true);
                }
            }
        });

        Social.LoadScores("LeaderBoard01", scores =>
        {
            if (scores.Length > 0)
            {
                Debug.Log("Got " + scores.Length + " scores");
                // Builds one log text with a line per score, holding the user ID, formatted value
                // and date.
                string myScores = "Leaderboard:\n";
                foreach (IScore score in scores)
                    myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
                Debug.Log(myScores);
            }
            else
                Debug.Log("No scores loaded");
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
