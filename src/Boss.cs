/*
 * Drives a boss through a looping list of scripted actions: each frame, once the previous action
 * reports finished and the boss is neither dead nor paused, Update plays the next ID from the base
 * or super sequence and wraps that index at the end. Each action handler sets _isActionFinished
 * back to true, which lets the next one start; the pause action instead holds the loop through
 * _isPaused for two seconds. Health changes are clamped to maxHealth, mirrored to BossManager for
 * the UI, and call Kill when they reach zero during play.
 */
using UnityEngine;
using System.Collections;

public class Boss : MonoBehaviour {
    public enum e_BossState{Base, Super};

    public enum e_SequenceIDs {P, S, D, R, a, b, c, d, f};
    /*
        P - Pause
        S - Player Support
        D - Drops
        R - Return to Base State
    */

    [SerializeField] [HideInInspector] protected int _fodderToSpawn = 0; //How many fodder to spawn before pause

    [SerializeField] [HideInInspector] protected int _health = 100;

	protected int _baseSequenceIndex = 0;
	protected int _superSequenceIndex = 0;

    protected bool _isDead = false;
	protected bool _isActive = true;
	protected bool _isPaused = false;
    /// <summary>
    /// Starts true so Update begins the first action on its first frame; each action must set it
    /// back to true or the sequence stops.
    /// </summary>
    protected bool _isActionFinished = true;
    protected int _numActions = 0;

    protected e_BossState _bossState = e_BossState.Base;

	public int maxHealth = 100;
    public int supportFodderCap = 10; //Max fodder to spawn per support sequence
	public int minExtraDrop = 1;
	public int maxExtraDrop = 3;
    public float puppetSmashDamage = 25f;


	public ActorStateMachine stateController;
    
    public e_SequenceIDs[] baseSequence = new e_SequenceIDs[0];
    public e_SequenceIDs[] superSequence = new e_SequenceIDs[0];

    public GameObject[] fodderSpawners = new GameObject[0];

    [ExposeProperty]
    public virtual int NumActions {
        get{ return(_numActions); }
        set{ _numActions = value; }
    }

    [ExposeProperty]
    public virtual bool isActionFinished {
        get{ return(_isActionFinished); }
        set{ _isActionFinished = value; }
    }

    [ExposeProperty]
    public virtual int Health {
        get { return(_health); }
        set
        {
            // Outside play mode, as with inspector edits through ExposeProperty, the value is
            // stored without killing the boss; in both cases values above maxHealth are lowered to
            // it, while negative values are kept.
            if(Application.isPlaying == true)   //Only hurt boss if game is running
            {
                if(value < _health)
                {
                    _health = value;
                }
                else
                {
                    _health = value;
                }
            }
            else
            {
                _health = value;
            }

            if(_health > maxHealth)
            {
                _health = maxHealth;
            }

            // Kill acts only the first time, so further damage after death sets IsBossDead again
            // but does not rerun DoKill.
            if(Application.isPlaying == true && _health <= 0)
            {
                BossManager.SceneInstance.IsBossDead = true;
                Kill();
            }

            // Update the UI health status to reflect the bosses.
            BossManager.SceneInstance.BossHealth = _health;
        }
    }

    public bool IsDead {
        get { return(_isDead); }
    }

    #region default unity code
    protected virtual void Start() {

        // Start overwrites any serialized _health and _fodderToSpawn, so the boss begins at
        // maxHealth, and registers itself with BossManager.
        _health = maxHealth;
        _fodderToSpawn = 0;

        BossManager.SceneInstance.BossInstance = this;
        BossManager.SceneInstance.BossHealth = _health;
        BossManager.SceneInstance.BossMaxHealth = maxHealth;
    }

    protected virtual void Update() {
        // The two indices advance independently, so switching state resumes each list where it
        // last stopped.
        if(!_isDead && !_isPaused && _isActionFinished && baseSequence.Length > 0)
        {           
            _isActionFinished = false;

            if(_bossState == e_BossState.Base)
            {
                PlaySequenceID(baseSequence[_baseSequenceIndex]);

                ++_baseSequenceIndex;

                if(_baseSequenceIndex >= baseSequence.Length)
                {
                    _baseSequenceIndex = 0;

                }
            }
            else
            {
                PlaySequenceID(superSequence[_superSequenceIndex]);

                ++_superSequenceIndex;

                if(_superSequenceIndex >= superSequence.Length)
                {
                    _superSequenceIndex = 0;
                }
            }
        }
    }
    #endregion

