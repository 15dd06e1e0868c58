/*
 * Routes player input from control schemes and editor keys to gameplay listeners through events,
 * filtering each request by a master enable flag, a per-type bit mask and per-action override
 * booleans. Callers invoke Move, Attack, Loot and the other request methods during a frame, and
 * each one fires its event at most once until LateUpdate clears the per-frame flags. LateUpdate
 * also polls the gyroscope for shakes and replays a stored facing to the move event while a
 * scripted walk runs. Start builds the active control scheme prefab, and pause checks switch input
 * off whenever the game manager reports a pause.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Passed by ref to ActorSpatialAction listeners so they can report whether the action took effect;
/// success starts true unless a constructor sets it otherwise, and the request methods use it to
/// decide whether the action counts as done for this frame.
/// </summary>
public class EventResult
{
    public bool success = true;
    public string message = string.Empty;

    public EventResult()
    {
        success = true;
        message = string.Empty;
    }
    public EventResult(bool defaultState)
    {
        success = defaultState;
        message = string.Empty;
    }
    public EventResult(bool defaultState, string message)
    {
        success = defaultState;
        this.message = message;
    }
}

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Cached after the first successful lookup; while no tagged object carries this component,
    /// every access repeats the tag search, logs a warning and returns null.
    /// </summary>
    private static InputManager _sceneInstance;
    public static InputManager SceneInstance
    {
        get
        {
            if (_sceneInstance == null)
            {
                GameObject immObj = GameObject.FindGameObjectWithTag("InputManager");
                if (immObj != null)
                {
                    _sceneInstance = immObj.GetComponent<InputManager>();
                }
                if (_sceneInstance == null)
                {
                    Logger.LogWarning("Unable to find InputManager on object tagged 'InputManager' in the scene!");
                }
            }
            return _sceneInstance;
        }
    }


    // Special delegates to inform any subscribers of the input.
    public delegate void ActorSpatialAction(Actor.FacingType facing, ref EventResult result);

    public delegate void PanAction(Actor.FacingType facing, float modifier);
    /// <summary>
    /// move, moveAction and swapWeapon receive an EventResult so listeners can refuse; a refusal
    /// leaves the matching per-frame flag clear, so a later request in the same frame can try
    /// again.
    /// </summary>
    public event ActorSpatialAction move;
    public event ActorSpatialAction moveAction;
    public event ActorSpatialAction swapWeapon;
    public event System.Action attack;
    public event System.Action loot;
    public event System.Action useKillstreak;
    public event System.Action interact;
    public event System.Action pauseGame;
    public event System.Action deviceShake;
    public event PanAction pan;

    /// <summary>
    /// Override flags: each one lets its action through even when _enableInput is false or its bit
    /// is cleared from _inputMask. For example, enableLeftMove allows Move(LEFT) alone, and
    /// enableShoot does the same for Attack.
    /// </summary>
    public bool enableLeftMove = false;
    public bool enableRightMove = false;
    public bool enableShoot = false;
    public bool enableWeaponSwap = false;
    public bool enableKillstreak = false;

    [SerializeField]
    private bool _enableInput = false;
    public bool IsEnabled { get { return _enableInput; } }
    /// <summary>
    /// Bit mask of allowed InputType values; it starts as ALL, so every type passes until
    /// DisableInput clears bits.
    /// </summary>
    public InputType _inputMask = InputType.ALL;

    /// <summary>
    /// Each flag is set when its action fires and cleared at the start of every LateUpdate,
    /// limiting each event to one dispatch per frame.
    /// </summary>
    private bool _didMove = false;
    private bool _didPan = false;
    private bool _didMoveAction = false;
    private bool _didAttack = false;
    private bool _didLoot = false;
    private bool _didSwapWeapon = false;
    private bool _didUseKillstreak = false;
    private bool _didInteract = false;
    private bool _didPauseGame = false;
    private bool _didShakeDevice = false;

    /// <summary>
    /// Shake tuning: the peak acceleration must stay above shake_averageTrigger for more than
    /// shake_timeEnd seconds in total, and shake_timeOut seconds spent below the trigger discard
    /// that progress.
    /// </summary>
    private float shake_averageTrigger = 0.3f;
    private float shake_timer = 0;
    private float shake_timeEnd = 0.3f;
    private float shake_timeOut = 0.2f;
    private float shake_endTimer = 0;
    public bool IsMoving { get { return _didMove; } }
    public bool IsAttacking { get { return _didAttack; } }
    public bool IsLooting { get { return _didLoot; } }

    /// <summary>
    /// Scripted walk state, written by AnimatePlayerWalking and consumed by LateUpdate.
    /// </summary>
    private bool _isAnimatingPlayer = false;
    private float _animationTimer = 0;
    private Actor.FacingType _animatingFacing = Actor.FacingType.NONE;
    private bool _allowControlsAfterAnimation = false;

    public ControlScheme activeControlScheme;
    private ControlSchemes _controlData;

    #region Keyboard Controls
    public bool enableEditorKeyboardControls = true;
    public KeyCode keyMoveLeft = KeyCode.LeftArrow;
    public KeyCode keyMoveRight = KeyCode.RightArrow;
    public KeyCode keyMoveLeftAction = KeyCode.LeftControl;
    public KeyCode keyMoveRightAction = KeyCode.RightControl;
    public KeyCode keyLoot = KeyCode.DownArrow;
    public KeyCode keySwapWeapon = KeyCode.RightShift;
    public KeyCode keyAttack = KeyCode.Space;
    public KeyCode keyUseKillstreak = KeyCode.UpArrow;
    public KeyCode keyInteract = KeyCode.E;
    public KeyCode keyPauseGame = KeyCode.P;
    public KeyCode keyEnableSpawn = KeyCode.V;
    public KeyCode keyDisableSpawn = KeyCode.C;
    public KeyCode keyDropLoot = KeyCode.D;
    public KeyCode keyDropConditionalLoot = KeyCode.L;
    public KeyCode keyPanLeft = KeyCode.A;
    public KeyCode keyPanRight = KeyCode.S;
    public KeyCode keyShowMessage = KeyCode.M;
    #endregion

    /// <summary>
    /// When set in the inspector, Start builds this scheme instead of the one stored in
    /// DataManager.Options.
    /// </summary>
    public string specificScheme = string.Empty;

    // Use this for initialization
    void Start()
    {
        // Must be assigned before BuildControlScheme runs, because the scheme is looked up in this
        // asset.
        _controlData = ControlSchemes.Asset;
        if (!string.IsNullOrEmpty(specificScheme))
        {
            BuildControlScheme(specificScheme);
        }
        else
        {
            BuildControlScheme(DataManager.Options.activeControlScheme);
        }
    }

    void LateUpdate()
    {
        // Requests made during this frame's Update calls have already been dispatched by now, so
        // clearing here lets the next frame start with every action available again.
        _didMove = false;
        _didMoveAction = false;
        _didAttack = false;
        _didLoot = false;
        _didSwapWeapon = false;
        _didUseKillstreak = false;
        _didInteract = false;
        _didPauseGame = false;
        _didPan = false;
        _didShakeDevice = false;

        // Shake detection runs every frame, whatever the state of _enableInput or the mask.
        if (DidShake())
        {
            if (deviceShake != null)
            {
                deviceShake();
            }
        }

        if (_isAnimatingPlayer)
        {
            // The countdown only advances while a player controller exists, so without one the
            // walk pauses rather than ends.
            if (GameManager.SceneInstance.playerController != null)
            {
                _animationTimer -= Time.deltaTime;
                EventResult result = new EventResult();
                // Replays the stored facing every frame of a scripted walk; this bypasses the
                // input flags.
                if (move != null)
                {
                    move(_animatingFacing, ref result);
                }

                // When enableControlsWhenComplete was false, input stays disabled after the walk
                // and must be switched back on through EnableInput.
                if (_animationTimer <= 0)
                {
                    _isAnimatingPlayer = false;
                    if (_allowControlsAfterAnimation)
                    {
                        _enableInput = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Bypasses DidShake's thresholds and has no per-frame flag, so repeated calls in one frame
    /// each notify the listeners.
    /// </summary>
    public void ManualShake()
    {
        // Invokes listeners directly.
        if (deviceShake != null)
        {
            deviceShake();
        }
    }

    #region FLAGS
    /// <summary>
    /// Boxes the enum and unboxes it as an int, so the cast only succeeds when T's underlying type
    /// is int; any other enum throws InvalidCastException at runtime.
    /// </summary>
    public static class FlagsHelper
    {
        public static bool IsSet<T>(T flags, T flag) where T : struct
        {
            int flagsValue = (int)(object)flags;
            int flagValue = (int)(object)flag;

            // True if any bit overlaps. Testing a combined value such as MOVE | LOOT passes when
            // either bit is set, and testing NONE always returns false.
            return (flagsValue & flagValue) != 0;
        }

        public static void Set<T>(ref T flags, T flag) where T : struct
        {
            int flagsValue = (int)(object)flags;
            int flagValue = (int)(object)flag;

            flags = (T)(object)(flagsValue | flagValue);
        }

        public static void Unset<T>(ref T flags, T flag) where T : struct
        {
            int flagsValue = (int)(object)flags;
            int flagValue = (int)(object)flag;

            // Clears only the given bits. For example, ALL with ATTACK unset keeps every other
            // bit, including those above PAN.
            flags = (T)(object)(flagsValue & (~flagValue));
        }
    }

    [System.Flags]
    public enum InputType
    {
        NONE               = 0,
        MOVE               = 1,
        MOVE_ACTION        = 2,
        LOOT               = 4,
        SWAP_WEAPON        = 8,
        ATTACK             = 16,
        USE_KILL_STREAK    = 32,
        INTERACT           = 64,
        PAUSE_GAME         = 128,
        PAN                = 256,
        /// <summary>
        /// Every bit is set, so ALL also covers bits that have no named member.
        /// </summary>
        ALL                = ~0,
    }
    #endregion
    #region DEVICE SHAKE
    /// <summary>
    /// Takes the largest signed component of user acceleration, so strong motion in a negative
    /// direction alone never counts. At 60 frames per second above the 0.3 trigger, shake_timer
    /// grows by about 0.0167 per frame and passes 0.3 after roughly 19 frames; the method then
    /// returns true once and resets both timers.
    /// </summary>
    private bool DidShake()
    {
        // Enabled on every call so the gyroscope keeps reporting user acceleration whenever this
        // runs.
        Input.gyro.enabled = true;
        Vector3 accel = Input.gyro.userAcceleration;

        float axisValue = accel.x;

        if (accel.y > axisValue)
        {
            axisValue = accel.y;
        }
        if (accel.z > axisValue)
        {
            axisValue = accel.z;
        }

        if (axisValue > shake_averageTrigger)
        {
            shake_timer += Time.deltaTime;
            if (shake_timer > shake_timeEnd)
            {
                shake_timer = 0;
                shake_endTimer = 0;
                return true;
            }
        }
        else
        {
            // shake_endTimer is not reset while the value is above the trigger, so short dips
            // during a shake add up; after 0.2 s in total below the trigger, both timers reset.
            shake_endTimer += Time.deltaTime;
            if (shake_endTimer >= shake_timeOut)
            {
                shake_timer = 0;
                shake_endTimer = 0;
            }
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Only ever turns input off; after a resume, _enableInput stays false until something calls
    /// EnableInput(true).
    /// </summary>
    public void CheckPausedState()
    {
        if (GameManager.SceneInstance != null)
        {
            if (GameManager.SceneInstance.Paused && _enableInput)
            {
                _enableInput = false;
            }
        }
    }

    public bool InputEnabled(InputType inputType)
    {
        // For a combined type this passes if any of its bits is enabled, as IsSet shows.
        return FlagsHelper.IsSet(_inputMask, inputType);
    }

    public void EnableInput(InputType inputType)
    {
        FlagsHelper.Set(ref _inputMask, inputType);
    }

    public void DisableInput(InputType inputType)
    {
        FlagsHelper.Unset(ref _inputMask, inputType);
    }

    #region BUILD_CONTROL_SCHEME
    /// <summary>
    /// Tears down the current scheme instance, then instantiates a fresh copy of the named prefab
    /// from _controlData and initializes it; a name that matches nothing only logs a warning.
    /// </summary>
    public void BuildControlScheme(string schemeName = "")
    {
        // If this is a reset, make sure an old control scheme is removed.
        if (activeControlScheme != null)
        {
            activeControlScheme.Deinitialize();
            Destroy(activeControlScheme.gameObject);
        }

        ControlScheme scheme = _controlData.GetControlScheme(schemeName);
        if (scheme != null)
        {
            // Instantiate new prefab and assign it.
            activeControlScheme = (GameObject.Instantiate(scheme.gameObject) as GameObject).GetComponent<ControlScheme>();
            activeControlScheme.Initialize();
        }
        else
        {
            Logger.LogWarning("Scheme == null!" + schemeName);
        }

        // If the game is paused then disable control scheme object for paused inputs.
        if (GameManager.SceneInstance != null)
        {
            // A scheme built while the game is paused starts deactivated, so its controls stay
            // inactive during the pause.
            if (GameManager.SceneInstance.Paused)
            {
                activeControlScheme.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region Enable/Disable Input
    /// <summary>
    /// A positive delay defers the change to a coroutine. Pending coroutines are not cancelled, so
    /// the last one to finish decides the final state, and a delayed one that finishes later can
    /// overwrite an immediate call.
    /// </summary>
    public void EnableInput(bool enabled, float delay = 0)
    {
        if (delay <= 0)
        {
            _enableInput = enabled;
        }
        else
        {
            StartCoroutine(DoEnableInput(enabled, delay));
        }
    }

    public IEnumerator DoEnableInput(bool enabled, float delay = 0)
    {
        if (delay != 0)
        {
            yield return new WaitForSeconds(delay);
        }
        _enableInput = enabled;
        yield break;
    }
    #endregion

    #region Input Events
    public void Move(Actor.FacingType facing)
    {
        CheckPausedState();
        //If input is already enabled just go ahead and move, otherwise check if this input is allowed to control this way.
        if (_enableInput || ((facing == Actor.FacingType.LEFT && enableLeftMove) || (facing == Actor.FacingType.RIGHT && enableRightMove)))
        {
            // The direction override also bypasses the mask: with enableLeftMove set, Move(LEFT)
            // goes through even when input is disabled and MOVE is cleared.
            if (InputEnabled(InputType.MOVE) || ((facing == Actor.FacingType.LEFT && enableLeftMove) || (facing == Actor.FacingType.RIGHT && enableRightMove)))
            {
                if (move != null && !_didMove)
                {
                    EventResult result = new EventResult(true);
                    move(facing, ref result);
                    // A listener that sets success to false leaves _didMove clear, so another Move
                    // in the same frame, for instance from a second control, can try again.
                    _didMove = result.success;
                }
            }
        }
    }

    public void MoveAction(Actor.FacingType facing)
    {
        CheckPausedState();
        // MoveAction has no override flag, so it needs both the master switch and the MOVE_ACTION
        // bit.
        if (_enableInput && InputEnabled(InputType.MOVE_ACTION))
        {
            if (moveAction != null && !_didMoveAction)
            {
                EventResult result = new EventResult(true);
                moveAction(facing, ref result);
                _didMoveAction = result.success;
                return;
            }
        }
    }

    public void SwapWeapon(Actor.FacingType direction)
    {
        CheckPausedState();
        if (_enableInput || enableWeaponSwap)
        {
            if (InputEnabled(InputType.SWAP_WEAPON) || enableWeaponSwap)
            {
                if (swapWeapon != null && !_didSwapWeapon)
                {
                    EventResult result = new EventResult(true);
                    swapWeapon(direction, ref result);
                    _didSwapWeapon = result.success;
                }
            }
        }
    }

    public void Loot()
    {
        CheckPausedState();
        // Loot has no override flag either; besides the switch and the LOOT bit, the explicit
        // Paused test below also blocks it.
        if (_enableInput && InputEnabled(InputType.LOOT))
        {
            if (!GameManager.SceneInstance.Paused)
            {
                if (loot != null && !_didLoot)
                {
                    loot();
                    _didLoot = true;
                }
            }
        }
    }

    /// <summary>
    /// Attack skips CheckPausedState, so a pause does not switch input off here; the explicit
    /// Paused test alone blocks it, and enableShoot gets past both the switch and the mask.
    /// </summary>
    public void Attack()
    {
        if (_enableInput || enableShoot)
        {
            if (InputEnabled(InputType.ATTACK) || enableShoot)
            {
                if (!GameManager.SceneInstance.Paused)
                {
                    if (attack != null && !_didAttack)
                    {
                        // The flag is set before the listeners run, so a listener that calls
                        // Attack again in the same frame is ignored.
                        _didAttack = true;
                        attack();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gated the same way as Attack, with enableKillstreak as the override.
    /// </summary>
    public void UseKillstreak()
    {
        if (_enableInput || enableKillstreak)
        {
            if (InputEnabled(InputType.USE_KILL_STREAK) || enableKillstreak)
            {
                if (!GameManager.SceneInstance.Paused)
                {
                    if (useKillstreak != null && !_didUseKillstreak)
                    {
                        _didUseKillstreak = true;
                        useKillstreak();
                    }
                }
            }
        }
    }

    public void Interact()
    {
        CheckPausedState();
        if (_enableInput && InputEnabled(InputType.INTERACT))
        {
            if (interact != null && !_didInteract)
            {
                _didInteract = true;
                interact();
            }
        }
    }

    /// <summary>
    /// Returns true only when listeners were actually invoked. False covers disabled input, a
    /// cleared PAUSE_GAME bit, no subscribers, or a second request in the same frame.
    /// </summary>
    public bool PauseGame()
    {
        if (_enableInput && InputEnabled(InputType.PAUSE_GAME))
        {
            if (pauseGame != null && !_didPauseGame)
            {
                _didPauseGame = true;
                pauseGame();
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The modifier is passed through unchanged, but only the first pan in a frame reaches
    /// listeners, so any later modifiers in that frame are dropped.
    /// </summary>
    public void Pan(Actor.FacingType facing, float modifier)
    {
        CheckPausedState();
        if (_enableInput && InputEnabled(InputType.PAN))
        {
            if (pan != null && !_didPan)
            {
                _didPan = true;
                pan(facing, modifier);
            }
        }
    }

    /// <summary>
    /// Skips the enable flags, the mask and the pause check, keeping only the once-per-frame limit.
    /// </summary>
    public void NotifyUseKillstreak()
    {
        if (useKillstreak != null && !_didUseKillstreak)
        {
            _didUseKillstreak = true;
            useKillstreak();
        }
    }

    /// <summary>
    /// Disables input at once and hands movement over to LateUpdate, which sends the facing to the
    /// move listeners every frame for duration seconds.
    /// </summary>
    public void AnimatePlayerWalking(float duration, Actor.FacingType facing, bool enableControlsWhenComplete)
    {
        _enableInput = false;
        _isAnimatingPlayer = true;
        _animatingFacing = facing;
        _allowControlsAfterAnimation = enableControlsWhenComplete;
        _animationTimer = duration;
    }
    #endregion
    #region Event Getters/Setters
    /// <summary>
    /// In each Get/Set/Clear trio, Set replaces every subscriber with the given delegate and Clear
    /// removes them all. A caller can therefore save the current handlers with Get, install its
    /// own, and later restore the saved ones with Set.
    /// </summary>
    public ActorSpatialAction GetMoveEvent()
    {
        return move;
    }

    public void ClearMoveEvent()
    {
        move = null;
    }

    public void SetMoveEvent(ActorSpatialAction action)
    {
        move = action;
    }

    public ActorSpatialAction GetMoveActionEvent()
    {
        return moveAction;
    }

    public void ClearMoveActionEvent()
    {
        moveAction = null;
    }

    public void SetMoveActionEvent(ActorSpatialAction action)
    {
        moveAction = action;
    }

    public ActorSpatialAction GetSwapWeaponEvent()
    {
        return swapWeapon;
    }

    public void ClearSwapWeaponEvent()
    {
        swapWeapon = null;
    }

    public void SetSwapWeaponEvent(ActorSpatialAction action)
    {
        swapWeapon = action;
    }

    public System.Action GetLootEvent()
    {
        return loot;
    }

    public void ClearLootEvent()
    {
        loot = null;
    }

    public void SetLootEvent(System.Action action)
    {
        loot = action;
    }

    public System.Action GetAttackEvent()
    {
        return attack;
    }

    public void ClearAttackEvent()
    {
        attack = null;
    }

    public void SetAttackEvent(System.Action action)
    {
        attack = action;
    }

    public System.Action GetUseKillStreakEvent()
    {
        return useKillstreak;
    }

    public void ClearUseKillStreakEvent()
    {
        useKillstreak = null;
    }

    public void SetUseKillStreakEvent(System.Action action)
    {
        useKillstreak = action;
    }

    public System.Action GetInteractEvent()
    {
        return interact;
    }

    public void ClearInteractEvent()
    {
        interact = null;
    }

    public void SetInteractEvent(System.Action action)
    {
        interact = action;
    }

    public System.Action GetPauseGameEvent()
    {
        return pauseGame;
    }

    public void ClearPauseGameEvent()
    {
        pauseGame = null;
    }

    public void SetPauseGameEvent(System.Action action)
    {
        pauseGame = action;
    }

    public PanAction GetPanEvent()
    {
        return pan;
    }

    public void ClearPanEvent()
    {
        pan = null;
    }

    public void SetPanEvent(PanAction action)
    {
        pan = action;
    }
    #endregion

    #region Overlay Requests
    public void PauseContentRequest()
    {
        if (GameManager.SceneInstance.Paused == true)
        {
            return;
        }
    }
    #endregion
}
