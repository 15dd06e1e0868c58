/*
 * Runs the in-game HUD. Each frame it refreshes the level timer and health slider from
 * GameManager.SceneInstance, while other game code calls the public Update* methods to push ammo,
 * kills, kill streak and gold into their labels. Damage feedback runs as coroutines: _PlayDamageFX
 * flashes the edge blood sprites and the full-screen overlay, then hands off to PlayRandomPulse,
 * which keeps rescheduling itself while pulses are enabled and no flash is running. The shared
 * fields _spriteTargetAlpha, _playingDamageFX and _playingDamagePulse link the two. The effect
 * overload of UseConsumable queues effect requests, and PlayConsumableFX plays them one at a time,
 * 1.2 seconds apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Other code reaches the scene's HUD through SceneInstance, which expects this component on the
/// object tagged "HUD".
/// </summary>
public class HUDControl : GenericMenuControl {

	public GameObject QATools;
	public GameObject inGameUiPrefab;

	public Text avgFpsLabel;
	public Text levelTimer;
	public Text kills;
	public Text killStreak;
	public Text killStreakLabel;
    public Outline killStreakOutline;
    public Outline killStreakLabelOutline;
	public Text totalGold;
    public Text ammo;
    public Text QALvlButton;
	public Text BigMessage;
	public Slider playerHealth;
	public Image fadeSprite;

	public PlayAnimationUGUI levelGoldAnim;
	public PlayAnimationUGUI killsAnim;
	public PlayAnimationUGUI killStreakAnim;
	public PlayAnimationUGUI timeAnim;

	public UseableButtonTray useableButtonTray;
	
	public Image[] HUD_DamageObjects;
	public Image HUD_DamageFullscreen;
	public GameObject damageSpritesParent;
	
	public GameObject missileTutorial;
	
	/// <summary>
	/// When false, PlayRandomPulse exits before its delay, which ends the self-rescheduling pulse
	/// chain. ToggleDamagePulseUsage flips this flag.
	/// </summary>
	public bool useDamagePulse = true;
	/// <summary>
	/// When true, the left and right sprite sets get stronger or weaker flashes depending on the
	/// hit direction, and the top and bottom sets use the secondary strength; when false, every set
	/// flashes at the primary strength.
	/// </summary>
	public bool useDirectionalDamage = true;
	public float HUD_DamageFadeSpeed = 0.2f;

	/// <summary>
	/// Seconds for the damage sprites to tween from their flash alpha back to their resting alpha.
	/// After a hit, pulsing resumes only if no newer hit has come within this interval.
	/// </summary>
	public float damageFXLength = 0.65f;
	/// <summary>
	/// Length of each pulse tween, and also the delay before the next pulse is scheduled.
	/// </summary>
	public float damagePulseLength = 1f;
	/// <summary>
	/// Each pulse target is _spriteTargetAlpha times a random factor in [1 - variance, 1 +
	/// variance]; with the default of 0.25 that range is 0.75 to 1.25.
	/// </summary>
	public float damagePulseVariance = 0.25f;
	
	public Image[] damageSpritesLeft = new Image[] {};
	public Image[] damageSpritesTop = new Image[] {};
	public Image[] damageSpritesBottom = new Image[] {};
	public Image[] damageSpritesRight = new Image[] {};
	
	public Image consumableIcon1;
	public Image consumableIcon2;
	public Image consumableIcon3;

	public CustomizableEffect consumableSmokeEffect;
    public ParticleSystem consumableEffect1;
    public ParticleSystem consumableEffect2;
    public ParticleSystem consumableEffect3;
    public bool fadeInOnStart = false;

    public RevivalPrompt revivalPrompt;
    public ConfirmationPrompt confirmationPrompt;

    public GameObject pauseButtonSet;
    public GameObject resumeButtonSet;
    public GameObject PauseMenu;

    /// <summary>
    /// Must hold exactly 8 entries in e_consumableFXTypes order; any other length makes GetFXType
    /// return null for every type.
    /// </summary>
    public CustomizableEffect[] FXTypes = new CustomizableEffect[]{};
    /// <summary>
    /// Must hold exactly 7 entries in e_consumableFXColors order; any other length makes GetFXColor
    /// return null for every colour.
    /// </summary>
    public CustomizableEffect[] FXColors = new CustomizableEffect[] {};

    public ParticleSystem[] goldFX = new ParticleSystem[]{};
    /// <summary>
    /// Wait in seconds after each queued consumable effect before the next one is dequeued.
    /// </summary>
    private float _consumableFXLength = 1.2f;

	private static HUDControl _sceneInstance;

    public GameObject fullScreenControlsOverlay;
    public GameObject simplifiedControlsOverlay;
    public TweenAlphaController simplifiedControlsAlphaController;
    public GameObject boostIcon;


	/// <summary>
	/// The lookup runs lazily and caches the result. While no tagged HUD is found, the field stays
	/// null, so every access searches again and logs the warning again.
	/// </summary>
	public static HUDControl SceneInstance{
		get{
			if(_sceneInstance == null){
				var go = GameObject.FindGameObjectWithTag("HUD");
				if (go != null){
					_sceneInstance = go.GetComponent<HUDControl>();
				}
				if (_sceneInstance == null){
					Logger.LogWarning("Unable to find HUD on object tagged 'HUD' in the scene!");
				}
			}
			return _sceneInstance;
		}
	}
	
	/// <summary>
	/// Created on first use by the effect overload of UseConsumable and drained by
	/// PlayConsumableFX.
	/// </summary>
	private Queue<ConsumableFXWrapper> _consumableFXQueue;
	/// <summary>
	/// Stays true for the whole PlayConsumableFX chain, including its waits, so new requests only
	/// enqueue and never start a second chain.
	/// </summary>
	private bool _consumableFXPlaying = false;

	/// <summary>
	/// Last whole second for which timeAnim played, so the animation fires once per second change
	/// rather than every frame.
	/// </summary>
	private int _prevSeconds;

	/// <summary>
	/// Resting alpha worked out from the player's health at the latest hit; pulses reuse it as
	/// their base.
	/// </summary>
	private float _spriteTargetAlpha;

	/// <summary>
	/// Real time of the latest hit. An older damage coroutine compares against it so that only the
	/// last hit resumes pulsing.
	/// </summary>
	private float _lastDamageTime;
	
	private bool _lastFadeWasPositive = false;
	
	private bool _playingDamageFX = false;
	private bool _playingDamagePulse = false;

    void Awake()
    {
        // The QA tools are hidden in Awake, before any Start runs.
        QATools.SetActive(false);
    }

	// Use this for initialization
	void Start () {
		// Fills every label once from current game state; after this, only time and health are
		// polled each frame.
		UpdateAmmo();
		UpdateHealth();
		UpdateKillCount();
		UpdateTime();
		UpdateGold();
		if (fadeInOnStart)
		{
			FadeIn(1f);
		}

        // A delay of 0 checks the boost at once; each run then schedules the next check 2 seconds
        // later.
        StartCoroutine(CheckBoost(0));
	}

    /// <summary>
    /// Each run starts a fresh copy of itself, so the boost icon is rechecked every 2 seconds for
    /// as long as this component keeps running coroutines.
    /// </summary>
    IEnumerator CheckBoost(float delay)
    {
        yield return new WaitForSeconds(delay);

        // CompareTo is positive when the bonus end time lies after the local current time, meaning
        // the boost is still active.
        if (DataManager.PlayerData.Bonus_End_Time.CompareTo(DateTime.Now) > 0)
        {
            boostIcon.SetActive(true);
        }
        else
        {
            boostIcon.SetActive(false);
        }

        StartCoroutine(CheckBoost(2));
    }
	
	// Update is called once per frame
	void Update () {
		// Kills, gold and ammo are not polled here; those labels change only when their Update
		// methods are called.
		UpdateTime();
		UpdateHealth();
	}

	public void FadeOut(float time = 0.5f)
	{
        // The zero-duration call sets the starting alpha to 0; the second call then tweens the
        // fade sprite to opaque over one second.
        TweenAlphaUGUI.Begin(fadeSprite.gameObject, 0, 0);
		TweenAlphaUGUI.Begin(fadeSprite.gameObject, 1, 1);
	}

	public void FadeIn(float time = 0.5f)
	{
        // The same pattern in reverse: snap to opaque, then tween to transparent over one second.
        TweenAlphaUGUI.Begin(fadeSprite.gameObject, 0, 1);
		TweenAlphaUGUI.Begin(fadeSprite.gameObject, 1, 0);
	}

	/// <summary>
	/// Does nothing when there is no player or active weapon, so the label keeps its last text.
	/// </summary>
	public void UpdateAmmo(){

		if(GameManager.SceneInstance.playerController != null && GameManager.SceneInstance.playerController.activeWeapon != null){
			// An ammo value of -1 marks infinite ammo. Dual weapons show both counts, for example
			// "12/8".
			if (GameManager.SceneInstance.playerController.activeWeapon.Ammo == -1)
			{
				ammo.text = "inf.";
			}
			else
			{
				DualWeapon dWeapon = GameManager.SceneInstance.playerController.activeWeapon as DualWeapon;

				if (dWeapon != null)
				{
					ammo.text = dWeapon.Ammo + "/" + dWeapon.DualAmmo;
				}
				else
				{
					ammo.text = GameManager.SceneInstance.playerController.activeWeapon.Ammo.ToString();
				}
			}
		}
	}

	public void UpdateHealth(){
		if(GameManager.SceneInstance.playerController != null)
			playerHealth.value = GameManager.SceneInstance.playerController.Health/GameManager.SceneInstance.playerController.maxHealth;
	}

	public void UpdateKillCount(){
		if(GameManager.SceneInstance != null){
			kills.text = GameManager.SceneInstance.killCount.ToString();
			if ( killsAnim != null ) {
				killsAnim.Play();
			}
		}
	}
	
	public void UpdateKillStreakCount() {
		if (GameManager.SceneInstance != null) {
			// A streak of zero hides both the count and its label.
			if (GameManager.SceneInstance.killStreakCount == 0) {
				killStreak.gameObject.SetActive(false);
				killStreakLabel.gameObject.SetActive(false);
			} else {
				killStreak.gameObject.SetActive(true);
				killStreakLabel.gameObject.SetActive(true);
				killStreak.text = GameManager.SceneInstance.killStreakCount.ToString();
				if (killStreakAnim != null) {
					killStreakAnim.Play();
				}

				// A previous call's tween may have faded these partly or fully, so their alpha and
				// the outline alphas are reset to 1 before the new fade starts.
				Color tempColor = killStreak.color;
				tempColor.a = 1;
				killStreak.color = tempColor;

				tempColor = killStreakLabel.color;
				tempColor.a = 1;
				killStreakLabel.color = tempColor;

                tempColor = killStreakOutline.effectColor;
                tempColor.a = 1;
				killStreakOutline.effectColor = tempColor;

                tempColor = killStreakLabelOutline.effectColor;
                tempColor.a = 1;
                killStreakLabelOutline.effectColor = tempColor;

                // Fades both texts to 0 over KillStreakTime. Each new kill restarts the fade from
                // full alpha.
                TweenAlphaUGUI.Begin(killStreak.gameObject, GameManager.SceneInstance.KillStreakTime, 0);
                TweenAlphaUGUI.Begin(killStreakLabel.gameObject, GameManager.SceneInstance.KillStreakTime, 0);
			}
		}
	}
	
	public void UpdateWeapon(){
	}

	public void UpdateTime() {
		// Boss levels and night survival show fixed text and skip the countdown. Game types other
		// than DAY_TIMED leave the label unchanged.
		if(GameManager.SceneInstance.isBossLevel)
		{
			if(levelTimer != null)
			{
				levelTimer.text = "BOSS!";
			}

			return;
		}

		if (GameManager.SceneInstance.gameType == GameManager.GameType.NIGHT_SURVIVAL)
		{
			if(levelTimer != null)
			{
				levelTimer.text = "SURVIVE!";
			}

			return;
		}

		if(GameManager.SceneInstance.gameType == GameManager.GameType.DAY_TIMED)
		{
			float time = GameManager.SceneInstance.LevelTime;
			// time % 1 is the fractional part, which F4 formats as "0.xxxx". Characters 2 and 3
			// are its first two decimals, so a time of 42.37 gives "0.3700" and the label "42:37".
			string partialSeconds = (((time % 1)%60)).ToString("F4");
			
			// Update time HUD
			if(levelTimer != null)
			{
				levelTimer.text = string.Format("{0}:{1}{2}", ((int)time).ToString(), partialSeconds[2], partialSeconds[3]);
			}
			
			// Play fadejuice on time counter when less than 10 seconds are remaining
			if(levelTimer != null && GameManager.SceneInstance.LevelTimeSeconds <= 10)
			{
				// Runs every frame while 10 seconds or fewer remain, restarting a 0.15-second
				// tween to red each time.
				TweenColor.Begin(levelTimer.gameObject, 0.15f, Color.red);
				int wholeSeconds = (int)GameManager.SceneInstance.LevelTimeSeconds;

				// The cast changes only when a whole second passes (for example 9.x to 8.x), so
				// timeAnim plays once per second.
				if (wholeSeconds != _prevSeconds) {
					if (timeAnim != null) {
						timeAnim.Play();
					}
					_prevSeconds = wholeSeconds;
				} 
			}
		}
	}

	/// <summary>
	/// Keeps a ring buffer of the last 100 frame times. The oldest entry is subtracted and the
	/// newest added, so the sum stays current without looping over the buffer. The average FPS is
	/// 100 divided by the sum; a sum of 2.0 seconds gives "FPS avg: 50.0".
	/// </summary>
	public void UpdateFPS()
	{
		_deltaTimeSum -= _deltaTimes[_deltaTimeIndex];
		_deltaTimeSum += Time.deltaTime;
		_deltaTimes[_deltaTimeIndex] = Time.deltaTime;
		
		if(++_deltaTimeIndex == 100)
		{
			_deltaTimeIndex = 0;
		}
		
		avgFpsLabel.text = "FPS avg: " + (1.0f / (_deltaTimeSum / 100.0f)).ToString("F1");
	}

	private float[] _deltaTimes = new float[100];
	private int _deltaTimeIndex;
	private float _deltaTimeSum;

	/// <summary>
	/// The count animation plays on every call, including the one from Start.
	/// </summary>
	public void UpdateGold()
	{
		if(GameManager.SceneInstance != null){
			totalGold.text = GameManager.SceneInstance.levelGold.ToString();

			if (levelGoldAnim != null) {
				levelGoldAnim.Play();
			}

			// Each non-null system emits 10 particles, but only once gold is above zero, so the
			// call from Start at 0 gold produces no burst.
			if (GameManager.SceneInstance.levelGold > 0 && goldFX != null && goldFX.Length > 0) {

                foreach (ParticleSystem system in goldFX) {

                    if (system != null) {
                        system.Emit(10);
                    }
                }
			}
		}
	}
	
	public void UpdateControlOverlay()
	{
		// The full-screen overlay switches on and off at once, with no fade.
		if(fullScreenControlsOverlay != null)
		{
			if(DataManager.Options.fullscreenControlsOverlay)
			{
				fullScreenControlsOverlay.SetActive(true);
			}
			else
			{
				fullScreenControlsOverlay.SetActive(false);
			}
		}

		if(simplifiedControlsOverlay != null) {
			
			// Showing fades in over 0.5 seconds. Hiding fades out over 1.5 seconds and deactivates
			// the object only after that same delay, so the fade can finish.
			if(DataManager.Options.simpleControlsOverlay) {

				simplifiedControlsOverlay.SetActive(true);
				simplifiedControlsAlphaController.BeginForward(0.5f);

			} else {

				simplifiedControlsAlphaController.BeginReverse(1.5f);
				StartCoroutine(WaitForDisableSimpleControls(1.5f));
			}		
		}

	}

	public void ManualShowSimpleControlOverlay() {

		if(simplifiedControlsOverlay != null) {
			simplifiedControlsOverlay.SetActive(true);
			simplifiedControlsAlphaController.BeginForward(0.5f);
		}
	}

	public void ManualHideSimpleControlOverlay() {

		if(simplifiedControlsOverlay != null) {
			simplifiedControlsAlphaController.BeginReverse(1.5f);
			StartCoroutine(WaitForDisableSimpleControls(1.5f));
		}
	}

	/// <summary>
	/// Shared by UpdateControlOverlay and ManualHideSimpleControlOverlay; its delay matches their
	/// 1.5-second fade-out.
	/// </summary>
	private IEnumerator WaitForDisableSimpleControls(float delay)
	{
		yield return new WaitForSeconds(delay);
		simplifiedControlsOverlay.SetActive(false);
    }


    /// <summary>
    /// The resting alpha is clamp((0.75 - f) * 2, 0, 1) * 0.65, where f is the health fraction. At
    /// f = 0.5 that is 0.5 * 0.65 = 0.325; at f = 0.75 or above it is 0. The flash strengths clamp
    /// that value into [0.25, 1] first, so even at full health the primary flash is 0.75. At f =
    /// 0.5 the primary is 0.975, the secondary 0.40625 and the tertiary 0.24375.
    /// </summary>
    private IEnumerator _PlayDamageFX(int damage, Actor.FacingType direction)
	{
		_lastDamageTime = Time.realtimeSinceStartup;
		// While this is true, PlayRandomPulse exits at once, so pulses cannot fight the flash
		// tweens.
		_playingDamageFX = true;

		float playerHealthFraction = GameManager.SceneInstance.playerController.Health/GameManager.SceneInstance.playerController.maxHealth;
		_spriteTargetAlpha = Mathf.Clamp((0.75f - playerHealthFraction)*2f, 0f, 1f) * 0.65f;

		float targetAlphaFullScreen = _spriteTargetAlpha * 0.25f;
		float flashTargetFullScreen = targetAlphaFullScreen * 1.25f;

		float flashTargetPrimary = (Mathf.Clamp(_spriteTargetAlpha, 0.25f, 1f)) * 3f;

		float flashTargetSecondary = (Mathf.Clamp(_spriteTargetAlpha, 0.25f, 1f)) * 1.25f;
		float flashTargetTertiary = (Mathf.Clamp(_spriteTargetAlpha, 0.25f, 1f)) * 0.75f;
		
		foreach (Image sprite in damageSpritesLeft)
		{
			Color tempColorBlood;
			if(useDirectionalDamage)
			{
				// The left set flashes at the tertiary strength when the direction is LEFT and at
				// the primary strength for any other direction. The right set below mirrors this.
				if(direction == Actor.FacingType.RIGHT)
				{
					tempColorBlood = sprite.color;
					tempColorBlood.a = flashTargetPrimary;
					sprite.color = tempColorBlood;
				} else if(direction == Actor.FacingType.LEFT)
				{
					tempColorBlood = sprite.color;
					tempColorBlood.a = flashTargetTertiary;
					sprite.color = tempColorBlood;
				} else
				{
					tempColorBlood = sprite.color;
					tempColorBlood.a = flashTargetPrimary;
					sprite.color = tempColorBlood;
				}
			} else
			{
				tempColorBlood = sprite.color;
				tempColorBlood.a = flashTargetPrimary;
				sprite.color = tempColorBlood;
			}
				
			// Each sprite jumps to its flash alpha and then tweens down to the shared resting
			// alpha.
			TweenAlphaUGUI.Begin(sprite.gameObject, damageFXLength, _spriteTargetAlpha);
		}
		
		foreach (Image sprite in damageSpritesTop)
		{
			Color tempColorBlood;
			if(useDirectionalDamage)
			{
				tempColorBlood = sprite.color;
				tempColorBlood.a = flashTargetSecondary;
				sprite.color = tempColorBlood;
			}
			else
			{
				tempColorBlood = sprite.color;
				tempColorBlood.a = flashTargetPrimary;
				sprite.color = tempColorBlood;
			}
				
			TweenAlphaUGUI.Begin(sprite.gameObject, damageFXLength, _spriteTargetAlpha);
		}

		foreach (Image sprite in damageSpritesBottom)
		{
			Color tempColorBlood;
			if(useDirectionalDamage)
			{
				tempColorBlood = sprite.color;
				tempColorBlood.a = flashTargetSecondary;
				sprite.color = tempColorBlood;
			}
			else
			{
				tempColorBlood = sprite.color;
				tempColorBlood.a = flashTargetPrimary;
				sprite.color = tempColorBlood;
			}
				
			TweenAlphaUGUI.Begin(sprite.gameObject, damageFXLength, _spriteTargetAlpha);
		}
		
		foreach (Image sprite in damageSpritesRight)
		{
			Color tempColorBlood;
			if(useDirectionalDamage)
			{
				if(direction == Actor.FacingType.LEFT)
				{
					tempColorBlood = sprite.color;
					tempColorBlood.a = flashTargetPrimary;
					sprite.color = tempColorBlood;
				} else if(direction == Actor.FacingType.RIGHT)
				{
					tempColorBlood = sprite.color;
					tempColorBlood.a = flashTargetTertiary;
					sprite.color = tempColorBlood;
				} else
				{
					tempColorBlood = sprite.color;
					tempColorBlood.a = flashTargetPrimary;
					sprite.color = tempColorBlood;
				}
			}
			else
			{
				tempColorBlood = sprite.color;
				tempColorBlood.a = flashTargetPrimary;
				sprite.color = tempColorBlood;
			}
				
			TweenAlphaUGUI.Begin(sprite.gameObject, damageFXLength, _spriteTargetAlpha);
		}

		// The full-screen overlay settles at a quarter of the resting alpha and flashes 25% above
		// that; at f = 0.5 that is 0.08125 and 0.1015625.
		if (HUD_DamageFullscreen != null) {
			Color tempColor = HUD_DamageFullscreen.color;
			tempColor.a = flashTargetFullScreen;
			HUD_DamageFullscreen.color = tempColor;

			TweenAlphaUGUI.Begin(HUD_DamageFullscreen.gameObject, damageFXLength, targetAlphaFullScreen);
		}

		// The heartbeat volume factor rises as health falls: 0.8 at full health, 1.05 at half, 1.3
		// at zero.
		float volFactor = 0.8f + ((1 - GameManager.SceneInstance.playerController.Health/GameManager.SceneInstance.playerController.maxHealth) * 0.5f);

		AudioController.Play("Heartbeat", volFactor);

		// Waits slightly longer than the flash tween so the tween has ended. Pulsing restarts only
		// if no later hit has reset _lastDamageTime; allowOverride lets it start even when an
		// earlier pulse is still marked as running.
		yield return new WaitForSeconds(damageFXLength * 1.05f);
		
		if (Time.realtimeSinceStartup - _lastDamageTime > damageFXLength)
		{
			_playingDamageFX = false;

			StartCoroutine(PlayRandomPulse(0, true));

		}
	}

	public void PlayDamageFX(int damage, Actor.FacingType direction)
	{
		// Each hit starts its own coroutine, so overlapping hits run side by side.
		StartCoroutine(_PlayDamageFX(damage, direction));
	}

	public IEnumerator PlayRandomPulse(float delay, bool allowOverride = false)
	{
		// This check comes before the delay, so turning pulses off stops the chain at its next
		// scheduled run.
		if(!useDamagePulse){
			yield break;
		}


		yield return new WaitForSeconds(delay);
		
		// After the delay, the pulse is abandoned if a flash is running, or if another pulse is
		// running and this call may not override it.
		if (_playingDamageFX ||(_playingDamagePulse && !allowOverride))
			yield break;
		
		_playingDamagePulse = true;
		
		foreach (Image sprite in damageSpritesLeft)
		{
			// Each sprite gets its own random target. When _spriteTargetAlpha is 0 (health at 0.75
			// or more at the last hit), every pulse tweens to 0.
			TweenAlphaUGUI.Begin(sprite.gameObject, damagePulseLength, _spriteTargetAlpha * UnityEngine.Random.Range(1f - damagePulseVariance, 1f + damagePulseVariance)).steeperCurves = true;
		}
		
		foreach (Image sprite in damageSpritesTop)
		{
			TweenAlphaUGUI.Begin(sprite.gameObject, damagePulseLength, _spriteTargetAlpha * UnityEngine.Random.Range(1f - damagePulseVariance, 1f + damagePulseVariance)).steeperCurves = true;
		}

		foreach (Image sprite in damageSpritesBottom)
		{
			TweenAlphaUGUI.Begin(sprite.gameObject, damagePulseLength, _spriteTargetAlpha * UnityEngine.Random.Range(1f - damagePulseVariance, 1f + damagePulseVariance)).steeperCurves = true;
		}
		
		foreach (Image sprite in damageSpritesRight)
		{
			TweenAlphaUGUI.Begin(sprite.gameObject, damagePulseLength, _spriteTargetAlpha * UnityEngine.Random.Range(1f - damagePulseVariance, 1f + damagePulseVariance)).steeperCurves = true;
		}
		
		_playingDamagePulse = false;
		
		if (!_playingDamagePulse)
		{
			// Schedules the next pulse one pulse length later, which keeps the chain going until a
			// flash starts or pulses are turned off.
			StartCoroutine(PlayRandomPulse(damagePulseLength, false));
		}
		
		yield return new WaitForSeconds(damagePulseLength * 1.05f);
		
		_playingDamagePulse = false;
	}

	public void ShowKillCombo(string killComboName)
	{
		// The looked-up data serves only as an existence check. The tray receives the player's
		// ActiveCombo with a count of 1.
		if (!string.IsNullOrEmpty(killComboName))
		{
			KillComboData data = KillComboDatabase.Asset.GetKillComboData(killComboName);
			if (useableButtonTray != null && data != null && GameManager.SceneInstance.playerController.ActiveCombo != null)
				useableButtonTray.AddKillCombo(GameManager.SceneInstance.playerController.ActiveCombo, 1);
		}
	}

	public void ToggleDamagePulseUsage()
	{
		useDamagePulse = !useDamagePulse;
	}
	
	public void ShowConsumables()
	{
		// Adds each filled slot, in order 1 to 3, with a count of 1.
		if (useableButtonTray != null)
		{
			if (GameManager.SceneInstance.consumableSlot1 != null)
				useableButtonTray.AddConsumable(GameManager.SceneInstance.consumableSlot1, 1);

			if (GameManager.SceneInstance.consumableSlot2 != null)
				useableButtonTray.AddConsumable(GameManager.SceneInstance.consumableSlot2, 1);

			if (GameManager.SceneInstance.consumableSlot3 != null)
				useableButtonTray.AddConsumable(GameManager.SceneInstance.consumableSlot3, 1);
		}
	}

	public void ShowUber()
	{
	}

	public void UseConsumable(string consumableName)
	{
		// Unlike the effect overload, this checks every slot without stopping at the first match.
		// A name held in two slots therefore plays both slots' effects and the smoke effect twice.
		if (GameManager.SceneInstance.consumableSlot1 != null && GameManager.SceneInstance.consumableSlot1.Name == consumableName)
		{

			if (consumableSmokeEffect.prefab != null)
			{
				consumableSmokeEffect.anchor = GameManager.SceneInstance.playerController.gameObject;
				GameManager.SceneInstance.PlayEffect(ref consumableSmokeEffect, GameManager.SceneInstance.playerController);
			}

			if (consumableEffect1 != null)
			{
				// The first use activates the particle object; later uses, while it is still
				// active, call Play on it.
				if (!consumableEffect1.gameObject.activeSelf)
				{
					consumableEffect1.gameObject.SetActive(true);
				}
				else {
					consumableEffect1.Play();
				}
			}

		}

		if (GameManager.SceneInstance.consumableSlot2 != null && GameManager.SceneInstance.consumableSlot2.Name == consumableName)
		{
			if (consumableSmokeEffect.prefab != null)
			{
				consumableSmokeEffect.anchor = GameManager.SceneInstance.playerController.gameObject;
				GameManager.SceneInstance.PlayEffect(ref consumableSmokeEffect, GameManager.SceneInstance.playerController);
			}

			if (consumableEffect2 != null)
			{
                if (!consumableEffect2.gameObject.activeSelf)
                {
                    consumableEffect2.gameObject.SetActive(true);
                }
                else {
                    consumableEffect2.Play();
                }
			}
		}

		if (GameManager.SceneInstance.consumableSlot3 != null && GameManager.SceneInstance.consumableSlot3.Name == consumableName)
		{
			if (consumableSmokeEffect.prefab != null)
			{
				consumableSmokeEffect.anchor = GameManager.SceneInstance.playerController.gameObject;
				GameManager.SceneInstance.PlayEffect(ref consumableSmokeEffect, GameManager.SceneInstance.playerController);
			}

			if (consumableEffect3 != null)
			{
                if (!consumableEffect3.gameObject.activeSelf)
                {
                    consumableEffect3.gameObject.SetActive(true);
                }
                else {
                    consumableEffect3.Play();
                }
			}
		}
	}

	public void UseConsumable(string consumableName, e_consumableFXTypes FXType, e_consumableFXColors FXColor)
	{
		// foundMatch stops the search at the first slot whose name matches, so each call enqueues
		// at most one effect request.
		bool foundMatch = false;

		if (GameManager.SceneInstance.consumableSlot1 != null &&
		    GameManager.SceneInstance.consumableSlot1.Name == consumableName)
		{
			foundMatch = true;

			if (_consumableFXQueue != null)
			{
				_consumableFXQueue.Enqueue(new ConsumableFXWrapper(FXColor, FXType));
			} else
			{
				_consumableFXQueue = new Queue<ConsumableFXWrapper>();
				_consumableFXQueue.Enqueue(new ConsumableFXWrapper(FXColor, FXType));
			}

            if (consumableEffect1 != null)
            {
                if (!consumableEffect1.gameObject.activeSelf)
                {
                    consumableEffect1.gameObject.SetActive(true);
                }
                else {
                    consumableEffect1.Play();
                }
            }

		}
		
		if (!foundMatch && GameManager.SceneInstance.consumableSlot2 != null &&
		    GameManager.SceneInstance.consumableSlot2.Name == consumableName)
		{
			foundMatch = true;

			if (_consumableFXQueue != null)
			{
				_consumableFXQueue.Enqueue(new ConsumableFXWrapper(FXColor, FXType));
			} else
			{
				_consumableFXQueue = new Queue<ConsumableFXWrapper>();
				_consumableFXQueue.Enqueue(new ConsumableFXWrapper(FXColor, FXType));
            }

            if (consumableEffect2 != null)
            {
                if (!consumableEffect2.gameObject.activeSelf)
                {
                    consumableEffect2.gameObject.SetActive(true);
                }
                else {
                    consumableEffect2.Play();
                }
            }

		     
		}
		
		if (!foundMatch && GameManager.SceneInstance.consumableSlot3 != null &&
		    GameManager.SceneInstance.consumableSlot3.Name == consumableName)
		{
			foundMatch = true;

			if (_consumableFXQueue != null)
			{
				_consumableFXQueue.Enqueue(new ConsumableFXWrapper(FXColor, FXType));
			} else
			{
				_consumableFXQueue = new Queue<ConsumableFXWrapper>();
				_consumableFXQueue.Enqueue(new ConsumableFXWrapper(FXColor, FXType));
            }

            if (consumableEffect3 != null)
            {
                if (!consumableEffect3.gameObject.activeSelf)
                {
                    consumableEffect3.gameObject.SetActive(true);
                }
                else {
                    consumableEffect3.Play();
                }
            }

		}
		
		// A match in the bonus slot only enqueues an effect; it has no particle system of its own.
		if (!foundMatch && GameManager.SceneInstance.bonusConsumableSlot != null &&
		    GameManager.SceneInstance.bonusConsumableSlot.Name == consumableName)
		{
			foundMatch = true;
			
			if (_consumableFXQueue != null)
			{
				_consumableFXQueue.Enqueue(new ConsumableFXWrapper(FXColor, FXType));
			} else
			{
				_consumableFXQueue = new Queue<ConsumableFXWrapper>();
				_consumableFXQueue.Enqueue(new ConsumableFXWrapper(FXColor, FXType));
			}
			
		}

		// The chain runs on CoroutineManager.Instance, not on this component, and is started only
		// when no chain is already active.
		if (!_consumableFXPlaying)
		{
			CoroutineManager.Instance.StartCoroutine(PlayConsumableFX());
		}

	}
	
	private CustomizableEffect GetFXColor(e_consumableFXColors FXColor)
	{
		// Colours map to array slots in enum order, from BLUE at 0 to YELLOW at 6.
		if (FXColors.Length != 7)
		{
			return null;
		}
		
		switch (FXColor)
		{
		case e_consumableFXColors.BLUE:
			return FXColors[0];
		case e_consumableFXColors.GREEN:
			return FXColors[1];
		case e_consumableFXColors.GREY:
			return FXColors[2];
		case e_consumableFXColors.LIGHTBLUE:
			return FXColors[3];
		case e_consumableFXColors.ORANGE:
			return FXColors[4];
		case e_consumableFXColors.RED:
			return FXColors[5];
		case e_consumableFXColors.YELLOW:
			return FXColors[6];
		default:
			return null;
		}
	}
	
	private CustomizableEffect GetFXType(e_consumableFXTypes FXType)
	{
		// Types map to array slots in enum order, from AI at 0 to TIME at 7.
		if (FXTypes.Length != 8)
		{
			return null;
		}
		
		switch (FXType)
		{
		case e_consumableFXTypes.AI:
			return FXTypes[0];
		case e_consumableFXTypes.AMMOCOUNT:
			return FXTypes[1];
		case e_consumableFXTypes.COMBOCOUNT:
			return FXTypes[2];
		case e_consumableFXTypes.DAMAGEDEALING:
			return FXTypes[3];
		case e_consumableFXTypes.DAMAGEREDUCTION:
			return FXTypes[4];
		case e_consumableFXTypes.DEATH:
			return FXTypes[5];
		case e_consumableFXTypes.HEALTH:
			return FXTypes[6];
		case e_consumableFXTypes.TIME:
			return FXTypes[7];
		default:
			return null;
		}
	}

	/// <summary>
	/// Enum order must match the order of the entries in FXColors.
	/// </summary>
	public enum e_consumableFXColors
	{
		BLUE,
		GREEN,
		GREY,
		LIGHTBLUE,
		ORANGE,
		RED,
		YELLOW
	}

	/// <summary>
	/// Enum order must match the order of the entries in FXTypes.
	/// </summary>
	public enum e_consumableFXTypes
	{
		AI,
		AMMOCOUNT,
		COMBOCOUNT,
		DAMAGEDEALING,
		DAMAGEREDUCTION,
		DEATH,
		HEALTH,
		TIME
	}

	public void PauseGamePressed() {

		// Paused is read before PauseGame runs, so each branch sets the buttons and menu for the
		// state being left.
		if(GameManager.SceneInstance.Paused) {

			// Reports "menu_unpause" as a custom event and shows the pause button again.
			CustomUpsightManager.CustomEvent( "menu_unpause", new Dictionary<string, string>() );
            resumeButtonSet.SetActive(false);
            pauseButtonSet.SetActive(true);
            PauseMenu.SetActive(false);

		} else {

			// Reports "menu_pause", requests the "pause_screen" content, then shows the resume
			// button and the pause menu.
			CustomUpsightManager.CustomEvent( "menu_pause", new Dictionary<string, string>() );
			Upsight.sendContentRequest("pause_screen", true, true, null);
            resumeButtonSet.SetActive(true);
            pauseButtonSet.SetActive(false);
            PauseMenu.SetActive(true);

		}

        GameManager.SceneInstance.PauseGame();
	}
	
	/// <summary>
	/// Dequeues one request, plays its type effect at the player's consumableTypeAnchor and its
	/// colour effect on the player, then waits 1.2 seconds. Another copy then starts for the next
	/// request, so three quick uses play at 0, 1.2 and 2.4 seconds.
	/// </summary>
	private IEnumerator PlayConsumableFX()
	{
		if (_consumableFXQueue != null && _consumableFXQueue.Count > 0)
		{
			_consumableFXPlaying = true;
			
			ConsumableFXWrapper ConsumableFX = _consumableFXQueue.Dequeue();
			
			CustomizableEffect typeFX = GetFXType(ConsumableFX.FXType);
			CustomizableEffect colorFX = GetFXColor(ConsumableFX.FXColor);
			
			if (typeFX != null && typeFX.prefab != null)
			{
				typeFX.anchor = GameManager.SceneInstance.playerController.consumableTypeAnchor;
				GameManager.SceneInstance.PlayEffect(ref typeFX, null);
			}

			if (colorFX != null && colorFX.prefab != null)
			{
				colorFX.anchor = GameManager.SceneInstance.playerController.gameObject;
				GameManager.SceneInstance.PlayEffect(ref colorFX, GameManager.SceneInstance.playerController);
			}
			
			yield return new WaitForSeconds(_consumableFXLength);
		}

		// The flag is cleared only when the queue is empty; until then UseConsumable keeps adding
		// requests to this same chain.
		if (_consumableFXQueue.Count > 0)
		{
			CoroutineManager.Instance.StartCoroutine(PlayConsumableFX());
		} else
		{
			_consumableFXPlaying = false;
		}
	}
	
	
	// Debug Methods
	public void TriggerDrop()
	{
		// Drops one standard loot item, then one custom drop named after each equipped secondary
		// and tertiary weapon.
		LootManager.SceneInstance.DropLootManual(1);
		
		if (GameManager.SceneInstance.playerController.secondaryWeapon != null)
		{
			LootManager.SceneInstance.DropCustomLoot(GameManager.SceneInstance.playerController.secondaryWeapon.name);
		}
		
		if (GameManager.SceneInstance.playerController.tertiaryWeapon != null)
		{
			LootManager.SceneInstance.DropCustomLoot(GameManager.SceneInstance.playerController.tertiaryWeapon.name);
		}
	}
	
	public void SetKillComboTier1()
	{
		// Sets killStreakCount directly. Nothing here calls UpdateKillStreakCount, so the streak
		// label changes only on its next update.
		GameManager.SceneInstance.killStreakCount = GameManager.SceneInstance.KillComboLevel1Threshhold;
	}

	public void SetKillComboTier2()
	{
		GameManager.SceneInstance.killStreakCount = GameManager.SceneInstance.KillComboLevel1Threshhold;
		GameManager.SceneInstance.killStreakCount = GameManager.SceneInstance.KillComboLevel2Threshhold;
	}

	public void SetKillComboTier3()
	{
		GameManager.SceneInstance.killStreakCount = GameManager.SceneInstance.KillComboLevel1Threshhold;
		GameManager.SceneInstance.killStreakCount = GameManager.SceneInstance.KillComboLevel2Threshhold;
		GameManager.SceneInstance.killStreakCount = GameManager.SceneInstance.KillComboLevel3Threshhold;
	}

	public void RefillItems() {

		// Refills only slots that are empty and have a class name configured. Each one is created
		// as a ScriptableObject of that type, initialised and added to the tray.
		if (GameManager.SceneInstance.consumable1Name != string.Empty && GameManager.SceneInstance.consumableSlot1 == null) {
			GameManager.SceneInstance.consumableSlot1 = (Consumable)ScriptableObject.CreateInstance(GameManager.SceneInstance.consumable1Name);
			GameManager.SceneInstance.consumableSlot1.Initialize();
			useableButtonTray.AddConsumable(GameManager.SceneInstance.consumableSlot1, 1);
		}
		if (GameManager.SceneInstance.consumable2Name != string.Empty && GameManager.SceneInstance.consumableSlot2 == null) {
			GameManager.SceneInstance.consumableSlot2 = (Consumable)ScriptableObject.CreateInstance(GameManager.SceneInstance.consumable2Name);
			GameManager.SceneInstance.consumableSlot2.Initialize();
			useableButtonTray.AddConsumable(GameManager.SceneInstance.consumableSlot2, 1);
		}
		if (GameManager.SceneInstance.consumable3Name != string.Empty && GameManager.SceneInstance.consumableSlot3 == null) {
			GameManager.SceneInstance.consumableSlot3 = (Consumable)ScriptableObject.CreateInstance(GameManager.SceneInstance.consumable3Name);
			GameManager.SceneInstance.consumableSlot3.Initialize();
			useableButtonTray.AddConsumable(GameManager.SceneInstance.consumableSlot3, 1);
		}
	}
	
	public void RefreshLevelQAButton() {

        if(QALvlButton != null) {

            // Shows the player level, for example "LvL - 7".
            QALvlButton.text = "LvL - " + DataManager.PlayerData.PlayerLevel;
        }
	}

	public void LevelUp() {

		// Raises the saved player level, then refreshes the QA button so its label matches.
		DataManager.PlayerData.LevelPlayerUp();

		RefreshLevelQAButton();
	}

	public void Gold1K() {

		// Adds 1000 gold through DataManager. No HUD label is refreshed here.
		DataManager.PlayerData.AddGold(1000);
	}
}
