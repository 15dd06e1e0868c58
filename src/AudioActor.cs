/*
 * Every frame, once an AudioController instance exists, a player actor plays its movement clip
 * each time a step delay elapses while the input manager reports movement, and that delay is
 * longer while the active weapon is heavy. A zombie actor steps continuously at its own position
 * and, every fifteenth frame, starts a random grunt or growl unless that clip is already playing.
 * Damage and death sounds come from the ASM state-transition event subscribed in Start, which
 * reacts only to OVERRIDE states of type KNOCKBACK or DEAD. Start sets the delay, the random
 * source and the subscription, so it must run before any of these paths.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Plays footstep, damage, death and zombie vocal clips for one character. Clip names are the actor
/// name plus a suffix, e.g. "Talvebex" + "Movement" gives "TalvebexMovement".
/// </summary>
public class AudioActor : MonoBehaviour {

    /// <summary>
    /// The enum order must match GameActorsArray, because (int)actor indexes that array to build
    /// every clip name.
    /// </summary>
    public enum GameActor {Talvebex, Rae, LaDiabla, Slash, Zombie};
    public GameActor actor;
    public float walkingStepsPerSecond;
    public bool isPlayer;
    public bool isZombie;
    	
	private ASM _stateMachine = null;
	
	private float slowedStepsPerSecond;
	private float delay;
    private float timeElapse = 0;
    private bool isMoving = false;
    private string[] GameActorsArray = new string[] { "Talvebex", "Rae", "LaDiabla", "Slash", "Zombie" }; //This array to be used to map audio files together as a string.
    /// <summary>
    /// Indexed through the ZombieSounds enum, so its entries must stay in Grunts, Growls order; for
    /// example, a Zombie actor's growl clip is "ZombieGrowls".
    /// </summary>
    public string[] ZombieSoundsArray = new string[] { "Grunts", "Growls" };
    enum ZombieSounds { Grunts, Growls}
    
    private System.Random random;

    private int _frameCounter = 0;
    private int _frameSkip = 15;
	
	void Start()
	{
		random = new System.Random();

        // Despite its name this is a delay in seconds, not a rate: with walkingStepsPerSecond 2
        // the normal delay is 0.5 s and the heavy-weapon delay is 1.25 s. A zero rate gives
        // infinite delays, so no step clip would play.
        slowedStepsPerSecond = (2.5f)/walkingStepsPerSecond;
        delay = 1 / walkingStepsPerSecond;

        _stateMachine = gameObject.GetComponent<ASM>();

        //subscribe to the ASM state transition event
        _stateMachine.onStateTransition += PlayActorDamageEvent;
    }

    void Update()
    {
        _frameCounter++;

        ///Handle walk animation sound playing based on input manager based on if player is moving or not.
        if(SingletonMonoBehaviour<AudioController>.Instance != null)
        {
            if (isPlayer)
            {
                CheckWeapon();

                if (InputManager.SceneInstance.IsMoving)
                {
                    PlayActorMovement();
                }
                else if (!InputManager.SceneInstance.IsMoving)
                {
                    StopActorMovement();
                }
            }
            if (isZombie)
            {
                PlayActorMovement(gameObject.transform.localPosition);

                //play sounds for zombies
                if(_frameCounter >= _frameSkip)
                {
                    _frameCounter = 0;

                    PlayZombieSounds(gameObject.transform.localPosition);
                }
            }
        }
    }
	
	/// <summary>
	/// If there is no GameManager or no active weapon, delay keeps whatever value it last had.
	/// </summary>
	private void CheckWeapon()
	{
        if (GameManager.SceneInstance != null && GameManager.SceneInstance.playerController.activeWeapon != null)
        {
            if (GameManager.SceneInstance.playerController.activeWeapon.isHeavyWeapon)
            {
                delay = slowedStepsPerSecond;
            }
            else if (!GameManager.SceneInstance.playerController.activeWeapon.isHeavyWeapon)
            {
                delay = 1 / walkingStepsPerSecond;
            }
        }
	}

    private void PlayActorDead(Vector3 worldPosition = new Vector3())
    {
        //This method plays the focused character death sound.
        AudioController.Play(GameActorsArray[(int)actor] + "Dead", worldPosition);
    }

    private void PlayActorMovement(Vector3 worldPosition = new Vector3())     //To be used when the character is moving.
    {
        timeElapse += Time.deltaTime;

        // The timer is reset to zero rather than reduced by delay, so time past the threshold is
        // dropped, and the first step of a walk comes a full delay after movement starts.
        if (timeElapse >= delay)
        {
            timeElapse = 0;
            AudioController.Play(GameActorsArray[(int)actor] + "Movement", worldPosition);
            isMoving = true;
        }
    }

    private void PlayZombieSounds(Vector3 worldPosition = new Vector3())
    {
        // Next(2) yields 0 or 1, picking grunt or growl with equal chance; a clip that is already
        // playing is not restarted, so that roll plays nothing.
        int random_choice = random.Next(2);

        switch(random_choice)
        {
           case 0:
                //play zombie grunt
                if(!AudioController.IsPlaying(GameActorsArray[(int)actor] + ZombieSoundsArray[(int)ZombieSounds.Grunts]))
                     AudioController.Play(GameActorsArray[(int)actor] + ZombieSoundsArray[(int)ZombieSounds.Grunts], worldPosition);
                break;
           case 1:
                //play zombie growl
                 if(!AudioController.IsPlaying(GameActorsArray[(int)actor] + ZombieSoundsArray[(int)ZombieSounds.Growls]))
                    AudioController.Play(GameActorsArray[(int)actor] + ZombieSoundsArray[(int)ZombieSounds.Growls], worldPosition);
                break;
          default:
                Logger.LogError("Audio Actor Zombie randomization failed! Review code for errors.");
                break;
        }
    }

    public void PlayActorDamageEvent(ASM.ASM_State prevState, ASM.ASM_State newState)
    {
        if (_stateMachine != null)
        {
            // Knockback counts as damage: a player plays its own damage clip plus "Blood", and a
            // zombie plays the shared "ZombieDamage" clip plus "Blood", both without a position.
            if(newState.stateType == ASM.ASM_ActorStateType.OVERRIDE && newState.overrideStateType == ASM.ASM_OverrideStateType.KNOCKBACK)
            {
                if(isPlayer)
                {
                    PlayActorDamage();
                    AudioController.Play("Blood");
                }
                else if(isZombie)
                {
                    // Requires a Zombie component on this object; a burning zombie gets no damage
                    // sound.
                    if (!gameObject.GetComponent<Zombie>().Onfire)
                    {
                        AudioController.Play("ZombieDamage");
                        AudioController.Play("Blood");
                    }
                    else
                        Debug.Log("no sound");
                }
            }
            // This is checked separately from knockback; a burning zombie gets no death sound
            // either, while a player's death clip is named from its actor.
            if(newState.stateType == ASM.ASM_ActorStateType.OVERRIDE && newState.overrideStateType == ASM.ASM_OverrideStateType.DEAD)
            {
                if(isPlayer)
                {
                    PlayActorDead();
                }
                else if(isZombie)
                {
                    if (!gameObject.GetComponent<Zombie>().Onfire)
                    {
                        AudioController.Play("ZombieDead");
                        AudioController.Play("Blood");
                    }
                }
            }
        }  
    }

    private void PlayActorDamage(Vector3 worldPosition = new Vector3()) //To be used when the character takes damage from an enemy
    {
        AudioController.Play(GameActorsArray[(int)actor] + "Damage", worldPosition);
    }

    private void StopActorMovement()
    {
        if (!AudioController.IsPlaying(GameActorsArray[(int)actor] + "Movement") && !isMoving)
        {
            timeElapse = 0;
            AudioController.Stop(GameActorsArray[(int)actor] + "Movement");
        }
    }
}
