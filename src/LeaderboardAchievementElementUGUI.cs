using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// uGUI version of the quest row that adds a completed check mark and a once-per-day skip button.
/// </summary>
public class LeaderboardAchievementElementUGUI : UIElement
{
	public GameObject goldInfo;
	public GameObject xpInfo;
	public Text goldReward;
	public Text xpReward;
	public Text name;
	public Text descr;
	public Text mapName;
	public Image locationSprite;
	private Achievement achievement;
	
	public Button skip;
	
	public EarnedIconContainer earnedIconContainer;
	public Image earnedBG;
	public Sprite earnedCircle;
	public GameObject completedCheckMark;
	
	private ScoreFramework _scoreFramework;
	private Score _score;
	
	public bool complete;
	
	private string _levelName = string.Empty;
	
	private Sprite earnedBGDefault;
	
	private void Awake()
	{
		earnedBGDefault = earnedBG.sprite;
	}
	
	/// <summary>
	/// Colours for incomplete and complete icons, set in the Inspector; both default to white, so
	/// with the defaults incomplete icons look no different.
	/// </summary>
	public Color transparent = Color.white;
	public Color fullColor = Color.white;
	
	public override void Refresh ()
	{
		base.Refresh ();
		
		if(achievement != null)
		{
			
			if (achievement.goldReward > 0)
			{
				goldInfo.SetActive(true);
			}
			else
			{
				goldInfo.SetActive(false);
			}
			
			if (achievement.xpReward > 0)
			{
				xpInfo.SetActive(true);
			}
			else
			{
				xpInfo.SetActive(false);
			}
		}
	}
	
	private void SetIcons(Achievement achievement)
	{
		Color col = fullColor;
		if (!complete)
		{			
			col = transparent;
		}		
		
		// As in the NGUI row, substring order matters: dual weapon names before plain ones.
		foreach( AchievementReq req in achievement.requirements)
		{
			string reqName = req.stat.ToString();
			
			if (reqName.Contains("DualPistol"))
			{
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if (icon.gameObject.name == "Icon_DualPistol")
					{
						icon.gameObject.SetActive(true);
						icon.color = col;
						break;
					}	
				}	
				break;
			}
			
			else if (reqName.Contains("DualSMG"))
			{
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if (icon.gameObject.name.Contains("Icon_DualSMG"))
					{
						icon.gameObject.SetActive(true);
						icon.color = col;
						break;
					}	
				}	
				break;
			}
			
