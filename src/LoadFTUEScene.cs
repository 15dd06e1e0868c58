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

		// Both branches below load defaultSceneName, so useHistory does not change the result.
		sceneName = defaultSceneName;
		
		if (useHistory) {
			Application.LoadLevel(sceneName);
		} else {
			Application.LoadLevel(sceneName);
		}
	}
}
