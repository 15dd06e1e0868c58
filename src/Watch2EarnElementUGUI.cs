/*
 * Runs the same rewarded-video flow for a revive panel: it requests "Revive" offers, swaps a
 * buffering label for a watch button once offers load, and pays 25 gold when a video is watched to
 * the end. The plug-in is started and a request sent in _Initialize, and again in _Show when no
 * request is pending. The response and error handlers are attached with each request, but the
 * result handler only when WatchAd starts a video. Each handler is removed before it is added, so
 * repeated calls leave a single subscription. offersAvailible and aquiringOffers drive the
 * requests and the view, and OnDestroy takes all three handlers off.
 */
using UnityEngine;
using SponsorPay;

public class Watch2EarnElementUGUI : UIElement
{
    public GameObject bufferingLabel;
    public GameObject watchButton;
    private SponsorPayPlugin sponsorPayPlugin;
    public bool offersAvailible;
    /// <summary>
    /// True between a request and its response or error; Update, _Show and OnMBEResultReceived send
    /// a request only while it is false.
    /// </summary>
    private bool aquiringOffers;
    
    protected override void _Initialize ()
    {
        base._Initialize ();
        
        sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
        
        if(sponsorPayPlugin != null)
        {
            sponsorPayPlugin.Start("YOUR_SPONSORPAY_APP_ID", null, "YOUR_SPONSORPAY_SECURITY_TOKEN");
            // Sent on every initialization, whereas _Show waits until no request is pending.
            sponsorPayPlugin.RequestBrandEngageOffers("Revive", true);
            aquiringOffers = true;
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived -= OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived    -= OnSPBrandEngageErrorReceived;
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived    += OnSPBrandEngageErrorReceived;
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        if(bufferingLabel != null && watchButton != null)
        {
            // Label and button swap only when the offer flag disagrees with what is on screen, so
            // most frames do nothing here.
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
        // No daily lock here: after an error or a no-offer response, a new request goes out on the
        // very next frame.
        if(!offersAvailible && !aquiringOffers)
        {
            if(sponsorPayPlugin != null)
            {
                sponsorPayPlugin.RequestBrandEngageOffers("Revive", true);
                aquiringOffers = true;
                // Removing the handlers before adding them keeps a single subscription for each
                // repeated request.
                sponsorPayPlugin.OnBrandEngageRequestResponseReceived -= OnSPBrandEngageResponseReceived;
                sponsorPayPlugin.OnBrandEngageRequestErrorReceived    -= OnSPBrandEngageErrorReceived;
                sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
                sponsorPayPlugin.OnBrandEngageRequestErrorReceived    += OnSPBrandEngageErrorReceived;
            }
        }
    }
    protected override void _Show (string parameters)
    {
        Logger.Log("Showing...");
        base._Show (parameters);
        sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
        if(sponsorPayPlugin != null && !aquiringOffers)
        {
            sponsorPayPlugin.Start("YOUR_SPONSORPAY_APP_ID", null, "YOUR_SPONSORPAY_SECURITY_TOKEN");
            sponsorPayPlugin.RequestBrandEngageOffers("Revive", true);
            aquiringOffers = true;
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived -= OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived    -= OnSPBrandEngageErrorReceived;
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived    += OnSPBrandEngageErrorReceived;
        }
    }
    
    public void WatchAd()
    {
        if (sponsorPayPlugin != null && offersAvailible)
        {
            sponsorPayPlugin.StartBrandEngage ();
            // The result handler is attached only here, so only an element that started a video
            // gets the result; removing it first keeps a second WatchAd call from paying the gold
            // twice.
            sponsorPayPlugin.OnBrandEngageResultReceived -= OnMBEResultReceived;
            sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;
        }
    }
    
    public void OnMBEResultReceived(string message)
    {
        // The shown offer is spent whatever the outcome, so the button goes back to the buffering
        // label until a new response arrives.
        offersAvailible = false;
        if(!aquiringOffers)
        {
            sponsorPayPlugin.RequestBrandEngageOffers("Revive", true);
            aquiringOffers = true;
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived -= OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived    -= OnSPBrandEngageErrorReceived;
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived    += OnSPBrandEngageErrorReceived;
        }
        
        if (message == "CLOSE_FINISHED") {
            if (!AudioController.IsPlaying ("MenuMusic")) {
                AudioController.Play ("MenuMusic");
            }
            
            // The coin element is refreshed so the HUD shows the new balance at once.
            DataManager.PlayerData.AddGold(25);
            UIController.SceneInstance.RefreshElement ("Element_Coins");
            UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple ("HERE'S YOUR 25 GOLD!", 
                                                                           new StringMessage (this.gameObject, "RewardAccepted", "true"), "OK");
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
        // A false answer leaves Update requesting again on the next frame.
        aquiringOffers = false;
        
        offersAvailible = offersAvailable;
    }
    
    public void OnSPBrandEngageErrorReceived(string message) {
        // Only logs; clearing the flag lets Update retry while no offer is held.
        aquiringOffers = false;
        Debug.LogError(message);
    }
    
    private void RewardAccepted(string showPrompt)
    {
        // Only hides the prompt; unlike the boost panel, no UI groups are closed.
        UIController.SceneInstance.ConfirmationPrompt.Hide();
    }
    
    // The plug-in outlives the scene, so a destroyed element takes its handlers off it.
    private void OnDestroy()
    {
        if(sponsorPayPlugin != null)
        {
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived -= OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived    -= OnSPBrandEngageErrorReceived;
            sponsorPayPlugin.OnBrandEngageResultReceived          -= OnMBEResultReceived;
        }
    }
}
