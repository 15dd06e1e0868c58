using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds one slot each for movement, action and override; an active override blocks new movement
/// and action states, and starting an override ends both of those.
/// </summary>
[RequireComponent(typeof(FrameSnapAnimator))]
public class ASM : MonoBehaviour {

    public FrameSnapAnimator fsa;

    private ASM_State _activeMovementState;
    private ASM_State _activeActionState;
    private ASM_State _activeOverrideState;

    private bool initCalled;

    public event ASM_StateTransition onStateTransition;
    public event Action<ASM_State> onStateEnd;

    /// <summary>
    /// Lookups take the first entry whose type field matches, so two entries with the same type
    /// leave the later one unreachable.
    /// </summary>
    public ASM_State[] states = new ASM_State[0];

    public ASM_MovementStateType ActiveMoveStateType
    {
        // A null slot reads as NONE, so callers can compare against NONE instead of checking for
        // null.
        get { if (_activeMovementState != null) { return _activeMovementState.movementStateType; } else { return ASM_MovementStateType.NONE; } }
    }

    public ASM_ActionStateType ActiveActionStateType
    {
        get { if (_activeActionState != null) { return _activeActionState.actionStateType; } else { return ASM_ActionStateType.NONE; } }
    }

    public ASM_OverrideStateType ActiveOverrideStateType
    {
        get { if (_activeOverrideState != null) { return _activeOverrideState.overrideStateType; } else { return ASM_OverrideStateType.NONE; } }
    }

    private void Start()
    {
        Initialize();
    }

    private void Update()
    {
        // Every state is ticked each frame, not just the active ones, so a state's timer and lock
        // keep running until End resets them.
        foreach (ASM_State state in states)
        {
            state.Update();
        }
    }

    /// <summary>
    /// Safe to reach through StartState before Start runs; each state gets its back-reference here,
    /// and states with randomDefaultAction pick their default again on every call.
    /// </summary>
    public void Initialize()
    {
        initCalled = true;
        foreach (ASM_State state in states)
        {
            state.Initialize(this);
        }
    }

    ///<summary><para>Starts movement state</para><para>actionEnablers : list of action names that should be played.</para> :</summary>
    public bool StartState(ASM_MovementStateType movementStateType, params string[] actionEnablers)
    {
        return StartState(movementStateType, 0.0f, false, actionEnablers); 
    }

    ///<summary><para>Starts movement state</para><para>playWithoutOverride : should this state not override the active override state?</para> :</summary>
    public bool StartState(ASM_MovementStateType movementStateType, bool playWithoutOverride, params string[] actionEnablers)
    {
        return StartState(movementStateType, 0.0f, playWithoutOverride, actionEnablers);
    }

    ///<summary><para>Starts movement state</para><para>duration : how long should state be active for? negatives are forever</para> :</summary>
    public bool StartState(ASM_MovementStateType movementStateType, float duration, params string[] actionEnablers)
    {
        return StartState(movementStateType, duration, false, actionEnablers);
    }

    ///<summary><para>Starts movement state</para><para>duration : how long should state be active for? negatives are forever</para><para>playWithoutOverride : should this state not override the active override state?</para> :</summary>
    public bool StartState(ASM_MovementStateType movementStateType, float duration, bool playWithoutOverride = false, params string[] actionEnablers)
    {
        // StartState can be called from another component's Start before this one has run, so
        // states may not have their machine reference yet.
        if (!initCalled)
        {
            Initialize();
        }

        //Save reference to prev state so we can pass it to next state
        ASM_State prevState = _activeMovementState;

        //If active override state exits do nothing. still waiting for override to end
        if (_activeOverrideState != null)
        {
            return false;
        }

        //If we have an active state, deal with lock
        if (_activeMovementState != null)
        {
            //If we're locked and old state was more important exit
            if (_activeMovementState.Locked && movementStateType <= _activeMovementState.movementStateType)
            {
                return false;
            }

            //if we aren't playing without override, end old state
            if (!playWithoutOverride)
            {
                _activeMovementState.End();
            }
        }

        //Find correct new state
        ASM_State newState = null;
        // Matching only on movementStateType means an entry set up as an action or override state,
        // whose movement type is NONE, matches a request for NONE.
        for (int i = 0; i < states.Length; i++)
        {
            if (states[i].movementStateType == movementStateType)
            {
                newState = states[i];
                break;
            }
        }

        //if state exists, start it!
        if (newState != null)
        {
            //tell people waiting on transition
            if (onStateTransition != null)
            {
                // Listeners run before the slot changes and receive the previous state, which
                // may be null.
                onStateTransition(prevState, newState);
            }

            _activeMovementState = newState;
            // Start runs after the slot is set, so code it triggers that calls IsActive already
            // sees the new state.
            _activeMovementState.Start(prevState, duration, actionEnablers);

            return true;
        }

        return false;
    }

