/*
 * Runs one level session. Awake builds the HUD, reads the game mode, spawns or configures the
 * player, equips consumables and hooks loading and input events; each Update then counts down the
 * level clock, decays the kill streak, raises periodic timer events and plays level-up effects.
 * Other objects report kills, gold, XP, drops and consumable use through the Notify, Add and Use
 * methods, which feed the counters that the kill streak setter and GenerateBattleReport read.
 * Victory and Defeat share the _gameDidEnd guard, and Defeat first runs OfferRevive, which waits
 * for an Answer_ callback to fill the nullable _willRevivePlayer. Outside the tutorial level both
 * end by sending a battle report and a routing package and loading a menu scene; OnLevelWillLoad
 * then may forward boosts or build a report before destroying this object. Pausing is a toggle
 * over Time.timeScale and audio categories, so PauseGame calls must pair up, while ForceUnPause
 * resets the flag and time scale outright.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Awake overwrites the inspector value when the game mode package exists and falls back to
	/// DAY_TIMED if its first string does not parse. Only non-boss DAY_TIMED levels end by
	/// themselves when the clock runs out.
	/// </summary>
	public enum GameType { DAY_TIMED, NIGHT_SURVIVAL}
	public GameType gameType = GameType.NIGHT_SURVIVAL;

	/// <summary>
	/// Looks up the object tagged "GameManager" on first use and caches its component. If nothing
	/// is tagged, null is returned and the search runs again on the next access. Unity's == treats
	/// a destroyed component as null, so a destroyed instance also triggers a fresh lookup.
	/// </summary>
	public static GameManager SceneInstance {
		get {
			if(_sceneInstance == null){
				GameObject _sceneObject = GameObject.FindGameObjectWithTag("GameManager");
				if(_sceneObject != null){
					_sceneInstance = _sceneObject.GetComponent<GameManager>();
				}
			}

			return _sceneInstance;
		}
	}

	private static GameManager _sceneInstance;

	/// <summary>
	/// Instantiated once in Awake and parented under HUD_Parent. Every later
	/// HUDControl.SceneInstance access in Awake comes after this instantiation.
	/// </summary>
	public GameObject UI_Prefab = null;
	public Transform HUD_Parent = null;
	public RevivalPrompt revivalPrompt = null;

	public GameObject effectContainer = null;
	public GameObject effectContainerNGUI = null;
	public GameObject etcActorContainer = null;
	public GameObject playerContainer = null;
	public GameObject missileLauncherPosition = null;
	public UISprite fadeToBlack = null;

	public PlayerController playerController {
		get {
			if(_playerController == null){
				_playerController = FindObjectOfType(typeof(PlayerController)) as PlayerController;
			}
			return _playerController;
		}
	}
	/// <summary>
	/// Update and OnApplicationPause read this field directly rather than the property. They rely
	/// on Awake having already filled it, which happens through the property accesses in
	/// LoadCharacter or LoadCharacterData.
	/// </summary>
	private PlayerController _playerController = null;

	/// <summary>
	/// Boss levels skip character spawning and weapon setup in Awake, never end on the clock in
	/// Update, and route to a cutscene in Victory. NotifyDead(Boss) is what ends them.
	/// </summary>
	public bool isBossLevel = false;
	
	[HideInInspector]
	public Actor playerBarricade = null;
	
	[HideInInspector]
	public Actor playerDecoy = null;

	[HideInInspector]
	public Actor playerSentry = null;

	[HideInInspector]
	public Actor playerDemon = null;

	[HideInInspector]
	public Actor playerPlasmaShield = null;

	[HideInInspector]
	public CompanionAI playerCompanion = null;

	/// <summary>
	/// Awake replaces this with a new empty list, so any value set in the inspector is discarded.
	/// </summary>
	[HideInInspector]
	public List<GameObject> etcActors = null;

	/// <summary>
	/// Raised by NotifyDead and lowered by NotifyRevived. The report and the leaderboard score use
	/// this plain count, not killScore.
	/// </summary>
	[HideInInspector]
	public int killCount = 0;
	
	[HideInInspector]
	public int killCountGhost = 0;

	/// <summary>
	/// Sum of enemy.score over all kills. Multiplied by PlayerProgression.ZombieKillXP, it gives
	/// the kill XP that drives in-session level-ups and the report.
	/// </summary>
	[HideInInspector]
	public float killScore = 0;

	/// <summary>
	/// While true, Update freezes the level clock, the elapsed-time ticker and kill streak decay.
	/// The shake cooldown keeps running.
	/// </summary>
	public bool stopTimer = false;

	[HideInInspector]
	public bool bonusActive = false;
	/// <summary>
	/// Achievement rewards from NotifyAchievementCompXP and NotifyAchievementCompGold.
	/// GenerateBattleReport adds them to the totals apart from the kill-based amounts.
	/// </summary>
	[HideInInspector]
	public int levelAchievementXP = 0;
	[HideInInspector]
	public int levelAchievementGold = 0;
	
	/// <summary>
	/// Gold looted during play. Victory adds crate gold to it, and it is doubled into BonusGold
	/// when the bonus is active.
	/// </summary>
	[HideInInspector]
	public int levelGold = 0;

	/// <summary>
	/// 0 means no combo has been granted this streak cycle; 1 to 3 name the tier last assigned to
	/// the player. KillComboXPMod and the streak setter read it.
	/// </summary>
	[HideInInspector]
	public int killComboLevel = 0;

	/// <summary>
	/// Each slot holds a ScriptableObject created by type name. UseConsumable destroys it and nulls
	/// the slot, and AddConsumable fills the first null slot.
	/// </summary>
	public Consumable consumableSlot1;
	public Consumable consumableSlot2;
	public Consumable consumableSlot3;
	public Consumable bonusConsumableSlot;

	/// <summary>
	/// Incremented only by UseConsumable and copied into the level report.
	/// </summary>
	public int consumable1TimesUsed;
	public int consumable2TimesUsed;
	public int consumable3TimesUsed;
	public int bonusConsumableTimesUsed;

	/// <summary>
	/// Copied from the active character's equipped combos in LoadCharacter or LoadCharacterData.
	/// The streak setter hands them to the player in tier order.
	/// </summary>
	[HideInInspector]
	public KillCombo comboLevel1;
	[HideInInspector]
	public KillCombo comboLevel2;
	[HideInInspector]
	public KillCombo comboLevel3;


	[HideInInspector]
	public Options options;

	/// <summary>
	/// Raised by RevivePlayer. It scales RevivalCost and caps the revive offer at two.
	/// </summary>
	[HideInInspector]
	public int numRevivesUsed = 0;

	/// <summary>
	/// When false, the streak setter never grants combos and skips the kill streak tutorial checks.
	/// </summary>
	public bool allowKillstreaks = true;
	
	[HideInInspector]
	public int damageBonus = 0;
	
	[HideInInspector]
	public int damageReduction = 0;

	public GameObject[] interactiveObjects = new GameObject[0];
	
	/// <summary>
	/// Each entry is deactivated when Defeat ends the game without a revive.
	/// </summary>
	public GameObject[] onDefeatDisableObjects = new GameObject[0];

	/// <summary>
	/// Set only in LoadConsumables from the equipped items; AddConsumable and UseConsumable leave
	/// these names untouched.
	/// </summary>
	public string consumable1Name = string.Empty;
	public string consumable2Name = string.Empty;
	public string consumable3Name = string.Empty;

	/// <summary>
	/// Cumulative kill-XP mark for the next in-session level-up. Awake starts it at the XP still
	/// missing for the next level, and Update adds each further level's full requirement once the
	/// mark is passed.
	/// </summary>
	[HideInInspector]
	public int nextLevelRequiredExp = 0;
	/// <summary>
	/// Counts level-ups shown during this session only; player data is not changed here.
	/// </summary>
	[HideInInspector]
	public int levelupsThisRound = 0;
	

    public GameObject levelLeftBounds = null;
    public GameObject levelRightBounds = null;

	public GameObject reviveEffectprefab = null;
	
	/// <summary>
	/// Frame time gathered until it passes timeUpdateThreshold, so time stats are sent in batches
	/// rather than every frame.
	/// </summary>
	float timeToAdd = 0f;
	
	/// <summary>
	/// Scene name with "Level_" removed, used as the suffix of the per-level kill stat in
	/// NotifyDead.
	/// </summary>
	private string currentLevel = "none";


	/// <summary>
	/// A shake stuns only zombies whose horizontal distance from the player is within this range;
	/// the vertical distance is ignored.
	/// </summary>
	public PixelUnit shakeStunRange = new PixelUnit(300);
	public float shakeStunDuration = 2.0f;
	public float shakeStunCooldown = 10.0f;
	/// <summary>
	/// Seconds since the last shake that counted. It keeps growing until the game ends and is
	/// compared with shakeStunCooldown.
	/// </summary>
	private float _shakeCooldownTimer;

	/// <summary>
	/// Seconds in a day, so global_time is recorded in days: a 5.01 s batch adds 5.01 / 86400.
	/// </summary>
	private float secsInDay = 86400.0f;

	private float timeUpdateThreshold = 5f;

	private AchievementManager _achManager = null;
	
	private int shots_fired = 0;
	private float prevHealth = 0f;
	/// <summary>
	/// Drop counters filled by coinDrop and DropsData and copied into the report; coins also give
	/// GoldAbandoned.
	/// </summary>
	private int _coinsDropped = 0;
	private int _keysDropped = 0;
	private int _ubersDropped = 0;
	private int _consumablesDropped = 0;
	/// <summary>
	/// Counts equipped consumable slots found empty in LoadConsumables.
	/// </summary>
	private int _boostsRefused = 0;
	/// <summary>
	/// Items collected this session. Victory turns coin crate names into gold, OfferRevive shows
	/// them on the prompt, and they are cleared when the revive is declined.
	/// </summary>
	private List<string> _sessionItems = new List<string>();
	/// <summary>
	/// Names of the boosts equipped at session start, compacted in slot order with no gaps. They
	/// feed the reset consumable package and the report's Item1 to Item3.
	/// </summary>
	private List<string> _sessionBoosts = new List<string>();
	private bool _paused = false;
	private bool _didWin = false;
	private bool _gameDidEnd = false;
	private int _killStreakCount = 0;
	/// <summary>
	/// Counts down in game time from _killStreakTime after every kill. Once it reaches zero, Update
	/// writes a zero streak every frame until the next kill.
	/// </summary>
	private float _killStreakTimer = 0.0f;
	private float _killStreakTime = 5.0f;
	/// <summary>
	/// Seconds left on the level clock, starting at levelLength * 60; with levelLength 5 it starts
	/// at 300. It can go below zero.
	/// </summary>
	private float _levelTime;
	/// <summary>
	/// Elapsed seconds while the clock runs. The four tick counters record how many 1, 10, 15 and
	/// 30 second events have already fired.
	/// </summary>
	private float _levelTimeTicker = 0;
	private int _levelTimeTicks1 = 0;
	private int _levelTimeTicks10 = 0;
	private int _levelTimeTicks15 = 0;
	private int _levelTimeTicks30 = 0;
	/// <summary>
	/// Null means the revive prompt is still waiting for an answer; true or false is set by the
	/// Answer_ methods. OfferRevive and Defeat reset it to null after reading it.
	/// </summary>
	private bool? _willRevivePlayer = null;
	/// <summary>
	/// When true, OfferRevive accepts a yes without looking at the confirmation prompt result.
	/// </summary>
	private bool _willRevivePlayerWithAd = false;
	/// <summary>
	/// Makes the first frame with an expired clock raise LevelEndTimerZero; Victory starts only
	/// from later frames.
	/// </summary>
	private bool _didTriggerLevelEndEvent = false;
	
	/// <summary>
	/// Keeps the pre-killstreak tutorial dialog to one showing per session.
	/// </summary>
	private bool _didShowKillstreakDialog = false;
	
	private bool _pauseHideRegistered = false;

	private List<string> _sessionWeapons = new List<string>();
	private List<string> _sessionWeaponsPickup = new List<string>();
	private bool hasHidControlOverlay = false;

	private static Dictionary<string, int> adv;
	
	/// <summary>
	/// pauseStatus is not checked, so this runs on both pause and resume notifications. While the
	/// player is alive it sends an analytics event, requests pause content, switches the HUD to its
	/// pause menu and pauses the game.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) 
	{
		if(!_playerController.IsDead){

			CustomUpsightManager.CustomEvent("menu_pause", new Dictionary<string, string>());

			//Upsight.
			Upsight.sendContentRequest("pause_screen", true, true);

			HUDControl.SceneInstance.resumeButtonSet.SetActive(true);
			HUDControl.SceneInstance.pauseButtonSet.SetActive(false);
			HUDControl.SceneInstance.PauseMenu.SetActive(true);

			// PauseGame toggles, so clearing the flag first makes the next call take its pausing
			// branch even if the game was already paused.
			if(_paused)
				_paused = false;
			
			PauseGame();
		}
	}

	public bool Paused{
		get { return _paused; }
	}

	public bool DidWin {
		get { return _didWin; }
	}

	public bool GameDidEnd {
		get { return _gameDidEnd; }
	}


	/// <summary>
	/// The first combo threshold: 50 minus one skill modifier. VETERAN rank 0 or 1 is checked
	/// first, then TACTICIAN ranks 0 to 2, and the first match wins. For example, VETERAN rank 1
	/// gives 50 - veteranRank1Mod whatever the TACTICIAN rank; if nothing matches the result is 50.
	/// </summary>
	public int KillComboLevel1Threshhold {
		get {
			//1st Combo Level. Veteran will always take affect before Tactician.
			int T1 = 50;
			int combo = 0;
			if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.VETERAN) == 0){
				combo = T1 - SkillConstants.veteranRank0Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.VETERAN) == 1) {
				combo = T1 - SkillConstants.veteranRank1Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.TACTICIAN) == 0){
				combo = T1 - SkillConstants.tacticianRank0Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.TACTICIAN) == 1) {
				combo = T1 - SkillConstants.tacticianRank1Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.TACTICIAN) == 2) {
				combo = T1 - SkillConstants.tacticianRank2Mod;
			} else {
				combo = T1;
			}
			return combo;
		}
	}
	
	/// <summary>
	/// Same rank checks in the same order as KillComboLevel1Threshhold, over a base of 100.
	/// </summary>
	public int KillComboLevel2Threshhold {
		get {
			//2nd Combo Level.
			int T2 = 100;
			int combo = 0;
			if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.VETERAN) == 0){
				combo = T2 - SkillConstants.veteranRank0Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.VETERAN) == 1) {
				combo = T2 - SkillConstants.veteranRank1Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.TACTICIAN) == 0){
				combo = T2 - SkillConstants.tacticianRank0Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.TACTICIAN) == 1) {
				combo = T2 - SkillConstants.tacticianRank1Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.TACTICIAN) == 2) {
				combo = T2 - SkillConstants.tacticianRank2Mod;
			} else {
				combo = T2;
			}
			return combo;
		}
	}
	
	/// <summary>
	/// Same rank checks in the same order as KillComboLevel1Threshhold, over a base of 150.
	/// </summary>
	public int KillComboLevel3Threshhold {
		get {
			//3rd Combo Level.
			int T3 = 150;
			int combo = 0;
			if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.VETERAN) == 0){
				combo = T3 - SkillConstants.veteranRank0Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.VETERAN) == 1) {
				combo = T3 - SkillConstants.veteranRank1Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.TACTICIAN) == 0){
				combo = T3 - SkillConstants.tacticianRank0Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.TACTICIAN) == 1) {
				combo = T3 - SkillConstants.tacticianRank1Mod;
			} else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.TACTICIAN) == 2) {
				combo = T3 - SkillConstants.tacticianRank2Mod;
			} else {
				combo = T3;
			}
			return combo;
		}
	}
	
	/// <summary>
	/// Always returns zero.
	/// </summary>
	public float CullingChance {
		get {
			return 0.0f;
		}
	}

	public float KillStreakTime {
		get { return _killStreakTime; }
	}

	/// <summary>
	/// Callers normally write killStreakCount++ or zero. A non-zero value adds floor((value -
	/// count) * killStreakModifier): with modifier 1 a ++ adds 1, with 2 it adds 2, and with 0.5 it
	/// adds floor(0.5) = 0, so the streak stops growing.
	/// </summary>
	public int killStreakCount {
		get { return _killStreakCount; }
		set {
			if(value!=0){
				_killStreakCount += Mathf.FloorToInt((value - _killStreakCount) * killStreakModifier);
				HUDControl.SceneInstance.UpdateKillStreakCount();
			
				// The kill streak tutorial runs only while combo tier 1 is MissileStrike, the
				// tutorial flag is unset and a tutorial sequence exists in the scene. At 45 the
				// dialog shows once; after that, every set at 50 or more calls KillstreakTutorial
				// again.
				if(allowKillstreaks && comboLevel1 != null && comboLevel1.Name == "MissileStrike" && !DataManager.PlayerData.flags_ftue.GetValue<bool>("Kill Streak FTUE Complete") && KillstreakTutorialSequence.SceneInstance != null){
					
					if(!_didShowKillstreakDialog && _killStreakCount >= 45){
						_didShowKillstreakDialog = true;
						KillstreakTutorialSequence.SceneInstance.PreKillstreakDialog();
						
					} else if (_killStreakCount >= 50){
						KillstreakTutorialSequence.SceneInstance.KillstreakTutorial();
					}
					
				}
			} else {
				// The zero branch resets the streak outright and also refreshes the HUD, which
				// happens every frame while Update holds the streak at zero.
				_killStreakCount = value;
				HUDControl.SceneInstance.UpdateKillStreakCount();
			}

			// Tiers are checked against the assigned value, not the stored count, so they line up
			// only while killStreakModifier is 1. With modifier 1, kill 50 grants tier 1 if the
			// player has no active combo and the tier is 0 or 3, kill 100 grants tier 2 if the
			// tier 1 combo is still held, and kill 150 grants tier 3.
			if(value != 0 && allowKillstreaks && value % 50 == 0) {
				// After tier 3, the next multiple of 50 starts again at tier 1, but only once the
				// player has no active combo.
				if(playerController.ActiveCombo == null && comboLevel1 != null && (killComboLevel == 3 || killComboLevel == 0)) {
					AudioController.Play("KillComboReady_T1");
					killComboLevel = 1;
					playerController.ActiveCombo = comboLevel1;
				} else if(playerController.ActiveCombo != null && killComboLevel == 1 && comboLevel2 != null) {
					AudioController.Play("KillComboReady_T2");
					killComboLevel = 2;
					playerController.ActiveCombo = comboLevel2;
				} else if(playerController.ActiveCombo != null && killComboLevel == 2 && comboLevel3 != null) {
					AudioController.Play("KillComboReady_T3");
					killComboLevel = 3;
					playerController.ActiveCombo = comboLevel3;
				}
			}
			
			// Runs on every write, including the zero writes from Update.
			HUDControl.SceneInstance.UpdateKillCount();
		}
	}
	
	//Skill 2
	public float KillComboXPMod {
		// XP multiplier for the current combo tier: 1 with no tier, then 1.5, 2 and 2.5 for tiers
		// 1 to 3.
		get {
			if(killComboLevel == 1) {
				return 1.5f;
			} else if(killComboLevel == 2) {
				return 2f;
			} else if(killComboLevel == 3) {
				return 2.5f;
			} else {
				return 1f;
			}
		}
	}
	
	/// <summary>
	/// Packs the remaining time into a minutes.seconds display value, not a decimal number of
	/// minutes.
	/// </summary>
	public float LevelTime {
		get {
			// The int cast applies before the division, so 125.4 s gives 125 / 60 = 2 whole
			// minutes; then 5.4 / 100 is added, giving 2.054. Any result at or below zero returns
			// 0.
			float timeToReturn = (int)_levelTime / 60;
			timeToReturn += ((_levelTime % 60 )/100);
			if(timeToReturn <= 0) {
				return 0.0f;
			} else {
				return timeToReturn;
			}
		}
	}
	
	/// <summary>
	/// Fraction of the level elapsed, despite the name. With levelLength 5 and 125 s left: (5 -
	/// 2.083) / 5 = about 0.583.
	/// </summary>
	public float LevelTimeFraction {
		get {
			return (levelLength - (_levelTime / 60f)) / levelLength;
		}
	}

	public float LevelTimeSeconds {
		get {
			return _levelTime;
		}
	}

	/// <summary>
	/// Seconds played so far: 5 * 60 - 125 = 175. AddSessionTime keeps this value; ModifyCountdown
	/// and SetSessionTime shift it.
	/// </summary>
	public float LevelTimeSecondsElapsed {
		get {
			return levelLength * 60 - _levelTime;
		}
	}

	public string[] SessionItems{
		get { return _sessionItems.ToArray(); }
	}

	/// <summary>
	/// Grows with each revive: 1000 for the first and 2000 for the second when baseRevivalCost is
	/// 1000.
	/// </summary>
	public int RevivalCost {
		get {
			return ((numRevivesUsed + 1) * baseRevivalCost);
		}
	}

	/// <summary>
	/// Level length in minutes. Awake turns it into _levelTime seconds, and AddSessionTime and
	/// SetSessionTime change it.
	/// </summary>
	public float levelLength = 5f;
	public float revivePopupDelay = 1.5f;
	public int baseRevivalCost = 1000;
	
	/// <summary>
	/// The order matters here: the HUD must exist before HUDControl is read, the player must be
	/// spawned or found before its stats, XP and input are set, and the time scale is reset before
	/// the level load event goes out.
	/// </summary>
	void Awake() {
		
		// currentLevel keeps "none" only when the scene name is null.
		string levelName = Application.loadedLevelName;
		if(levelName != null){
			currentLevel = levelName.Replace("Level_", string.Empty);
		}
		etcActors = new List<GameObject>();
		_achManager = AchievementManager.GetInstance();
		// Achievement observers are chosen by the full scene name, before the prefix is removed.
		_achManager.SetObservers(levelName);
		
		//Make the HUD prefab a child of our manager object.
		GameObject hud_object = (GameObject)Instantiate(UI_Prefab);
		hud_object.transform.parent = HUD_Parent;
		hud_object.transform.localScale = Vector3.one;
		hud_object.transform.localPosition = Vector3.zero;
		// The inspector's revivalPrompt is replaced only when the HUD provides one.
		if(HUDControl.SceneInstance.revivalPrompt)
		revivalPrompt = HUDControl.SceneInstance.revivalPrompt;
		
		StringsPackage package = PackageManager.Instance.RequestPackage<StringsPackage>("GameMode_Package");
		if(package != null){
			try{
				// Only the first string is read. A missing package keeps the inspector value,
				// while a present but unparsable one falls back to DAY_TIMED.
				gameType = (GameType)System.Enum.Parse(typeof(GameType),package.strings[0]);	
			}catch(Exception e){
				Logger.LogException(e);
				gameType = GameType.DAY_TIMED;
			}
		}
		
		//Preserve our Game Manager.
		DontDestroyOnLoad(this.gameObject);
		
		// Recorded as the last game level once the object has been marked to survive the coming
		// scene load.
		LoadingManager.LastGameLevel = Application.loadedLevelName;

		// Subscribe to the LoadingManager's level loading event to gracefully shut down.
		LoadingManager.onLevelWillLoad += OnLevelWillLoad;
		
		
		//Shaking Devie stuns Zombies
		InputManager.SceneInstance.pauseGame += PauseGameEvent;
		// Both input events call back into this component. A shake reaches StunZombieShake, and
		// the pause event toggles PauseGame.
		InputManager.SceneInstance.deviceShake += StunZombieShake;
		
		//Sets cd to full cd so that the device can shake on first try
		_shakeCooldownTimer = shakeStunCooldown;
		
		// The clock starts full: 5 minutes gives 300 seconds.
		_levelTime = levelLength * 60;

		// Normal levels spawn the character prefab and apply weapon data to scene weapons. Boss
		// levels only apply stats and combos to a player already in the scene.
		if(!isBossLevel){
			LoadCharacter();
			LoadLevelData();
		} else {
			LoadCharacterData();
		}
		LoadConsumables();
		// XP still to earn for the next level: if the next level needs 1000 and the player has
		// 400, this is 600.
		nextLevelRequiredExp = PlayerProgression.CalcRequiredXP(DataManager.PlayerData.PlayerLevel + 1 ) - DataManager.PlayerData.CurrentXP;
		InputManager.SceneInstance.EnableInput(true, 1f);
		HUDControl.SceneInstance.ManualShowSimpleControlOverlay();

		// Clears any pause or zero time scale left over from the previous scene.
		ForceUnPause();

		//Send out level load EventManager notifier
		EventManager.Instance.LevelLoad();
	}
	
	void Start()
	{
		// Saves player data once all Awake calls have run, including the last level and active
		// character set by LoadLevelData.
		DataManager.PlayerData.SaveXML();
	}

	void OnLevelWasLoaded(int level){
		// Also resets the pause flag and time scale after each scene load, since this object
		// survives loads.
		ForceUnPause();
	}

	/// <summary>
	/// Called before the next scene loads. If that scene is any level in the database, the starting
	/// boosts are sent on; a scene named "Menu_LevelSummary" gets a battle report. The object is
	/// destroyed in every case.
	/// </summary>
	void OnLevelWillLoad(string nextLevel){

		Logger.Log("GameManager: Next Level: " + nextLevel);

		// The loop stops at the first matching level, so the package is sent at most once.
		LevelData[] levelList = LevelDatabase.Asset.GetAllLevelData();
		for(int i = 0; i < levelList.Length; i++){
			if(levelList[i].levelName == nextLevel) {
				GenerateConsumablesPackage(true);
				break;
			}
		}

		if(nextLevel == "Menu_LevelSummary") {
			GenerateBattleReport();
			
		}
		
		Logger.Log("Destroying GameManager: Scene is not the proper scene! Loaded Level: " + Application.loadedLevelName);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Unhooks the pause and level-load handlers and restores the time scale, so a destroy while
	/// paused does not leave the next scene frozen.
	/// </summary>
	void OnDestroy(){
		if(InputManager.SceneInstance != null){
			InputManager.SceneInstance.pauseGame -= PauseGameEvent;	
		}
		LoadingManager.onLevelWillLoad -= OnLevelWillLoad;
		Time.timeScale = 1f;
	}

	void Update() {
		// The stat receives the health from before the change, then prevHealth takes the current
		// value.
		if(_playerController.Health != prevHealth) {
			_achManager.ReplaceStat("game_playerHealth", prevHealth);
			prevHealth = _playerController.Health;
		}

		// Time stats go out in batches of just over 5 seconds. The frame that crosses the
		// threshold sends the batch without adding its own delta.
		if(timeToAdd > timeUpdateThreshold) {
			_achManager.AddStat("game_time", timeToAdd);
			_achManager.AddStat("global_time", timeToAdd / secsInDay);
			timeToAdd = 0f;
		} else {
			timeToAdd += Time.deltaTime;
		}

		// Once the game ends, the clock, the ticker, streak decay and the shake cooldown all stop.
		if(!_gameDidEnd) {
			_shakeCooldownTimer += Time.deltaTime;
			if(!stopTimer) {
				_levelTime -= Time.deltaTime;
				_levelTimeTicker += Time.deltaTime;
				if(_killStreakTimer > 0f) {
					_killStreakTimer -= Time.deltaTime;
				} else {
					_killStreakTimer = 0f;
					killStreakCount = 0;
				}
			}
		}

		// Each period fires at most once per frame. When one frame spans several periods, the rest
		// follow on later frames. At a ticker of 30.0 after 29 one-second events, this frame fires
		// the 30th 1 s, 3rd 10 s, 2nd 15 s and 1st 30 s events.
		if(_levelTimeTicker >= 1 * (_levelTimeTicks1 + 1)) {
			_levelTimeTicks1++;
			EventManager.Instance.LevelTimerIncrement1();
		}

		if(_levelTimeTicker >= 10 * (_levelTimeTicks10 + 1)) {
			_levelTimeTicks10++;
			EventManager.Instance.LevelTimerIncrement10();
		}

		if(_levelTimeTicker >= 15 * (_levelTimeTicks15 + 1)) {
			_levelTimeTicks15++;
			EventManager.Instance.LevelTimerIncrement15();
		}

		if(_levelTimeTicker >= 30 * (_levelTimeTicks30 + 1)) {
			_levelTimeTicks30++;
			EventManager.Instance.LevelTimerIncrement30();
		}

		// The first frame at or below zero only raises LevelEndTimerZero. Each later frame starts
		// Victory, but Victory with no delay sets _gameDidEnd before its first yield, so only the
		// first of those coroutines does anything.
		if(!isBossLevel && gameType == GameType.DAY_TIMED && _levelTime <= 0f) {
			if(_didTriggerLevelEndEvent) {
				StartCoroutine(Victory(0f));
			} else {
				_didTriggerLevelEndEvent = true;
				EventManager.Instance.LevelEndTimerZero();
			}
		}

		// At most one level-up per frame. With a mark of 600 and kill XP reaching 600,
		// levelupsThisRound becomes 1, the effect shows level + 1, and the mark rises by the
		// requirement for level + 2.
		if((int)(killScore * PlayerProgression.ZombieKillXP) >= nextLevelRequiredExp) {
			levelupsThisRound++;
			LevelUpEffect.PlayLevelUp(DataManager.PlayerData.PlayerLevel + levelupsThisRound);
			nextLevelRequiredExp += PlayerProgression.CalcRequiredXP(DataManager.PlayerData.PlayerLevel + levelupsThisRound + 1);
		}
	}
	
	/// <summary>
	/// Sends a consumable name package. Without reset it lists the names in the current slots,
	/// including the bonus slot. With reset it lists up to three starting boosts from
	/// _sessionBoosts, skipping empty names.
	/// </summary>
	private void GenerateConsumablesPackage(bool reset = false){
		StringsPackage package = PackageManager.Instance.CreatePackage<StringsPackage>("Package_GameManager_Consumables");

		if(!reset){

			if(consumableSlot1 != null) {
				package.strings.Add(consumableSlot1.Name);
			}

			if(consumableSlot2 != null) {
				package.strings.Add(consumableSlot2.Name);
			}

			if(consumableSlot3 != null) {
				package.strings.Add(consumableSlot3.Name);
			}

			if(bonusConsumableSlot != null){
				package.strings.Add(bonusConsumableSlot.Name);
			}
			
		} else { //On consumable package generation reset

			if(_sessionBoosts.Count > 0 && !string.IsNullOrEmpty(_sessionBoosts[0])){
				package.strings.Add(_sessionBoosts[0]);
			}
			
			if(_sessionBoosts.Count > 1 && !string.IsNullOrEmpty(_sessionBoosts[1])){
				package.strings.Add(_sessionBoosts[1]);
			}
			
			if(_sessionBoosts.Count > 2 && !string.IsNullOrEmpty(_sessionBoosts[2])){
				package.strings.Add(_sessionBoosts[2]);
			}
		}
		
		PackageManager.Instance.SendPackage<StringsPackage>(package);
	}

	//Report data ONLY when we achieve game over.
	//Use this data to generate a battle report to be passed to the summary menu once we load this scene.
	public void GenerateBattleReport() {
		LevelReportPackage levelReportPkg = PackageManager.Instance.CreatePackage<LevelReportPackage>("Package_Level_Report");
		
		//SessionText header data ("Summary Text")
		levelReportPkg.levelReport.CharacterUsed = DataManager.PlayerData.ActiveCharacter.Name;
		levelReportPkg.levelReport.LevelName = Application.loadedLevelName;
		
		// The report labels the mode as "DAY" for DAY_TIMED and "NIGHT" otherwise.
		levelReportPkg.levelReport.GameMode = (gameType == GameType.DAY_TIMED)?"DAY":"NIGHT";
		levelReportPkg.levelReport.Kills = killCount;
		levelReportPkg.levelReport.KillScore = killScore;
		
		levelReportPkg.levelReport.Quests = completedAchievements;
		_achManager.ClearCompletedQuests();
		levelReportPkg.levelReport.savedQuests = _achManager.dailies;
		
		//Update stats that can be achieved in GameManager
		_achManager.IncrementStat("global_games");
		
		//Bonus
		if(DataManager.PlayerData.Bonus_End_Time.CompareTo(DateTime.Now) > 0) {
			bonusActive = true;
		}
		
		//season data
		int level = DataManager.PlayerData.PlayerLevel;
		float xp = DataManager.PlayerData.CurrentXP;
		
		// prevLevel starts at the saved level and climbs as XP overflows; it becomes the report's
		// PlayerLevel.
		int prevLevel = DataManager.PlayerData.PlayerLevel;
		int levelsGained = 0;
		// Starting at -1 makes the achievement loop below run at least once for any non-negative
		// levelAchievementXP; the -1 itself adds no XP.
		float achievementPrev = -1;
		
		// Progress toward the next level before this session: 400 of 1000 gives 0.4.
		float prevPercent = xp/PlayerProgression.CalcRequiredXP(level+1);
		levelReportPkg.levelReport.PrevXpPercent = prevPercent;
		
		//kill data
		float floatXP = PlayerProgression.ZombieKillXP*killScore;
		xp += floatXP;		
		if(bonusActive) {
			xp += floatXP*bonusXPMult;
		}
		int requiredXP = PlayerProgression.CalcRequiredXP(level+1);
		// Carries overflow into levels. The test is strict, so XP exactly equal to the requirement
		// does not level. With 1300 XP and 1000 needed, 300 remains, the level rises by one, and
		// the next requirement is for the level after it.
		while(xp > requiredXP) {
			xp -= requiredXP;
			levelsGained++;
			prevLevel++;
			requiredXP = PlayerProgression.CalcRequiredXP(prevLevel+1);
		}
		AchievementManager.GetInstance().CheckUnlocks(prevLevel);
		
		//achievement data
		while(achievementPrev != levelAchievementXP) {
			xp += (levelAchievementXP - Mathf.Max(achievementPrev, 0));
			achievementPrev = levelAchievementXP;
			requiredXP = PlayerProgression.CalcRequiredXP(prevLevel+1);
			while(xp > requiredXP) {
				xp -= requiredXP;
				levelsGained++;
				prevLevel++;
				requiredXP = PlayerProgression.CalcRequiredXP(prevLevel+1);
			}
			
			// This passes the level reached and the total gained so far. With level 12 reached
			// and 2 gained, unlocks at levels 12 and 11 are counted.
			CheckUnlocks(prevLevel, levelsGained);
			
			_achManager.ReplaceStat("global_playerLevel", prevLevel);
			
			AchievementManager.GetInstance().CheckUnlocks(prevLevel);
		}
		
		
		//add achievement names
		List<string> achievements = new List<string>();
		// Lists the names of every achievement marked completed, not only those finished this
		// session.
		foreach(Achievement achievement in _achManager.achievements){
			if(achievement.completed){
				achievements.Add(achievement.name);
			}
		}
		levelReportPkg.levelReport.AchievementList = achievements;
		
		//Generic Achievements Stat History
		List<GameStatData> statList = new List<GameStatData>();
		// Only stats whose names contain "global_" are saved into the report's stat history.
		foreach(GameStat stat in _achManager.trackedStats){
			if(stat.name.Contains("global_")){
				GameStatData data = new GameStatData();
				data.name = stat.name;
				data.value = stat.value;
				statList.Add(data);
			}
		}
		levelReportPkg.levelReport.SavedStats = statList;
		
		
		//season data
		levelReportPkg.levelReport.XpPercent = xp / PlayerProgression.CalcRequiredXP(prevLevel + 1);
		levelReportPkg.levelReport.LevelsGained = levelsGained;
		levelReportPkg.levelReport.CurrentXP = (int)xp;
		levelReportPkg.levelReport.PlayerLevel = prevLevel;
		
		//gold data
		levelReportPkg.levelReport.Gold = levelGold;
		// XPGained uses only base kill XP. The bonus and achievement amounts are reported
		// separately and summed into TotalXP below.
		levelReportPkg.levelReport.XPGained = (int)(killScore * PlayerProgression.ZombieKillXP);
		
		if(bonusActive) {
			levelReportPkg.levelReport.BonusActive = true;
			levelReportPkg.levelReport.BonusGold = (int)(levelGold * bonusGoldMult);
			levelReportPkg.levelReport.BonusXP = (int)(levelReportPkg.levelReport.XPGained * bonusXPMult);//XPGained is set above this if statement in the report package.
		}

		// For example, 120 looted gold, 240 bonus gold and 30 achievement gold give a total of
		// 390.
		levelReportPkg.levelReport.TotalGold = levelReportPkg.levelReport.Gold + levelReportPkg.levelReport.BonusGold + levelAchievementGold;
		levelReportPkg.levelReport.TotalXP = levelReportPkg.levelReport.XPGained + levelReportPkg.levelReport.BonusXP + levelAchievementXP;
		// Dropped coins minus gold collected: 150 dropped and 120 looted gives 30 abandoned.
		// levelGold also includes crate gold added in Victory.
		levelReportPkg.levelReport.GoldAbandoned = _coinsDropped - levelGold;
		levelReportPkg.revivesUsed = numRevivesUsed;
		
		//battle report info
		levelReportPkg.levelReport.DidWin = _didWin;
		levelReportPkg.levelReport.Loot = _sessionItems;
		
		// session items
		levelReportPkg.levelReport.Weapon1 = (DataManager.PlayerData.ActiveCharacter.EquippedWeapon1 != null) ? DataManager.PlayerData.ActiveCharacter.EquippedWeapon1.Data.weaponName : string.Empty;
		levelReportPkg.levelReport.Weapon2 = (DataManager.PlayerData.ActiveCharacter.EquippedWeapon2 != null) ? DataManager.PlayerData.ActiveCharacter.EquippedWeapon2.Data.weaponName : string.Empty;
		levelReportPkg.levelReport.Weapon3 = (DataManager.PlayerData.ActiveCharacter.EquippedWeapon3 != null) ? DataManager.PlayerData.ActiveCharacter.EquippedWeapon3.Data.weaponName : string.Empty;
		
		if(_sessionBoosts.Count >= 1){
			levelReportPkg.levelReport.Item1 = _sessionBoosts[0];
		}
		
		if(_sessionBoosts.Count >= 2){
			levelReportPkg.levelReport.Item2 = _sessionBoosts[1];
		}
		
		if(_sessionBoosts.Count >= 3){
			levelReportPkg.levelReport.Item3 = _sessionBoosts[2];
		}
		
		levelReportPkg.levelReport.Combo1 = (comboLevel1 != null) ? comboLevel1.Name : string.Empty;
		levelReportPkg.levelReport.Combo2 = (comboLevel2 != null) ? comboLevel2.Name: string.Empty;
		levelReportPkg.levelReport.Combo3 = (comboLevel3 != null) ? comboLevel3.Name: string.Empty;
		levelReportPkg.levelReport.Skill1 = DataManager.PlayerData.ActiveCharacter.EquippedSkill;
		
		// The minutes played: with levelLength 5 and 125 s left, 5 - 125 / 60 = about 2.92.
		levelReportPkg.levelReport.SessionTime = levelLength - LevelTimeSeconds / 60f;
		
		levelReportPkg.shots_fired = shots_fired;
		// Remaining health as a percentage of max health.
		levelReportPkg.health_remaining = playerController.Health/playerController.maxHealth * 100;
		
		levelReportPkg.coinsDropped = _coinsDropped;
		levelReportPkg.keysDropped = _keysDropped;
		levelReportPkg.ubersDropped = _ubersDropped;
		levelReportPkg.consumablesDropped = _consumablesDropped;
		
		levelReportPkg.consumable1UsedTime = consumable1TimesUsed;
		levelReportPkg.consumable2UsedTime = consumable2TimesUsed;
		levelReportPkg.consumable3UsedTime = consumable3TimesUsed;
		levelReportPkg.weaponsDropped = _sessionWeapons;
		levelReportPkg.weaponsPickedup = _sessionWeaponsPickup;
		
		
		// The score is recorded from the package fetched back under the same name that was just
		// sent.
		PackageManager.Instance.SendPackage<LevelReportPackage>(levelReportPkg);

		// Record Player High Score for this session
		DataManager.PlayerData.RecordLevelScore(PackageManager.Instance.RequestPackage<LevelReportPackage>("Package_Level_Report").levelReport);
	}
	
	/// <summary>
	/// For each database, counts the entries whose required level falls in the range above
	/// currentLevel - levelsAdded up to currentLevel, raising the matching global stat once per
	/// entry. A levelsAdded of zero counts nothing.
	/// </summary>
	void CheckUnlocks(int currentLevel, int levelsAdded) {
		//for each weapon
		foreach(WeaponData weapon in WeaponDatabase.Asset.weaponDatas) {
			for(int i = currentLevel; i > currentLevel - levelsAdded; i-- ) {
			if(weapon.progressionData.levelRequired == i) {
				_achManager.IncrementStat("global_weaponsUnlocks");
			}
			}
		}
		
		foreach(KillComboData combo in KillComboDatabase.Asset.comboDatas) {
			for(int i = currentLevel; i > currentLevel - levelsAdded; i-- ) {
				if(combo.progressionData.levelRequired == i) {
					_achManager.IncrementStat("global_combosUnlocks");
				}
			}
		}
		
		foreach(LevelData level in LevelDatabase.Asset.levelDatas) {
			for(int i = currentLevel; i > currentLevel - levelsAdded; i-- ) {
				if(level.levelUnlocked == i) {
					_achManager.IncrementStat("global_levelsUnlocks");
				}
			}
		}
		
		foreach(SkillData skill in SkillDatabase.Asset.skillDatas) {
			for(int i = currentLevel; i > currentLevel - levelsAdded; i-- ) {
				if(skill.progressionData.levelRequired == i) {
					_achManager.IncrementStat("global_skillsUnlocks");
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns the active character's prefab under playerContainer and configures it. If the
	/// character is not in the database, only an error is logged and nothing is spawned.
	/// </summary>
	public void LoadCharacter() {
		CharacterData characterData = CharacterDatabase.Asset.GetCharacterData(DataManager.PlayerData.ActiveCharacter.Name);
		
		if(characterData != null){
			
			GameObject characterPrefab = characterData.characterPrefab;
			
			// This local variable hides the property. The this.playerController lines below use
			// the property, which finds the newly spawned PlayerController through
			// FindObjectOfType and caches it.
			GameObject playerController = (GameObject)Instantiate(characterPrefab, Vector3.zero, characterPrefab.transform.rotation);
			playerController.transform.parent = this.playerContainer.transform;			
			playerController.transform.localScale = Vector3.one;
			playerController.transform.localPosition = Vector3.zero;

			this.playerController.WalkSpeed = DataManager.PlayerData.ActiveCharacter.WalkSpeedPx;
			this.playerController.RunSpeed = DataManager.PlayerData.ActiveCharacter.RunSpeedPx;
			
			this.playerController.maxHealth = DataManager.PlayerData.ActiveCharacter.MaxHealth;

			this.comboLevel1 = DataManager.PlayerData.ActiveCharacter.EquippedCombo1;
			this.comboLevel2 = DataManager.PlayerData.ActiveCharacter.EquippedCombo2;
			this.comboLevel3 = DataManager.PlayerData.ActiveCharacter.EquippedCombo3;
			
			// Initialize runs only after speeds and max health are set.
			this.playerController.Initialize();
			Logger.Log("Loaded PlayerController data.");
		} else {
			Logger.LogError("Something went wrong in character creation...");
		}
		
	}
	
	/// <summary>
	/// Boss-level counterpart of LoadCharacter. It sets stats and combos on the player found in the
	/// scene and does not call Initialize.
	/// </summary>
	public void LoadCharacterData() {
		this.playerController.WalkSpeed = DataManager.PlayerData.ActiveCharacter.WalkSpeedPx;
		this.playerController.RunSpeed = DataManager.PlayerData.ActiveCharacter.RunSpeedPx;
		
		this.playerController.maxHealth = DataManager.PlayerData.ActiveCharacter.MaxHealth;
		
		this.comboLevel1 = DataManager.PlayerData.ActiveCharacter.EquippedCombo1;
		this.comboLevel2 = DataManager.PlayerData.ActiveCharacter.EquippedCombo2;
		this.comboLevel3 = DataManager.PlayerData.ActiveCharacter.EquippedCombo3;
	}

	/// <summary>
	/// Gives each Weapon in the scene the database data whose name matches its GameObject name;
	/// unmatched weapons are left as they are. It then records the last level played and resets the
	/// active character by its own name.
	/// </summary>
	public void LoadLevelData() {
		
		Weapon[] weapons = FindObjectsOfType(typeof(Weapon)) as Weapon[];
		for(int i = 0; i < weapons.Length; i++) {
			WeaponData weaponData = WeaponDatabase.Asset.GetWeaponData(weapons[i].name);
			if(weaponData != null) {
				weapons[i].SetData(weaponData, 0, 0);
			}
		}
		
		DataManager.PlayerData.SetLastLevelPlayed(Application.loadedLevelName);
		DataManager.PlayerData.SetActiveCharacter(DataManager.PlayerData.ActiveCharacter.Name);
	}
	
	/// <summary>
	/// Fills the three slots from the equipped items, creating each consumable by using the item
	/// name as the ScriptableObject type name. Boost names are added without gaps: if only slots 2
	/// and 3 are equipped, slot 2's name becomes _sessionBoosts[0], and the empty slot adds one to
	/// _boostsRefused.
	/// </summary>
	public void LoadConsumables() {
		if(DataManager.PlayerData.EquippedItem1 != null){
			consumable1Name = DataManager.PlayerData.EquippedItem1.itemName;
			consumableSlot1 = (Consumable)ScriptableObject.CreateInstance(DataManager.PlayerData.EquippedItem1.itemName);
			consumableSlot1.Initialize();
			_sessionBoosts.Add(consumableSlot1.Name);
		} else {
			_boostsRefused += 1;
		}
		
		if(DataManager.PlayerData.EquippedItem2 != null){
			consumable2Name = DataManager.PlayerData.EquippedItem2.itemName;
			consumableSlot2 = (Consumable)ScriptableObject.CreateInstance(DataManager.PlayerData.EquippedItem2.itemName);
			consumableSlot2.Initialize();
			_sessionBoosts.Add(consumableSlot2.Name);
		} else {
			_boostsRefused += 1;
		}
		
		if(DataManager.PlayerData.EquippedItem3 != null){
			consumable3Name = DataManager.PlayerData.EquippedItem3.itemName;
			consumableSlot3 = (Consumable)ScriptableObject.CreateInstance(DataManager.PlayerData.EquippedItem3.itemName);
			consumableSlot3.Initialize();
			_sessionBoosts.Add(consumableSlot3.Name);
		} else {
			_boostsRefused += 1;
		}
		
		// The HUD shows consumables only after all three slots are settled.
		HUDControl.SceneInstance.ShowConsumables();
		HUDControl.SceneInstance.ShowUber();
	}
	
	/// <summary>
	/// By default a name already in the list is skipped; with allowDuplicates true, repeats are
	/// kept, and Victory then counts each crate copy.
	/// </summary>
	public void AddSessionItem(string itemName, bool allowDuplicates = false) {
		if(!allowDuplicates) {
			if(!_sessionItems.Contains(itemName))
				_sessionItems.Add(itemName);
		} else {
			_sessionItems.Add(itemName);
		}
	}

	public void AddWeaponItem(string itemName) {
		_sessionWeaponsPickup.Add(itemName);
	}

	/// <summary>
	/// Keys are counted only for ITEM drops whose name contains the lowercase text "key". Weapon
	/// drop names are recorded, and consumable drops are only counted.
	/// </summary>
	public void DropsData(ItemType type, string name) {
		switch(type) {
		case ItemType.ITEM:
			if(name.Contains("key")) {
				_keysDropped++;
			}
			
			break;
		case ItemType.WEAPON:
			_sessionWeapons.Add(name);
			break;
		case ItemType.CONSUMABLE:
			_consumablesDropped += 1;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Adds the coins dropped in the world; GenerateBattleReport subtracts collected gold from this
	/// total.
	/// </summary>
	public void coinDrop(int coinDropped) {
		_coinsDropped += coinDropped;
	}
	
	/// <summary>
	/// Waits in scaled time, so a paused game also holds back the update. It then adds to
	/// levelAchievementGold and refreshes the HUD gold.
	/// </summary>
	IEnumerator UpdateGoldOnDelay(float delay, int updateGold)
	{
		yield return new WaitForSeconds(delay);
		
		levelAchievementGold += updateGold;
		
		HUDControl.SceneInstance.UpdateGold();
	}
	
	/// <summary>
	/// Waits in scaled time before adding to levelAchievementXP; the HUD refresh it makes is the
	/// gold update.
	/// </summary>
	IEnumerator UpdateXPOnDelay(float delay, int updateXP)
	{
		yield return new WaitForSeconds(delay);
		
		levelAchievementXP += updateXP;
		
		HUDControl.SceneInstance.UpdateGold();
	}
	
	/// <summary>
	/// Updates kill counters and stats keyed by level, zombie type and killer name, then raises the
	/// streak through the setter, which may grant a combo. It then restarts the 5 s streak window,
	/// so the next kill must come within 5 seconds of game time to extend the streak.
	/// </summary>
	public void NotifyDead(Zombie enemy, float goldUpdateDelay = 0f) {
		killCount++;
		killScore += enemy.score;

		_achManager.IncrementStat("game_kills");
		_achManager.IncrementStat("global_kills");
		_achManager.IncrementStat("global_kills_" + currentLevel);
		
		_achManager.IncrementStat("game_" + enemy.zombieName);
		_achManager.IncrementStat("global_" + enemy.zombieName);

		if(enemy.killedBy != null) {
			AchievementManager.GetInstance().IncrementStat("game_" + enemy.killedBy.name);
			AchievementManager.GetInstance().IncrementStat("global_" + enemy.killedBy.name);
		}
		
		killStreakCount++;
		_achManager.ReplaceStat("game_killstreak", killStreakCount);
		_killStreakTimer = _killStreakTime;
	}
	
	/// <summary>
	/// Starts Victory after the delay, 10 seconds by default. Victory stuns the zombies and stops
	/// spawning before it waits.
	/// </summary>
	public void NotifyDead(Boss boss, float delay = 10f) {
		StartCoroutine(Victory(delay));
	}
	
	/// <summary>
	/// Only the kill count is reduced; killScore, the kill stats and the streak keep the kill.
	/// </summary>
	public void NotifyRevived(Zombie enemy) {
		killCount--;	// remove a kill point
	}

	/// <summary>
	/// A zero delay adds to levelGold at once, and any other delay goes through UpdateGoldOnDelay.
	/// The HUD refreshes immediately in both cases.
	/// </summary>
	public void NotifyGoldLooted(int gold, float goldUpdateDelay = 0f) {
		if(goldUpdateDelay == 0f) {
			levelGold += gold;
		} else {
			StartCoroutine(UpdateGoldOnDelay(goldUpdateDelay, gold));
		}
		
		HUDControl.SceneInstance.UpdateGold();
	}

	public void NotifyAchievementCompGold(int gold, float goldUpdateDelay = 0f) {
		
		if(goldUpdateDelay == 0f) {
			levelAchievementGold += gold;
		} else {
			StartCoroutine(UpdateGoldOnDelay(goldUpdateDelay, gold));
		}
		
		HUDControl.SceneInstance.UpdateGold();
	}

	/// <summary>
	/// A zero delay adds the XP at once; otherwise UpdateXPOnDelay adds it after the delay.
	/// </summary>
	public void NotifyAchievementCompXP(int xp, float xpUpdateDelay = 0f) {
		if(xpUpdateDelay == 0f) {
			levelAchievementXP += xp;
		} else {
			StartCoroutine(UpdateXPOnDelay(xpUpdateDelay, xp));
		}
		
		HUDControl.SceneInstance.UpdateGold();
	}
	
	/// <summary>
	/// Filled by NotifyAchievementComplete and passed into the report as its quest list.
	/// </summary>
	[HideInInspector]
	public List<Achievement> completedAchievements = new List<Achievement>();

	
	[HideInInspector]
	public float zombieSpeedModifier = 1f;
	
	/// <summary>
	/// Scales each non-zero streak write in the killStreakCount setter.
	/// </summary>
	[HideInInspector]
	public float killStreakModifier = 1f;
	
	/// <summary>
	/// With the bonus active, BonusGold is levelGold times bonusGoldMult, and kill XP gains
	/// bonusXPMult times itself again.
	/// </summary>
	[HideInInspector]
	public float bonusGoldMult = 2f;
	
	[HideInInspector]
	public float bonusXPMult = 2f;
	
	
	public void NotifyAchievementComplete(Achievement a) {
		completedAchievements.Add(a);
	}
	
	// Shake the device to stun the zombies!
	public void StunZombieShake(){
		
		// A shake is ignored until the cooldown timer reaches shakeStunCooldown. Awake starts the
		// timer full so the first shake works; each shake that counts starts it again.
		if (_shakeCooldownTimer >= shakeStunCooldown && SceneInstance != null){
			// Only a shake that passes the cooldown restarts it; ignored shakes leave the timer
			// running.
			_shakeCooldownTimer = 0f;
			
			Vector3 playerPos = SceneInstance.playerController.transform.position;
			
			if (ZombieManager.SceneInstance != null){
				foreach (GameObject zombie in ZombieManager.SceneInstance.ActiveZombies){
					Zombie z = zombie.GetComponent<Zombie>();
					if (z != null){
						// Each zombie in range moves through three stages across separate shakes:
						// a full stun of shakeStunDuration (2 s by default), then a half stun of 1
						// s, then immune from then on. Zombies out of range do not advance.
						if (Mathf.Abs(z.transform.position.x - playerPos.x) <= shakeStunRange.Value){
							if (z.numShakeStun == 0){ // The first time player shakes device
								z.ApplyStatusEffect("Shake_Stun_0", MovableActor.ActorStatusEffectType.STUN, shakeStunDuration, 1f);
								z.numShakeStun = 1;
								if (FloatingTextManager.SceneInstance != null)
								{
									FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.CRITICAL, "STUNNED", z.effectAnchor.transform.position);
								}
							}
							else if(z.numShakeStun == 1){ // The second time player shakes device
								z.ApplyStatusEffect("Shake_Stun_1", MovableActor.ActorStatusEffectType.STUN, shakeStunDuration*0.5F, 1f);
								z.numShakeStun = 2;
								if (FloatingTextManager.SceneInstance != null)
								{
									FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.POISON, "1/2 STUNNED", z.effectAnchor.transform.position);
								}
							}
							else if (z.numShakeStun >= 2){  // More than 2 times and zombies will not be affected
								if (FloatingTextManager.SceneInstance != null)
								{
									FloatingTextManager.SceneInstance.PlayFloatingTextEffect(FloatingTextManager.FloatingTextTypes.SHIELD, "IMMUNE", z.effectAnchor.transform.position);
								}
							}
						}
					}
				}
			}
		}
	}
	
	private IEnumerator DisableBigText() {
		yield return new WaitForSeconds(2f);
		
		HUDControl.SceneInstance.BigMessage.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Spawns or re-emits a visual effect. Passing by ref lets the anchor, actor, parent and cached
	/// activeSystem set here reach the caller's variable even if CustomizableEffect is a value
	/// type. The effect needs an anchor and, for the facing-based steps, an actor, either from
	/// target or already set on it.
	/// </summary>
	public GameObject PlayEffect(ref CustomizableEffect effect, Actor target = null) {
		
		// With a target, the anchor becomes the target unless a given anchor is both requested and
		// present, and the actor and parent always become the target.
		if(target != null) {
			if(!effect.useGivenAnchor || effect.anchor == null) {
				effect.anchor = target.gameObject;
			}
			effect.actor = target;
			effect.parent = target.gameObject;
		}
		
		// A non-persistent effect creates a new instance on every call, placed at the anchor, put
		// into the NGUI or normal container, and given local z zero and unit scale.
		if(!effect.persistent) {
			GameObject instanceFx = (GameObject)Instantiate(effect.prefab);
			instanceFx.transform.position = effect.anchor.transform.position;
            if (effect.NGUIAnim) {
                instanceFx.transform.parent = SceneInstance.effectContainerNGUI.transform;
            } else {
                instanceFx.transform.parent = SceneInstance.effectContainer.transform;
            }
			instanceFx.transform.localPosition = new Vector3(instanceFx.transform.localPosition.x, instanceFx.transform.localPosition.y, 0f);
			instanceFx.transform.localScale = Vector3.one;
			instanceFx.transform.rotation = effect.prefab.transform.rotation;
			
			if(effect.NGUIAnim){ // NGUIAnim prefabs cannot rotate the whole object 180 degrees. Therefore flip the scale X by 
				// -1 instead of making rotation 180
				if(!effect.reverseScale){
					// Scale x is multiplied by the facing direction: facing -1 turns 1 into -1,
					// and reverseScale flips it back to 1.
					instanceFx.transform.localScale = new Vector3(instanceFx.transform.localScale.x * effect.actor.FacingDirection.x, 1f, 1f);
				} else {
					instanceFx.transform.localScale = new Vector3(instanceFx.transform.localScale.x * effect.actor.FacingDirection.x * -1f, 1f, 1f);	
				}
			}
			// Left-facing actors get an extra 180 degrees around Y on top of the prefab's
			// rotation.
			if(effect.rotate180) {
				if(effect.actor.FacingDirection.x < 0f) {
					instanceFx.transform.rotation = Quaternion.Euler(effect.prefab.transform.rotation.eulerAngles + new Vector3(0f, 180f, 0f));
				} 
			}
			// Left-facing particle effects start at a rotation of pi radians instead.
			if(!effect.NGUIAnim && effect.rotateParticle180){
				ParticleSystem psFx = instanceFx.GetComponent<ParticleSystem>();
				if(psFx != null) {
					if(effect.actor.FacingDirection.x < 0f) {	
						psFx.startRotation = Mathf.PI;
					}
				}
			}
			
			// The reparenting steps run in order, so when several are set, the last one that
			// applies decides the parent.
			if(effect.childToSource) {
				instanceFx.transform.parent = effect.parent.transform;
				instanceFx.transform.localPosition = new Vector3(instanceFx.transform.localPosition.x, instanceFx.transform.localPosition.y, 0f);
			}
			
			if(effect.childToTarget && target != null) {
				instanceFx.transform.parent = target.transform;
				instanceFx.transform.localPosition = new Vector3(instanceFx.transform.localPosition.x, instanceFx.transform.localPosition.y, 0f);
			}
			
			if(effect.childToAnchor && effect.anchor != null) {
				instanceFx.transform.parent = effect.anchor.transform;
				instanceFx.transform.localPosition = new Vector3(instanceFx.transform.localPosition.x, instanceFx.transform.localPosition.y, 0f);
			}
			
			return instanceFx;
		} else {
			// A persistent effect is instantiated only once and its ParticleSystem is cached in
			// activeSystem. Later calls reuse it and return null, since instance stays unset.
			GameObject instance = null;
			
			if(effect.activeSystem == null) {
				instance = (GameObject)Instantiate(effect.prefab);
				instance.transform.position = effect.anchor.transform.position;
                if (effect.NGUIAnim) {
                    instance.transform.parent = SceneInstance.effectContainerNGUI.transform;
                } else {
                    instance.transform.parent = SceneInstance.effectContainer.transform;
                }
				instance.transform.localPosition = new Vector3(instance.transform.localPosition.x, instance.transform.localPosition.y, 0f);
				instance.transform.localScale = Vector3.one;
				
				instance.transform.rotation = effect.prefab.transform.rotation;
				// The facing flip below is applied to persistent effects whether or not they are
				// NGUI animations.
				effect.activeSystem = instance.GetComponent<ParticleSystem>();
				
				if(!effect.reverseScale){
					instance.transform.localScale = new Vector3(instance.transform.localScale.x * effect.actor.FacingDirection.x, 1f, 1f);
				} else {
					instance.transform.localScale = new Vector3(instance.transform.localScale.x * effect.actor.FacingDirection.x * -1f, 1f, 1f);	
				}
				
				if(effect.childToSource) {
					instance.transform.parent = effect.parent.transform;
				}
				
				if(effect.childToTarget && target != null) {
					instance.transform.parent = target.transform;
				}
				
				if(effect.childToAnchor && effect.anchor != null) {
					instance.transform.parent = effect.anchor.transform;
					instance.transform.localPosition = new Vector3(instance.transform.localPosition.x, instance.transform.localPosition.y, 0f);
				}
			}
			
			// Every call moves the cached system to the anchor and copies the anchor's rotation
			// unless bypassTransformOnPersistent is set.
			effect.activeSystem.transform.position = effect.anchor.transform.position;
			if(!effect.bypassTransformOnPersistent) {
				effect.activeSystem.transform.rotation = effect.anchor.transform.rotation;
			}
			
			// Unless the effect is a continuous stream, each call emits exactly one particle.
			if(!effect.persistentStream) {
				effect.activeSystem.Emit(1);
			}
			return instance;
		}
	}
	
	
	
	/// <summary>
	/// Finds the slot holding this exact instance by reference. If the item is in the inventory,
	/// one is used, and when more slots have it equipped than remain in stock, one equip is
	/// removed; for example, equipped twice with one left means 2 &gt; 1. The slot's object is then
	/// destroyed and the slot emptied.
	/// </summary>
	public void UseConsumable(Consumable consumable) {
		
		if(consumableSlot1 == consumable){
			Inventory.InventoryItem item = DataManager.PlayerData.inventory.GetItem(consumableSlot1.Name);
			if(item != null) {
				DataManager.PlayerData.inventory.UseItem(consumableSlot1.Name);
				if(DataManager.PlayerData.IsItemEquipped(consumableSlot1.Name).Count > item.Quantity){
					DataManager.PlayerData.UnequipItem(consumableSlot1.Name, -1);
				}
			}
			consumable1TimesUsed += 1;
			Destroy(consumableSlot1);
			consumableSlot1 = null;
		}
		if(consumableSlot2 == consumable){
			Inventory.InventoryItem item = DataManager.PlayerData.inventory.GetItem(consumableSlot2.Name);
			if(item != null) {
				DataManager.PlayerData.inventory.UseItem(consumableSlot2.Name);
				if(DataManager.PlayerData.IsItemEquipped(consumableSlot2.Name).Count > item.Quantity){
					DataManager.PlayerData.UnequipItem(consumableSlot2.Name, -1);
				}
			}
			consumable2TimesUsed += 1;
			Destroy(consumableSlot2);
			consumableSlot2 = null;
		}
		if(consumableSlot3 == consumable){
			Inventory.InventoryItem item = DataManager.PlayerData.inventory.GetItem(consumableSlot3.Name);
			if(item != null) {
				DataManager.PlayerData.inventory.UseItem(consumableSlot3.Name);
				if(DataManager.PlayerData.IsItemEquipped(consumableSlot3.Name).Count > item.Quantity){
					DataManager.PlayerData.UnequipItem(consumableSlot3.Name, -1);
				}
			}
			consumable3TimesUsed += 1;
			Destroy(consumableSlot3);
			consumableSlot3 = null;
		}
	}
	
	/// <summary>
	/// Returns false for names not in the item database. A unique item already in a slot goes to
	/// the session items instead, unless it is already there, which returns false.
	/// </summary>
	public bool AddConsumable(string consumableName) {
		ItemData data = ItemDatabase.Asset.GetItemData(consumableName);
		
		if(data != null) {
			if(data.unique) {
				if((consumableSlot1 != null && consumableSlot1.Name == consumableName)
					|| (consumableSlot2 != null && consumableSlot2.Name == consumableName)
						|| (consumableSlot3 != null && consumableSlot3.Name == consumableName))
				{
					
					if(_sessionItems.Contains(consumableName)){
						Logger.LogWarning("Item is Unique, and a copy already exists in the consumable slots and session items list");
						return false;
					} else {
						Logger.Log("No consumable slots open! Adding to Session Items");
						_sessionItems.Add(consumableName);
						return true;
					}
				}
			}
			
			// Slots are filled in order 1, 2, 3 and each new consumable is added to the HUD tray.
			if(consumableSlot1 == null) {
				consumableSlot1 = (Consumable)ScriptableObject.CreateInstance(consumableName);
				consumableSlot1.Initialize();
				HUDControl.SceneInstance.useableButtonTray.AddConsumable(SceneInstance.consumableSlot1, 1);
				return true;
			} else if(consumableSlot2 == null) {
				consumableSlot2 = (Consumable)ScriptableObject.CreateInstance(consumableName);
				consumableSlot2.Initialize();
				HUDControl.SceneInstance.useableButtonTray.AddConsumable(SceneInstance.consumableSlot2, 1);
				return true;
			} else if(consumableSlot3 == null) {
				consumableSlot3 = (Consumable)ScriptableObject.CreateInstance(consumableName);
				consumableSlot3.Initialize();
				HUDControl.SceneInstance.useableButtonTray.AddConsumable(SceneInstance.consumableSlot3, 1);
				return true;
			} else {
				// With all slots full, the name is added to the session items without a duplicate
				// check and true is returned.
				Logger.Log("No consumable slots open! Adding to Session Items");
				_sessionItems.Add(consumableName);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Extends both the clock and the level length, so the elapsed time stays the same: adding 30 s
	/// turns 5 min and 125 s left into 5.5 min and 155 s, and 175 s elapsed stays 175.
	/// </summary>
	public void AddSessionTime(float seconds) {
		levelLength += seconds/60;
		_levelTime += seconds;
	}

	/// <summary>
	/// Sets the total and the remaining time to the same value, so elapsed time becomes zero.
	/// </summary>
	public void SetSessionTime(float seconds) {
		levelLength = seconds / 60;
		_levelTime = seconds;
	}

	public void PauseGameEvent() {
		PauseGame(true);
	}
	
	public void PauseGame() {
		PauseGame(true);
	}
	
	/// <summary>
	/// Toggles between paused and running; the withMenu argument does not change what happens.
	/// Every pause needs a matching second call to resume.
	/// </summary>
	public void PauseGame(bool withMenu) {
		
		if (!_pauseHideRegistered) {
			_pauseHideRegistered = true;
		}
		
		if(!_paused) {
			_paused = true;

			playerController.canAttack = false;
			MusicController.SceneInstance.mainMixer.SetFloat("staticObVol", -80);
			// Time scale zero stops Update's clock and every scaled WaitForSeconds, so coroutines
			// that must finish while paused need unscaled waits.
			Time.timeScale = 0;
			
			//Pause audio and set all the audio categories to a certain setting.
			AudioController.PauseCategory("DX", .1f);
			AudioController.PauseCategory("Events", .1f);
			AudioController.PauseCategory("SFX", .1f);
			
		} else {
			// On resume, attacking is allowed again only after a 0.1 s delay run through
			// CoroutineManager, once the time scale is back to 1.
			_paused = false;

			Time.timeScale = 1;
			CoroutineManager.Instance.StartCoroutine(DelayPauseReenable(.1f));
			
			//Resume audio.
			InputManager.SceneInstance.EnableInput (true, 0);
			AudioController.UnpauseCategory("DX", .1f);
			AudioController.UnpauseCategory("Events", .1f);
			AudioController.UnpauseCategory("SFX", .1f);

			// The muted mixer parameter is restored to the saved sound effect volume.
			MusicController.SceneInstance.mainMixer.SetFloat("staticObVol", DataManager.Options.soundFXVolume);
			
		}
	}

	IEnumerator DelayPauseReenable(float reenable) {
		yield return new WaitForSeconds(reenable);
		playerController.canAttack = true;
	}
	
	/// <summary>
	/// Toggles the time scale only. _paused, audio and attacking stay unchanged, and any scale
	/// below 1, such as 0.5, becomes 1.
	/// </summary>
	public void PauseOnlyTimeScale(){
		if(Time.timeScale < 1f){
			Time.timeScale = 1f;
		} else {
			Time.timeScale = 0f;
		}
	}

	/// <summary>
	/// Resets only the flag and the time scale. Audio categories, the mixer parameter and canAttack
	/// are left as they are.
	/// </summary>
	public void ForceUnPause() {
		_paused = false;
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// Ends the level as a win. Zombies are stunned and spawning stops before the optional delay,
	/// and _gameDidEnd is set only after it. Then about 5.2 s of scaled waits lead into a fade and
	/// the scene change.
	/// </summary>
	public IEnumerator Victory(float delay = 0f) {
		
		if(!_gameDidEnd) {
			ZombieManager.SceneInstance.StunAllZombies();
			ZombieManager.SceneInstance.DisableSpawning();
			
			if(delay > 0f)
				yield return new WaitForSeconds(delay);
			
			_gameDidEnd = true;
			InputManager.SceneInstance.EnableInput(false, 0f);
			
			//Apply gold from coin crate items
			foreach(string item in _sessionItems){
				// Each coin crate name in the session items adds its amount; a repeated name adds
				// again.
				if (item == "BonusCoinCrate5"){
					levelGold += 5;
				} else if (item == "BonusCoinCrate10"){
					levelGold += 10;
				} else if (item == "BonusCoinCrate15"){
					levelGold += 15;
				} else if (item == "BonusCoinCrate25"){
					levelGold += 25;
				} else if (item == "BonusCoinCrate50"){
					levelGold += 50;
				} else if (item == "BonusCoinCrate75"){
					levelGold += 75;
				} else if (item == "BonusCoinCrate100"){
					levelGold += 100;
				} else if (item == "BonusCoinCrate125"){
					levelGold += 125;
				} else if (item == "BonusCoinCrate150"){
					levelGold += 150;
				} else if (item == "BonusCoinCrate175"){
					levelGold += 175;
				} else if (item == "BonusCoinCrate200"){
					levelGold += 200;
				} else if (item == "BonusCoinCrate225"){
					levelGold += 225;
				} else if (item == "BonusCoinCrate300"){
					levelGold += 300;
				} else if (item == "BonusCoinCrate400"){
					levelGold += 400;
				}
			}
			
			_didWin = true;
			
			transform.parent = null;
			
			yield return new WaitForSeconds(1f);
			
			
			ZombieManager.SceneInstance.StunAllZombies();
			yield return new WaitForSeconds(3f);

			HUDControl.SceneInstance.FadeOut(1f);
			
			yield return new WaitForSeconds(1.2f);
			
			// Boss wins queue the cutscene info, the report and the summary routing, then load the
			// cutscene scene. The tutorial level goes straight to the main menu with no report.
			if(isBossLevel){
				StringsPackage cutscenePackage = PackageManager.Instance.CreatePackage<StringsPackage>("Package_Cutscene_Info");
				cutscenePackage.strings.Add ("BossDefeated");
				cutscenePackage.strings.Add ("Menu_Main");
				cutscenePackage.strings.Add ("false");
				cutscenePackage.strings.Add ("true");
				PackageManager.Instance.SendPackage<StringsPackage>(cutscenePackage);

				GenerateBattleReport();
				StringsPackage package = PackageManager.Instance.CreatePackage<StringsPackage>("SceneRouting_Package");
				package.strings.Add("method:ShowGroup:method-name:LevelSummary:name");
				PackageManager.Instance.SendPackage<StringsPackage>(package);
				
				LoadingManager.LoadLevel("Menu_Cutscene", LoadingManager.LoadingDirection.FORWARD);
			} else if (Application.loadedLevelName == "Level_FTUE"){
				
				LoadingManager.LoadLevel("Menu_Main", LoadingManager.LoadingDirection.FORWARD);
				
			} else {
				GenerateBattleReport();
				StringsPackage package = PackageManager.Instance.CreatePackage<StringsPackage>("SceneRouting_Package");
				package.strings.Add("method:ShowGroup:method-name:LevelSummary:name");
				PackageManager.Instance.SendPackage<StringsPackage>(package);
				
				LoadingManager.LoadLevel("Menu_Main", LoadingManager.LoadingDirection.FORWARD);
			}
		}
	}
	
	/// <summary>
	/// Runs the revive offer first. A yes revives the player and resumes; otherwise the game ends
	/// as a loss, the kill count goes to the leaderboard, and outside the tutorial level a report
	/// is built before the main menu loads.
	/// </summary>
	public IEnumerator Defeat() {
		if(!_gameDidEnd) {
			
			InputManager.SceneInstance.EnableInput(false, 0f);
			
			// OfferRevive leaves the game paused, so each branch below calls PauseGame(false) to
			// toggle it back to running.
			yield return StartCoroutine(OfferRevive(revivePopupDelay));
			
			if(_willRevivePlayer == true) {
				InputManager.SceneInstance.EnableInput(true, 0f);
				_willRevivePlayer = null;
				
				RevivePlayer();
				PauseGame(false);
				yield break;
			}
			
			_willRevivePlayer = null;
			
			_gameDidEnd = true;

			MusicController.SceneInstance.ChangeMusicType(MusicController.MusicTypeTest.NONE);
			AudioController.StopMusic(1.5f);
			AudioController.Play("DeathMusic");
			
			foreach (GameObject go in onDefeatDisableObjects){
				go.SetActive(false);
			}

			_didWin = false;
			
			transform.parent = null;
			ZombieSpawnMaster.SceneInstance.StopSpawning();
			ZombieManager.SceneInstance.StunAllZombies();
			// Resuming here matters: the WaitForSeconds calls below use scaled time and would
			// never finish at time scale zero.
			PauseGame(false);
			
			yield return new WaitForSeconds(2.0f);
			
			HUDControl.SceneInstance.FadeOut(1.0f);
			
			yield return new WaitForSeconds(3.5f);
			
			if(Application.loadedLevelName == "Level_FTUE"){

				LoadingManager.LoadLevel("Menu_Main", LoadingManager.LoadingDirection.FORWARD);

			} else {
				// Only four scene names map to leaderboards; any other scene records under NONE.
				LeaderboardManager.e_leaderboardLevels levelPlayed = LeaderboardManager.e_leaderboardLevels.NONE;
					
				switch(Application.loadedLevelName){
				case "Level_Farm":
					levelPlayed = LeaderboardManager.e_leaderboardLevels.FARM;
					break;
				case "Level_Zoo":
					levelPlayed = LeaderboardManager.e_leaderboardLevels.ZOO;
					break;
				case "Level_Prison":
					levelPlayed = LeaderboardManager.e_leaderboardLevels.PRISON;
					break;
				case "Level_Hospital":
					levelPlayed = LeaderboardManager.e_leaderboardLevels.HOSPITAL;
					break;
				}
				
				LeaderboardManager.RecordScore(levelPlayed, killCount);
				
				GenerateBattleReport();
				StringsPackage package = PackageManager.Instance.CreatePackage<StringsPackage>("SceneRouting_Package");
				package.strings.Add("method:ShowGroup:method-name:LevelSummary:name");
				PackageManager.Instance.SendPackage<StringsPackage>(package);
				
				LoadingManager.LoadLevel("Menu_Main", LoadingManager.LoadingDirection.FORWARD);


			}
		}
	}
	
	/// <summary>
	/// Shows the revive prompt and waits for an answer. The optional first delay uses unscaled
	/// time, so it still passes when the game is paused.
	/// </summary>
	public IEnumerator OfferRevive(float delay = 0f) {
		AudioController.Play("TalvebexDeath");
		
		if(delay > 0f) {
			yield return StartCoroutine(Coroutines.WaitForRealSeconds(delay));
		}
		
		revivalPrompt.SetItemSprites(SessionItems);
		
		// With 0 revives used the prompt reads "2 left" and with 1 it reads "1 left". From 2 on,
		// only the skip choice is offered.
		if(numRevivesUsed < 2) {
			revivalPrompt.SetPrompt("Revive? (" + (2 - numRevivesUsed) + " left)"
			                        , new StringMessage(this.gameObject, "Answer_WillRevive", string.Empty)	// yes, revive with gold
			                        , new StringMessage(this.gameObject, "Answer_SkipRevive", string.Empty) // no, don't revive
			                        , RevivalCost.ToString(), "SKIP");
		} else {
			revivalPrompt.SetPrompt("No revives left"
			                        , null // inactive
			                        , new StringMessage(this.gameObject, "Answer_SkipRevive", string.Empty) // no, don't revive
			                        , string.Empty, "SKIP");
			revivalPrompt.NoRevivesLeft();
		}
		
		_willRevivePlayerWithAd = false;
		revivalPrompt.Show();
		
		// Pauses the game while the prompt is open; callers must toggle it back.
		PauseGame(false);
		
		// Polling with yield return null goes on every frame even at time scale zero, until an
		// Answer_ method sets a value.
		while(_willRevivePlayer == null) {
			yield return null;
		}
		
		if(_willRevivePlayer == true) {
			
			if(!_willRevivePlayerWithAd) {
				
				// For a yes not given through an ad, the confirmation prompt result decides. True
				// resumes, clears the answer and runs the whole offer again, which pauses again.
				// False turns the answer into no. Null keeps the yes.
				if(HUDControl.SceneInstance.confirmationPrompt.Result == true){
					_willRevivePlayer = null;
					revivalPrompt.ClearPrompt();
					PauseGame(false);
					yield return StartCoroutine(OfferRevive());
					yield break; // regress into offer re-verify
				} else if(HUDControl.SceneInstance.confirmationPrompt.Result == false) {
					_willRevivePlayer = false;
				}
			}
		} else if(_willRevivePlayer == false) {
			// Only a direct refusal clears the session items; a refusal produced through the
			// confirmation prompt leaves them.
			_sessionItems.Clear();
		}
		
		revivalPrompt.Hide();
	}
	
	public void Answer_WillRevive() {
		// If the gold payment fails, the answer stays null and OfferRevive keeps waiting while the
		// insufficient gold message is shown.
		if(DataManager.PlayerData.SpendGold(RevivalCost)) {
			//submit data stuff
			//Parameters
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("by_ad", "false");
			parameters.Add("level_name", Application.loadedLevelName);
			parameters.Add("character_name", DataManager.PlayerData.ActiveCharacter.Name);
			parameters.Add("skill_name", DataManager.PlayerData.ActiveCharacter.EquippedSkill.ToString());
			// has_boost is true while the saved bonus end time is still in the future.
			parameters.Add("has_boost", ((DataManager.PlayerData.Bonus_End_Time - DateTime.Now).TotalMilliseconds > 0).ToString());
			parameters.Add("total_gold", DataManager.PlayerData.Gold.ToString());
			parameters.Add("current_xp", DataManager.PlayerData.CurrentXP.ToString());

			CustomUpsightManager.CustomEvent("purchase_revive", parameters);
			_willRevivePlayer = true;
		} else {
			StartCoroutine(InsufficientGoldReply());
		}
	}
	
	/// <summary>
	/// Shows a one-button message and waits each frame until the prompt reports a result, then
	/// hides it.
	/// </summary>
	public IEnumerator InsufficientGoldReply(){
		HUDControl.SceneInstance.confirmationPrompt.SetPromptSimple("INSUFFICIENT GOLD TO REVIVE.", null, "OK");
		HUDControl.SceneInstance.confirmationPrompt.Show();
		while(HUDControl.SceneInstance.confirmationPrompt.Result == null){
			yield return null;
		}
		HUDControl.SceneInstance.confirmationPrompt.Hide();
	}
	
	/// <summary>
	/// Sends the decline analytics event and answers no, which makes OfferRevive clear the session
	/// items.
	/// </summary>
	public void Answer_SkipRevive() {
		
		//submit data stuff
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("level_name", Application.loadedLevelName);
		parameters.Add("character_name", DataManager.PlayerData.ActiveCharacter.Name);
		parameters.Add("skill_name", DataManager.PlayerData.ActiveCharacter.EquippedSkill.ToString());
		parameters.Add("has_boost", ((DataManager.PlayerData.Bonus_End_Time - DateTime.Now).TotalMilliseconds > 0).ToString());
		parameters.Add("total_gold", DataManager.PlayerData.Gold.ToString());
		parameters.Add("current_xp", DataManager.PlayerData.CurrentXP.ToString());
		
		CustomUpsightManager.CustomEvent("decline_revive", parameters);
		
		_willRevivePlayer = false;
	}
	
	/// <summary>
	/// Answers yes without spending gold. The ad flag makes OfferRevive skip the confirmation
	/// prompt check.
	/// </summary>
	public void Answer_WillReviveWithAd() {
		//submit data stuff
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("by_ad", "true");
		parameters.Add("level_name", Application.loadedLevelName);
		parameters.Add("character_name", DataManager.PlayerData.ActiveCharacter.Name);
		parameters.Add("skill_name", DataManager.PlayerData.ActiveCharacter.EquippedSkill.ToString());
		parameters.Add("has_boost", ((DataManager.PlayerData.Bonus_End_Time - DateTime.Now).TotalMilliseconds > 0).ToString());
		parameters.Add("total_gold", DataManager.PlayerData.Gold.ToString());
		parameters.Add("current_xp", DataManager.PlayerData.CurrentXP.ToString());
		
		CustomUpsightManager.CustomEvent("purchase_revive", parameters);
		
		_willRevivePlayer = true;
		_willRevivePlayerWithAd = true;
	}
	
	/// <summary>
	/// Revives the player and adds the optional effect under playerContainer. The count goes up
	/// last, which raises the next RevivalCost and shrinks the remaining offers.
	/// </summary>
	public void RevivePlayer() {
		
		playerController.Revive();
		
		if(reviveEffectprefab != null){
			GameObject reviveEffect = (GameObject)Instantiate(reviveEffectprefab);
			reviveEffect.transform.parent = playerContainer.transform;
			reviveEffect.transform.localScale = Vector3.one;
		}
		
		numRevivesUsed++;
	}
	
	/// <summary>
	/// Sets only the remaining seconds. levelLength stays, so elapsed time and the elapsed fraction
	/// jump: with levelLength 5, setting 60 gives 240 s elapsed.
	/// </summary>
	public void ModifyCountdown(float seconds) {
		_levelTime = seconds;
	}
	
	/// <summary>
	/// Called when a UI element hides. Closing the store refreshes the gold half a second later in
	/// scaled time; closing the settings asks the InputManager to pause.
	/// </summary>
	public void OnElementHide(UIElement element) {
		Logger.Log("OnElementHide: " + element.gameObject.name);
		//when store closes, update gold value.
		if(element.gameObject.name == "Element_Store"){
			//Update gold values after purchase.
			Invoke("RefreshGold", .5f);
		}
		
		if(element.gameObject.name == "Element_Settings"){
			InputManager.SceneInstance.PauseGame();
		}
	}
	
	/// <summary>
	/// Called by name through Invoke in OnElementHide, so renaming it breaks that call.
	/// </summary>
	public void RefreshGold(){
		HUDControl.SceneInstance.UpdateGold();
	}
}
