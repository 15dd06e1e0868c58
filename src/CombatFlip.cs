/*
 * Runs a skill-gated sideways leap for the player on each move input. Flip checks the skill rank,
 * the cooldown and death, then starts PerformFlip on the shared CoroutineManager. PerformFlip
 * disables input and the player collider, swaps rig children, tweens the rig along X while the
 * leap animation plays, then clamps to the level bounds, moves the root to the rig, restores
 * height from Start, and undoes the swaps before starting Cooldown. Start must run first, since it
 * captures the height and rig offset every flip restores.
 */
using UnityEngine;
using System.Collections;

public class CombatFlip : MonoBehaviour {

    public float launchAnimLength = 1.1f;
    public float cooldownLength = 5f;
    public int defaultDistance = 1000;
    private float previousPlayerHeight = 0f;
    private Vector3 originalLocalPos;
    private bool onCooldown = false;
    // Use this for initialization
    void Start () {
        // Captured once; each flip ends by putting the player's Y back to this value.
        previousPlayerHeight = GameManager.SceneInstance.playerController.transform.position.y;
        // Captured once; the rig is reset to this local offset after each flip.
        originalLocalPos = GameManager.SceneInstance.playerController.rigObject.transform.localPosition;
        // Flip runs on every move action; it never touches the result argument.
        InputManager.SceneInstance.moveAction += Flip;
    }
	
