using System;
using UnityEngine;

/// <summary>
/// NGUI quest row showing rewards, requirement icons and location for one Achievement.
/// </summary>
public class LeaderboardAchievementElement : UIElement
{
	public GameObject goldInfo;
	public GameObject xpInfo;
	public GameObject incomplete;
	public UILabel goldReward;
	public UILabel xpReward;
	public UILabel name;
	public UILabel descr;
	public UILabel mapName;
	public UILabel fieldRank;
	public UISprite locationSprite;
	private Achievement achievement;
	
	public UIButton skip;
	public UILabel rank;
	
	public EarnedIconContainer earnedIconContainer;
	/// <summary>
	/// Taken from earnedIconContainer in Awake; setData recolours it for completed quests.
	/// </summary>
	private UISprite earnedBG;
	
	private ScoreFramework _scoreFramework;
	private Score _score;
	
	public bool complete;
	
	private string _levelName = string.Empty;
	
	private string earnedBGDefault;
	
	private void Awake()
	{
		earnedBG = earnedIconContainer.GetComponent<UISprite>();
		earnedBGDefault = earnedBG.spriteName;
	}
	
	public override void Refresh ()
	{
		base.Refresh ();
		
		// Only toggles the reward groups; the labels are filled in setData.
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
	
	/// <summary>
	/// Only the first requirement is used: every branch ends the loop with break. Dim icons are at
	/// 75% alpha when incomplete.
	/// </summary>
	private void SetIcons(Achievement achievement)
	{
		float alpha = 1.0F;
		incomplete.SetActive(false);
		
		if (!complete)
		{
			incomplete.SetActive(true);
			alpha = 0.75F;	
		}		
		
		foreach( AchievementReq req in achievement.requirements)
		{
			string reqName = req.stat.ToString();
			
			// The order matters because matching is by substring: "DualPistol" contains "Pistol"
			// and "DualSMG" contains "SMG", so the dual forms must be tested first.
			if (reqName.Contains("DualPistol"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_DualPistol")
					{
						icon.gameObject.SetActive(true);
						icon.alpha = alpha;
						break;
					}	
				}	
				break;
			}
			
			else if (reqName.Contains("DualSMG"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name.Contains("Icon_DualSMG"))
					{
						icon.gameObject.SetActive(true);
						icon.alpha = alpha;
						break;
					}	
				}	
				break;
			}
			
			else if ( reqName.Contains("Pistol"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_Pistol")
					{
						icon.gameObject.SetActive(true);
						icon.alpha = alpha;
						break;
					}	
				}	
				break;
			}
			else if ( reqName.Contains("SMG"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_SMG")
					{
						icon.gameObject.SetActive(true);
						icon.alpha = alpha;
						break;
					}	
				}	
				break;
			}
			else if ( reqName.Contains("Zombie_HospitalFarmer"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_Zombie_HospitalFarmer")
					{
						icon.gameObject.SetActive(true);
						icon.alpha = alpha;
						break;
					}	
				}	
				break;
			}
			else if ( reqName.Contains("Zombie_Farmer_Pitchfork"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_Zombie_Farmer_Pitchfork")
					{
						icon.gameObject.SetActive(true);
						icon.alpha = alpha;
						break;
					}	
				}	
				break;
			}
			else if ( reqName.Contains("playerLevel"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_playerLevel")
					{
						// The level icon also carries a UILabel showing the level target.
						icon.gameObject.GetComponent<UILabel>().text = req.countToReach.ToString();
						icon.gameObject.SetActive(true);
						icon.alpha = alpha;
						break;
					}	
				}	
				break;
			}
			
			else
			{
				// Any other stat matches the first icon whose name contains the stat name.
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name.Contains(reqName))
					{
						icon.gameObject.SetActive(true);
						icon.alpha = alpha;
						break;
					}	
				}	
				break;
			}
		}
	}
	
	public void SetLocationIcon( Achievement a)
	{
		if(a.currentLoc == Achievement.e_location.Farm)
		{
			locationSprite.spriteName = "achievement_farm";
			mapName.text = "Farm";
		}
		else if(a.currentLoc == Achievement.e_location.Prison)
		{
			locationSprite.spriteName = "achievement_prison";
			mapName.text = "Prison";
		}
		else if(a.currentLoc == Achievement.e_location.Zoo)
		{
			locationSprite.spriteName = "achievement_zoo";
			mapName.text = "Zoo";
		}
		else if(a.currentLoc == Achievement.e_location.Hospital)
		{
			locationSprite.spriteName = "achievement_hospital";
			mapName.text = "Hospital";
		}
		else
		{
			locationSprite.spriteName = "achievement_generic";
			// Only this branch hides the map label and none turns it back on, so a reused row
			// keeps it hidden.
			mapName.gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// Icons are cleared before the null check, so passing null leaves the row blank.
	/// </summary>
	public void setData( Achievement achievement ) 
	{
		 
		foreach (UISprite icon in earnedIconContainer.questIcons)
		{
			icon.gameObject.SetActive(false);
		}
		
		if (achievement != null)
		{
			this.achievement = achievement;
			
			// complete follows the achievement each time, so a reused row is redrawn correctly.
			complete = achievement.completed;
			
			name.text = this.achievement.name;
			descr.text = this.achievement.info;
			
			if (!complete)
			{
				name.color = Color.gray;
				descr.color = Color.gray;
				earnedBG.spriteName = earnedBGDefault;
			}
			else
			{
				name.color = Color.white;
				descr.color = Color.white;
				earnedBG.spriteName = "btn_blank_red_medium";
			}
			

			goldReward.text = this.achievement.goldReward.ToString();
			xpReward.text = this.achievement.xpReward.ToString();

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

			SetIcons(achievement);
			SetLocationIcon(achievement);
		}
	}
}