			else if ( reqName.Contains("Pistol"))
			{
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if (icon.gameObject.name == "Icon_Pistol")
					{
						icon.gameObject.SetActive(true);
						icon.color = col;
						break;
					}	
				}	
				break;
			}
			else if ( reqName.Contains("SMG"))
			{
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if (icon.gameObject.name == "Icon_SMG")
					{
						icon.gameObject.SetActive(true);
						icon.color = col;
						break;
					}	
				}	
				break;
			}
			else if ( reqName.Contains("Zombie_HospitalFarmer"))
			{
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if (icon.gameObject.name == "Icon_Zombie_HospitalFarmer")
					{
						icon.gameObject.SetActive(true);
						icon.color = col;
						break;
					}	
				}	
				break;
			}
			else if ( reqName.Contains("Zombie_Farmer_Pitchfork"))
			{
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if (icon.gameObject.name == "Icon_Zombie_Farmer_Pitchfork")
					{
						icon.gameObject.SetActive(true);
						icon.color = col;
						break;
					}	
				}	
				break;
			}
			else if ( reqName.Contains("playerLevel"))
			{
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if (icon.gameObject.name == "Icon_playerLevel")
					{
						icon.gameObject.SetActive(true);
						Text iconText = icon.GetComponentInChildren<Text>();
						if(iconText != null)
							iconText.text = req.countToReach.ToString();
						icon.color = col;
						break;
					}	
				}	
				break;
			}
			else if ( reqName.Contains("killstreak"))
			{
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if (icon.gameObject.name == "Icon_killstreak")
					{
						icon.gameObject.SetActive(true);
						Text iconText = icon.GetComponentInChildren<Text>();
						if(iconText != null)
							iconText.text = req.countToReach.ToString();
						icon.color = col;
						break;
					}	
				}	
				break;
			}
			
			else if(reqName.Contains("levelsUnlocked"))
			{
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if(icon.gameObject.name == "Icon_levelsUnlocked")
					{
						icon.gameObject.SetActive(true);
						icon.color = col;
						break;
					}
				}
			}
			else if (reqName.Contains("weaponsUnlocked"))
			{
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if(icon.gameObject.name == "Icon_weaponsUnlocked")
					{
						icon.gameObject.SetActive(true);
						icon.color = col;
						break;
					}
				}
			}
			
			else
			{
				// The fallback breaks after the first requirement, like the named branches.
				foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
				{
					if (icon.gameObject.name.Contains(reqName))
					{
						icon.gameObject.SetActive(true);
						icon.color = col;
						break;
					}	
				}	
				break;
			}
		}
	}
	
	public void SetLocationIcon( Achievement a)
	{
		string imageName = string.Empty;
		
		if(a.currentLoc == Achievement.e_location.Farm)
		{
			imageName = "Achievement_Farm";
			mapName.text = "Farm";
		}
		else if(a.currentLoc == Achievement.e_location.Prison)
		{
			imageName = "Achievement_Prison";
			mapName.text = "Prison";
		}
		else if(a.currentLoc == Achievement.e_location.Zoo)
		{
			imageName = "Achievement_Zoo";
			mapName.text = "Zoo";
		}
		else if(a.currentLoc == Achievement.e_location.Hospital)
		{
			imageName = "Achievement_Hospital";
			mapName.text = "Hospital";
		}
		else
		{
			imageName = "Achievement_Generic";
			mapName.gameObject.SetActive(false);
		}
		
		// The sprite comes from a Resources folder; if it is not found, the previous sprite stays.
		Sprite newIcon = Resources.Load<Sprite>(imageName);
		if(newIcon != null)
		{
			locationSprite.sprite = newIcon;
		}		
	}
	
	
	public void ShowSkip()
	{
		skip.gameObject.SetActive(true);
	}
	
	public void skipQuest()
	{
		StartCoroutine(confirmSkip());
		
	}
	
	/// <summary>
	/// Waits for the shared prompt's Result, then removes the quest only on an explicit yes.
	/// </summary>
	public IEnumerator confirmSkip()
	{
		bool hasConfirmation = true;
		
		UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Are you sure you want to skip this quest? " +
				"Only 1 skipped quest replaced per day!",
			null,
			null,
			"SKIP", "CANCEL", "NONE");
		
		UIController.SceneInstance.ConfirmationPrompt.Show();
		
		while(UIController.SceneInstance.ConfirmationPrompt.Result == null) // wait for result.
		{
			yield return null;
		}
		UIController.SceneInstance.ConfirmationPrompt.Hide();
		
		
		if(UIController.SceneInstance.ConfirmationPrompt.Result == hasConfirmation)
		{
			AchievementManager.GetInstance().RemoveQuest(achievement);
		}
	}


	public void setData( Achievement achievement ) 
	{
		 
		foreach (UnityEngine.UI.Image icon in earnedIconContainer.questIconsUGUI)
		{
			icon.gameObject.SetActive(false);
		}
		
		if (achievement != null)
		{
			this.achievement = achievement;
			
			complete = achievement.completed;
			
			name.text = this.achievement.name;
			descr.text = this.achievement.info;
			
			// Reward counts show only while the quest is incomplete; completed quests show the
			// check mark instead.
			if (!complete)
			{
				if (this.achievement.goldReward > 0)
				{
					goldInfo.SetActive(true);
				}
				else
				{
					goldInfo.SetActive(false);
				}
				
				if (this.achievement.xpReward > 0)
				{
					xpInfo.SetActive(true);
				}
				else
				{
					xpInfo.SetActive(false);
				}
				
				name.color = Color.gray;
				descr.color = Color.gray;
				completedCheckMark.SetActive(false);
				earnedBG.sprite = earnedBGDefault;
			}
			else
			{
				name.color = Color.white;
				descr.color = Color.white;
				completedCheckMark.SetActive(true);
				goldInfo.SetActive(false);
				xpInfo.SetActive(false);
				earnedBG.sprite = earnedCircle;
			}
			
			goldReward.text = this.achievement.goldReward.ToString();
			xpReward.text = this.achievement.xpReward.ToString();
			
			// Hides skip when a reroll was already used today by local date. Nothing here shows it
			// again, except ShowSkip.
			if(DataManager.PlayerData.LastQuestReroll.Date == DateTime.Now.Date)
			{
				skip.gameObject.SetActive(false);
			}

			SetIcons(achievement);
			SetLocationIcon(achievement);
		}
	}
}
