/*
 * Shows one leaderboard row from a Score and lets the viewer chase or unchase that player. SetData
 * stores the score, level name and ScoreFramework, then calls Refresh. Refresh fills the labels,
 * reads the chase flags from the Score, and lets CheckChase pick which button is visible. SetChase
 * starts the matching ScoreFramework request, and OnSetChaseComplete flips the local flag on
 * success. ShowInfo opens a detail popup with an overlay for the same score.
 */
using UnityEngine;

public class LeaderboardScoreElement : UIElement
{
	public GameObject scoreDetailPrefab;
	public GameObject overlayPrefab;

	public UILabel rank;
	public UILabel name;
	public UILabel score;
	
	public UIButton chaseButton;
	public UIButton unchaseButton;
	
	public UISprite playerIcon;
	public UISprite medalIcon;
	

	private ScoreFramework _scoreFramework;
	//Score from db
	private Score _score;
	
	//Data
	public bool m_chasable = false;
	private bool m_chasingUser = false; //Whether this user is chasing the current player
	
	public bool m_chasedByUser = false;//Whether the current user is already being chased by consuming player
	private string _levelName = string.Empty;
	
	
	public override  void Refresh ()
	{
		base.Refresh ();
		// Both buttons start hidden, so a row with no score shows neither; CheckChase turns one
		// back on once a score is present.
		if(chaseButton != null)
			chaseButton.gameObject.SetActive(false);
		if(unchaseButton != null)
			unchaseButton.gameObject.SetActive(false);
		
		if(_score != null)
		{
			rank.text = _score.Rank.ToString();
			name.text = _score.Name;
			score.text = _score.ScoreAmount.ToString();
			
			// The player's own row is found by name equality with the local player's name, and
			// that row is never chasable.
			if(_score.Name == DataManager.PlayerData.Name)
			{
				m_chasable = false;
				if(chaseButton != null)
					chaseButton.gameObject.SetActive(false);
				if(unchaseButton != null)
					unchaseButton.gameObject.SetActive(false);
			}
			else
			{
				m_chasable = true;
			}
			
			m_chasedByUser = _score.ChasedByuser;
			m_chasingUser = _score.ChasingUser;
			
			CheckChase();
		}
	}
	
	public void SetData(Score score, string levelName, ScoreFramework scoreFramework)
	{
		_score = score;
		_levelName = levelName;
		_scoreFramework = scoreFramework;
		Refresh();
	}
	
	public void ShowInfo()
	{
		LeaderboardScoreInfoElement infoElem = UIController.SceneInstance.GetElement(scoreDetailPrefab.name) as LeaderboardScoreInfoElement;
		
		// Reuses an existing detail element with the prefab's name, otherwise creates one under
		// the confirmation prompt's parent.
		if(infoElem == null)
			infoElem = UIController.SceneInstance.CreateElement(scoreDetailPrefab,UIController.SceneInstance.ConfirmationPrompt.transform.parent) as LeaderboardScoreInfoElement;
		
		if(infoElem == null)
			return;
		
		UIElement overlayElem = UIController.SceneInstance.GetElement(overlayPrefab.name);
		
		if(overlayElem == null)
			overlayElem = UIController.SceneInstance.CreateElement(overlayPrefab,UIController.SceneInstance.ConfirmationPrompt.transform.parent);
		
		// If either element can't be obtained, nothing is shown, even when the detail element was
		// already created.
		if(overlayElem== null)
			return;
		
		infoElem.SetData(_score,_levelName);
		infoElem.Show ();
		
		overlayElem.Show();
	}
	 
	
	//When user activates Set Chase/Unchase
	public void SetChase()
	{
		if(m_chasable)
		{
			// The current flag chooses the request: a chased row sends StopChase, any other sends
			// AddChase, with the name label's text as the target.
			if(m_chasedByUser)
				CoroutineManager.Instance.StartCoroutine(_scoreFramework.StopChase(DataManager.PlayerData.Name,name.text, OnSetChaseComplete));
			else
				CoroutineManager.Instance.StartCoroutine(_scoreFramework.AddChase(DataManager.PlayerData.Name,name.text,OnSetChaseComplete));
		}
	}
	
	private void CheckChase()
	{
		if(m_chasedByUser)
		{
			if(unchaseButton != null)
				unchaseButton.gameObject.SetActive(true);
			if(chaseButton != null)
				chaseButton.gameObject.SetActive(false);
		}
		else
		{
			if(unchaseButton != null)
				unchaseButton.gameObject.SetActive(false);
			if(chaseButton != null)
				chaseButton.gameObject.SetActive(true);
		}
		
		//Can't chase myself
		if(!m_chasable)
		{
			if(unchaseButton != null)
				unchaseButton.gameObject.SetActive(false);
			if(chaseButton != null)
				chaseButton.gameObject.SetActive(false);
		}
	}
	
	private void OnSetChaseComplete(bool didSucceed)
	{
		// Logged before the flip, so it reports the state the request started from.
		Logger.Log("Setting chase completed, to: " + m_chasedByUser.ToString() + ". Did succeed: " + didSucceed.ToString());
		//if successful, flip flop state and refresh the element
		if(didSucceed)
		{
			m_chasedByUser =! m_chasedByUser;
			// The leaderboard is refreshed by the literal element name; a failed request leaves
			// the flag and the buttons as they were.
			UIController.SceneInstance.RefreshElement("Element_Leaderboard");
		}
		
		//Check if this elem should still be active
		CheckChase();
	}
}
