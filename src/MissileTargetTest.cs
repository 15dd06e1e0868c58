/*
 * Drives a three-shot missile strike at a target object. Fire spends the killstreak and, when
 * missileStrike is set, starts DelayedStrikes on the shared CoroutineManager. DelayedStrikes
 * deactivates this object and enables movement input. It runs the tutorial follow-up when the FTUE
 * flag is false and a tutorial sequence exists. It then fires each strike at the target's current
 * x and z at groundLevel, clones the launcher for each shot, and finally destroys this object.
 */
using UnityEngine;
using System.Collections;

public class MissileTargetTest : MonoBehaviour 
{
    private MissileStrike missileTest;

    public GameObject target;
    public float groundLevel;

    public bool missileStrike;

    public GameObject LauncherObject;

	// Use this for initialization
	protected virtual void Start () 
    {
        // This must run before Fire, because every strike goes through this instance.
        missileTest = new MissileStrike();
	}
	
    public virtual void Fire()
    {
        if (!GameManager.SceneInstance.Paused)
        {
            // The killstreak is spent even when missileStrike is false and no strike follows.
            InputManager.SceneInstance.UseKillstreak();

            if (missileStrike)
            {
                CoroutineManager.Instance.StartCoroutine(DelayedStrikes());
            }
        }

        
    }

    
    private IEnumerator DelayedStrikes()
    {
        gameObject.SetActive(false);
        InputManager.SceneInstance.EnableInput(InputManager.InputType.MOVE);
        if (!DataManager.PlayerData.flags_ftue.GetValue<bool>("Kill Streak FTUE Complete"))
        {
            if (KillstreakTutorialSequence.SceneInstance != null)
            {
                KillstreakTutorialSequence.SceneInstance.PostKillstreakTutorial();
            }
        }

        // First strike lands immediately; the loop below adds two more, each after a 2 second
        // wait.
        missileTest.Activate(new Vector3(target.transform.position.x, groundLevel, target.transform.position.z));

        if (LauncherObject != null)
        {
            GameObject launcherClone = (GameObject)GameObject.Instantiate(LauncherObject, LauncherObject.transform.position, LauncherObject.transform.rotation);
            // Each launcher clone sits at the origin of the game manager's launcher anchor,
            // whatever its prefab position.
            launcherClone.transform.parent = GameManager.SceneInstance.missileLauncherPosition.transform;
            launcherClone.transform.localPosition = Vector3.zero;
            launcherClone.transform.localScale = Vector3.one;
        }

        AudioController.Play("AirstrikeDialogue");
        

        for (int i = 0; i < 2; i++)
        {
            yield return new WaitForSeconds(2f);
            // The target's position is read again for each shot, so a moving target is followed
            // between shots.
            missileTest.Activate(new Vector3(target.transform.position.x, groundLevel, target.transform.position.z));

           
            if (LauncherObject != null && i != 4)
            {
                GameObject launcherClone = (GameObject)GameObject.Instantiate(LauncherObject, LauncherObject.transform.position, LauncherObject.transform.rotation);

                launcherClone.transform.parent = GameManager.SceneInstance.missileLauncherPosition.transform;
                launcherClone.transform.localPosition = Vector3.zero;
                launcherClone.transform.localScale = Vector3.one;
            }
        }
        Destroy(gameObject);
    }
}
