using UnityEngine;

/// <summary>
/// Shows the revive prompt and keeps a rewarded ad offer loaded so a player can revive by watching
/// it.
/// </summary>
public class PlayerReviveControl : MonoBehaviour 
{
    public UILabel messageLabel;
    public UILabel costLabel;
    public UISprite[] itemSprites = new UISprite[0];
    public GameObject bufferingLabel;
    public GameObject watchButton;

    private int cost;
    private bool aquiringOffers;
    private bool offersAvailible;
    private SponsorPay.SponsorPayPlugin sponsorPayPlugin;

    void Start()
    {
        sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;

        if (sponsorPayPlugin != null)
        {
            // Offers are requested as soon as the plugin starts; the buffering label shows until
            // the response arrives.
            sponsorPayPlugin.Start("YOUR_APP_ID", null, "YOUR_SECURITY_TOKEN");
            sponsorPayPlugin.RequestBrandEngageOffers("Revive", false);
            aquiringOffers = true;
            // Each request adds these handlers again, so after several requests one response calls
            // them more than once.
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
        }
    }

    void Update()
    {
        // Offer upkeep runs only while at most one revive has been used.
        if (GameManager.SceneInstance.numRevivesUsed <= 1)
        {
            if (bufferingLabel != null && watchButton != null)
            {
                // Toggles only on a change of state, so SetActive is not called every frame.
                if (offersAvailible && bufferingLabel.activeSelf)
                {
                    bufferingLabel.SetActive(false);
                    watchButton.SetActive(true);
                }
                else if (!offersAvailible && !bufferingLabel.activeSelf)
                {
                    bufferingLabel.SetActive(true);
                    watchButton.SetActive(false);
                }
            }

            // Re-requests whenever no offer is loaded and none is pending, which also retries
            // after an error response.
            if (!offersAvailible && !aquiringOffers)
            {
                if (sponsorPayPlugin != null)
                {
                    sponsorPayPlugin.RequestBrandEngageOffers("Revive", false);
                    aquiringOffers = true;
                    sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
                    sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
                }
            }
        }
    }

    /// <summary>
    /// Sponsor pay event received when offers return.
    /// </summary>
    /// <param name="offersAvailable">If true, offers are available, otherwise no offers.</param>
    public void OnSPBrandEngageResponseReceived(bool offersAvailable)
    {
        // Clears the pending flag first so Update can re-request when no offers came back.
        aquiringOffers = false;
        offersAvailible = offersAvailable;
    }

    /// <summary>
    /// Sponsor pay event received when an error occurs with a fetch for new offers.
    /// </summary>
    /// <param name="message">The error message.</param>
    public void OnSPBrandEngageErrorReceived(string message)
    {
        // An error leaves offersAvailible unchanged; Update requests again on the next frame if
        // none is loaded.
        aquiringOffers = false;
        Debug.LogError(message);
    }

    /// <summary>
    /// The watch button: plays the loaded offer, whose result comes back to OnMBEResultReceived.
    /// </summary>
    public void WatchAd()
    {
        if (sponsorPayPlugin != null && offersAvailible)
        {
            sponsorPayPlugin.OnBrandEngageResultReceived -= OnMBEResultReceived;
            sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;
            sponsorPayPlugin.StartBrandEngage();
        }
    }

    /// <summary>
    /// Sent by the brandengage control when an offer is finished, or returns to the app by pressing X.
    /// </summary>
    public void OnMBEResultReceived(string message)
    {
        sponsorPayPlugin.OnBrandEngageResultReceived -= OnMBEResultReceived;
        // A shown ad uses up its offer, so a fresh one is requested at once for the next revive.
        offersAvailible = false;
        if (!aquiringOffers)
        {
            sponsorPayPlugin.RequestBrandEngageOffers("Revive", false);
            aquiringOffers = true;
            sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
            sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
        }

        // Only a fully watched ad revives (Defeat revives once the answer is in); aborted or
        // unknown results show a prompt instead.
        if (message == "CLOSE_FINISHED")
        {
            GameManager.SceneInstance.Answer_WillReviveWithAd();
        }
        else if (message == "CLOSE_ABORTED")
        {
            UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("YOU MUST COMPLETE THE AD TO RECIEVE YOUR REWARD",new StringMessage(gameObject, "RewardAccepted", "true"), "OK");
        }
        else
        {
            UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple("AN UNKNOWN ERROR HAS OCCURRED",new StringMessage(gameObject, "RewardAccepted", "true"), "OK");
        }
    }

    /// <summary>
    /// Sets the visuals for the items in the revive prompt.
    /// </summary>
    /// <param name="items">Array of strings storing the ids of the item to display.</param>
    public void SetItemSprites(string[] items)
    {
        int count = 0;
        for (int i = 0; i < items.Length; ++i)
        {
            // Stops filling once every sprite slot is used; unknown item ids are skipped and do
            // not take a slot.
            if (count < itemSprites.Length)
            {
                ItemData data = ItemDatabase.Asset.GetItemData(items[i]);
                if (data != null)
                {
                    itemSprites[count].atlas = data.atlas;
                    itemSprites[count].spriteName = data.spriteNameDefault;
                    UISpriteData atlasInfo = itemSprites[count].GetAtlasSprite();
                    if (atlasInfo != null)
                    {
                        // Fits the sprite inside a 200-unit box keeping its aspect, e.g. a 400x200
                        // sprite becomes 200x100.
                        float ratio = (float)atlasInfo.width / (float)atlasInfo.height;
                        if (ratio >= 1)
                        {
                            itemSprites[count].width = 200;
                            itemSprites[count].height = (int)(200 / ratio);
                        }
                        else
                        {
                            itemSprites[count].height = 200;
                            itemSprites[count].width = (int)(200 * ratio);
                        }
                    }
                    count++;
                }
            }
        }

        // Slots past the last shown item are cleared so no earlier item stays visible.
        for(int i = count; i < itemSprites.Length; ++i)
        {
            itemSprites[i].atlas = null;
            itemSprites[i].spriteName = string.Empty;
        }
    }

    /// <summary>
    /// Sets the text of the message UILabel.
    /// </summary>
    /// <param name="message">The message.</param>
    public void DisplayMessage(string message)
    {
        messageLabel.text = message;
    }

    /// <summary>
    /// Sets the text of the cost UILabel.
    /// </summary>
    /// <param name="cost">The cost to be displayed.</param>
    public void SetGoldCost(int cost)
    {
        costLabel.text = "Cost: " + cost.ToString();
        this.cost = cost;
    }
}
