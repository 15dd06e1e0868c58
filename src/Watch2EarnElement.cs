/*
 * Runs a daily rewarded-video panel: it asks the SponsorPay plug-in for "boost" offers, switches
 * each frame between a label (buffering text or a countdown) and a watch button, and grants 30
 * minutes of stim bonus time when a video is watched to the end. The static initialized flag lets
 * only the first element start the SDK in Start; after that, Update sends a new request whenever
 * no offer is held and none is pending. The request methods set aquiringOffers, the response and
 * error callbacks clear it, and a video result clears offersAvailible. The daily lock end time in
 * player data gates the button, and a finished video moves it one day ahead.
 */
using System;
using UnityEngine;
using SponsorPay;

public class Watch2EarnElement : UIElement
{
    public GameObject bufferingLabel;
    public GameObject watchButton;
    /// <summary>
    /// Fetched from the plug-in's MonoBehaviour in both Start and _Show; each call that reads it
    /// there or in Update and WatchAd is skipped while it is null.
    /// </summary>
    private SponsorPayPlugin sponsorPayPlugin;
    /// <summary>
    /// Set only by the offer response and cleared when a video result arrives, which makes Update
    /// ask again.
    /// </summary>
    public bool offersAvailible;
    /// <summary>
    /// True from a request until its response or error callback, so Update, _Show and the result
    /// handler don't stack requests.
    /// </summary>
    private bool aquiringOffers;

    /// <summary>
    /// Static, so the SDK start and the first request run only once per app run, however many
    /// panels are created.
    /// </summary>
    public static bool initialized = false;

    void Start()
    {
        sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
        
        // Later elements skip the SDK start and the request; their aquiringOffers stays false, so
        // their first Update sends a request of their own.
        if(sponsorPayPlugin != null && !initialized)
        {
            sponsorPayPlugin.Start("YOUR_SPONSORPAY_APP_ID", null, "YOUR_SPONSORPAY_SECURITY_TOKEN");
            sponsorPayPlugin.RequestBrandEngageOffers("boost", true);
            aquiringOffers = true;
            
            initialized = true;
        }

        // Every element subscribes to the offer and result events itself, so a panel created
        // later still receives them.
        if(sponsorPayPlugin != null)
        {
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived    += OnSPBrandEngageErrorReceived;
            sponsorPayPlugin.OnBrandEngageResultReceived          += OnMBEResultReceived;
        }
    }
	
    // Update is called once per frame
    void Update()
    {
        if(bufferingLabel != null && watchButton != null)
        {
            UnityEngine.UI.Text bufferingLabelText = bufferingLabel.GetComponent<UnityEngine.UI.Text>();
			
            // Positive once the current time is past the lock end, so the boost can be claimed;
            // otherwise the else branch shows the countdown and hides the button.
            if( (DateTime.Now - DataManager.PlayerData.Bonus_Daily_Lock_Endtime).TotalMilliseconds > 0 )
            {
                if(bufferingLabelText != null)
                {
                    bufferingLabelText.text = "Ads are buffering...";
                }
				
                // The activeSelf checks make the swap happen only when the offer state changes,
                // not every frame.
                if (offersAvailible && bufferingLabel.activeSelf)
                {
                    bufferingLabel.SetActive(false);
                    watchButton.SetActive(true);
                }
                else if(!offersAvailible && !bufferingLabel.activeSelf)
                {
                    bufferingLabel.SetActive(true);
                    watchButton.SetActive(false);
                }
            }
            else
            {
                TimeSpan remainingTime = DataManager.PlayerData.Bonus_Daily_Lock_Endtime - DateTime.Now;
				
                if(bufferingLabelText != null)
                {
					// For example, a lock that ends 2 h 5 min 3 s from now is shown as "2:5:3".
					bufferingLabelText.text = "Next daily boost availible in:\n" + remainingTime.Hours + ":" + remainingTime.Minutes + ":" + remainingTime.Seconds;
                }
				
                bufferingLabel.SetActive(true);
                watchButton.SetActive(false);
            }
        }
		
        // Runs whether or not the lock is active, so offers keep loading while the countdown
        // shows.
        if(!offersAvailible && !aquiringOffers)
        {
            if(sponsorPayPlugin != null)
            {
                sponsorPayPlugin.RequestBrandEngageOffers("boost", true);
                aquiringOffers = true;
            }
        }
    }
    protected override void _Show (string parameters)
    {
        Logger.Log("Showing...");
        base._Show (parameters);

        sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
        // Removing the handlers before adding them keeps a single subscription for each show.
        if(sponsorPayPlugin != null && !aquiringOffers)
        {
            // Skipped while a request is pending; the result event is not touched here and keeps
            // the subscription made in Start.
            sponsorPayPlugin.Start("YOUR_SPONSORPAY_APP_ID", null, "YOUR_SPONSORPAY_SECURITY_TOKEN");
            sponsorPayPlugin.RequestBrandEngageOffers("boost", true);
            aquiringOffers = true;
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived -= OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived    -= OnSPBrandEngageErrorReceived;
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived    += OnSPBrandEngageErrorReceived;
        }
    }