    ///<summary><para>Starts action state</para><para>actionEnablers : list of action names that should be played.</para> :</summary>
    public bool StartState(ASM_ActionStateType actionStateType, params string[] actionEnablers)
    {
        return StartState(actionStateType, 0.0f, false, actionEnablers);
    }

    ///<summary><para>Starts action state</para><para>playWithoutOverride : should this state not override the active override state?</para> :</summary>
    public bool StartState(ASM_ActionStateType actionStateType, bool playWithoutOverride, params string[] actionEnablers)
    {
        return StartState(actionStateType, 0.0f, playWithoutOverride, actionEnablers);
    }

    ///<summary><para>Starts action state</para><para>duration : how long should state be active for? negatives are forever</para> :</summary>
    public bool StartState(ASM_ActionStateType actionStateType, float duration, params string[] actionEnablers)
    {
        return StartState(actionStateType, duration, false, actionEnablers);
    }

    ///<summary><para>Starts action state</para><para>duration : how long should state be active for? negatives are forever</para><para>playWithoutOverride : should this state not override the active override state?</para> :</summary>
    public bool StartState(ASM_ActionStateType actionStateType, float duration, bool playWithoutOverride = false, params string[] actionEnablers)
    {
        if (!initCalled)
        {
            Initialize();
        }

        //Save reference to prev state so we can pass it to next state
        ASM_State prevState = _activeActionState;

        //If active override state exits do nothing. still waiting for override to end
        if (_activeOverrideState != null)
        {
            return false;
        }

        //If we have an active state, deal with lock
        if (_activeActionState != null)
        {
            //If we're locked and old state was more important exit
            if (_activeActionState.Locked && actionStateType <= _activeActionState.actionStateType)
            {
                return false;
            }

            //if we aren't playing without override, end old state
            if (!playWithoutOverride)
            {
                _activeActionState.End();
            }
        }

        //Find correct new state
        ASM_State newState = null;
        for (int i = 0; i < states.Length; i++)
        {
            if (states[i].actionStateType == actionStateType)
            {
                newState = states[i];
                break;
            }
        }

        //if state exists, start it!
        if (newState != null)
        {
            //tell people waiting on transition
            if (onStateTransition != null)
            {
                onStateTransition(prevState, newState);
            }

            _activeActionState = newState;
            _activeActionState.Start(prevState, duration, actionEnablers);

            return true;
        }

        return false;
    }

    ///<summary><para>Starts override state</para><para>actionEnablers : list of action names that should be played.</para> :</summary>
    public bool StartState(ASM_OverrideStateType overrideStateType, params string[] actionEnablers)
    {
        return StartState(overrideStateType, 0.0f, false, actionEnablers);
    }

    ///<summary><para>Starts override state</para><para>playWithoutOverride : should this state not override the active override state?</para> :</summary>
    public bool StartState(ASM_OverrideStateType overrideStateType, bool playWithoutOverride, params string[] actionEnablers)
    {
        return StartState(overrideStateType, 0.0f, playWithoutOverride, actionEnablers);
    }

    ///<summary><para>Starts override state</para><para>duration : how long should state be active for? negatives are forever</para> :</summary>
    public bool StartState(ASM_OverrideStateType overrideStateType, float duration, params string[] actionEnablers)
    {
        return StartState(overrideStateType, duration, false, actionEnablers);
    }