    public void Activate() {
        // _isActive starts true, so Activate does nothing until Deactivate has run once; the flag
        // keeps DoActivate and DoDeactivate from running twice in a row.
        if(!_isActive) {
            _isActive = true;
            DoActivate();
        }
    }

    public void Deactivate() {
        if(_isActive) {
            _isActive = false;
            DoDeactivate();
        }
    }

    public void Kill() {
        if(!_isDead) {
        	_isDead = true;

        	DoKill();
        }
    }

    protected virtual void DoKill() {

    }

    protected virtual void DoRevive() {
        Health = maxHealth;
        Activate();
    }

    protected virtual void DoActivate() {
        gameObject.SetActive(true);
    }

    protected virtual void DoDeactivate() {
        gameObject.SetActive(false);
    }

    protected IEnumerator ReleaseAfterDeath(float delay) {
        yield return new WaitForSeconds(delay);
        DoReleaseAfterDeath();
    }

    protected virtual void DoReleaseAfterDeath() {
        // The object may have been destroyed during the delay; a destroyed Unity object compares
        // equal to null, so this skips marking it.
        if(this != null) {
            DestructionManager.Instance.MarkForDestruction(gameObject);
        }
    }


    protected IEnumerator Pause(float delay)
	{
        // StartCoroutine runs this up to the first yield immediately, so _isPaused is already true
        // when the calling action sets _isActionFinished, and Update cannot start another action
        // during the wait.
        _isPaused = true;
        yield return new WaitForSeconds(delay);
        _isPaused = false;
    }

    protected IEnumerator FodderSpawnTimer()
    {
        yield return new WaitForSeconds(5f);      

    }

    protected virtual void PlaySequenceID(e_SequenceIDs sequenceID)
    {
        switch (sequenceID)
        {
            case e_SequenceIDs.P:
                {
                SequencePause();

                break;
                }
            case e_SequenceIDs.S:
                {
                SequencePlayerSupport();

                break;
                }

            case e_SequenceIDs.D:
                {
                SequenceExtrasDrop();

                break;
                }
            case e_SequenceIDs.R:
                {
                SequenceReturnBase();

                break;
                }
            //Unlimited Sequence IDs

            case e_SequenceIDs.a:
                {
                break;
                }
            case e_SequenceIDs.b:
                {
                break;
                }
            case e_SequenceIDs.c:
                {
                break;
                }
            case e_SequenceIDs.d:
                {
                    break;
                }
            case e_SequenceIDs.f:
                {
                    break;
                }
            default:
                {
                Logger.LogError("Invalid Sequence ID");
                break;
                }

        }
    }
    protected virtual void SequencePause()
        {
        CoroutineManager.Instance.StartCoroutine(Pause(2f));

        _isActionFinished = true;
    }

    protected virtual void SequencePlayerSupport()
    {
        // The timer only waits five seconds; the action reports finished right away, so the
        // sequence does not wait for it.
        CoroutineManager.Instance.StartCoroutine(FodderSpawnTimer());

      _isActionFinished = true;
    }

    protected virtual void SequenceExtrasDrop()
    {
        // Example with minExtraDrop 1 and maxExtraDrop 3: Random.value in 0..1 gives 1..3, floored
        // to 1 or 2, and 3 only when Random.value is exactly 1.
        int randNum = Mathf.FloorToInt((Random.value * (maxExtraDrop - minExtraDrop) + minExtraDrop));

        LootManager.SceneInstance.DropLootManual(randNum);  
    
        _isActionFinished = true;

    }
    protected virtual void SequenceReturnBase()
    {
        // Returning to base changes only the state: _baseSequenceIndex keeps the position it had
        // before.
        if(_bossState == e_BossState.Super) //This is this boss's sequence, Ignore this otherwise
        {
            _bossState = e_BossState.Base;
        }

        _isActionFinished = true;
    }

}
