using UnityEngine;
using System.Collections;

public class LoadFTUEScene : MonoBehaviour {
	public bool useHistory;
	public float delay = 2.0f;
	public string FTUEsceneName = "Level_FTUE";
	public string defaultSceneName = "Menu_Main";

	private string sceneName = "Menu_Main";
	
	// Use this for initialization
	void Start () {
		StartCoroutine(LoadLevelOnDelay());
	}
	
	/// <summary>
	/// Waits delay seconds (2 by default) before loading.
	/// </summary>
	IEnumerator LoadLevelOnDelay()
	{
		yield return new WaitForSeconds(delay);
		Load();
	}
	
	public void Load()
	{	
		// Stops the delayed load so a direct call to Load cannot load the scene a second time.
		StopAllCoroutines();

		// The first-level tutorial loads until the main menu walkthrough has marked the profile's
		// FTUE complete. Both branches below load that scene, so useHistory does not change the result.
		sceneName = DataManager.PlayerData.flags_ftue.GetValue<bool>("FTUE Complete") ? defaultSceneName : FTUEsceneName;
		
		if (useHistory) {
			Application.LoadLevel(sceneName);
		} else {
			Application.LoadLevel(sceneName);
		}
	}
}
