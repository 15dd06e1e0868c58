/*
 * Initializes the Upsight and Kontagent analytics bindings once at startup and keeps their
 * sessions in step with app pauses. Start keeps this GameObject across scene loads, so the pause
 * callback keeps working after level changes. The static CustomEvent maps some event names to
 * Upsight content placements, then forwards a tagged payload to Kontagent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CustomUpsightManager : MonoBehaviour {

    public static bool inStore = false;
    public static bool madePurchase = false;

    string appToken = String.Empty;
    string appSecret = String.Empty;
	bool isTestMode = true;
    string apiKey = String.Empty;

    void Start() {
        appToken = "YOUR_UPSIGHT_APP_TOKEN";
        appSecret = "YOUR_UPSIGHT_APP_SECRET";
        isTestMode = false;
        apiKey = "YOUR_KONTAGENT_API_KEY";

        DontDestroyOnLoad(gameObject);

        Debug.Log("UpsightInit");
        Upsight.init(appToken, appSecret, null);
        Upsight.setLogLevel(UpsightLogLevel.Debug);

        Debug.Log("UpsightRequestAppOpen");
        Upsight.requestAppOpen();
        
        Debug.Log("KontagentStartSession");
        KontagentBinding.startSession(apiKey, isTestMode);
    }

    /// <summary>
    /// On resume, an app open is recorded and a new Kontagent session starts. On pause, that
    /// session stops. The game_launch content request goes out on both transitions.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus) {
            Debug.Log("UpsightRequestAppOpen");
            Upsight.requestAppOpen();
        }

        if (pauseStatus) {
            Debug.Log("KontagentStopSession");
            KontagentBinding.stopSession();
        }
        else {
            Debug.Log("KontagentStartSession");
            KontagentBinding.startSession(apiKey, isTestMode);
        }

        Upsight.sendContentRequest("game_launch", true, true, null);
    }

    /// <summary>
    /// payload must be non-null and must not already hold event_name or player_level, because
    /// Dictionary.Add throws on a duplicate key. A null or empty event_name skips only its own key,
    /// and player_level is added only when player data exists.
    /// </summary>
    public static void CustomEvent(string event_name, Dictionary<string, string> payload) {
        Debug.LogError(event_name);

        if (event_name == "menu_open_boost") {
            Upsight.sendContentRequest("store_open", true, true, null);
        }

        if (event_name == "menu_gun") {
            Upsight.sendContentRequest("equipment_screen", true, true, null);
        }

        if (event_name == "decline_revive") {
            Upsight.sendContentRequest("game_over", true, true, null);
        }

        if (!String.IsNullOrEmpty(event_name))
            payload.Add("event_name", event_name);

        if (DataManager.PlayerData != null)
            payload.Add("player_level", DataManager.PlayerData.PlayerLevel.ToString());

        KontagentBinding.customEvent(event_name, payload);
    }
}