    ///<summary><para>Starts override state</para><para>duration : how long should state be active for? negatives are forever</para><para>playWithoutOverride : should this state not override the active override state?</para> :</summary>
    public bool StartState(ASM_OverrideStateType overrideStateType, float duration, bool playWithoutOverride, params string[] actionEnablers)
    {
        if (!initCalled)
        {
            Initialize();
        }

        //Save reference to prev state so we can pass it to next state
        ASM_State prevState = _activeOverrideState;

        //If we have an active state, deal with lock
        if (_activeOverrideState != null)
        {
            //If we're locked and old state was more important exit
            if (_activeOverrideState.Locked && overrideStateType <= _activeOverrideState.overrideStateType)
            {
                return false;
            }

            //if we aren't playing without override, end old state
            if (!playWithoutOverride)
            {
                _activeOverrideState.End();
            }
        }

        //Find correct new state
        ASM_State newState = null;
        for (int i = 0; i < states.Length; i++)
        {
            if (states[i].overrideStateType == overrideStateType)
            {
                newState = states[i];
                break;
            }
        }

        if (newState != null)
        {
            //Always end movement and action when overriding.
            if (_activeMovementState != null)
            {
                _activeMovementState.End();
            }

            if (_activeActionState != null)
            {
                _activeActionState.End();
            }

            //tell people waiting on transition
            if (onStateTransition != null)
            {
                onStateTransition(prevState, newState);
            }

            // Here Start runs before the slot is assigned, the reverse of the other overloads, so
            // during Start IsActive does not yet see the new override.
            newState.Start(prevState, duration, actionEnablers);
            _activeOverrideState = newState;
            return true;
        }

        return false;
    }

    public bool EndState(ASM_MovementStateType movementStateType)
    {
        if (_activeMovementState != null && _activeMovementState.movementStateType == movementStateType)
        {
            // The slot is cleared inside End through NotifyStateEnded, not here.
            _activeMovementState.End();
            return true;
        }

        return false;
    }

    public bool EndState(ASM_ActionStateType actionStateType)
    {
        if (_activeActionState != null && _activeActionState.actionStateType == actionStateType)
        {
            _activeActionState.End();
            return true;
        }

        return false;
    }

    public bool EndState(ASM_OverrideStateType overrideStateType)
    {
        if (_activeOverrideState != null && _activeOverrideState.overrideStateType == overrideStateType)
        {
            _activeOverrideState.End();
            return true;
        }

        return false;
    }

    public bool IsActive(ASM_ActorStateType stateType)
    {
        switch (stateType)
        {
            case ASM_ActorStateType.MOVEMENT:
                return _activeMovementState != null;
            case ASM_ActorStateType.ACTION:
                return _activeActionState != null;
            case ASM_ActorStateType.OVERRIDE:
                return _activeOverrideState != null;
            default:
                return false;
        }
    }

    public bool IsActive(ASM_MovementStateType movementStateType)
    {
        if (_activeMovementState == null)
        {
            return false;
        }
        return _activeMovementState.movementStateType == movementStateType;
    }

    public bool IsActive(ASM_ActionStateType actionStateType)
    {
        if (_activeActionState == null)
        {
            return false;
        }
        return _activeActionState.actionStateType == actionStateType;
    }

    public bool IsActive(ASM_OverrideStateType overrideStateType)
    {
        if (_activeOverrideState == null)
        {
            return false;
        }
        return _activeOverrideState.overrideStateType == overrideStateType;
    }

    public ASM_State GetState(ASM_MovementStateType movementStateType)
    {
        foreach (ASM_State state in states)
        {
            if (state.movementStateType == movementStateType)
            {
                return state;
            }
        }
        return null;
    }

    public ASM_State GetState(ASM_ActionStateType actionStateType)
    {
        foreach (ASM_State state in states)
        {
            if (state.actionStateType == actionStateType)
            {
                return state;
            }
        }
        return null;
    }

    public ASM_State GetState(ASM_OverrideStateType overrideStateType)
    {
        foreach (ASM_State state in states)
        {
            if (state.overrideStateType == overrideStateType)
            {
                return state;
            }
        }
        return null;
    }

    /// <summary>
    /// Called from ASM_State.End. A state that is not in any slot still fires onStateEnd, which
    /// happens when an old state is ended after being replaced.
    /// </summary>
    public void NotifyStateEnded(ASM_State state)
    {
        if (_activeMovementState == state)
        {
            _activeMovementState = null;
            
        }
        else if (_activeActionState == state)
        {
            _activeActionState = null;
        }
        else if (_activeOverrideState == state)
        {
            _activeOverrideState = null;
        }

        if (onStateEnd != null && state != null)
        {
            onStateEnd(state);
        }
    }

    public enum ASM_ActorStateType
    {
        NONE,
        ACTION,
        MOVEMENT,
        OVERRIDE,
    }

    public enum ASM_MovementStateType
    {
        NONE,
        IDLE,
        FREEMOVE
    }

    public enum ASM_ActionStateType
    {
        NONE,
        ATTACK,
        INTERACT,
    }