    public void WatchAd()
    {
        // Does nothing until an offer response has reported offers.
        if (sponsorPayPlugin != null && offersAvailible)
        {
            sponsorPayPlugin.StartBrandEngage ();
        }
    }

    public void OnMBEResultReceived(string message)
    {
        // A destroyed element drops its own subscription and leaves the result to the live one.
        if (this == null)
        {
            sponsorPayPlugin.OnBrandEngageResultReceived -= OnMBEResultReceived;
            return;
        }

        // Any result uses up the loaded offer, so a new request goes out unless one is already
        // pending.
        offersAvailible = false;
        if(!aquiringOffers)
        {
            sponsorPayPlugin.RequestBrandEngageOffers("boost", true);
            aquiringOffers = true;
        }

        if (message == "CLOSE_FINISHED") {
            if (!AudioController.IsPlaying ("MenuMusic")) {
                AudioController.Play ("MenuMusic");
            }

            ConsoleController.SceneInstance.LogText("Adding 30 Minutes");
            DataManager.PlayerData.AddStimBonusTimeMinutes(30);
            // Locks the boost for one day from now; on the next frame Update shows the countdown.
            DataManager.PlayerData.Bonus_Daily_Lock_Endtime = DateTime.Now.AddDays(1);

            System.Collections.Generic.Dictionary<string,string> extraFields = new System.Collections.Generic.Dictionary<string, string>();
            extraFields.Add("by_ad","true");
            extraFields.Add("product_id","daily_30min_boost");
            // Reported as a purchase, with the ad flag and the product id as extra fields.
            CustomUpsightManager.CustomEvent("purchase_boost", extraFields);

            // OK sends RewardAccepted to this object with "true"; all three outcomes use the same
            // callback.
            UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple ("30 MINUTE BOOST APPLIED!", 
		                                                                  new StringMessage(this.gameObject, "RewardAccepted", "true"), "OK");
            UIController.SceneInstance.ConfirmationPrompt.Show ();
        }
        else if(message == "CLOSE_ABORTED")
        {
            UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple ("YOU MUST COMPLETE THE AD TO RECIEVE YOUR REWARD", 
                                                                      new StringMessage(this.gameObject, "RewardAccepted", "true"), "OK");
            UIController.SceneInstance.ConfirmationPrompt.Show ();
        }
        else
        {
            UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple ("AN UNKNOWN ERROR HAS OCCURRED", 
                                                                      new StringMessage(this.gameObject, "RewardAccepted", "true"), "OK");
            UIController.SceneInstance.ConfirmationPrompt.Show ();
        }
    }
    public void OnSPBrandEngageResponseReceived(bool offersAvailable) {
        // Clearing the flag lets Update send a new request if the answer was no offers.
        aquiringOffers = false;

        offersAvailible = offersAvailable;
    }

    public void OnSPBrandEngageErrorReceived(string message) {
        // Only logs; offersAvailible keeps its value, so if no offer is held, Update retries on
        // the next frame.
        aquiringOffers = false;
        Debug.LogError(message);
    }
    
    private void RewardAccepted(string showPrompt)
    {
        UIController.SceneInstance.ConfirmationPrompt.Hide();
        // Hides the Watch2Earn and Popup groups by sending string commands to the UI controller.
        UIControllerMessenger ("method:HideGroup:method-name:Watch2Earn:name");
        UIControllerMessenger ("method:HideGroup:method-name:Popup:name");
    }
}
