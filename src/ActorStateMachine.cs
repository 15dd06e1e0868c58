/*
 * Plays an actor's legacy Unity Animation clips through configured states, and tracks three
 * parallel slots: movement, action and actor. Each slot holds either an ActorState enum value or a
 * string name. ActorStateMachine owns the ASMAnimationState entries. ChangeState finds the
 * matching entry and asks the active one to end through EndState. If it agrees, the new entry
 * starts through StartState; if it refuses, actor-range requests are queued instead. StartState
 * picks a clip by enabler, sets speed, layer and mixing transforms, plays the clip in the chosen
 * play type, and starts a timer. When the timer runs out, it unlocks the entry and raises
 * onStateEnd. NotifyStateDidEnd receives that event, clears the action or actor slot and replays
 * any queued request. Start must run before entries are used, which both ChangeState forms
 * guarantee by calling it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ActorStateMachine : MonoBehaviour
{
    #region Enums, Static Variables, Delegates, & Events
    #region Enums
    /// <summary>
    /// Names the three slots a state can occupy; NONE matches no slot, so a string ChangeState with
    /// NONE records no slot but still fires the transition event.
    /// </summary>
    public enum ActorStateType
    {
        NONE,
        ACTION,
        MOVEMENT,
        ACTOR
    }

    /// <summary>
    /// NONE passed to StartState means the entry's own configured playType is used.
    /// </summary>
    public enum AnimationPlayType
    {
        NONE,
        INTERRUPT,
        CROSSFADE,
        BLEND,
        BLEND_IMMEDIATE
    }

    /// <summary>
    /// The numeric ranges decide the slot: 1–10 is movement, 11–20 action and 21–30 actor. For
    /// example, ATTACK = 11 lands in the action slot and STUN = 22 in the actor slot.
    /// </summary>
    public enum ActorState
    {
        NONE = 0,
        IDLE = 1,
        FREEMOVE = 2,
        ATTACK = 11,
        INTERACT = 12,
        KNOCKBACK = 21,
        STUN = 22,
        DEAD = 29
    }
    #endregion

    #region Static Variables
    /// <summary>
    /// String-named states that count as death, treated like ActorState.DEAD by the clearing
    /// methods, the string ChangeState and NotifyStateDidEnd.
    /// </summary>
    private static readonly List<string> DEATH_STATES = new List<string> { "DEATH1", "DEATH2" };
    #endregion

    #region Delegates
    public delegate void ActorStateTransition(ASMAnimationState prevStateType, ASMAnimationState newStateType);
    #endregion

    #region Events
    /// <summary>
    /// Raised with the entry that was active before and after a ChangeState call, after the slot
    /// fields are updated but before currentStateType is.
    /// </summary>
    public event ActorStateTransition onStateTransition;
	/// <summary>
	/// Forwarded from every entry's own onStateEnd, with that entry's stateIDType, before the
	/// machine clears slots or replays a queue.
	/// </summary>
	public event Action<ActorStateMachine.ActorStateType> onStateEnd;
    #endregion
    #endregion

    #region Component Variables
    /// <summary>
    /// Index of the entry that was active when the movement slot was last set. If no entry matched,
    /// the index is left unchanged.
    /// </summary>
    private int _moveStateIndex = 0;
    private int _actionStateIndex = 0;
    private int _actorStateIndex = 0;
    private int _activeAnimationStateIndex = 0;
    private bool _initialized = false;
    /// <summary>
    /// At most one pending actor-range request is kept. A later refused request overwrites it, and
    /// a successful start clears it.
    /// </summary>
    private ASMAnimationState _queuedState = null;
    private float _queuedStateDuration;
    private bool _queuedStateRoF;
    private string _queuedStateEnabler = string.Empty;
    #endregion

    #region Inspector-Assigned Variables
    /// <summary>
    /// Each slot is stored as an enum/string pair. Setting one half through ChangeState resets the
    /// other to NONE or empty, so only one describes the slot at a time.
    /// </summary>
    [HideInInspector]public ActorState moveState;
    public string moveStateString = string.Empty;
    [HideInInspector]public ActorState actionState;
    public string actionStateString = string.Empty;
    [HideInInspector]public ActorState actorState;
    public string actorStateString = string.Empty;
    /// <summary>
    /// Type of the slot written by the most recent ChangeState that got past the lookup loop.
    /// </summary>
    public ActorStateType currentStateType;

    /// <summary>
    /// Entries searched in order by ChangeState and GetState; the first match wins when IDs repeat.
    /// </summary>
    public ASMAnimationState[] states = new ASMAnimationState[0];
    #endregion

    #region Get/Set
    public ASMAnimationState ActiveAnimationState
    {
        // An out-of-range index, such as with an empty states array, yields a fresh unconfigured
        // entry instead of null. Its lockState is false, so its EndState always agrees.
        get { if (_activeAnimationStateIndex < this.states.Length) { return this.states[_activeAnimationStateIndex]; } else { return new ASMAnimationState(); } }
    }
    #endregion

    #region Engine Methods
    /// <summary>
    /// Guarded by _initialized so ChangeState can call it every time. Each entry is initialized and
    /// subscribed only once, even if Unity's own Start call comes after a ChangeState.
    /// </summary>
    void Start()
    {
        if (!_initialized)
        {
            _initialized = true;
            for (int index = 0; index < this.states.Length; index++)
            {
                this.states[index].Initialize(this);
                this.states[index].onStateEnd += this.NotifyStateDidEnd;
            }
        }
    }
    #endregion

    #region Instance Methods
    /// <summary>
    /// True when any of the three slots holds this enum value.
    /// </summary>
    public bool IsActive(ActorState stateID)
    {
        return (this.actionState == stateID || this.moveState == stateID || this.actorState == stateID);
    }

    /// <summary>
    /// True when any slot's string half equals the given name. An empty string matches any slot
    /// that is currently set by enum or unset.
    /// </summary>
    public bool IsActive(string stateIDString)
    {
        return (this.actionStateString == stateIDString || this.moveStateString == stateIDString || this.actorStateString == stateIDString);
    }

    /// <summary>
    /// A slot counts as active when either its enum half is not NONE or its string half is not
    /// empty.
    /// </summary>
    public bool IsActive(ActorStateType stateType)
    {
        if (stateType == ActorStateType.MOVEMENT)
        {
            if (this.moveState == ActorState.NONE && this.moveStateString == string.Empty)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else if (stateType == ActorStateType.ACTION)
        {
            if (this.actionState == ActorState.NONE && this.actionStateString == string.Empty)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else if (stateType == ActorStateType.ACTOR)
        {
            if (this.actorState == ActorState.NONE && this.actorStateString == string.Empty)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True when the slot is active and its enum half differs from exception. For example, with
    /// moveState = IDLE, IsActive(MOVEMENT, IDLE) is false. A string-only movement slot gives true,
    /// because its enum half is NONE.
    /// </summary>
    public bool IsActive(ActorStateType stateType, ActorState exception)
    {
        if (stateType == ActorStateType.MOVEMENT)
        {
            if (this.IsActive(stateType) && this.moveState != exception)
            {
                return true;
            }
        }
        else if (stateType == ActorStateType.ACTION)
        {
            if (this.IsActive(stateType) && this.actionState != exception)
            {
                return true;
            }
        }
        else if (stateType == ActorStateType.ACTOR)
        {
            if (this.IsActive(stateType) && this.actorState != exception)
            {
                return true;
            }
        }
		
		return false;
    }

    /// <summary>
    /// String counterpart of the overload above; the slot must be active and its string half must
    /// differ from exception.
    /// </summary>
    public bool IsActive(ActorStateType stateType, string exception)
    {
        if (stateType == ActorStateType.MOVEMENT)
        {
            if (this.IsActive(stateType) && this.moveStateString != exception)
            {
                return true;
            }
        }
        else if (stateType == ActorStateType.ACTION)
        {
            if (this.IsActive(stateType) && this.actionStateString != exception)
            {
                return true;
            }
        }
        else if (stateType == ActorStateType.ACTOR)
        {
            if (this.IsActive(stateType) && this.actorStateString != exception)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clears a slot only if the active entry belongs to that slot type and is unlocked. The actor
    /// slot also stays set while it holds DEAD or a death string.
    /// </summary>
    public void ClearState(ActorStateType stateType)
    {
        Logger.Log("Clearing state. Type: " + stateType.ToString());
        if (stateType == ActorStateType.MOVEMENT)
        {
            if (this.ActiveAnimationState.stateIDType == ActorStateType.MOVEMENT && !this.ActiveAnimationState.Locked)
            {
                this.moveState = ActorState.NONE;
                this.moveStateString = string.Empty;
                Logger.Log("Cleared state. Type: " + stateType.ToString());
            }
        }
        if (stateType == ActorStateType.ACTION)
        {
            if (this.ActiveAnimationState.stateIDType == ActorStateType.ACTION && !this.ActiveAnimationState.Locked)
            {
                this.actionState = ActorState.NONE;
                this.actionStateString = string.Empty;
                Logger.Log("Cleared state. Type: " + stateType.ToString());
            }
        }
        if (stateType == ActorStateType.ACTOR)
        {
            if (this.ActiveAnimationState.stateIDType == ActorStateType.ACTOR && !this.ActiveAnimationState.Locked && this.actorState != ActorState.DEAD && !DEATH_STATES.Contains(this.actorStateString))
            {
                this.actorState = ActorState.NONE;
                this.actorStateString = string.Empty;
                Logger.Log("Cleared state. Type: " + stateType.ToString());
            }
        }
    }

    /// <summary>
    /// Ignores the active entry's lock and type, but still never clears an actor slot holding DEAD
    /// or a death string. NotifyStateDidEnd uses it once a state's timer has finished.
    /// </summary>
    public void ClearLockedState(ActorStateType stateType)
    {
        if (stateType == ActorStateType.MOVEMENT)
        {
            this.moveState = ActorState.NONE;
            this.moveStateString = string.Empty;
        }
        if (stateType == ActorStateType.ACTION)
        {
            this.actionState = ActorState.NONE;
            this.actionStateString = string.Empty;
        }
        if (stateType == ActorStateType.ACTOR && this.actorState != ActorState.DEAD && !DEATH_STATES.Contains(this.actorStateString))
        {
            this.actorState = ActorState.NONE;
            this.actorStateString = string.Empty;
        }
    }

    /// <summary>
    /// Wipes the actor slot first, so the death guards elsewhere no longer apply, then requests
    /// IDLE. If the active entry is still locked, EndState refuses, and IDLE is neither started nor
    /// queued, since only values 21–30 queue.
    /// </summary>
    public void ClearDeadState()
    {
        if (this.actorState == ActorState.DEAD)
        {
            this.ActiveAnimationState.actorAnimation.Stop();
            this.actorState = ActorState.NONE;
            this.actorStateString = string.Empty;
            this.ChangeState(ActorState.IDLE);
        }
    }
	
	public void ChangeState(ActorState stateID)
	{
		// Uses an empty enabler, the entry's own play type and no custom length.
		ChangeState(stateID, string.Empty, false, 0.0f);
	}
	
	public void ChangeState(ActorState stateID, string enabler, bool animLengthToRoF = false, float customLength = 0.0f)
	{
        ChangeState(stateID, enabler, AnimationPlayType.NONE, animLengthToRoF, customLength);
	}

    public void ChangeState(ActorState stateID, string enabler, AnimationPlayType playType, bool animLengthToRoF = false, float customLength = 0.0f)
    {
        // Ensures entries are initialized and subscribed even if this runs before Unity calls
        // Start.
        this.Start();

        // Captured before the index changes, so StartState and the transition event can compare
        // the old entry with the new one.
        ASMAnimationState prevState = this.ActiveAnimationState;

        # region Set The New State
        for (int index = 0; index < this.states.Length; index++)
        {
            if (this.states[index].stateID == stateID)
            {
                // Ending the active entry may start a zero-delay completion timer for looping
                // clips, which later reaches NotifyStateDidEnd.
                if (this.ActiveAnimationState.EndState(this.states[index]))
                {
                    this._queuedState = null;
                    this._activeAnimationStateIndex = index;
                    // StartState runs before the slot fields below are updated. Its
                    // mixing-transform checks therefore see the slots as they were before this
                    // call.
                    this.ActiveAnimationState.StartState(prevState, enabler, playType, animLengthToRoF, customLength);
                    break;
                }
                else
                {
                    // Only actor-range requests (21–30) that differ from the active entry are
                    // queued. A refused ATTACK (11) is dropped, while a refused STUN (22) waits
                    // for the active entry to end.
                    if ((int)stateID > 20 && (int)stateID <= 30 && stateID != this.ActiveAnimationState.stateID)
                    {
                        this._queuedState = this.GetState(stateID);
                        this._queuedStateDuration = customLength;
                        this._queuedStateRoF = animLengthToRoF;
                        this._queuedStateEnabler = enabler;
                    }
                }
                // End it early...
                return;
            }
        }

        // Also reached when no entry matches stateID. The slot is then recorded without any
        // animation change, and the event receives the same entry twice.
        if ((int)stateID > 0 && (int)stateID <= 10)
        {
            this._moveStateIndex = this._activeAnimationStateIndex;
            this.moveState = stateID;
            this.moveStateString = string.Empty;
            // Fire Transition Event if there is a listener.
            if (this.onStateTransition != null) { this.onStateTransition(prevState, this.ActiveAnimationState); }
            this.currentStateType = ActorStateType.MOVEMENT;
        }
        else if ((int)stateID > 10 && (int)stateID <= 20)
        {
            this._actionStateIndex = this._activeAnimationStateIndex;
            this.actionState = stateID;
            this.actionStateString = string.Empty;
            // Fire Transition Event if there is a listener.
            if (this.onStateTransition != null) { this.onStateTransition(prevState, this.ActiveAnimationState); }
            this.currentStateType = ActorStateType.ACTION;
        }
        else if ((int)stateID > 20 && (int)stateID <= 30)
        {
            this._actorStateIndex = this._activeAnimationStateIndex;
            this.actorState = stateID;
            this.actorStateString = string.Empty;
            // Fire Transition Event if there is a listener.
            if (this.onStateTransition != null) { this.onStateTransition(prevState, this.ActiveAnimationState); }
            this.currentStateType = ActorStateType.ACTOR;
        }
        # endregion
    }

    /// <summary>
    /// Re-issues the slot's current state, preferring the enum half. Re-entering the same entry
    /// makes StartState treat it as a restart, so blend-type entries play at once.
    /// </summary>
    public void RefreshState(ActorStateType stateType)
    {
        if (stateType == ActorStateType.MOVEMENT)
        {
            if (this.moveState != ActorState.NONE)
            {
                this.ChangeState(this.moveState);
            }
            else if (this.moveStateString != string.Empty)
            {
                this.ChangeState(this.moveStateString, stateType);
            }
        }
        else if (stateType == ActorStateType.ACTION)
        {
            if (this.actionState != ActorState.NONE)
            {
                this.ChangeState(this.actionState);
            }
            else if (this.actionStateString != string.Empty)
            {
                this.ChangeState(this.actionStateString, stateType);
            }
        }
        else if (stateType == ActorStateType.ACTOR)
        {
            if (this.actorState != ActorState.NONE)
            {
                this.ChangeState(this.actorState);
            }
            else if (this.actorStateString != string.Empty)
            {
                this.ChangeState(this.actorStateString, stateType);
            }
        }
    }

    /// <summary>
    /// Returns the first entry with this enum ID, or null when none matches.
    /// </summary>
    public ASMAnimationState GetState(ActorState stateID)
    {
        for (int index = 0; index < this.states.Length; index++)
        {
            if (this.states[index].stateID == stateID)
            {
                return this.states[index];
            }
        }
        
        return null;
    }

    /// <summary>
    /// Both the name and the slot type must match, so a same-named entry of another type is not
    /// returned.
    /// </summary>
    public ASMAnimationState GetState(string stateID, ActorStateType stateType)
    {
        for (int index = 0; index < this.states.Length; index++)
        {
            if (this.states[index].stateIDString == stateID && this.states[index].stateIDType == stateType)
            {
                return this.states[index];
            }
        }

        return null;
    }

    public void ChangeState(string stateID, ActorStateType stateType)
    {
        ChangeState(stateID, stateType, string.Empty);
    }

    public void ChangeState(string stateID, ActorStateType stateType, string enabler)
    {
        ChangeState(stateID, stateType, enabler, AnimationPlayType.NONE, false, 0.0f);
    }

    /// <summary>
    /// Unlike the enum form, this returns without doing anything while the actor slot holds DEAD or
    /// a death string.
    /// </summary>
    public void ChangeState(string stateID, ActorStateType stateType, string enabler, AnimationPlayType playType, bool animLengthToRoF = false, float customLength = 0.0f)
    {
        this.Start();

        ASMAnimationState prevState = this.ActiveAnimationState;

        // If the actor is dead then ignore the ChangeState call and stay dead.
        if (this.actorState == ActorState.DEAD || DEATH_STATES.Contains(this.actorStateString))
        {
            return;
        }

        # region Set The New State
        for (int index = 0; index < this.states.Length; index++)
        {
            // The lookup matches on name only, ignoring stateType. The queue lookup below matches
            // on both name and type.
            if (this.states[index].stateIDString == stateID)
            {
                if (this.ActiveAnimationState.EndState(this.states[index]))
                {
                    this._queuedState = null;
                    this._activeAnimationStateIndex = index;
                    this.ActiveAnimationState.StartState(prevState, enabler, playType, animLengthToRoF, customLength);
                    // End it early...
                    break;
                }
                else
                {
                    // Only ACTOR-type requests that differ from the active entry's name are
                    // queued. Other refused requests are dropped.
                    if (stateType == ActorStateType.ACTOR && stateID != this.ActiveAnimationState.stateIDString)
                    {
                        this._queuedState = GetState(stateID, stateType);
                        this._queuedStateDuration = customLength;
                        this._queuedStateRoF = animLengthToRoF;
                        this._queuedStateEnabler = enabler;
                    }
                }    
                return;
            }
        }

        // Runs after a successful start or when no entry has this name. Only the requested type's
        // slot changes; NONE changes no slot.
        if (stateType == ActorStateType.MOVEMENT)
        {
            this._moveStateIndex = this._activeAnimationStateIndex;
            this.moveStateString = stateID;
            this.moveState = ActorState.NONE;
        }
        if (stateType == ActorStateType.ACTION)
        {
            this._actionStateIndex = this._activeAnimationStateIndex;
            this.actionStateString = stateID;
            this.actionState = ActorState.NONE;
        }
        if (stateType == ActorStateType.ACTOR)
        {
            this._actorStateIndex = this._activeAnimationStateIndex;
            this.actorStateString = stateID;
            this.actorState = ActorState.NONE;
        }
        // Fire Transition Event if there is a listener.
        if (this.onStateTransition != null) { this.onStateTransition(prevState, this.ActiveAnimationState); }
        this.currentStateType = stateType;
        # endregion
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws on unknown names. It also accepts numeric text, so
    /// "22" parses to STUN just as "STUN" does.
    /// </summary>
    public void ChangeStateMessage(string stateID)
    {
        ActorState state = (ActorState)System.Enum.Parse(typeof(ActorState), stateID);
        this.ChangeState(state);
    }

    /// <summary>
    /// Subscribed to every entry, so any entry's timer ending runs this, not only the active one's.
    /// </summary>
    public void NotifyStateDidEnd(ActorStateType stateType)
    {
        // If there's a onStateEnd listener, notify it with the current state type.
		if (this.onStateEnd != null) { this.onStateEnd(stateType); }
		
		// If the actor is dead then ignore the ChangeState call and stay dead.
        bool queuedAllowed = true;
        // The death check is taken before clearing, so a dead actor never replays its queue.
        if (this.actorState == ActorState.DEAD || DEATH_STATES.Contains(this.actorStateString))
        {
            queuedAllowed = false;
        }
		
        // For Clearing Action And Actor States
        if (stateType == ActorStateType.ACTOR || stateType == ActorStateType.ACTION)
        {
            this.ClearLockedState(stateType);
        }
        // If there are any queued states, set it into motion.
        if (queuedAllowed && this._queuedState != null && this._queuedState.stateIDType != ActorStateType.NONE)
        {
            // Enum-identified queued entries use the enum route with the entry's configured play
            // type. String-identified ones pass their own playType explicitly. The queue is
            // emptied only if the replayed start succeeds.
            if (this._queuedState.stateID != ActorState.NONE)
            {
                this.ChangeState(this._queuedState.stateID, this._queuedStateEnabler, this._queuedStateRoF, this._queuedStateDuration);
            }
            else
            {
                this.ChangeState(this._queuedState.stateIDString, this._queuedState.stateIDType, this._queuedStateEnabler, this._queuedState.playType, this._queuedStateRoF, this._queuedStateDuration);
            }
        }
    }
    #endregion
}

/// <summary>
/// Configuration and runtime state for one animation state. It is a plain serializable class, not a
/// component, so its timers run through CoroutineManager.Instance.
/// </summary>
[System.Serializable]
public class ASMAnimationState
{
    #region Nested Classes
    [System.Serializable]
    public class ASMConditionalAnim
    {
        [System.Serializable]
        public class ChildAnimation
        {
            public Animation childAnimation;
            public AnimationClip childAnimClip;
        }

        public AnimationClip animClip;
        /// <summary>
        /// Not saved by Unity serialization, so it stays false unless set at runtime. When true
        /// together with useChildAnim, the mixing methods skip this entry.
        /// </summary>
        [System.NonSerialized]
        public bool bypassChildrenInMixing = false;
        public bool useChildAnim = false;
        public ChildAnimation[] childAnims = new ChildAnimation[0];
        public string enabler = string.Empty;
        public StringMessage onPlayMessage = new StringMessage();

    }
    #endregion

    #region Inspector-Assigned Variables
    /// <summary>
    /// Matched by the enum ChangeState and GetState. NotifyStateDidEnd treats NONE here as
    /// string-identified.
    /// </summary>
    public ActorStateMachine.ActorState stateID;
    /// <summary>
    /// Decides which slot's activity StartState checks for mixing and is reported in onStateEnd.
    /// The string GetState also matches on it.
    /// </summary>
    public ActorStateMachine.ActorStateType stateIDType;
    public string stateIDString = string.Empty;
    public Animation actorAnimation;
    public AnimationClip defaultAnim;
    /// <summary>
    /// Clip chosen by the last StartState; null when no conditional matched and the default is not
    /// used.
    /// </summary>
    private AnimationClip activeAnim;
    public bool useDefaultAnim;
    public bool useRandomDefault;
    /// <summary>
    /// When set, a non-looping entry refuses EndState until its completion timer clears _isLocked.
    /// </summary>
    public bool lockState;
    public WrapMode wrapMode = WrapMode.Once;
    public float defaultSpeed = 1.0f;
    public ActorStateMachine.AnimationPlayType playType;
    /// <summary>
    /// Fade time in seconds used by CROSSFADE and BLEND.
    /// </summary>
    public float transitionTime = 0.25f;
    public bool allowMixTransformToggling = true;
    public int layer = 0;
    /// <summary>
    /// Searched in order; the first one whose enabler matches wins.
    /// </summary>
    public ASMConditionalAnim[] conditionalAnims = new ASMConditionalAnim[0];
    public bool mixRecursive = true;
    public Transform[] mixTransforms = new Transform[0];
    public StringMessage onActivityCompleteMessage = new StringMessage();
    #endregion

    #region Component Variables
    private string _lastEnablerUsed = string.Empty;
    private ActorStateMachine _stateMachine;
    /// <summary>
    /// Lets AddMixingTransforms and RemoveMixingTransforms each run only once between calls to the
    /// other.
    /// </summary>
    private bool _didSetMixTransforms = false;
    private bool _isLocked = false;
    /// <summary>
    /// Generation counter. Each non-looping play increments it and gives the new value to its
    /// timer, which acts only if no later play has happened.
    /// </summary>
    private int _coroutineIndexer = 0;
    private List<ASMConditionalAnim> _activeChildAnimations = new List<ASMConditionalAnim>();
    #endregion

    #region Events
    public event Action<ActorStateMachine.ActorStateType> onStateEnd;
    #endregion

    #region Get/Set
    public bool Locked { get { return this._isLocked; } }
    #endregion

    #region Instance Methods
    /// <summary>
    /// The random default is picked before mixing transforms are added, so the chosen clip receives
    /// them too.
    /// </summary>
    public void Initialize(ActorStateMachine controller)
    {
        this._stateMachine = controller;

        if (this.useRandomDefault && this.conditionalAnims.Length > 0)
        {
            this.SetRandomDefault();
        }

        this.AddMixingTransforms();
    }

    /// <summary>
    /// Adds every mix transform to each distinct conditional clip name, then to the default clip
    /// unless a conditional already uses the same clip. Entries with useChildAnim and
    /// bypassChildrenInMixing set are skipped.
    /// </summary>
    public void AddMixingTransforms()
    {
        if (!this._didSetMixTransforms)
        {
            this._didSetMixTransforms = true;

            ASMConditionalAnim conditional = null;
            List<string> animations = new List<string>();
            for (int index = 0; index < this.conditionalAnims.Length; index++)
            {
                conditional = this.conditionalAnims[index];
                if (conditional.useChildAnim && conditional.bypassChildrenInMixing)
                {
                    continue;
                }
                if (conditional != null)
                {
                    bool do_break = false;
                    // The animations list removes duplicates when several conditionals share a
                    // clip. A name is recorded only after a transform was added, so with no
                    // mixTransforms nothing is recorded.
                    if (animations.Contains(conditional.animClip.name))
                    {
                        do_break = true;
                    }
                    if (!do_break)
                    {
                        for (int i = 0; i < this.mixTransforms.Length; i++)
                        {
                            if (this.actorAnimation != null)
                            {
                                this.actorAnimation[conditional.animClip.name].AddMixingTransform(this.mixTransforms[i], this.mixRecursive);
                                if (!animations.Contains(conditional.animClip.name))
                                {
                                    animations.Add(conditional.animClip.name);
                                }
                            }
                        }
                    }
                }
            }
            // The default clip is handled separately, and only if no conditional already covers
            // the same clip name.
            if (this.defaultAnim != null)
            {
                bool do_break = false;
                for (int d = 0; d < this.conditionalAnims.Length; d++)
                {
                    if (this.conditionalAnims[d].animClip.name == this.defaultAnim.name)
                    {
                        do_break = true;
                        break;
                    }
                }
                if (!do_break)
                {
                    for (int i = 0; i < this.mixTransforms.Length; i++)
                    {
                        if (this.actorAnimation != null)
                        {
                            this.actorAnimation[this.defaultAnim.name].AddMixingTransform(this.mixTransforms[i], this.mixRecursive);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirror of AddMixingTransforms that removes the same transforms from the same clips and
    /// re-arms the add path.
    /// </summary>
    public void RemoveMixingTransforms()
    {
        if (this._didSetMixTransforms)
        {
            this._didSetMixTransforms = false;

            ASMConditionalAnim conditional = null;
            List<string> animations = new List<string>();
            for (int index = 0; index < this.conditionalAnims.Length; index++)
            {
                conditional = this.conditionalAnims[index];
                if (conditional.useChildAnim && conditional.bypassChildrenInMixing)
                {
                    continue;
                }
                if (conditional != null)
                {
                    bool do_break = false;
                    if (animations.Contains(conditional.animClip.name))
                    {
                        do_break = true;
                    }
                    if (!do_break)
                    {
                        for (int i = 0; i < this.mixTransforms.Length; i++)
                        {
                            if (this.actorAnimation != null)
                            {
                                this.actorAnimation[conditional.animClip.name].RemoveMixingTransform(this.mixTransforms[i]);
                                if (!animations.Contains(conditional.animClip.name))
                                {
                                    animations.Add(conditional.animClip.name);
                                }
                            }
                        }
                    }
                }
            }
            if (this.defaultAnim != null)
            {
                bool do_break = false;
                for (int d = 0; d < this.conditionalAnims.Length; d++)
                {
                    if (this.conditionalAnims[d].animClip.name == this.defaultAnim.name)
                    {
                        do_break = true;
                        break;
                    }
                }
                if (!do_break)
                {
                    for (int i = 0; i < this.mixTransforms.Length; i++)
                    {
                        if (this.actorAnimation != null)
                        {
                            this.actorAnimation[this.defaultAnim.name].RemoveMixingTransform(this.mixTransforms[i]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound. With three conditionals, the index is 0, 1
    /// or 2. Initialize calls it only when the array is non-empty.
    /// </summary>
    public void SetRandomDefault()
    {
        int rand = UnityEngine.Random.Range(0, this.conditionalAnims.Length);
        this.defaultAnim = this.conditionalAnims[rand].animClip;
    }

    /// <summary>
    /// Stops and rewinds every child Animation of the recorded conditionals, then empties the
    /// record.
    /// </summary>
    public void StopChildAnimations()
    {
        for (int index = 0; index < this._activeChildAnimations.Count; index++)
        {
            for (int i = 0; i < this._activeChildAnimations[index].childAnims.Length; i++)
            {
                this._activeChildAnimations[index].childAnims[i].childAnimation.Stop();
                this._activeChildAnimations[index].childAnims[i].childAnimation.Rewind();
            }
        }
        this._activeChildAnimations.Clear();
    }

    public void StartState(ASMAnimationState prevState, string enabler, ActorStateMachine.AnimationPlayType playType, bool animLengthToRoF, float customLength)
    {
        ASMConditionalAnim conditional = null;

        // A playType of NONE means the state's own configured playType is used.
        if (playType == ActorStateMachine.AnimationPlayType.NONE)
        {
            playType = this.playType;
        }
        // A looping clip starts no completion timer to clear the lock, so only other states lock.
        if (this.lockState && this.wrapMode != WrapMode.Loop)
        {
            this._isLocked = true;
        }

        // Cleared first so a stale clip from a previous play is never reused when nothing matches
        // now.
        this.activeAnim = null;
        this._lastEnablerUsed = enabler;
        // An empty enabler selects the first conditional whose enabler is also empty.
        for (int index = 0; index < this.conditionalAnims.Length; index++)
        {
            if (this.conditionalAnims[index].enabler == enabler)
            {
                conditional = this.conditionalAnims[index];
                this.activeAnim = conditional.animClip;
                break;
            }
        }
        // Without useDefaultAnim, an unmatched enabler leaves activeAnim null. No clip plays, and
        // the state ends through a zero or custom-length timer instead.
        if (this.useDefaultAnim && this.activeAnim == null)
        {
            conditional = null;
            this.activeAnim = this.defaultAnim;
        }

        if (customLength > 0.0f && animLengthToRoF)
        {
            if (this.activeAnim != null && this.actorAnimation != null)
            {
                // Speed is scaled so the clip fits customLength. A 2-second clip with customLength
                // 0.5 plays at speed 4 and ends as the completion timer fires.
                this.actorAnimation[this.activeAnim.name].speed = this.actorAnimation[this.activeAnim.name].length / customLength;
            }
        }
        else if (this.activeAnim != null)
        {
            if (this.actorAnimation != null && this.actorAnimation[this.activeAnim.name] != null)
            {
                this.actorAnimation[this.activeAnim.name].speed = this.defaultSpeed;
            }
        }

        // Checks the configured playType, not the one passed in. A blend-type entry reached with a
        // new non-empty enabler is forced to an instant blend.
        if (!String.IsNullOrEmpty(this._lastEnablerUsed) && this._lastEnablerUsed != prevState._lastEnablerUsed)
        {
            if (this.playType == ActorStateMachine.AnimationPlayType.BLEND || this.playType == ActorStateMachine.AnimationPlayType.BLEND_IMMEDIATE)
            {
                playType = ActorStateMachine.AnimationPlayType.BLEND_IMMEDIATE;
            }
        }
        // Only a restart of this very state entry counts as the same state.
        if (prevState == this)
        {
            if (this.playType == ActorStateMachine.AnimationPlayType.BLEND || this.playType == ActorStateMachine.AnimationPlayType.BLEND_IMMEDIATE)
            {
                playType = ActorStateMachine.AnimationPlayType.BLEND_IMMEDIATE;
            }
        }

        if (this.activeAnim != null && this.actorAnimation != null && this.actorAnimation[this.activeAnim.name] != null)
        {
            // Puts the clip on this entry's layer before it is played or blended.
            this.actorAnimation[this.activeAnim.name].layer = this.layer;
        }

        if (this.allowMixTransformToggling)
        {
            // Removes mixing transforms when no other slot is active, so the clip can drive the
            // whole rig. Adds them back when another slot is active, so the clip only affects
            // mixTransforms. For action and actor entries, a movement slot holding IDLE counts as
            // inactive.
            switch (this.stateIDType)
            {
                case ActorStateMachine.ActorStateType.MOVEMENT:
                    if (!this._stateMachine.IsActive(ActorStateMachine.ActorStateType.ACTION) && !this._stateMachine.IsActive(ActorStateMachine.ActorStateType.ACTOR))
                    {
                        this.RemoveMixingTransforms();
                    }
                    else
                    {
                        this.AddMixingTransforms();
                    }
                    break;
                case ActorStateMachine.ActorStateType.ACTION:
                    if (!this._stateMachine.IsActive(ActorStateMachine.ActorStateType.MOVEMENT, ActorStateMachine.ActorState.IDLE) && !this._stateMachine.IsActive(ActorStateMachine.ActorStateType.ACTOR))
                    {
                        this.RemoveMixingTransforms();
                    }
                    else
                    {
                        this.AddMixingTransforms();
                    }
                    break;
                case ActorStateMachine.ActorStateType.ACTOR:
                    if (!this._stateMachine.IsActive(ActorStateMachine.ActorStateType.MOVEMENT, ActorStateMachine.ActorState.IDLE) && !this._stateMachine.IsActive(ActorStateMachine.ActorStateType.ACTION))
                    {
                        this.RemoveMixingTransforms();
                    }
                    else
                    {
                        this.AddMixingTransforms();
                    }
                    break;
            }
        }

        if (this.actorAnimation != null)
        {
            if (this.activeAnim != null && this.actorAnimation[this.activeAnim.name] != null)
            {
                // Checked before any play call, while isPlaying reflects the old clip. This fires
                // the message for play types whose branch below does not fire it, such as
                // BLEND_IMMEDIATE.
                if (conditional != null && conditional.onPlayMessage != null && this.actorAnimation.isPlaying && playType != ActorStateMachine.AnimationPlayType.INTERRUPT && playType != ActorStateMachine.AnimationPlayType.CROSSFADE && playType != ActorStateMachine.AnimationPlayType.BLEND)
                {
                    conditional.onPlayMessage.Call();
                }
                // Set on the clip's AnimationState before playing, so a play that follows uses
                // this entry's wrap mode.
                this.actorAnimation[this.activeAnim.name].wrapMode = this.wrapMode;
                if (this.actorAnimation.isPlaying)
                {
                    // INTERRUPT stops the previous entry's clip by name, then restarts this clip
                    // and stops every other clip.
                    if (playType == ActorStateMachine.AnimationPlayType.INTERRUPT)
                    {
                        if (prevState != null && prevState.activeAnim != null)
                        {
                            this.actorAnimation.Stop(prevState.activeAnim.name);
                        }
                        this.actorAnimation.Play(this.activeAnim.name, PlayMode.StopAll);
                        if (conditional != null && conditional.onPlayMessage != null)
                        {
                            conditional.onPlayMessage.Call();
                        }
                    }
                    else if (playType == ActorStateMachine.AnimationPlayType.CROSSFADE)
                    {
                        // Restores the previous entry's mixing transforms before the fade, as long
                        // as it played a different clip and toggling is allowed.
                        if (prevState != null && prevState.activeAnim != null && prevState.activeAnim.name != this.activeAnim.name && this.allowMixTransformToggling)
                        {
                            prevState.AddMixingTransforms();
                        }
                        this.actorAnimation.CrossFade(this.activeAnim.name, this.transitionTime, PlayMode.StopAll);
                        if (conditional != null && conditional.onPlayMessage != null)
                        {
                            conditional.onPlayMessage.Call();
                        }
                    }
                    else if (playType == ActorStateMachine.AnimationPlayType.BLEND)
                    {
                        if (prevState != null && prevState.activeAnim != null && prevState.activeAnim.name != this.activeAnim.name)
                        {
                            // The previous clip is pinned at full weight. This clip is stopped so
                            // it restarts from the beginning, then faded up over transitionTime.
                            this.actorAnimation[prevState.activeAnim.name].weight = 1;
                        }
                        this.actorAnimation.Stop(this.activeAnim.name);
                        this.actorAnimation.Blend(this.activeAnim.name, 999, this.transitionTime);
                        if (conditional != null && conditional.onPlayMessage != null)
                        {
                            conditional.onPlayMessage.Call();
                        }
                    }
                    else if (playType == ActorStateMachine.AnimationPlayType.BLEND_IMMEDIATE)
                    {
                        if (prevState != null && prevState.activeAnim != null && prevState.activeAnim.name != this.activeAnim.name)
                        {
                            this.actorAnimation[prevState.activeAnim.name].weight = 1;
                        }
                        this.actorAnimation.Stop(this.activeAnim.name);
                        // Same as BLEND but with zero fade time, so the new weight applies at
                        // once.
                        this.actorAnimation.Blend(this.activeAnim.name, 999, 0.0f);
                    }
                }
                else
                {
                    // Nothing was playing, so the clip starts outright and the message fires
                    // before it.
                    if (conditional != null && conditional.onPlayMessage != null)
                    {
                        conditional.onPlayMessage.Call();
                    }
                    this.actorAnimation.Play(this.activeAnim.name, PlayMode.StopAll);
                }
                // Each configured child Animation is stopped and then plays its own clip from the
                // start; null children are skipped.
                if (conditional != null && conditional.useChildAnim)
                {
                    for (int i = 0; i < conditional.childAnims.Length; i++)
                    {
                        if (conditional.childAnims[i].childAnimation != null)
                        {
                            conditional.childAnims[i].childAnimation.Stop();
                            conditional.childAnims[i].childAnimation.Play(conditional.childAnims[i].childAnimClip.name, PlayMode.StopAll);
                        }
                    }
                }
                if (this.wrapMode != WrapMode.Loop)
                {
                    // The indexer is increased and passed to the timer, so an earlier timer does
                    // nothing once the state has been played again.
                    this._coroutineIndexer++;
                    // A positive customLength sets the timer; otherwise the clip's length does.
                    // Without animLengthToRoF, the clip still plays at defaultSpeed while the
                    // timer uses customLength.
                    if (customLength > 0.0f)
                    {
                        CoroutineManager.Instance.StartCoroutine(this.OnActivityComplete(customLength, this._coroutineIndexer));
                    }
                    else
                    {
                        CoroutineManager.Instance.StartCoroutine(this.OnActivityComplete(this.activeAnim.length, this._coroutineIndexer));
                    }
                }
            }
            else if (customLength > 0.0f)
            {
                // No clip was played, so this timer has no generation check. It ends the state
                // after customLength or a zero wait. When actorAnimation is null, no timer starts
                // at all.
                CoroutineManager.Instance.StartCoroutine(this.OnActivityComplete(customLength));
            }
            else
            {
                CoroutineManager.Instance.StartCoroutine(this.OnActivityComplete(0.0f));
            }
        }
    }

    /// <summary>
    /// Refuses only while lockState and _isLocked are both set. A looping entry has no timer of its
    /// own, so it starts a zero-delay completion here, whose callback runs after the switch.
    /// </summary>
    public bool EndState(ASMAnimationState newState)
    {
        if (this.lockState)
        {
            if (this._isLocked)
            {
                return false;
            }
            else
            {
                if (this.wrapMode == WrapMode.Loop)
                {
                    CoroutineManager.Instance.StartCoroutine(this.OnActivityComplete(0.0f));
                }

                return true;
            }
        }
        else
        {
            if (this.wrapMode == WrapMode.Loop)
            {
                CoroutineManager.Instance.StartCoroutine(this.OnActivityComplete(0.0f));
            }

            return true;
        }
    }
    #endregion

    #region Coroutines & Yield Instructions
    /// <summary>
    /// Unconditional completion: it unlocks the entry, raises onStateEnd with this entry's type,
    /// then calls the completion message.
    /// </summary>
    private IEnumerator OnActivityComplete(float delay)
    {
        yield return new WaitForSeconds(delay);

        this._isLocked = false;
		
		if (this.onStateEnd != null) { this.onStateEnd(this.stateIDType); }
        this.onActivityCompleteMessage.Call();
    }

    /// <summary>
    /// Acts only if no later play has bumped the counter. A 1-second play at t=0 gets generation 1;
    /// a replay at t=0.5 gets 2. The first timer then does nothing at t=1, and the second ends the
    /// state at t=1.5.
    /// </summary>
    private IEnumerator OnActivityComplete(float delay, int indexer)
    {
        yield return new WaitForSeconds(delay);

        if (this._coroutineIndexer == indexer)
        {
            this._isLocked = false;

            if (this.onStateEnd != null) { this.onStateEnd(this.stateIDType); }
            this.onActivityCompleteMessage.Call();
        }
    }
    #endregion
}
