/*
 * Drives the end-of-level summary in two phases. _Initialize loads the level report package,
 * creating an empty report if none is found, and starts the chain of kill-based progression
 * prompts. While showingUnlocks is true, Refresh sets the starting level and XP bar, and
 * PopulateRewards builds quest and unlock entries plus a stack of unlock cards that NextCard steps
 * through. CloseUnlocks ends that phase and calls Refresh again. Refresh then shows gold and XP
 * totals and starts coroutines that count up the gold, tick the bonus timer and animate the XP bar
 * through each gained level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelPlayerSummaryElement : UIElement
{
	public UILabel goldLooted;
	public UILabel bonusGold;
	public UILabel totalGold;
	public UILabel experienceGained;
	public UILabel bonusExperience;
	public UILabel totalExperience;
	public GameObject tipContainer;
	public GameObject rewardContainer;
	
	public GameObject bonusGoldObj;
	public GameObject bonusXPObj;
	public GameObject bonusRemaining;
	
	public UILabel PlayerLevel;
	public UILabel BonusTimeRemaining;
	
	public UISlider playerPrevXP;
	public UISlider playerNewXP;
	public ParticleSystem xpSliderParticle;
	
	public CharacterProfileElement charProfElement;
	public List<AchievementSummaryInfo> _completedQuestElements = new List<AchievementSummaryInfo>();
	public List<UnlockSummaryInfo> _unlockedElements = new List<UnlockSummaryInfo>();
	public UIGrid rewardGrid;
	
	public AchievementSummaryInfo achieveSumPrefab;
	public UnlockSummaryInfo unlockSumPrefab;
	public GameObject unlockOverlayContainer;
	public LevelSummaryUnlocks unlockCardPrefab;
	private List<LevelSummaryUnlocks> _unlockedCards = new List<LevelSummaryUnlocks>();
	
	private LevelReportPackage _levelReportPackage;
 
	private Score _levelScore;
	private LevelData _lData;
	private LevelData _lDataNext;

	/// <summary>
	/// Seconds for each XP bar pass: one full bar per gained level, then the final partial fill.
	/// </summary>
	private float timeToFillBar = 3f;
	/// <summary>
	/// Level shown on the label while the bar animates; it starts at the report level minus the
	/// levels gained and rises by one at each full bar.
	/// </summary>
	private int prevPlayerLevel;
	/// <summary>
	/// Set once the XP animation starts, so later refreshes don't start it again.
	/// </summary>
	private bool fillingBar;
	private bool playingSoundLoop = false;
	
	List<Achievement> completedQuests = new List<Achievement>();
	
	/// <summary>
	/// Total seconds the gold count-up aims to take, split evenly across the coins.
	/// </summary>
	private float timeToCountCoins = 3f;
	
	/// <summary>
	/// Progression entries still waiting for a prompt, dequeued one at a time.
	/// </summary>
	private Queue<PlayerProgressionEntry> _progressionUnlocks;
	
	/// <summary>
	/// True while the unlock card phase runs; CloseUnlocks clears it and the summary phase begins.
	/// </summary>
	private bool showingUnlocks = true;
	/// <summary>
	/// Index of the card currently on screen in _unlockedCards.
	/// </summary>
	private int unlockShownIndex = 0;
	
	protected override void _Initialize ()
	{
		_levelReportPackage = PackageManager.Instance.RequestPackage<LevelReportPackage>("Package_Level_Report");
		// A missing package, or one without a report, is replaced by a new package holding an
		// empty LevelReport, so the code below can read the report without further null checks.
		if(_levelReportPackage == null || (_levelReportPackage != null && _levelReportPackage.levelReport == null ))
		{
			_levelReportPackage = PackageManager.Instance.CreatePackage<LevelReportPackage>("Package_Level_Report");
			_levelReportPackage.levelReport = new LevelReport();
			Logger.LogError("Failed to get level report package: " + "Package_Level_Report");
		}

		_lData = LevelDatabase.Asset.GetLevelData(_levelReportPackage.levelReport.LevelName);
		if(_lData!=null)
		{
			// The next level is looked up by the index one above the finished level; it stays null
			// if the finished level is unknown.
			_lDataNext = LevelDatabase.Asset.GetLevelData(_lData.levelIndex+1);
		}
		
		//Show unlocks right away
		PlayProgressionUnlocks();
		
		xpSliderParticle.enableEmission = false;
		base._Initialize ();
	}

	public override void Refresh ()
	{
		Initialize ();
		
		base.Refresh ();
		
		if(showingUnlocks)
		{
			// A card count of zero means the rewards haven't been built yet, so the bar setup and
			// PopulateRewards run here; once cards exist, later refreshes in this phase do
			// nothing.
			if(_unlockedCards.Count == 0)
			{
				// Example: report level 12 with 2 levels gained starts the label at 10.
				prevPlayerLevel = _levelReportPackage.levelReport.PlayerLevel - _levelReportPackage.levelReport.LevelsGained;
				
				PlayerLevel.text = prevPlayerLevel.ToString();
				
				playerPrevXP.value = _levelReportPackage.levelReport.PrevXpPercent;
				// Both sliders start at the previous XP, and only the new one grows later.
				playerNewXP.value = playerPrevXP.value;
				
				PopulateRewards();
			}
		}
		else
		{
			Debug.Log("show the stuff");
			goldLooted.text = _levelReportPackage.levelReport.Gold.ToString();
			experienceGained.text = _levelReportPackage.levelReport.XPGained.ToString();	
			
			// With a bonus active, the bonus rows show and the remaining-time label starts
			// ticking; otherwise all three bonus objects are hidden.
			if(_levelReportPackage.levelReport.BonusActive)
			{
				StartCoroutine(TickingBonusTime());
				
				bonusGoldObj.SetActive(true);
				bonusGold.text = _levelReportPackage.levelReport.BonusGold.ToString();
				
				bonusXPObj.SetActive(true);
				bonusExperience.text = _levelReportPackage.levelReport.BonusXP.ToString();
			}
			else
			{
				bonusRemaining.SetActive(false);
				bonusGoldObj.SetActive(false);
				bonusXPObj.SetActive(false);
			}
			
			// Reset to 0 because CountUpCoins reads its current count back from this label.
			totalGold.text = "0";
			StartCoroutine(CountUpCoins(1f, _levelReportPackage.levelReport.TotalGold));
			
			totalExperience.text = _levelReportPackage.levelReport.TotalXP.ToString();
	
			if(!fillingBar)
			{
				xpSliderParticle.enableEmission = true;
				fillingBar = true;
				StartCoroutine(FillExperienceBar(1f, _levelReportPackage.levelReport.LevelsGained, _levelReportPackage.levelReport.XpPercent));
			
			}
			Debug.Log(_levelReportPackage.levelReport.XpPercent);
			
			string characterEnabler = _levelReportPackage.levelReport.CharacterUsed;
			// Turns on the material handler of each character whose enabler matches the one used;
			// non-matching characters are left unchanged.
			for(int i = 0; i < charProfElement.characters.Length; i++)
			{
				if(characterEnabler == charProfElement.characters[i].enabler)
				{
					charProfElement.characters[i].matHandler.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Restarts itself after each step instead of looping, so each call advances the bar by one
	/// frame's worth. Example with 2 levels gained and desiredXP 0.4: fill to 1 at 1/3 per second,
	/// reset and raise the level, repeat with 1 level left, reset again, then fill to 0.4 at 0.4/3
	/// per second. Each pass takes about 3 seconds.
	/// </summary>
	public IEnumerator FillExperienceBar (float delay, int levelsGained, float desiredXP)
	{
		yield return new WaitForSeconds(delay);
		if((levelsGained-1) >= 0 && playerNewXP.value < 1)
		{
			if(!playingSoundLoop)
			{
				playingSoundLoop = true;
			}
			playerNewXP.value +=  (1f/timeToFillBar)*Time.deltaTime;
		
			StartCoroutine(FillExperienceBar(0, levelsGained, desiredXP));
		}
		else if((levelsGained-1) >= 0)
		{
			// A full bar with levels left resets both sliders to empty, raises the shown level,
			// and continues with one fewer level to go.
			playerPrevXP.value = 0;
			playerNewXP.value = 0;
			
			prevPlayerLevel++;
			
			PlayerLevel.text = prevPlayerLevel.ToString();
			
			StartCoroutine(FillExperienceBar(0, levelsGained-1, desiredXP));
		}
		else if(playerNewXP.value < desiredXP)
		{
			
			// If the next step would reach or pass the target, the bar snaps to it exactly, the
			// particles stop and the end sound plays.
			if(playerNewXP.value + (desiredXP/timeToFillBar)*Time.deltaTime < desiredXP)
			{
				playerNewXP.value += (desiredXP/timeToFillBar)*Time.deltaTime;
			
				StartCoroutine(FillExperienceBar(0, levelsGained, desiredXP));
			}
			else
			{
				xpSliderParticle.enableEmission = false;
				AudioController.Play("XpEnd");
				playerNewXP.value = desiredXP;
			}
		}
		
	}
	
	/// <summary>
	/// Builds the reward list from completed quests, then from every weapon, kill combo, level and
	/// skill whose unlock level falls within the levels just gained. Each match adds a summary
	/// entry to the grid and a card to the overlay.
	/// </summary>
	public void PopulateRewards()
	{
		foreach(Achievement q in _levelReportPackage.levelReport.Quests)
		{
			if(q.completed)
			{
				completedQuests.Add(q);
			}
		}
		
		// Guarded by the element count, so a second call doesn't create new quest entries.
		if(_completedQuestElements.Count == 0)
		{
			foreach(Achievement q in completedQuests)
			{
				AchievementSummaryInfo achieveInfo = UIController.SceneInstance.CreateElement(achieveSumPrefab.gameObject, rewardGrid.transform) as AchievementSummaryInfo;
				achieveInfo.SetUIData(q);
				_completedQuestElements.Add(achieveInfo);
			}
			
			foreach(AchievementSummaryInfo achievElem in _completedQuestElements)
			{
				achievElem.gameObject.SetActive(true);
			}
		}
		
		int playerLevel = _levelReportPackage.levelReport.PlayerLevel;
		int levelGain = _levelReportPackage.levelReport.LevelsGained;
		
		if(_unlockedElements.Count == 0)
		{
			foreach(WeaponData wData in WeaponDatabase.Asset.weaponDatas)
			{
				// Counts down over the levels just gained: player level 12 with 2 gained checks 12
				// and 11, and zero gained checks nothing.
				for(int i = playerLevel; i > playerLevel- levelGain; i--)
				{
					if(wData.progressionData.levelRequired == i)
					{
						UnlockSummaryInfo unlockInfo = UIController.SceneInstance.CreateElement(unlockSumPrefab.gameObject, rewardGrid.transform) as UnlockSummaryInfo;
						unlockInfo.SetUIData(wData);
						_unlockedElements.Add(unlockInfo);
						LevelSummaryUnlocks unlockCard = UIController.SceneInstance.CreateElement(unlockCardPrefab.gameObject, unlockOverlayContainer.transform) as LevelSummaryUnlocks;
						unlockCard.SetUIData(wData);
						_unlockedCards.Add(unlockCard);
					}
				}
			}
			
			foreach(KillComboData kData in KillComboDatabase.Asset.comboDatas)
			{
				for(int i = playerLevel; i > playerLevel- levelGain; i--)
				{
					if(kData.progressionData.levelRequired == i)
					{
						UnlockSummaryInfo unlockInfo = UIController.SceneInstance.CreateElement(unlockSumPrefab.gameObject, rewardGrid.transform) as UnlockSummaryInfo;
						unlockInfo.SetUIData(kData);
						_unlockedElements.Add(unlockInfo);
						LevelSummaryUnlocks unlockCard = UIController.SceneInstance.CreateElement(unlockCardPrefab.gameObject, unlockOverlayContainer.transform) as LevelSummaryUnlocks;
						unlockCard.SetUIData(kData);
						_unlockedCards.Add(unlockCard);
					}
				}
			}	
			
			foreach(LevelData lData in LevelDatabase.Asset.levelDatas)
			{
				for(int i = playerLevel; i > playerLevel- levelGain; i--)
				{
					// Levels match on levelUnlocked rather than on a progression record.
					if(lData.levelUnlocked == i)
					{
						UnlockSummaryInfo unlockInfo = UIController.SceneInstance.CreateElement(unlockSumPrefab.gameObject, rewardGrid.transform) as UnlockSummaryInfo;
						unlockInfo.SetUIData(lData);
						_unlockedElements.Add(unlockInfo);
						LevelSummaryUnlocks unlockCard = UIController.SceneInstance.CreateElement(unlockCardPrefab.gameObject, unlockOverlayContainer.transform) as LevelSummaryUnlocks;
						unlockCard.SetUIData(lData);
						_unlockedCards.Add(unlockCard);
					}
				}
			}
			
			foreach(SkillData sData in SkillDatabase.Asset.skillDatas)
			{
				for(int i = playerLevel; i > playerLevel- levelGain; i--)
				{
					if(sData.progressionData.levelRequired == i)
					{
						UnlockSummaryInfo unlockInfo = UIController.SceneInstance.CreateElement(unlockSumPrefab.gameObject, rewardGrid.transform) as UnlockSummaryInfo;
						unlockInfo.SetUIData(sData);
						_unlockedElements.Add(unlockInfo);
						LevelSummaryUnlocks unlockCard = UIController.SceneInstance.CreateElement(unlockCardPrefab.gameObject, unlockOverlayContainer.transform) as LevelSummaryUnlocks;
						unlockCard.SetUIData(sData);
						_unlockedCards.Add(unlockCard);
					}
				}
			}
			
			foreach(UnlockSummaryInfo unlockElem in _unlockedElements)
			{
				unlockElem.gameObject.SetActive(true);
			}
		}
		
		// With no quests and no unlocks, the tip shows in place of the reward list.
		if(_unlockedElements.Count == 0 && _completedQuestElements.Count == 0)
		{
			tipContainer.SetActive(true);
			rewardContainer.SetActive(false);
		}
		else
		{
			tipContainer.SetActive(false);
			rewardContainer.SetActive(true);
		}
		
		
		// With no cards the element goes straight to the summary phase; otherwise the first card
		// slides in and NextCard handles the rest.
		if(_unlockedCards.Count == 0)
		{
			CloseUnlocks();
		}
		else
		{
			_unlockedCards[0].SlideOn();
		}
		
		// Asks the grid to lay out the newly added entries.
		rewardGrid.repositionNow = true;
	}
	
	public void CloseUnlocks()
	{
		showingUnlocks = false;
		unlockOverlayContainer.SetActive(false);
		// Refresh now takes the summary branch, since showingUnlocks is false.
		Refresh();
	}
	
	public void NextCard()
	{
		// Slides the current card off; after the last card the overlay closes.
		_unlockedCards[unlockShownIndex].SlideOff();
		
		if(unlockShownIndex+1 < _unlockedCards.Count)
		{
			unlockShownIndex++;
			_unlockedCards[unlockShownIndex].SlideOn();
		}
		else
		{
			CloseUnlocks();
		}
	}

	public IEnumerator CountUpCoins(float delay, int totalCoins)
	{
		yield return new WaitForSeconds(delay);
		int coinAmount = 0;
		// The current count is read back from the label, so this coroutine keeps no counter of its
		// own.
		int.TryParse(totalGold.text, out coinAmount);
		if(coinAmount < totalCoins)
		{
			coinAmount += 1;
			AudioController.Play("Gold");
			totalGold.text = coinAmount.ToString();
			// Each step waits timeToCountCoins / totalCoins, e.g. 3 s over 300 coins is 0.01 s per
			// coin. A wait can't be shorter than one frame, so large totals take longer than 3 s.
			StartCoroutine(CountUpCoins((timeToCountCoins/totalCoins), totalCoins));
		}
	}
	
	public IEnumerator TickingBonusTime()
	{
		yield return new WaitForSeconds(1);
		
		// Remaining bonus time is recomputed each second from the player's bonus end time and the
		// local clock, and the coroutine restarts itself every second.
		TimeSpan timeRemaining = DataManager.PlayerData.Bonus_End_Time - DateTime.Now;
		bonusRemaining.SetActive(true);
		BonusTimeRemaining.text = string.Empty + timeRemaining.Days + " Day(s) " + timeRemaining.Hours + " Hour(s) " + timeRemaining.Minutes + " Min(s) " + timeRemaining.Seconds +" Sec(s)";
		StartCoroutine(TickingBonusTime());
	}
	
	public void GoToMap()
	{
		// Only queues routing commands on the UI controller: hide all parents, show the level
		// select groups, then RefreshAll.
		UIController.SceneInstance.AddRoutingParameter("method:HideAllParents:method-mainparams:immediate:mainparams");
		UIController.SceneInstance.AddRoutingParameter("method:ShowGroup:method-name:LevelSelect:name");
		UIController.SceneInstance.AddRoutingParameter("method:ShowGroup:method-name:Navigation_LevelSelect:name-mainparams:immediate:mainparams");
		UIController.SceneInstance.AddRoutingParameter("method:RefreshAll:method");
	}
	
	
	private void PlayProgressionUnlocks()
	{
		// Asks for the unlocks between the kill total before this level (current kills minus this
		// level's kills) and the current total; the first one is broadcast straight away.
		_progressionUnlocks = PlayerProgressionEntry.GetUnlocks(DataManager.PlayerData.Kills - _levelReportPackage.levelReport.Kills , DataManager.PlayerData.Kills);
		if(_progressionUnlocks.Count>0)
		{
			BroadcastProgressionUnlock(_progressionUnlocks.Dequeue());
		}
	}
	
	private void CheckProgressionUnlocks()
	{
		// Runs as the confirmation prompt's callback: it hides the prompt, then broadcasts the
		// next queued unlock, if any.
		UIController.SceneInstance.ConfirmationPrompt.Hide();
		
		if(_progressionUnlocks!=null && _progressionUnlocks.Count>0)
		{
			BroadcastProgressionUnlock(_progressionUnlocks.Dequeue());
		}
	}
	
	private void BroadcastProgressionUnlock(PlayerProgressionEntry progressionUnlock)
	{
		if(progressionUnlock!=null)
		{
			// Only entries with brodcasted set get a prompt; others are skipped by recursing to
			// the next queued entry. The prompt's message names CheckProgressionUnlocks as a
			// string, which continues the chain.
			if(progressionUnlock.brodcasted)
			{	
				UIController.SceneInstance.ConfirmationPrompt.SetPromptSimple(progressionUnlock.unlockMessage, new StringMessage(this.gameObject, "CheckProgressionUnlocks", "ConfirmationPrompt"));
				UIController.SceneInstance.ConfirmationPrompt.Show();
			}
			else if(_progressionUnlocks!=null && _progressionUnlocks.Count>0)
			{
				BroadcastProgressionUnlock(_progressionUnlocks.Dequeue());
			}	
		}
	}
	
	public void PlayAgain()
	{
		// Same route as GoToMap, plus creating and showing the popup overlay and the map loadout
		// element before RefreshAll.
		UIController.SceneInstance.AddRoutingParameter("method:HideAllParents:method-mainparams:immediate:mainparams");
		UIController.SceneInstance.AddRoutingParameter("method:ShowGroup:method-name:LevelSelect:name");
		UIController.SceneInstance.AddRoutingParameter("method:ShowGroup:method-name:Navigation_LevelSelect:name-mainparams:immediate:mainparams");
		UIController.SceneInstance.AddRoutingParameter("method:CreateElement:method-mainparams:GUI/Element_PopupOverlay:mainparams");
		UIController.SceneInstance.AddRoutingParameter("method:CreateElement:method-mainparams:GUI/Element_Loadout_Map:mainparams");
		UIController.SceneInstance.AddRoutingParameter("method:ShowElement:method-name:Element_PopupOverlay:name");
		UIController.SceneInstance.AddRoutingParameter("method:ShowElement:method-name:Element_Loadout_Map:name");
		UIController.SceneInstance.AddRoutingParameter("method:RefreshAll:method");
	}
}
