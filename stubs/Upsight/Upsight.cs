// Stand-in for the Upsight and Kontagent analytics plug-ins (Upsight, UpsightLogLevel,
// UpsightAndroidPurchaseResolution, KontagentBinding): each request is logged with Debug.Log and
// goes nowhere; content requests show nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UpsightLogLevel { Debug }

public enum UpsightAndroidPurchaseResolution { Purchased }

public static class Upsight {
	/// <summary>
	/// The token, secret and project number are ignored and only the call is logged, where the real
	/// plug-in passes them to its native SDK to start tracking.
	/// </summary>
	public static void init(string appToken, string appSecret, string gcmProjectNumber) {
		Debug.Log("Upsight: init");
	}

	public static void setLogLevel(UpsightLogLevel level) {
		Debug.Log("Upsight: setLogLevel " + level);
	}

	public static void requestAppOpen() {
		Debug.Log("Upsight: requestAppOpen");
	}

	public static void sendContentRequest(string placementID, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dimensions = null) {
		Debug.Log("Upsight: sendContentRequest " + placementID + " (no content)");
	}

	public static void trackInAppPurchase(string sku, int quantity, UpsightAndroidPurchaseResolution resolution, double price, string orderId, string store) {
		Debug.Log("Upsight: trackInAppPurchase " + sku + " x" + quantity + " " + resolution + " " + price + " " + orderId + " " + store);
	}
}

public static class KontagentBinding {
	public static void startSession(string apiKey, bool testMode) {
		Debug.Log("Kontagent: startSession" + (testMode ? " (test mode)" : ""));
	}

	public static void stopSession() {
		Debug.Log("Kontagent: stopSession");
	}

	public static void customEvent(string eventName, Dictionary<string, string> values) {
		Debug.Log("Kontagent: customEvent " + eventName + (values == null ? "" : " {" + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)) + "}"));
	}
}
