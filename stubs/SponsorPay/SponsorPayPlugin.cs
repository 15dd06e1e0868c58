// Stand-in for the SponsorPay plug-in (SponsorPay.SponsorPayPlugin, SponsorPayPluginMonoBehaviour):
// an ad service with no offers. Each call is logged; an offer request is answered one second later
// (real time, as a network round trip) with "none available", unless a test's own call
// (SponsorPayPlugin.TestProvideOffer) made the next request find an offer, whose video then ends
// with the result the test gave ("CLOSE_FINISHED", "CLOSE_ABORTED", ...). Showing a video with no
// offer loaded ends with "ERROR". The plug-in lives on a hidden object made on first use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SponsorPay {
	public class SponsorPayPlugin {
		const float ResponseDelay = 1f;

		static string nextOffer;
		string loadedOffer;
		readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

		public event Action<bool> OnBrandEngageRequestResponseReceived;
		public event Action<string> OnBrandEngageRequestErrorReceived;
		public event Action<string> OnBrandEngageResultReceived;

		/// Test hook: the next offer request finds an offer; its video ends with this result.
		public static void TestProvideOffer(string result) { nextOffer = result; }

		public void Start(string appId, string userId, string securityToken) {
			Debug.Log("SponsorPay: Start " + appId);
		}

		public void RequestBrandEngageOffers(string currencyName, bool queryVCS) {
			Debug.Log("SponsorPay: RequestBrandEngageOffers " + currencyName);
			bool found = nextOffer != null;
			if (found) {
				loadedOffer = nextOffer;
				nextOffer = null;
			}
			Later(() => OnBrandEngageRequestResponseReceived?.Invoke(found));
		}

		public void StartBrandEngage() {
			Debug.Log("SponsorPay: StartBrandEngage");
			string result = loadedOffer ?? "ERROR";
			loadedOffer = null;
			Later(() => OnBrandEngageResultReceived?.Invoke(result));
		}

		void Later(Action answer) {
			pending.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + ResponseDelay, answer));
		}

		internal void Deliver() {
			foreach (var answer in pending.ToArray()) {
				if (answer.Key > Time.realtimeSinceStartup) continue;
				pending.Remove(answer);
				answer.Value();
			}
		}
	}
}

public class SponsorPayPluginMonoBehaviour : MonoBehaviour {
	static SponsorPayPluginMonoBehaviour host;
	readonly SponsorPay.SponsorPayPlugin plugin = new SponsorPay.SponsorPayPlugin();

	public static SponsorPay.SponsorPayPlugin PluginInstance {
		get {
			if (host == null) {
				var go = new GameObject("SponsorPayPlugin");
				DontDestroyOnLoad(go);
				host = go.AddComponent<SponsorPayPluginMonoBehaviour>();
			}
			return host.plugin;
		}
	}

	void Awake() {
		if (host == null) host = this;
	}

	void Update() {
		plugin.Deliver();
	}
}
