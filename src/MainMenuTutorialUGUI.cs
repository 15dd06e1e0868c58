using UnityEngine;

/// <summary>
/// The main menu's first-time walkthrough (object "MainTutorial"). It shows one hint per step; the
/// menu element the hint points at reports the expected input with NotifyInputRecievedFull, which
/// moves on to the next hint. After the last step the first-time flow is marked complete.
/// </summary>
public class MainMenuTutorialUGUI : MonoBehaviour
{
	public GameObject[] steps = new GameObject[0];

	private int _step;

	void Start()
	{
		_step = DataManager.PlayerData.flags_ftue.GetValue<bool>("FTUE Complete") ? steps.Length : 0;
		ShowStep();
	}

	public void NotifyInputRecievedFull()
	{
		if (_step >= steps.Length)
		{
			return;
		}

		_step++;
		ShowStep();

		if (_step == steps.Length)
		{
			DataManager.PlayerData.SetFTUECompete();
			DataManager.SaveData();
			AchievementManager.GetInstance().UpdateOnAwake();
		}
	}

	private void ShowStep()
	{
		for (int i = 0; i < steps.Length; i++)
		{
			steps[i].SetActive(i == _step);
		}
	}
}