    private void Flip(Actor.FacingType facing, ref EventResult result)
    {
        // With no active character the rank check is skipped and the flip is allowed; with one,
        // rank -1 blocks it.
        if (DataManager.PlayerData.ActiveCharacter != null)
        {
            int rank = DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.COMBATFLIP);
            if (rank == -1)
                return;
        }
        // onCooldown turns true only when PerformFlip reaches its end and starts Cooldown, not
        // while the leap itself runs.
        if (!onCooldown && !GameManager.SceneInstance.playerController.IsDead)
			CoroutineManager.Instance.StartCoroutine(PerformFlip(facing));
    }

    /// <summary>
    /// Holds onCooldown true for cooldownLength seconds, 5 by default.
    /// </summary>
    IEnumerator Cooldown()
    {
        onCooldown = true;
        yield return new WaitForSeconds(cooldownLength);
        onCooldown = false;

    }

    IEnumerator PerformFlip(Actor.FacingType facing)
    {
        // Exits before anything is disabled, so nothing needs restoring on this path.
        if (GameManager.SceneInstance.playerController.IsDead)
            yield break;
        // Input and the collider stay off for the whole leap and are turned back on only at the
        // end of this coroutine.
        InputManager.SceneInstance.DisableInput(InputManager.InputType.ALL);
        Collider playerCollider = GameManager.SceneInstance.playerController.gameObject.GetComponent<Collider>();
        playerCollider.enabled = false;
        // Either named child may be missing; each toggle below is skipped for a missing one.
        Transform mainRig = GameManager.SceneInstance.playerController.rigObject.transform.FindChild("Rae_idle_Katana");
        Transform animationRig = GameManager.SceneInstance.playerController.rigObject.transform.FindChild("Rae_FlyingLeap");
        Animation characterAnimation = null;
        if (mainRig != null)
        {
            mainRig.gameObject.SetActive(false);
        }
        if (animationRig != null)
        {
            animationRig.gameObject.SetActive(true);
            characterAnimation = animationRig.gameObject.GetComponent<Animation>();
        }
        float direction = 1f;
        if (facing == Actor.FacingType.LEFT)
        {
            direction = -1f;
        }
        // 0.25 is used when there is no character or no rank; otherwise the perk modifier at the
        // active rank replaces it.
        float distanceMod = 0.25f;
		if (DataManager.PlayerData.ActiveCharacter!=null){
            int msRank = DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.COMBATFLIP);
            if (msRank >= 0)
            {
                distanceMod = SkillDatabase.Asset.GetSkillData(SkillType.COMBATFLIP).PerkRanks[msRank].modifier;
            }
        }
        // If 1000 pixels convert to 10 world units, a 0.25 modifier facing left puts the target
        // 2.5 units left of the rig.
        Vector3 targetPos = GameManager.SceneInstance.playerController.rigObject.transform.position + new Vector3(PixelUnit.ConvertToWorldUnit(defaultDistance, false) * distanceMod * direction, 0, 0);
        Vector3[] path = new Vector3[] { GameManager.SceneInstance.playerController.rigObject.transform.position, targetPos };
        // A linear two-point move over launchAnimLength seconds that leaves the rig's rotation
        // alone.
        Hashtable tween = new Hashtable();
        tween.Add("name", "Rae_CombatFlip");
        tween.Add("path", path);
        tween.Add("time", launchAnimLength);
        tween.Add("orienttopath", false);
        tween.Add("looktime", 0.0f);
        tween.Add("movetopath", false);
        tween.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(GameManager.SceneInstance.playerController.rigObject, tween);
        // Without an Animation component the wait and rig clamping are skipped, and cleanup
        // follows after the two end-of-frame yields.
        if (characterAnimation != null)
        {
            if (!GameManager.SceneInstance.playerController.IsDead)
            {
                characterAnimation.Stop();
                characterAnimation.Play("Rae_Leap");
            }
            // Waiting the tween's own duration lets the move finish before positions are read.
            yield return new WaitForSeconds(launchAnimLength);
            // Keeps the rig inside the left and right level bounds before its position is handed
            // to the root.
            if (GameManager.SceneInstance.playerController.rigObject.transform.position.x < GameManager.SceneInstance.levelLeftBounds.transform.position.x)
            {
                GameManager.SceneInstance.playerController.rigObject.transform.position = new Vector3(GameManager.SceneInstance.levelLeftBounds.transform.position.x, GameManager.SceneInstance.playerController.rigObject.transform.position.y, GameManager.SceneInstance.playerController.rigObject.transform.position.z);
            }
            if (GameManager.SceneInstance.playerController.rigObject.transform.position.x > GameManager.SceneInstance.levelRightBounds.transform.position.x)
            {
                GameManager.SceneInstance.playerController.rigObject.transform.position = new Vector3(GameManager.SceneInstance.levelRightBounds.transform.position.x, GameManager.SceneInstance.playerController.rigObject.transform.position.y, GameManager.SceneInstance.playerController.rigObject.transform.position.z);
            }
            // The root takes the rig's world position first and the rig is then reset to its
            // original offset; reversing the order would snap the character back.
            GameManager.SceneInstance.playerController.transform.position = GameManager.SceneInstance.playerController.rigObject.transform.position;
            GameManager.SceneInstance.playerController.rigObject.transform.localPosition = originalLocalPos;
            if (characterAnimation != null && !GameManager.SceneInstance.playerController.IsDead)
                characterAnimation.Stop();
        }

        //This wait is needed to be interacted with; the mobile script happens after everything, so you need to be at at least this state
        //to actually influcence the players position
        yield return new WaitForEndOfFrame();
        //Only gets called when transitioning from left to right edge
        if (GameManager.SceneInstance.playerController.transform.position.x < GameManager.SceneInstance.levelLeftBounds.transform.position.x)
        {
            GameManager.SceneInstance.playerController.transform.position = new Vector3(GameManager.SceneInstance.levelLeftBounds.transform.position.x, GameManager.SceneInstance.playerController.transform.position.y, GameManager.SceneInstance.playerController.transform.position.z);
        }
        if (GameManager.SceneInstance.playerController.transform.position.x > GameManager.SceneInstance.levelRightBounds.transform.position.x)
        {
            GameManager.SceneInstance.playerController.transform.position = new Vector3(GameManager.SceneInstance.levelRightBounds.transform.position.x, GameManager.SceneInstance.playerController.transform.position.y, GameManager.SceneInstance.playerController.transform.position.z);
        }
        // A second end-of-frame wait before height, rig offset, collider and rig children are
        // restored.
        yield return new WaitForEndOfFrame();
        GameManager.SceneInstance.playerController.transform.position = new Vector3(GameManager.SceneInstance.playerController.transform.position.x, previousPlayerHeight, GameManager.SceneInstance.playerController.transform.position.z);
        GameManager.SceneInstance.playerController.rigObject.transform.localPosition = originalLocalPos;
        playerCollider.enabled = true;
        if (mainRig != null)
        {
            mainRig.gameObject.SetActive(true);
        }
        if (animationRig != null)
        {
            animationRig.gameObject.SetActive(false);
        }
        // Input comes back before the cooldown starts, so a new move during the cooldown is
        // rejected by Flip.
        InputManager.SceneInstance.EnableInput(InputManager.InputType.ALL);
        CoroutineManager.Instance.StartCoroutine(Cooldown());
    }
}