    public enum ASM_OverrideStateType
    {
        NONE,
        KNOCKBACK,
        STUN,
        /// <summary>
        /// The gaps in these values are deliberate priority levels used by the lock comparison.
        /// </summary>
        DEAD = 5,
        ENTER = 8,
        EXIT = 9,
    }

    public delegate void ASM_StateTransition(ASM_State prevState, ASM_State newState);

    [Serializable]
    public class ASM_Action
    {
        public string name = string.Empty;
        public StringMessage[] messages = new StringMessage[0];
        public string[] animations = new string[0];
    }

    [Serializable]
    public class ASM_Transition
    {
        public ASM_MovementStateType movementStateCondition;
        public ASM_ActionStateType actionStateCondition;
        public ASM_OverrideStateType overrideStateCondition;
        public ASM_Action action = new ASM_Action();
    }
    
    [Serializable]
    public class ASM_State
    {
        public ASM_ActorStateType stateType;

        public ASM_MovementStateType movementStateType;
        public ASM_ActionStateType actionStateType;
        public ASM_OverrideStateType overrideStateType;

        public bool useActionDuration = true;
        public bool autoEndAfterDuration = true;
        public bool useDurationForActionAnimSpeed = false;

        public bool randomDefaultAction = false;
        public string defaultAction = string.Empty;

        public ASM_Transition transitionFrom = new ASM_Transition();

        public ASM_Action[] actions = new ASM_Action[0];
        private float _speedMod = 1.0f;
        private ASM _stateMachine;
        private bool _locked = false;
        private float _lockDuration;
        private float _fullDuration;
        private float _timer = 0.0f;

        /// <summary>
        /// One extra frame at 48 fps, so the full duration runs just past the lock and the lock
        /// clears before auto-end. For example, a 0.5 s action gives a lock of 0.5 s and a full
        /// duration of about 0.5208 s.
        /// </summary>
        public static float DURATION_MOD = 1.0f / 48.0f;

        public bool Locked
        {
            get { return _locked; }
        }

        public float SpeedMod
        {
            get { return _speedMod; }
        }

        /// <summary>
        /// Can go negative if the timer overshoots within a frame, and is 0 when idle.
        /// </summary>
        public float TimeRemaining
        {
            get { return _fullDuration - _timer; }
        }

        public void Initialize(ASM actorStateMachine)
        {
            _stateMachine = actorStateMachine;
            //get random action if random
            if (randomDefaultAction)
            {
                // Throws if randomDefaultAction is set while actions is empty, because Range(0, 0)
                // returns 0.
                defaultAction = actions[UnityEngine.Random.Range(0, actions.Length)].name;
            }
        }

        public void Update()
        {
            // The timer only runs while a lock or a duration is pending. With an unlocked state
            // and zero durations it stays at 0 and never auto-ends.
            if (_locked || (_lockDuration > 0 && _timer < _lockDuration) || (_fullDuration > 0 && _timer < _fullDuration))
            {
                _timer += Time.deltaTime;
                if (_locked && _timer >= _lockDuration)
                {
                    _locked = false;
                }

                // With autoEndAfterDuration off, the state stays active after its time and the
                // timer keeps growing while it is still locked.
                if (_timer >= _fullDuration && autoEndAfterDuration)
                {
                    this.End();
                }
            }
        }

        public void Start(ASM_State prevState, params string[] actionEnablers)
        {
            Start(prevState, 0.0f, actionEnablers);
        }

