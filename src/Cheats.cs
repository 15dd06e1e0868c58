/*
 * Debug cheat panel driven by inspector fields. Each frame, once the game manager and player
 * exist, it applies toggles such as godmode, infinite ammo, damage overrides, kill counts, time
 * scale, timer pause and spawning. One-shot requests reset their own field after use. Context menu
 * entries act directly on persistent player data, and an optional coroutine loop feeds scripted
 * move and attack input.
 */
using UnityEngine;
using System.Collections;

public class Cheats : MonoBehaviour {

    //MENU OPTIONS
    public bool godmode = true;
    public bool setOnlyOnce = false;

    public bool infiniteAmmo = false;
    public bool instaKill = false;
    public bool instantVictory = false;

    public int killcountOverride = 0;
    public double addStimpackDays = 0;
    public int killStreakOverride = 0;
    public string weaponUnlock = string.Empty;
    public int goldIncrease = 1000;
    public float timeScale = 1;
    public bool pauseTimer = false;
    public bool disableSpawning = false;
    public bool playerAI = false;

    //INTERNAL
    private float timerPauseValue;
    private bool timerSet = false;
    private bool _didSetKills = false;
    private bool _didSetKillStreak = false;

    private bool _AILoopOn = false;
    private bool _facingLeft = false;

    public string persistentDataPath = string.Empty;

    /// <summary>
    /// The loop attacks, moves left while attacking for 40 frames, does the same to the right, then
    /// starts a new copy of itself. Turning playerAI off ends the loop at the next cycle start and
    /// clears _AILoopOn, so Update can start it again later.
    /// </summary>
    IEnumerator PlayerAI()
    {
        if(!playerAI)
        {
            _AILoopOn = false; 
            yield break;
        }

        //Attack
        InputManager.SceneInstance.Attack();
        //Move Left & Attack
        InputManager.SceneInstance.Move(Actor.FacingType.LEFT);
        for(int i = 0; i < 40; ++i)
        {
            yield return new WaitForEndOfFrame();
            InputManager.SceneInstance.Move(Actor.FacingType.LEFT);
            InputManager.SceneInstance.Attack();
        }
        //Attack
        InputManager.SceneInstance.Attack();
        //Move Right & Attack
        InputManager.SceneInstance.Move(Actor.FacingType.RIGHT);
        for (int i = 0; i < 40; ++i)
        {
            yield return new WaitForEndOfFrame();
            InputManager.SceneInstance.Move(Actor.FacingType.RIGHT);
            InputManager.SceneInstance.Attack();
        }

        CoroutineManager.Instance.StartCoroutine(PlayerAI());
    }

	// Update is called once per frame
	void Update () {

        // Copied every frame so the path can be read in the inspector.
        persistentDataPath = Application.persistentDataPath;

        if (GameManager.SceneInstance!=null && GameManager.SceneInstance.playerController!=null)
        {
            if (godmode == true)
            {
                // Health is reset to 100 every frame, so damage only lasts until the next frame.
                GameManager.SceneInstance.playerController.Health = 100f;
            }

            //Weapon Cheats
            if(infiniteAmmo == true && GameManager.SceneInstance.playerController.activeWeapon !=null)
            {
                GameManager.SceneInstance.playerController.activeWeapon.Ammo = 100;
            }
            if(instaKill == true && GameManager.SceneInstance.playerController.activeWeapon != null)
            {
                // Both damage bounds are overwritten with 1000, and nothing here restores the
                // earlier values when instaKill is turned off.
                GameManager.SceneInstance.playerController.activeWeapon.minDamage = 1000;
                GameManager.SceneInstance.playerController.activeWeapon.maxDamage = 1000;
            }

            if(instantVictory)
            {
                // The flag is cleared first so the request fires once; AddSessionTime receives
                // -300.
                instantVictory = false;
                GameManager.SceneInstance.AddSessionTime(-5 * 60);
            }

            // Because && binds tighter than ||, this reads !setOnlyOnce || (setOnlyOnce &&
            // !_didSetKills). With setOnlyOnce off, the override is written every frame; with it
            // on, only until the first write. A zero or negative override never writes.
            if(!setOnlyOnce || setOnlyOnce && !_didSetKills)
            {
                //Kill count
                if (killcountOverride > 0)
                {
                    GameManager.SceneInstance.killCount = killcountOverride;
                    _didSetKills = true;
                }
            }
            
            if(!setOnlyOnce || setOnlyOnce && !_didSetKillStreak)
            {
                if(killStreakOverride > 0)
                {
                    GameManager.SceneInstance.killStreakCount = killStreakOverride;
                    _didSetKillStreak = true;
                }
            }

            //Player AI
            if(_AILoopOn == false && playerAI)
            {
                //START LOOP ONCE
                CoroutineManager.Instance.StartCoroutine(PlayerAI());
                // Set after starting the loop so later frames do not start a second one; PlayerAI
                // clears it when playerAI is off.
                _AILoopOn = true;
            }

            //Time Scale Manipulation
            Time.timeScale = timeScale;
            // Time scale and timer pause are reasserted every frame while this component runs.
            GameManager.SceneInstance.stopTimer = pauseTimer;
            if (disableSpawning == true)
            {
                // Called every frame in either branch, not only when the toggle changes.
                ZombieManager.SceneInstance.DisableSpawning();
            }
            else
            {
                ZombieManager.SceneInstance.EnableSpawning();
            }

            if (addStimpackDays > 0)
            {
                // Adds the days and then zeroes the field, so each positive entry is applied once.
                DataManager.PlayerData.AddStimBonusTime(addStimpackDays);
                addStimpackDays = 0;
            }
        }
	}

    [ContextMenu("Equipt Rae")]
    private void EquiptRae()
    {
        // The character is unlocked before it is made active.
        DataManager.PlayerData.UnlockCharacter("Rae");
        DataManager.PlayerData.SetActiveCharacter("Rae");
    }

    [ContextMenu("Unlock Weapon")]
    private void UnlockWeapon()
    {
        DataManager.PlayerData.UnlockItem(weaponUnlock);
    }

    [ContextMenu("Give Gold")]
    private void GiveGold()
    {
        DataManager.PlayerData.AddGold(goldIncrease);

    }

    [ContextMenu("Print Persistent Data Path")]
    private void PrintPersistentDataPath()
    {
        Debug.Log(Application.persistentDataPath);
    }

    [ContextMenu("Add 1 minute")]
    private void AddBoost()
    {
        DataManager.PlayerData.AddStimBonusTimeMinutes(1);
    }
}
