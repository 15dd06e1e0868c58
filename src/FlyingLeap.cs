/*
 * Runs a scripted leap: Activate records the player's height and rig offset, and a coroutine then
 * locks input, disables the collider and drop shadow, swaps to the leap rig and moves it along a
 * seven-point arc with iTween. On landing it damages zombies near the player and spawns a smoke
 * effect, then after a short wait restores the height, collider, rigs and input. The recorded
 * fields are shared with the coroutine, so a second activation mid-leap overwrites them.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class FlyingLeap : KillCombo {
    [XmlIgnore]
    private float previousPlayerHeight;
    [XmlIgnore]
    private Vector3 originalLocalPos;
    /// <summary>
    /// Seconds waited for the launch animation; another 0.4 follows before the landing.
    /// </summary>
    [XmlIgnore]
    private float launchAnimLength = 0.7f;
    [XmlIgnore]
    public int damage = 100;
    [XmlIgnore]
    public PixelUnit aoeRadius = new PixelUnit(400);

    public override string Name
    {
        get
        {
            return "FlyingLeap";
        }
    }

    /// <summary>
    /// Does not call base.Activate, which in KillCombo is empty; the leap starts only if the player
    /// is alive.
    /// </summary>
    public override void Activate() {
        previousPlayerHeight = GameManager.SceneInstance.playerController.transform.position.y;
        originalLocalPos = GameManager.SceneInstance.playerController.rigObject.transform.localPosition;
        if (!GameManager.SceneInstance.playerController.IsDead)
        {
            CoroutineManager.Instance.StartCoroutine(PerformLeap());
        }
    }

    private IEnumerator PerformLeap()
    {
        if (GameManager.SceneInstance.playerController.IsDead)
        {
            yield break;
        }
        // Every input type stays off until the last line of the coroutine; the early exit above
        // comes before this, so it leaves input untouched.
        InputManager.SceneInstance.DisableInput(InputManager.InputType.ALL);
        Transform dropShadowTrns = GameManager.SceneInstance.playerController.rigObject.transform.FindChild("DropShadow");
        GameObject dropShadow = null;
        if (dropShadowTrns != null)
        {
            dropShadow = dropShadowTrns.gameObject;
        }
        if (dropShadow != null)
        {
            dropShadow.SetActive(false);
        }
        Collider playerCollider = GameManager.SceneInstance.playerController.gameObject.GetComponent<Collider>();
        // The player collider stays off for the whole leap and is turned back on only at the end.
        playerCollider.enabled = false;
        Transform mainRig = GameManager.SceneInstance.playerController.rigObject.transform.FindChild("Rae_idle_Katana");
        Transform animationRig = GameManager.SceneInstance.playerController.rigObject.transform.FindChild("Rae_FlyingLeap");
        ASM characterStateMachine = GameManager.SceneInstance.playerController.gameObject.GetComponent<ASM>();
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
        // targetPos is one unit to the right of the rig, so distance is always 1 and the leap
        // spans one unit in the facing direction.
        Vector3 targetPos = GameManager.SceneInstance.playerController.rigObject.transform.position + new Vector3(1, 0, 0);
        float distance = Mathf.Abs(targetPos.x - GameManager.SceneInstance.playerController.rigObject.transform.position.x);
        var pathHeight = new PixelUnit(200);
        Vector3[] path = new Vector3[7];
        path[6] = targetPos;
        path[0] = GameManager.SceneInstance.playerController.rigObject.transform.position;
        // path[4] is still the default zero vector here, so this point and every point below get z
        // 0.
        path[0].z = path[4].z;
        // The points trace an arc: x steps by sixths of distance times facing x, and y rises by
        // 0.565, 0.895 and 1 of pathHeight and falls back symmetrically; facing -1 gives x offsets
        // 0, -0.166, -0.333 and -0.5.
        path[1] = new Vector3(path[0].x + (distance * 0.166f * GameManager.SceneInstance.playerController.FacingDirection.x), path[6].y + 0.565f * pathHeight.Value, path[4].z);
        path[2] = new Vector3(path[0].x + (distance * 0.333f * GameManager.SceneInstance.playerController.FacingDirection.x), path[6].y + 0.895f * pathHeight.Value, path[4].z);
        path[3] = new Vector3(path[0].x + (distance * 0.5f * GameManager.SceneInstance.playerController.FacingDirection.x), path[6].y + 1 * pathHeight.Value, path[4].z);
        path[4] = new Vector3(path[0].x + (distance * 0.666f * GameManager.SceneInstance.playerController.FacingDirection.x), path[6].y + 0.895f * pathHeight.Value, path[4].z);
        path[5] = new Vector3(path[0].x + (distance * 0.833f * GameManager.SceneInstance.playerController.FacingDirection.x), path[6].y + 0.565f * pathHeight.Value, path[4].z);
        path[6] = new Vector3(path[0].x + (distance * 1 * GameManager.SceneInstance.playerController.FacingDirection.x), path[6].y + 0 * pathHeight.Value, path[4].z);
        Hashtable tween = new Hashtable();
        tween.Add("name", "Rae_FlyingLeap");
        tween.Add("path", path);
        tween.Add("time", 1f);
        tween.Add("orienttopath", false);
        tween.Add("looktime", 0f);
        tween.Add("movetopath", false);
        tween.Add("easetype", iTween.EaseType.linear);
        // The rig child, not the player root, follows the path over one second at linear speed;
        // the root is moved to it later.
        iTween.MoveTo(GameManager.SceneInstance.playerController.rigObject, tween);
        // Without an Animation on the leap rig, the waits and the landing sync below are skipped,
        // so damage and the effect follow the tween start at once.
        if (characterAnimation != null)
        {
            if (!GameManager.SceneInstance.playerController.IsDead)
            {
                characterAnimation.Stop();
                characterAnimation.Play("Rae_Leap");
            }
            yield return new WaitForSeconds(launchAnimLength);
            yield return new WaitForSeconds(0.4f);
            // Moves the root to where the tween left the rig, then snaps the rig back to its
            // recorded local offset so the player's world position is kept.
            GameManager.SceneInstance.playerController.transform.position = GameManager.SceneInstance.playerController.rigObject.transform.position;
            GameManager.SceneInstance.playerController.rigObject.transform.localPosition = originalLocalPos;
            if (dropShadow != null)
            {
                dropShadow.SetActive(true);
            }
            if (characterStateMachine != null && !GameManager.SceneInstance.playerController.IsDead)
            {
                characterAnimation.Stop();
            }
        }
        CameraManager.SceneInstance.ShakeCamera(1, 1, 0.5f);

        // deal a blanket of damage around the player
        GameObject[] zombies = CameraManager.CheckOverlap(new Bounds(GameManager.SceneInstance.playerController.transform.position, new Vector3(aoeRadius.Value, 5, 5)),
            CameraManager.OverlapType.X, ZombieManager.SceneInstance.ActiveZombies);
        // Bounds uses a full size, so the hit area reaches half of aoeRadius.Value on each side of
        // the landing x.
        foreach (GameObject zombieObj in zombies)
        {
            Zombie zombie = zombieObj.GetComponent<Zombie>();
            if (zombie != null)
            {
                zombie.DealDamage(damage);
            }
        }

        // spawn the vfx:
        GameObject smokePrefab = (GameObject)Resources.Load(this.path + Name);
        GameObject smokeObj = (GameObject)Instantiate(smokePrefab, GameManager.SceneInstance.playerController.transform.position, Quaternion.identity);
        smokeObj.transform.parent = GameManager.SceneInstance.effectContainer.transform;
        smokeObj.transform.localScale = smokePrefab.transform.localScale;
        smokeObj.transform.rotation = smokePrefab.transform.rotation;
        yield return new WaitForSeconds(0.4f);
        // The player's y is reset only after the last wait, and x and z are kept from the landing.
        GameManager.SceneInstance.playerController.transform.position = new Vector3(GameManager.SceneInstance.playerController.transform.position.x,
            previousPlayerHeight, GameManager.SceneInstance.playerController.transform.position.z);
        playerCollider.enabled = true;
        if (mainRig != null)
        {
            mainRig.gameObject.SetActive(true);
        }
        if (animationRig != null)
        {
            animationRig.gameObject.SetActive(false);
        }
        InputManager.SceneInstance.EnableInput(InputManager.InputType.ALL);
    }
}