        public void Start(ASM_State prevState, float duration, params string[] actionEnablers)
        {
            float lastActionLength = 0.0f;
            // A NONE condition acts as a wildcard, so the default transition, all NONE, fires for
            // any previous state.
            if (transitionFrom != null && prevState != null)
            {
                if (((prevState.movementStateType == transitionFrom.movementStateCondition) || transitionFrom.movementStateCondition == ASM_MovementStateType.NONE) &&
                    ((prevState.actionStateType == transitionFrom.actionStateCondition) || transitionFrom.actionStateCondition == ASM_ActionStateType.NONE) &&
                    ((prevState.overrideStateType == transitionFrom.overrideStateCondition) || transitionFrom.overrideStateCondition == ASM_OverrideStateType.NONE))
                {
                    //we're transitioning from correct state, do action
                    lastActionLength = this.GetActionLength(transitionFrom.action);
                    DoAction(transitionFrom.action);
                }
            }

            // With a zero or negative duration the length comes from the animations. With
            // useActionDuration off there is no timing at all, so the state lasts until it is
            // ended.
            if (duration <= 0)
            {
                if (useActionDuration)
                {
                    float maxActionLength = 0.0f;
                    bool actionDoAction = false;
                    foreach (ASM_Action action in this.actions)
                    {
                        // No break here, unlike the other branches, so an enabler listed twice
                        // plays that action twice.
                        foreach (string actionEnabler in actionEnablers)
                        {
                            if (action.name == actionEnabler)
                            {
                                if (lastActionLength > 0)
                                {
                                    CoroutineManager.Instance.StartCoroutine(this.DoActionDelayed(action, lastActionLength));
                                }
                                else
                                {
                                    DoAction(action);
                                }

                                actionDoAction = true;

                                //if I am longer than everything which I have done, this is the new max
                                float length = this.GetActionLength(action, false);
                                if (length > maxActionLength)
                                {
                                    maxActionLength = length;
                                }
                            }
                        }
                    }

                    //If no action did anything, do default action.
                    if (!actionDoAction)
                    {
                        ASM_Action defaultAct = GetAction(defaultAction);
                        if (defaultAct != null)
                        {
                            // The default action uses the raw clip length, ignoring speed. Its
                            // lock equals the full duration, so the lock and auto-end clear on the
                            // same frame.
                            _fullDuration = this.GetActionLength(defaultAct) + lastActionLength + DURATION_MOD;
                            _lockDuration = _fullDuration;

                            if (lastActionLength > 0)
                            {
                                CoroutineManager.Instance.StartCoroutine(this.DoActionDelayed(defaultAct, lastActionLength));
                            }
                            else
                            {
                                DoAction(defaultAct);
                            }
                        }
                    }
                    else
                    {
                        // For example, a 0.5 s action after a 0.25 s transition gives a lock of
                        // 0.75 s and a full duration of about 0.7708 s.
                        this._fullDuration = maxActionLength + lastActionLength + DURATION_MOD;
                        this._lockDuration = maxActionLength + lastActionLength;
                    }

                    // Locked even when nothing played. Then both durations stay 0 and Update never
                    // unlocks the state, so it can only be replaced by a higher type or ended
                    // directly.
                    _locked = true;
                }
                else
                {
                    bool actionDoAction = false;
                    foreach (ASM_Action action in this.actions)
                    {
                        foreach (string actionEnabler in actionEnablers)
                        {
                            if (action.name == actionEnabler)
                            {
                                if (lastActionLength > 0)
                                {
                                    CoroutineManager.Instance.StartCoroutine(this.DoActionDelayed(action, lastActionLength));
                                }
                                else
                                {
                                    DoAction(action);
                                }

                                actionDoAction = true;

                                break;
                            }
                        }
                    }

                    //If no action did anything, do default action.
                    if (actionDoAction == false)
                    {
                        ASM_Action defaultAct = GetAction(defaultAction);
                        if (defaultAct != null)
                        {
                            if (lastActionLength > 0)
                            {
                                CoroutineManager.Instance.StartCoroutine(this.DoActionDelayed(defaultAct, lastActionLength));
                            }
                            else
                            {
                                DoAction(defaultAct);
                            }
                        }
                    }
                }
            }
            else if (duration > 0)
            {
                // An explicit duration overrides the animation lengths for locking and timing.
                this._lockDuration = duration;
                this._fullDuration = duration + DURATION_MOD;
                _locked = true;

                float maxActionLength = 0.0f;
                bool actionDoAction = false;
                foreach (ASM_Action action in this.actions)
                {
                    foreach (string actionEnabler in actionEnablers)
                    {
                        if (action.name == actionEnabler)
                        {
                            if (lastActionLength > 0)
                            {
                                CoroutineManager.Instance.StartCoroutine(this.DoActionDelayed(action, lastActionLength));
                            }
                            else
                            {
                                DoAction(action);
                            }
                            actionDoAction = true;

                            //if I am longer than everything which I have done, this is the new max
                            float length = this.GetActionLength(action);
                            if (length > maxActionLength)
                            {
                                maxActionLength = length;
                            }
                            break;
                        }
                    }
                }

                //if we're adjusting our duration, modify animation speeds here
                if (useDurationForActionAnimSpeed)
                {
                    // This is the clip length divided by the requested time. For example, a 1 s
                    // clip over a duration of 2 s gives a speed of about 0.49. Speeds are set
                    // after the clips have started, and End sets them back to 1.
                    _speedMod = maxActionLength / _fullDuration;
                    foreach (string actionEnabler in actionEnablers)
                    {
                        this.SetActionAnimSpeed(_speedMod, actionEnabler);
                    }
                }

                //If no action did anything, do default action.
                if (!actionDoAction)
                {
                    ASM_Action defaultAct = GetAction(defaultAction);
                    if (defaultAct != null)
                    {
                        if (lastActionLength > 0)
                        {
                            CoroutineManager.Instance.StartCoroutine(this.DoActionDelayed(defaultAct, lastActionLength));
                        }
                        else
                        {
                            DoAction(defaultAct);
                        }
                    }
                }
            }
        }

