using System;
using System.Collections.Generic;

/// <summary>
/// A fixed achievement or a daily quest. AchievementManager subscribes it to the stats its
/// requirements name; once every requirement is met it completes itself, hands its rewards to the
/// level's GameManager and shows its in-game notice.
/// </summary>
[Serializable]
public class Achievement : StatObserver {

	public enum e_location {
		Any,
		Farm,
		Prison,
		Zoo,
		Hospital
	}

	public string name;
	public string info;
	public int goldReward;
	public int xpReward;
	public bool completed;
	public e_location currentLoc = e_location.Any;
	public List<AchievementReq> requirements = new List<AchievementReq>();

	/// <summary>
	/// True when list holds an achievement with the same name, description and location.
	/// </summary>
	public static bool CheckDuplicate(Achievement achievement, List<Achievement> list)
	{
		foreach (Achievement other in list) {
			if (other.name == achievement.name && other.info == achievement.info && other.currentLoc == achievement.currentLoc) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Marks the requirements on stat name as met when value reaches countToReach (at or above it
	/// for GREATER, at or below it for LESS, equal to it for EQUAL); a met requirement stays met.
	/// Completes when all are met.
	/// </summary>
	public void CheckUpdatedValue(string name, float value)
	{
		if (completed) {
			return;
		}

		foreach (AchievementReq req in requirements) {
			if (req.name == name && !req.reqMet) {
				switch (req.compare) {
				case AchievementReq.e_Comparator.GREATER:
					req.reqMet = value >= req.countToReach;
					break;
				case AchievementReq.e_Comparator.LESS:
					req.reqMet = value <= req.countToReach;
					break;
				case AchievementReq.e_Comparator.EQUAL:
					req.reqMet = value == req.countToReach;
					break;
				}
			}
		}

		foreach (AchievementReq req in requirements) {
			if (!req.reqMet) {
				return;
			}
		}
		Complete();
	}

	private void Complete()
	{
		completed = true;

		if (GameManager.SceneInstance != null) {
			GameManager.SceneInstance.NotifyAchievementComplete(this);
			GameManager.SceneInstance.NotifyAchievementCompGold(goldReward);
			GameManager.SceneInstance.NotifyAchievementCompXP(xpReward);
		}

		// Null outside a level.
		Achievement_InGame notice = Achievement_InGame.GetInstance();
		if (notice != null) {
			notice.QueueAchievement(this);
		}
	}
}
