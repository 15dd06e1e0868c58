// The loading scene the host builds, and the web-service settings every scene's online objects
// take from the environment:
//   GAME_SHEETS_URL, GAME_SHEETS_ID, GAME_SHEETS_PASS   UnityDataConnector's webServiceUrl,
//                                                        spreadsheetId and password
//   GAME_SCORES_URL                                      ScoreFramework's rootURL
// An unset setting leaves the code's own value.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	static partial void AddLoadingScenes(Dictionary<string, System.Action> scenes) {
		scenes["Menu_Loading"] = BuildMenuLoading;
	}

	/// LoadingManager loads this scene first: LoadController syncs the databases from the
	/// spreadsheet service, then has the LoadingManager load the scene that was asked for.
	static void BuildMenuLoading() {
		GameObject loader = new GameObject("LoadController");
		LoadController controller = loader.AddComponent<LoadController>();
		controller.databaseConnector = loader.AddComponent<UnityDataConnector>();
		controller.loadManager = loader.AddComponent<LoadingManager>();
		controller.LoadingLabel = new GameObject("Label_Loading").AddComponent<UILabel>();
		controller.LoadingLabel.text = "LOADING";
	}

	static string Setting(string name, string fallback) {
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	/// Points the online objects of the scene just built at the services the settings name.
	static partial void UseOnlineSettings() {
		foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>())
			if (root.transform.parent == null) UseOnlineSettings(root);
	}

	/// Points the online objects of one tree at the services the settings name.
	public static void UseOnlineSettings(GameObject root) {
		foreach (UnityDataConnector connector in root.GetComponentsInChildren<UnityDataConnector>(true)) {
			connector.webServiceUrl = Setting("GAME_SHEETS_URL", connector.webServiceUrl);
			connector.spreadsheetId = Setting("GAME_SHEETS_ID", connector.spreadsheetId);
			connector.password = Setting("GAME_SHEETS_PASS", connector.password);
		}
		foreach (ScoreFramework scores in root.GetComponentsInChildren<ScoreFramework>(true))
			scores.rootURL = Setting("GAME_SCORES_URL", scores.rootURL);
	}
}