        public void End()
        {
            //End transition action
            foreach (string animation in transitionFrom.action.animations)
            {
                // No null check on the machine or fsa here, unlike the loop below, so End throws
                // if it runs before Initialize.
                _stateMachine.fsa.Stop(animation);
            }

            //End actions
            foreach (ASM_Action action in this.actions)
            {
                foreach (string animation in action.animations)
                {
                    if (_stateMachine && _stateMachine.fsa)
                    {
                        _stateMachine.fsa.Stop(animation);
                    }
                }
            }

            //Reset
            if (this._speedMod != 1.0f)
            {
                foreach (ASM_Action action in this.actions)
                {
                    this.SetActionAnimSpeed(1.0f, action.name);
                }
            }
            this._timer = 0.0f;
            this._speedMod = 1.0f;
            this._lockDuration = 0;
            this._fullDuration = 0.0f;
            this._locked = false;

            if (_stateMachine)
            {
                // Skipped when there is no machine, so the ASM keeps a stale active slot.
                _stateMachine.NotifyStateEnded(this);
            }
        }

        public ASM_Action GetAction(string name)
        {
            foreach (ASM_Action action in actions)
            {
                if (action.name == name)
                {
                    return action;
                }
            }
            return null;
        }

        public float GetActionLength(ASM_Action action, bool absolute = true)
        {
            float maxLength = 0.0f;

            foreach (string animation in action.animations)
            {
                FrameSnapAnimator.FSA_Clip clip = _stateMachine.fsa.GetClip(animation);

                if (clip != null)
                {
                    float length = 0.0f;

                    if (absolute)
                    {
                        length = clip.clip.length;
                    }
                    else
                    {
                        // A zero clip speed gives infinity here.
                        length = clip.clip.length / clip.speed;
                    }

                    if (length > maxLength)
                    {
                        maxLength = length;
                    }
                }
            }

            return maxLength;
        }

        public void SetActionAnimSpeed(float speed, string actionEnabler)
        {
            foreach (ASM_Action action in this.actions)
            {
                if (action.name == actionEnabler)
                {
                    for (int i = 0; i < action.animations.Length; i++)
                    {
                        FrameSnapAnimator.FSA_Clip clip = _stateMachine.fsa.GetClip(action.animations[i]);
                        if (clip != null)
                        {
                            clip.speed = speed;
                        }
                    }
                }
            }
        }

        public void DoAction(ASM_Action action)
        {
            foreach (StringMessage message in action.messages)
            {
                message.Call();
            }

            bool playbackFailed = false;

            foreach (string animation in action.animations)
            {
                if (_stateMachine && _stateMachine.fsa)
                {
                    _stateMachine.fsa.Play(animation);
                }
                else
                {
                    // A failed playback schedules a retry one frame later. The retry resends the
                    // messages too and repeats every frame while fsa stays null.
                    playbackFailed = true;
                    Debug.LogError("Statemachine or FSA are null!");
                }
            }

            if (playbackFailed)
            {
                CoroutineManager.Instance.StartCoroutine(DelayActionOneFrame(action));
            }
        }

        private IEnumerator DelayActionOneFrame(ASM_Action action)
        {
            yield return new WaitForEndOfFrame();
            DoAction(action);
        }

        public IEnumerator DoActionDelayed(ASM_Action action, float delay)
        {
            yield return new WaitForSeconds(delay);

            //only do this action if my state is still currently active
            if (_stateMachine.IsActive(this.movementStateType) || _stateMachine.IsActive(this.actionStateType) || _stateMachine.IsActive(this.overrideStateType))
            {
                this.DoAction(action);
            }
        }
    }
}
