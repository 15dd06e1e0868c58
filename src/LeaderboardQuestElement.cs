/*
 * Shows one daily quest row: its name, description, gold and XP rewards, a location sprite with
 * map name, and requirement icons. setData fills the row from an Achievement and keeps it for
 * Refresh, which works out again which rewards to show. The skip button opens a confirmation
 * prompt leading to AchievementManager.RemoveQuest, and it is hidden when the player's last quest
 * reroll was today.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardQuestElement : UIElement
{
	public GameObject goldInfo;

	public GameObject xpInfo;

	public UILabel goldReward;

	public UILabel xpReward;

	public UILabel name;

	public UILabel descr;

	public UILabel mapName;

	public UILabel fieldRank;

	public EarnedIconContainer earnedIconContainer;

	public UISprite locationSprite;

	/// <summary>
	/// Set only by setData, and only with a non-null value. Refresh does nothing while it is null.
	/// </summary>
	private Achievement achievement;

	public UIButton skip;

	public UILabel rank;

	public UIButton chaseButton;

	public UIButton unchaseButton;
	
	private ScoreFramework _scoreFramework;

	private Score _score;

	private string _levelName = string.Empty;

	public bool m_chasable;

	private bool m_chasingUser;

	public bool m_chasedByUser;

	/// <summary>
	/// Shows each reward block only when its reward is above zero, matching what setData set.
	/// </summary>
	public override void Refresh()
	{
		base.Refresh();

		if (achievement != null)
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
	/// Runs the confirmation as a coroutine on this element, so the wait stops if the element is
	/// deactivated.
	/// </summary>
	public void skipQuest()
	{
		StartCoroutine(confirmSkip());
	}

	public IEnumerator confirmSkip()
	{
		// The quest is removed only when the prompt's result is true. This local shadows the skip
		// button field inside the method.
		bool skip = true;

		UIController.SceneInstance.ConfirmationPrompt.SetPrompt("Are you sure you want to skip this quest? Only 1 skipped quest replaced per day!", null, null, "SKIP", "CANCEL", "NONE");

		UIController.SceneInstance.ConfirmationPrompt.Show();

		// Polls each frame until the prompt holds a result, whether true or false.
		while (!UIController.SceneInstance.ConfirmationPrompt.Result.HasValue)
			yield return null;

		UIController.SceneInstance.ConfirmationPrompt.Hide();

		bool? result = UIController.SceneInstance.ConfirmationPrompt.Result;

		if (result == skip && result.HasValue)
		{
			AchievementManager.GetInstance().RemoveQuest(achievement);
		}
		yield break;
	}

	/// <summary>
	/// Only the first requirement is used, because every branch ends with break and leaves the
	/// foreach after one pass. The dual names are tested before the single ones because Contains
	/// also matches them: a stat named DualPistol contains Pistol and would light Icon_Pistol.
	/// Icons are only switched on here, never off.
	/// </summary>
	private void SetIcons(Achievement achievement)
	{
		foreach (AchievementReq req in achievement.requirements)
		{
			string wName = req.stat.ToString();
			
			if (wName.Contains("DualPistol"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_DualPistol")
					{
						icon.gameObject.SetActive(true);
						break;
					}
				}
				break;
			}
			else if (wName.Contains("DualSMG"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name.Contains("Icon_DualSMG"))
					{
						icon.gameObject.SetActive(true);
						break;
					}
				}
				break;
			}
			else if (wName.Contains("Pistol"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_Pistol")
					{
						icon.gameObject.SetActive(true);
						break;
					}
				}
				break;
			}
			else if (wName.Contains("SMG"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_SMG")
					{
						icon.gameObject.SetActive(true);
						break;
					}
				}
				break;
			}
			else if (wName.Contains("Zombie_HospitalFarmer"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_Zombie_HospitalFarmer")
					{
						icon.gameObject.SetActive(true);
						break;
					}
				}
				break;
			}
			else if (wName.Contains("Zombie_Farmer_Pitchfork"))
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_Zombie_Farmer_Pitchfork")
					{
						icon.gameObject.SetActive(true);
						break;
					}
				}
				break;
			}
			else if (wName.Contains("playerLevel")) // Handle level stat which uses num in achievement
			{
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name == "Icon_playerLevel")
					{
						// Writes countToReach into the UILabel on the same object as the icon
						// sprite.
						icon.gameObject.GetComponent<UILabel>().text = req.countToReach.ToString();
						icon.gameObject.SetActive(true);
						break;
					}
				}
				break;
			}
			else
			{
				// Lights the first icon whose object name contains the stat name.
				foreach (UISprite icon in earnedIconContainer.questIcons)
				{
					if (icon.gameObject.name.Contains(wName))
					{
						icon.gameObject.SetActive(true);
						break;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// A location with no match uses the generic sprite and hides the map name label instead of
	/// setting its text.
	/// </summary>
	public void SetLocationIcon(Achievement a)
	{
		if (a.currentLoc == Achievement.e_location.Farm)
		{
			locationSprite.spriteName = "achievement_farm";
			mapName.text = "Farm";
		}
		else if (a.currentLoc == Achievement.e_location.Prison)
		{
			locationSprite.spriteName = "achievement_prison";
			mapName.text = "Prison";
		}
		else if (a.currentLoc == Achievement.e_location.Zoo)
		{
			locationSprite.spriteName = "achievement_zoo";
			mapName.text = "Zoo";
		}
		else if (a.currentLoc == Achievement.e_location.Hospital)
		{
			locationSprite.spriteName = "achievement_hospital";
			mapName.text = "Hospital";
		}
		else
		{
			locationSprite.spriteName = "achievement_generic";
			mapName.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A null achievement leaves the row unchanged.
	/// </summary>
	public void setData(Achievement achievement)
	{
		if (achievement != null)
		{
			this.achievement = achievement;
			this.name.text = this.achievement.name;
			this.descr.text = this.achievement.info;
			this.goldReward.text = this.achievement.goldReward.ToString();
			this.xpReward.text = this.achievement.xpReward.ToString();
			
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

            // Compares only the date parts with DateTime.Now, so a reroll at any time today hides
            // the button.
            if (DataManager.PlayerData.LastQuestReroll.Date == DateTime.Now.Date)
            {
                skip.gameObject.SetActive(false);
            }

			SetIcons(achievement);
			SetLocationIcon(achievement);
		}
	}
}
