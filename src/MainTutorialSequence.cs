/*
 * Runs a scripted tutorial in a Unity scene. Start turns off zombie spawning, loot drops and all
 * input, hides the tutorial props, and walks the player in from two units to the left. When the
 * walk-in coroutine finishes, Update re-anchors the camera, saves the input manager's move, attack
 * and swap handlers, and puts this class's Move, Attack and SwapWeapons in their place. Each
 * tutorial step then sets the stage flags those handlers read, and the next step starts from a
 * dialog callback, a loot crate callback or a zombie death callback. PreFreePlay puts the saved
 * handlers back, and FreePlay turns spawning and drops on again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene component whose public references are assigned in the inspector; nearly every step checks
/// a reference for null before using it, so most props are optional.
/// </summary>
public class MainTutorialSequence : MonoBehaviour
{
    /// <summary>
    /// Overlay shown while a demo or prompt waits for the player and hidden once the requested
    /// action is accepted by one of the input handlers.
    /// </summary>
    public UIElement popupOverlayTutorial;

    /// <summary>
    /// Dialog box for every message; overloads that take a System.Action are how the sequence moves
    /// on from a dialog to the next step.
    /// </summary>
    public DialogBoxControl dialogBox;

    /// <summary>
    /// Activated and Init-called by LeftMovement, then deactivated again by LeftToRight.
    /// </summary>
    public LeftMovementArea leftMovementBox;

    /// <summary>
    /// Activated and Init-called by RightMovement, then deactivated again by FirstContact.
    /// </summary>
    public RightMovementArea rightMovementBox;

    /// <summary>
    /// Only deactivated in Start; no other step here touches it.
    /// </summary>
    public ConsumableTutorialArea tutorialArea;

    /// <summary>
    /// Activated by FirstContact to walk toward the player's transform; its death callback is
    /// WeaponDrops, which ends the attack stage.
    /// </summary>
    public ControlledZombie firstContactZombie;

    /// <summary>
    /// Released when the first pistol crate is opened; each death counts toward the threshold of 3
    /// in DropZombieDeath.
    /// </summary>
    public ControlledZombie[] weaponDropsZombies;

    /// <summary>
    /// Released by MoreZombies; each death counts toward the threshold of 7 in MoreZombieDeath,
    /// which starts the ammo stage.
    /// </summary>
    public ControlledZombie[] moreZombies;

    /// <summary>
    /// Crate placed beside the player by WeaponDropsClear; opening it calls DropZombieChase, and
    /// its timeout calls FirstPistolTimeout.
    /// </summary>
    public TriggerLoot firstPistol;

    /// <summary>
    /// Crate placed by AmmoPickupClear; opening it calls WeaponSwitching. Update's ammo timer also
    /// opens it directly.
    /// </summary>
    public TriggerLoot pistolAmmo;

    public GameObject gatlingPrefab;

    /// <summary>
    /// Template for the left-move hint. Start and Update move it over the control scheme's left
    /// area, or clone it once per area when there are several.
    /// </summary>
    public GameObject leftMovementDemo;

    /// <summary>
    /// Template for the right-move hint, placed the same way over the right-area holders.
    /// </summary>
    public GameObject rightMovementDemo;

    /// <summary>
    /// Template for the attack hint, placed the same way over the attack-area holders.
    /// </summary>
    public GameObject shootingDemo;

    /// <summary>
    /// Placed over the single gesture-area holder, copying all three coordinates including z.
    /// </summary>
    public GameObject weaponSwapDemo;

    /// <summary>
    /// Shown two seconds after ShowArrow starts; hidden by PreFreePlay.
    /// </summary>
    public GameObject weaponSwapArrow;

    /// <summary>
    /// Holds clones only when the control scheme has more than one left-area holder. The step
    /// methods use this array when its Length is above 1, and otherwise fall back to the single
    /// template.
    /// </summary>
    public GameObject[] leftMovementDemos;

    /// <summary>
    /// Same rule as the left array, filled from the right-area holders.
    /// </summary>
    public GameObject[] rightMovementDemos;

    /// <summary>
    /// Same rule as the left array, filled from the attack-area holders.
    /// </summary>
    public GameObject[] shootingDemos;

    /// <summary>
    /// Reparented under the HUD's transform at the end of Start, when a HUD instance exists.
    /// </summary>
    public GameObject TutorialHUDAttachment;

    #region Private Members

    /// <summary>
    /// Set once Update has swapped in the tutorial input handlers and started Dialog1, so that
    /// hand-over happens only one time.
    /// </summary>
    private bool init;

    /// <summary>
    /// Counts deaths among the weapon-drop zombies; DropZombieDeath compares it with 3.
    /// </summary>
    private int dropZombiesDeathCounter;

    /// <summary>
    /// Counts deaths among the second wave; MoreZombieDeath compares it with 7.
    /// </summary>
    private int moreZombiesDeathCounter;

    /// <summary>
    /// While true, Update ends the swap stage as soon as the active weapon is named "Pistol" or
    /// "DualPistol".
    /// </summary>
    private bool checkForPistol;

    /// <summary>
    /// Left-move stage: Move accepts only LEFT, and Attack shows the failure dialog.
    /// </summary>
    private bool leftTutorial;

    /// <summary>
    /// Right-move stage: Move accepts only RIGHT.
    /// </summary>
    private bool rightTutorial;

    /// <summary>
    /// Attack stage: Attack is passed to the player even while unlockInput is false.
    /// </summary>
    private bool attackTutorial;

    /// <summary>
    /// Lets every move, attack and swap through, and takes priority over all the stage flags in
    /// Move. It is set by FirstContactClear and cleared by WeaponSwitching.
    /// </summary>
    private bool unlockInput;

    /// <summary>
    /// While true, Update adds frame time to ammoTimer and refills the pistol every 20 seconds.
    /// </summary>
    private bool ammoTutorial;

    /// <summary>
    /// Swap stage: SwapWeapons is passed through, and Move refuses every direction.
    /// </summary>
    private bool weaponSwapTutorial;

    /// <summary>
    /// Original move handler, read from the input manager before it is cleared. PreFreePlay
    /// restores it.
    /// </summary>
    private InputManager.ActorSpatialAction moveAction;

    /// <summary>
    /// Original swap handler, saved and restored the same way as moveAction.
    /// </summary>
    private InputManager.ActorSpatialAction swapAction;

    /// <summary>
    /// Original attack handler, saved and restored the same way as moveAction.
    /// </summary>
    private System.Action attackAction;

    /// <summary>
    /// Child objects of the player whose mesh texture name contains "machete". They are hidden in
    /// Start and shown again in Dialog1Animation.
    /// </summary>
    private List<GameObject> playerMachete;

    /// <summary>
    /// Seconds spent in the ammo stage since the last refill; Update resets it to zero after each
    /// 20-second check.
    /// </summary>
    private float ammoTimer;

    /// <summary>
    /// Set by BeginningAnimation once the walk-in time plus one second has passed; Update waits for
    /// it before handing over control.
    /// </summary>
    private bool beginningAnimationComplete;

    /// <summary>
    /// Ensures the camera anchor is released only on the first Update.
    /// </summary>
    private bool cameraUnlocked;

    /// <summary>
    /// Frames counted by Update; the demo placement is repeated once when it reaches 5.
    /// </summary>
    private int frameCount;

    /// <summary>
    /// Marks that Update's repeated demo placement has already run.
    /// </summary>
    private bool setPositions;

    #endregion

    #region Macro Events

    private void Start()
    {
        // The overlay starts hidden and is only shown by the step methods.
        this.popupOverlayTutorial.Hide();

        // Both stopping spawns and disabling the component are needed to keep zombies out of the
        // scripted part. FreePlay undoes both.
        ZombieManager.SceneInstance.DisableSpawning();
        ZombieManager.SceneInstance.enabled = false;

        LootManager.SceneInstance.enableDrop = false;

        // Input stays off through the walk-in and is only enabled again in Update once
        // beginningAnimationComplete is set.
        InputManager.SceneInstance.DisableInput(
            InputManager.InputType.ALL);

        if (this.leftMovementBox != null)
        {
            this.leftMovementBox.gameObject.SetActive(false);
        }

        if (this.rightMovementBox != null)
        {
            this.rightMovementBox.gameObject.SetActive(false);
        }

        if (this.firstContactZombie != null)
        {
            this.firstContactZombie.gameObject.SetActive(false);
        }

        if (this.tutorialArea != null)
        {
            this.tutorialArea.gameObject.SetActive(false);
        }

        // Places hints over the control scheme's areas by copying each holder's local x and y and
        // keeping the hint's own z. For example, with two holders at local (-3,-1) and (3,-1) and
        // a template z of 5, two inactive clones are made at (-3,-1,5) and (3,-1,5), and the
        // template stays where it was. With a single holder, the template itself is moved instead.
        if (this.leftMovementDemo != null)
        {
            this.leftMovementDemo.SetActive(false);

            // With no active control scheme, the hint keeps its authored position.
            if (InputManager.SceneInstance.activeControlScheme != null)
            {
               LeftArea_Holder[] leftAreaHolders =
                  InputManager.SceneInstance.activeControlScheme.gameObject.GetComponentsInChildren<LeftArea_Holder>();
              
               if (leftAreaHolders != null && 
                  leftAreaHolders.Length > 0)
               {
                  if (leftAreaHolders.Length == 1)
                  {
                     this.leftMovementDemo.transform.localPosition = 
                        new Vector3(leftAreaHolders[0].transform.localPosition.x,
                                    leftAreaHolders[0].transform.localPosition.y,
                                    this.leftMovementDemo.transform.localPosition.z);
                  }
                  else
                  {
                     leftMovementDemos = new GameObject[leftAreaHolders.Length];
                     for(int i = 0; i < leftAreaHolders.Length; i++)
                     {
                        // The world position passed to Instantiate only matters until the clone is
                        // reparented; the localPosition set next replaces it.
                        leftMovementDemos[i] = (GameObject) GameObject.Instantiate(this.leftMovementDemo, leftAreaHolders[i].transform.position, this.leftMovementDemo.transform.rotation);
                        leftMovementDemos[i].transform.parent = this.leftMovementDemo.transform.parent;
                        leftMovementDemos[i].transform.localPosition =
                           new Vector3(leftAreaHolders[i].transform.localPosition.x,
                                       leftAreaHolders[i].transform.localPosition.y,
                                       this.leftMovementDemo.transform.localPosition.z);
                        
                        // The clone copies the template's local scale because it now sits under
                        // the same parent.
                        leftMovementDemos[i].transform.localScale = this.leftMovementDemo.transform.localScale;
                        leftMovementDemos[i].SetActive(false);
                     }
                  }
               }
            }
        }

        // Same placement as the left hint, using RightArea_Holder components.
        if (this.rightMovementDemo != null)
        {
            this.rightMovementDemo.SetActive(false);

            if (InputManager.SceneInstance.activeControlScheme != null)
            {
                RightArea_Holder[] rightAreaHolders =
                    InputManager.SceneInstance.activeControlScheme.gameObject.GetComponentsInChildren<RightArea_Holder>();
              
                if (rightAreaHolders != null && 
                    rightAreaHolders.Length > 0)
                {
                    if (rightAreaHolders.Length == 1)
                    {
                        this.rightMovementDemo.transform.localPosition = 
                            new Vector3(rightAreaHolders[0].transform.localPosition.x,
                                        rightAreaHolders[0].transform.localPosition.y,
                                        this.rightMovementDemo.transform.localPosition.z);
                    }
                    else
                    {
                        rightMovementDemos = new GameObject[rightAreaHolders.Length];

                        for(int i = 0; i < rightAreaHolders.Length; i++)
                        {
                            rightMovementDemos[i] = (GameObject) GameObject.Instantiate(this.rightMovementDemo, rightAreaHolders[i].transform.position, this.rightMovementDemo.transform.rotation);
                            rightMovementDemos[i].transform.parent = this.rightMovementDemo.transform.parent;
                            rightMovementDemos[i].transform.localPosition =
                                new Vector3(rightAreaHolders[i].transform.localPosition.x,
                                            rightAreaHolders[i].transform.localPosition.y,
                                            this.rightMovementDemo.transform.localPosition.z);
                    
                            rightMovementDemos[i].transform.localScale = this.rightMovementDemo.transform.localScale;
                            rightMovementDemos[i].SetActive(false);
                        }
                    }
                }
            }
        }

        // Same placement as the left hint, using AttackArea_Holder components.
        if (this.shootingDemo != null)
        {
            this.shootingDemo.SetActive(false);

            if (InputManager.SceneInstance.activeControlScheme != null)
            {
                AttackArea_Holder[] attackAreaHolders =
                    InputManager.SceneInstance.activeControlScheme.gameObject.GetComponentsInChildren<AttackArea_Holder>();
              
                if (attackAreaHolders != null && 
                    attackAreaHolders.Length > 0)
                {
                    if (attackAreaHolders.Length == 1)
                    {
                        this.shootingDemo.transform.localPosition = 
                            new Vector3(attackAreaHolders[0].transform.localPosition.x,
                                        attackAreaHolders[0].transform.localPosition.y,
                                        this.shootingDemo.transform.localPosition.z);
                    }
                    else
                    {
                        shootingDemos = new GameObject[attackAreaHolders.Length];

                        for(int i = 0; i < attackAreaHolders.Length; i++)
                        {
                            shootingDemos[i] = (GameObject) GameObject.Instantiate(this.shootingDemo, attackAreaHolders[i].transform.position, this.shootingDemo.transform.rotation);
                            shootingDemos[i].transform.parent = this.shootingDemo.transform.parent;
                            shootingDemos[i].transform.localPosition =
                                new Vector3(attackAreaHolders[i].transform.localPosition.x,
                                            attackAreaHolders[i].transform.localPosition.y,
                                            this.shootingDemo.transform.localPosition.z);
                    
                            shootingDemos[i].transform.localScale = this.shootingDemo.transform.localScale;
                            shootingDemos[i].SetActive(false);
                        }
                    }
                }
            }
        }

        // This branch also checks activeControlScheme for null, like the three above.
        if (this.weaponSwapDemo != null)
        {
            this.weaponSwapDemo.SetActive(false);

            // Uses GetComponent, not GetComponentsInChildren, so only a holder on the control
            // scheme's own object counts. There is never more than one swap demo.
            GestureArea_Holder gestureAreaHolder =
               InputManager.SceneInstance.activeControlScheme != null ? InputManager.SceneInstance.activeControlScheme.gameObject.GetComponent<GestureArea_Holder>() : null;

            if (gestureAreaHolder != null)
            {
               this.weaponSwapDemo.transform.localPosition =
                  new Vector3(gestureAreaHolder.transform.localPosition.x,
                              gestureAreaHolder.transform.localPosition.y,
                              gestureAreaHolder.transform.localPosition.z);
            }
        }

        if (this.weaponSwapArrow != null)
        {
            this.weaponSwapArrow.SetActive(false);
        }

        // Every wave zombie starts inactive and is only turned on by DropZombieChase or
        // MoreZombies.
        if (this.weaponDropsZombies != null)
        {
            for (int i = 0; i < weaponDropsZombies.Length; i++)
            {
                this.weaponDropsZombies[i].gameObject.SetActive(false);
            }
        }

        if (this.moreZombies != null)
        {
            for (int i = 0; i < moreZombies.Length; i++)
            {
                this.moreZombies[i].gameObject.SetActive(false);
            }
        }

        if (this.firstPistol != null)
        {
            this.firstPistol.gameObject.SetActive(false);
        }

        if (this.pistolAmmo != null)
        {
            this.pistolAmmo.gameObject.SetActive(false);
        }

        // Hides each player mesh whose shared material's main texture name contains "machete", in
        // any letter case, and keeps the objects so Dialog1Animation can show them again.
        playerMachete = new List<GameObject>();

        MeshRenderer[] renderers = 
            GameManager.SceneInstance.playerController.GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < renderers.Length; i++) 
        {
            MeshRenderer currentRenderer = renderers [i];

            if (currentRenderer.sharedMaterial.mainTexture.name.ToLower().Contains("machete"))
            {
                playerMachete.Add(currentRenderer.gameObject);
                currentRenderer.gameObject.SetActive(false);
            }
        }

        // Moves the player two units left so the walk toward this object has some distance to
        // cover.
        GameManager.SceneInstance.playerController.transform.position +=
            new Vector3(-2.0f, 0.0f, 0.0f);

        // A positive distance means this object is to the player's right. For example, if this
        // object is at x=0 and the player at x=-2, distance is 2 and the player faces RIGHT. Zero
        // also counts as RIGHT.
        float distance = transform.position.x - GameManager.SceneInstance.playerController.gameObject.transform.position.x;

        Actor.FacingType facing = Actor.FacingType.NONE;

        if (distance < 0)
        {
            facing = Actor.FacingType.LEFT;
        }
        else if (distance >= 0)
        {
            facing = Actor.FacingType.RIGHT;
        }

        // Walk time is distance divided by move speed in world units. For example, a distance of 2
        // at a converted speed of 4 units per second gives 0.5 seconds.
        float duration = Mathf.Abs(distance) / PixelUnit.ConvertToWorldUnit(GameManager.SceneInstance.playerController.MoveSpeed, false);

        InputManager.SceneInstance.AnimatePlayerWalking(duration, facing, true);

        // The coroutine runs on CoroutineManager's instance, not on this component.
        CoroutineManager.Instance.StartCoroutine(
            this.BeginningAnimation(duration));

        if (HUDControl.SceneInstance != null && this.TutorialHUDAttachment != null)
        {
            this.TutorialHUDAttachment.transform.parent = HUDControl.SceneInstance.transform;
        }
    }

    /// <summary>
    /// Waits the walk time plus one extra second, then sets the flag that Update polls to start the
    /// tutorial.
    /// </summary>
    private IEnumerator BeginningAnimation(float delay)
    {
        yield return new WaitForSeconds(delay + 1.0f);

        this.beginningAnimationComplete = true;
    }

    private void Update()
    {
        // Counts frames for the one-time repeat of the demo placement below.
        this.frameCount++;

        // To make sure everything is set initially before we start moving things around.
        if (this.frameCount >= 5 && this.setPositions == false)
        {
            // Runs once, on frame 5, repeating Start's placement in full. In the multi-holder case
            // it assigns new arrays of new clones, so the later steps show and hide the clones
            // made here.
            if (this.leftMovementDemo != null)
            {
                this.leftMovementDemo.SetActive(false);

                if (InputManager.SceneInstance.activeControlScheme != null)
                {
                    LeftArea_Holder[] leftAreaHolders =
                        InputManager.SceneInstance.activeControlScheme.gameObject.GetComponentsInChildren<LeftArea_Holder>();

                    if (leftAreaHolders != null && 
                        leftAreaHolders.Length > 0)
                    {
                        if (leftAreaHolders.Length == 1)
                        {
                            this.leftMovementDemo.transform.localPosition = 
                                new Vector3(leftAreaHolders[0].transform.localPosition.x,
                                            leftAreaHolders[0].transform.localPosition.y,
                                            this.leftMovementDemo.transform.localPosition.z);
                        }
                        else
                        {
                            leftMovementDemos = new GameObject[leftAreaHolders.Length];
                            for(int i = 0; i < leftAreaHolders.Length; i++)
                            {
                                leftMovementDemos[i] = (GameObject) GameObject.Instantiate(this.leftMovementDemo, leftAreaHolders[i].transform.position, this.leftMovementDemo.transform.rotation);
                                leftMovementDemos[i].transform.parent = this.leftMovementDemo.transform.parent;
                                leftMovementDemos[i].transform.localPosition =
                                    new Vector3(leftAreaHolders[i].transform.localPosition.x,
                                                leftAreaHolders[i].transform.localPosition.y,
                                                this.leftMovementDemo.transform.localPosition.z);
                        
                                leftMovementDemos[i].transform.localScale = this.leftMovementDemo.transform.localScale;
                                leftMovementDemos[i].SetActive(false);
                            }
                        }
                    }
                }
            }

            if (this.rightMovementDemo != null)
            {
                this.rightMovementDemo.SetActive(false);

                if (InputManager.SceneInstance.activeControlScheme != null)
                {
                    RightArea_Holder[] rightAreaHolders =
                        InputManager.SceneInstance.activeControlScheme.gameObject.GetComponentsInChildren<RightArea_Holder>();

                    if (rightAreaHolders != null && 
                        rightAreaHolders.Length > 0)
                    {
                        if (rightAreaHolders.Length == 1)
                        {
                            this.rightMovementDemo.transform.localPosition = 
                                new Vector3(rightAreaHolders[0].transform.localPosition.x,
                                            rightAreaHolders[0].transform.localPosition.y,
                                            this.rightMovementDemo.transform.localPosition.z);
                        }
                        else
                        {
                            rightMovementDemos = new GameObject[rightAreaHolders.Length];
                            for(int i = 0; i < rightAreaHolders.Length; i++)
                            {
                                rightMovementDemos[i] = (GameObject) GameObject.Instantiate(this.rightMovementDemo, rightAreaHolders[i].transform.position, this.rightMovementDemo.transform.rotation);
                                rightMovementDemos[i].transform.parent = this.rightMovementDemo.transform.parent;
                                rightMovementDemos[i].transform.localPosition =
                                    new Vector3(rightAreaHolders[i].transform.localPosition.x,
                                                rightAreaHolders[i].transform.localPosition.y,
                                                this.rightMovementDemo.transform.localPosition.z);
                        
                                rightMovementDemos[i].transform.localScale = this.rightMovementDemo.transform.localScale;
                                rightMovementDemos[i].SetActive(false);
                            }
                        }
                    }
                }
            }

            if (this.shootingDemo != null)
            {
                this.shootingDemo.SetActive(false);

                if (InputManager.SceneInstance.activeControlScheme != null)
                {
                    AttackArea_Holder[] attackAreaHolders =
                        InputManager.SceneInstance.activeControlScheme.gameObject.GetComponentsInChildren<AttackArea_Holder>();
              
                    if (attackAreaHolders != null && 
                        attackAreaHolders.Length > 0)
                    {
                        if (attackAreaHolders.Length == 1)
                        {
                            this.shootingDemo.transform.localPosition = 
                                new Vector3(attackAreaHolders[0].transform.localPosition.x,
                                            attackAreaHolders[0].transform.localPosition.y,
                                            this.shootingDemo.transform.localPosition.z);
                        }
                        else
                        {
                            shootingDemos = new GameObject[attackAreaHolders.Length];

                            for(int i = 0; i < attackAreaHolders.Length; i++)
                            {
                                shootingDemos[i] = (GameObject) GameObject.Instantiate(this.shootingDemo, attackAreaHolders[i].transform.position, this.shootingDemo.transform.rotation);
                                shootingDemos[i].transform.parent = this.shootingDemo.transform.parent;
                                shootingDemos[i].transform.localPosition =
                                    new Vector3(attackAreaHolders[i].transform.localPosition.x,
                                                attackAreaHolders[i].transform.localPosition.y,
                                                this.shootingDemo.transform.localPosition.z);
                        
                                shootingDemos[i].transform.localScale = this.shootingDemo.transform.localScale;
                                shootingDemos[i].SetActive(false);
                            }
                        }
                    }
                }
            }

            if (this.weaponSwapDemo != null)
            {
                this.weaponSwapDemo.SetActive(false);

                GestureArea_Holder gestureAreaHolder =
                    InputManager.SceneInstance.activeControlScheme != null ? InputManager.SceneInstance.activeControlScheme.gameObject.GetComponent<GestureArea_Holder>() : null;

                if (gestureAreaHolder != null)
                {
                    this.weaponSwapDemo.transform.localPosition =
                        new Vector3(gestureAreaHolder.transform.localPosition.x,
                                    gestureAreaHolder.transform.localPosition.y,
                                    gestureAreaHolder.transform.localPosition.z);
                }
            }

            // Prevents the placement block from running again on later frames.
            this.setPositions = true;
        }

        if (!this.cameraUnlocked)
        {
            // The camera anchor is released on the first frame only; it is anchored to the player
            // again when the walk-in ends.
            CameraManager.SceneInstance.ReleaseAnchor();

            this.cameraUnlocked = true;
        }

        if (this.beginningAnimationComplete && !this.init)
        {
            // Runs once, after the walk-in: the camera follows the player again and all input is
            // enabled.
            CameraManager.SceneInstance.AnchorToActor(
                GameManager.SceneInstance.playerController);

            InputManager.SceneInstance.EnableInput(
                InputManager.InputType.ALL);

            // Each handler is read before it is cleared, so it is still available when PreFreePlay
            // restores it. Clearing before adding leaves this class as the only move handler.
            this.moveAction = InputManager.SceneInstance.GetMoveEvent();
            InputManager.SceneInstance.ClearMoveEvent();
            InputManager.SceneInstance.move += this.Move;

            // Same save, clear and subscribe order for attack input.
            this.attackAction = InputManager.SceneInstance.GetAttackEvent();
            InputManager.SceneInstance.ClearAttackEvent();
            InputManager.SceneInstance.attack += this.Attack;

            // Same save, clear and subscribe order for weapon-swap input.
            this.swapAction = InputManager.SceneInstance.GetSwapWeaponEvent();
            InputManager.SceneInstance.ClearSwapWeaponEvent();
            InputManager.SceneInstance.swapWeapon += this.SwapWeapons;

            this.init = true;

            // Starts the dialog chain. Every later step follows from a callback.
            this.Dialog1();
        }

        if (checkForPistol)
        {
            // Pistol and DualPistol both count, so either weapon ends the swap stage through
            // PreFreePlay.
            if (GameManager.SceneInstance.playerController.activeWeapon.name == "Pistol" || 
               GameManager.SceneInstance.playerController.activeWeapon.name == "DualPistol")
            {
                weaponSwapTutorial = false;
                PreFreePlay();
                checkForPistol = false;
            }   
        }

        // Every 20 seconds of the ammo stage, any slot holding a weapon named "Pistol" gets 10
        // ammo, the ammo crate is opened, and WeaponSwitching runs. If more than one slot matches,
        // each gets 10 ammo and WeaponSwitching runs once per match.
        if (ammoTutorial)
        {
            ammoTimer += Time.deltaTime;

            if (ammoTimer >= 20.0f)
            {
                if (GameManager.SceneInstance.playerController.secondaryWeapon != null)
                {
                    if (GameManager.SceneInstance.playerController.secondaryWeapon.name == "Pistol")
                    {
                        GameManager.SceneInstance.playerController.secondaryWeapon.AddAmmo(10);

                        if (this.pistolAmmo != null)
                        {
                            this.pistolAmmo.Open();
                        }

                        WeaponSwitching();
                    }
                }

                if (GameManager.SceneInstance.playerController.tertiaryWeapon != null)
                {
                    if (GameManager.SceneInstance.playerController.tertiaryWeapon.name == "Pistol")
                    {
                        GameManager.SceneInstance.playerController.tertiaryWeapon.AddAmmo(10);

                        if (this.pistolAmmo != null)
                        {
                            this.pistolAmmo.Open();
                        }

                        WeaponSwitching();
                    }
                }

                if (GameManager.SceneInstance.playerController.activeWeapon != null)
                {
                    if (GameManager.SceneInstance.playerController.activeWeapon.name == "Pistol")
                    {
                        GameManager.SceneInstance.playerController.activeWeapon.AddAmmo(10);
                        if (this.pistolAmmo != null)
                        {
                            pistolAmmo.Open();
                        }
                    
                        WeaponSwitching();
                    }
                }

                // The timer restarts even when no slot held a pistol, so the check repeats every
                // 20 seconds.
                ammoTimer = 0.0f;
            }
        }
    }

    #endregion

    #region Action Events

    /// <summary>
    /// Replaces the move handler while the tutorial runs. The checks are made in order:
    /// unlockInput, the swap stage, the left stage, then the right stage. Any refused move sets
    /// result.success to false. When no flag is set, for example between LeftToRight and
    /// RightMovement, every move is refused.
    /// </summary>
    public void Move(Actor.FacingType facing, ref EventResult result)
    {
        if (this.unlockInput)
        {
            GameManager.SceneInstance.playerController.ManualMove(facing, ref result);
        }
        else if (this.weaponSwapTutorial)
        {
            this.WeaponSwitchingMessage();
            // During the swap stage, movement is refused in every direction.
            result.success = false;
        }
        else if (this.leftTutorial)
        {
            if (facing == Actor.FacingType.LEFT)
            {
                GameManager.SceneInstance.playerController.ManualMove(facing, ref result);
                this.popupOverlayTutorial.Hide();
            }
            else
            {
                // A step to the right during the left stage repeats the left instruction and shows
                // the overlay again.
                this.FailLeft();
                this.popupOverlayTutorial.Show();
                result.success = false;
            }
        }
        else if (this.rightTutorial)
        {
            if (facing == Actor.FacingType.RIGHT)
            {
                GameManager.SceneInstance.playerController.ManualMove(facing, ref result);
                this.popupOverlayTutorial.Hide();
            }
            else
            {
                // A wrong direction during the right stage only shows the overlay again, with no
                // dialog.
                this.popupOverlayTutorial.Show();
                result.success = false;
            }
        }
        else
        {
            result.success = false;
        }
    }

    /// <summary>
    /// The checks are separate if statements, not else-if, so more than one can apply to a single
    /// press. The attack only reaches the player when unlockInput or attackTutorial is set.
    /// </summary>
    public void Attack()
    {
        if (this.leftTutorial)
        {
            this.FailLeft();
            this.popupOverlayTutorial.Show();
        }

        if (this.weaponSwapTutorial)
        {
            WeaponSwitchingMessage();
            this.popupOverlayTutorial.Show();
        }

        if (this.unlockInput || this.attackTutorial)
        {
            GameManager.SceneInstance.playerController.Attack();
            this.popupOverlayTutorial.Hide();
        }
    }

    /// <summary>
    /// Swaps reach the player only when input is unlocked or during the swap stage. Otherwise
    /// result is left unchanged and nothing happens.
    /// </summary>
    public void SwapWeapons(Actor.FacingType direction, ref EventResult result)
    {
        if (this.unlockInput || this.weaponSwapTutorial)
        {

            GameManager.SceneInstance.playerController.SwapWeapon(direction, ref result);
            this.popupOverlayTutorial.Hide();
        }
    }

    #endregion

    #region Dialog Events

    /// <summary>
    /// Starts Dialog1Animation on CoroutineManager.
    /// </summary>
    private void Dialog1()
    {
        CoroutineManager.Instance.StartCoroutine(
            this.Dialog1Animation());
    }

    /// <summary>
    /// Plays one attack swing, shows the machete meshes again after 0.2 seconds, and starts the
    /// left-move stage 0.5 seconds after that.
    /// </summary>
    private IEnumerator Dialog1Animation()
    {
        GameManager.SceneInstance.playerController.Attack();
        yield return new WaitForSeconds(0.2f);
        foreach (GameObject go in playerMachete) 
        {
            // Null entries are skipped in case a machete object was destroyed after Start
            // collected it.
            if (go != null)
            {
                go.SetActive(true);
            }            
        }
        yield return new WaitForSeconds(0.5f);
        this.LeftMovement();
    }

    /// <summary>
    /// Starts the left stage. When there are clones (more than one), all of them are shown;
    /// otherwise the single template is shown. The movement area is activated and initialised as
    /// well.
    /// </summary>
    private void LeftMovement()
    {
        this.leftTutorial = true;
        this.dialogBox.ShowDialog("Base: Are you injured? Try walking around to make sure you’re not hurt. Move to your left first.",
                                  "Move Left to proceed",
                                  false);

        if (this.leftMovementDemos != null && this.leftMovementDemos.Length > 1)
        {
            foreach (GameObject go in this.leftMovementDemos)
            {
                if (go != null)
                {
                    go.SetActive(true);
                }
            }

            this.popupOverlayTutorial.Show();
        }
        else if (this.leftMovementDemo != null)
        {
            this.leftMovementDemo.SetActive(true);
            this.popupOverlayTutorial.Show();
        }

        if (this.leftMovementBox != null)
        {
            this.leftMovementBox.gameObject.SetActive(true);
            this.popupOverlayTutorial.Show();
            this.leftMovementBox.Init();
        }
    }

    /// <summary>
    /// Shown by Move and Attack when the player does something other than walk left during the left
    /// stage.
    /// </summary>
    public void FailLeft()
    {
        this.dialogBox.ShowDialog("Base: Let’s take it slow. Try walking to the left first.", false);
    }

    /// <summary>
    /// Repeats the left-move prompt with the same instruction line as LeftMovement.
    /// </summary>
    public void MoveMoreLeft()
    {
        this.dialogBox.ShowDialog("Base: Try walking a bit further to make sure you’re okay.",
                                  "Move Left to proceed",
                                  false);
    }

    /// <summary>
    /// Ends the left stage. leftTutorial is cleared first, so Move refuses all movement until the
    /// dialog's callback, RightMovement, sets rightTutorial.
    /// </summary>
    public void LeftToRight()
    {
        this.leftTutorial = false;

        if (this.leftMovementDemos != null && this.leftMovementDemos.Length > 1)
        {
            foreach (GameObject go in this.leftMovementDemos)
            {
                if (go != null)
                {
                    go.SetActive(false);
                }
            }
            this.popupOverlayTutorial.Hide();
        }
        else if (this.leftMovementDemo != null)
        {
            this.leftMovementDemo.SetActive(false);
            this.popupOverlayTutorial.Hide();
        }

        if (this.leftMovementBox != null)
        {
            this.leftMovementBox.gameObject.SetActive(false);
            this.popupOverlayTutorial.Hide();
        }

        this.dialogBox.ShowDialog("John: I feel fine.",
                                  new System.Action(RightMovement));
    }

    /// <summary>
    /// Starts the right stage. It activates the right area and shows its hints, using clones when
    /// there is more than one and the template otherwise.
    /// </summary>
    private void RightMovement()
    {
        this.rightTutorial = true;

        this.dialogBox.ShowDialog("Base: Sorry - you’re breaking up. Move back to where you were.",
                                  "Move Right to proceed",
                                  false);

        if (this.rightMovementBox != null)
        {
            this.rightMovementBox.gameObject.SetActive(true);
            this.popupOverlayTutorial.Show();
            this.rightMovementBox.Init();
        }

        if (this.rightMovementDemos != null && this.rightMovementDemos.Length > 1)
        {
            foreach (GameObject go in this.rightMovementDemos)
            {
                if (go != null)
                {
                    go.SetActive(true);
                }
            }

            this.popupOverlayTutorial.Show();
        }
        else if (this.rightMovementDemo != null)
        {
            this.rightMovementDemo.SetActive(true);
            this.popupOverlayTutorial.Show();
        }
    }

    /// <summary>
    /// Moves from the right stage to the attack stage. It hides the right-move hints and area and
    /// sends the first zombie toward the player, stopping within 1.5 units. Movement stays refused
    /// until FirstContactClear unlocks input.
    /// </summary>
    public void FirstContact()
    {
        this.rightTutorial = false;
        this.attackTutorial = true;
        
        this.dialogBox.ShowDialog("John: Hang on. It looks like I found a friend",
                                  string.Empty);

        if (this.rightMovementDemos != null && this.rightMovementDemos.Length > 1)
        {
            foreach (GameObject go in this.rightMovementDemos)
            {
                if (go != null)
                {
                    go.SetActive(false);
                }
            }
            popupOverlayTutorial.Hide();
        }
        else if (this.rightMovementDemo != null)
        {
            this.rightMovementDemo.SetActive(false);
            this.popupOverlayTutorial.Hide();
        }

        if (this.rightMovementBox != null)
        {
            this.rightMovementBox.gameObject.SetActive(false);
            this.popupOverlayTutorial.Hide();
        }

        if (this.firstContactZombie != null)
        {
            this.firstContactZombie.gameObject.SetActive(true);
            this.firstContactZombie.targetPosition = GameManager.SceneInstance.playerController.transform;
            this.firstContactZombie.distanceThreshold = 1.5f;
            // The zombie's death, not the dialog, is what advances the tutorial to WeaponDrops.
            this.firstContactZombie.callbackOnDeath = new System.Action(WeaponDrops);
        }

        CoroutineManager.Instance.StartCoroutine(
            this.FirstContactWait());
    }

    /// <summary>
    /// Waits two seconds after the zombie appears, then shows the kill prompt. The prompt's
    /// callback unlocks input.
    /// </summary>
    private IEnumerator FirstContactWait()
    {
        yield return new WaitForSeconds(2.0f);

        this.dialogBox.ShowDialog("John: I need to take care of this zombie before he gets any closer.",
                                  "Kill the Zombie to proceed",
                                  new System.Action(FirstContactClear),
                                  false);
    }

    /// <summary>
    /// Unlocks all input and shows the attack hints, using clones when there is more than one and
    /// the template otherwise.
    /// </summary>
    public void FirstContactClear()
    {
        this.unlockInput = true;

        if (this.shootingDemos != null && this.shootingDemos.Length > 1)
        {
            foreach (GameObject go in this.shootingDemos)
            {
                if (go != null)
                {
                    go.SetActive(true);
                }
            }
            this.popupOverlayTutorial.Show();
        }
        else if (this.shootingDemo != null)
        {
            this.shootingDemo.SetActive(true);
            this.popupOverlayTutorial.Show();
        }
    }

    /// <summary>
    /// Shows the kill prompt again without a callback, so input stays as it is.
    /// </summary>
    public void ShootNoZone()
    {
        this.dialogBox.ShowDialog("John: I need to take care of this zombie before he gets any closer.",
                                  "Kill the Zombie to proceed",
                                  false);
    }

    /// <summary>
    /// Called when the first zombie dies. It ends the attack stage, hides the attack hints and
    /// turns on auto-loot in the options, then continues with WeaponDropsClear after the dialog.
    /// </summary>
    public void WeaponDrops()
    {
        this.attackTutorial = false;

        if (this.shootingDemos != null && this.shootingDemos.Length > 1)
        {
            foreach (GameObject go in this.shootingDemos)
            {
                if (go != null)
                {
                    go.SetActive(false);
                }
            }
            this.popupOverlayTutorial.Hide();
        }
        else if (this.shootingDemo != null)
        {
            this.shootingDemo.SetActive(false);
            this.popupOverlayTutorial.Hide();
        }

        DataManager.Options.autoLootOn = true;

        this.dialogBox.ShowDialog("Base: We’re sending some supplies over to help you out.",
                                  "Pick up the crate to proceed",
                                  new System.Action(WeaponDropsClear));
    }

    /// <summary>
    /// Puts the pistol crate 0.7 units left of the player, keeping the crate's own y and z, and
    /// registers it with the loot manager. Opening the crate releases the next wave; its timeout
    /// shows a reminder.
    /// </summary>
    public void WeaponDropsClear()
    {
        if (this.firstPistol != null)
        {
            this.firstPistol.gameObject.SetActive(true);
            this.firstPistol.gameObject.transform.position = 
                new Vector3(GameManager.SceneInstance.playerController.transform.position.x - .7f,
                            this.firstPistol.gameObject.transform.position.y,
                            this.firstPistol.gameObject.transform.position.z);
              
            LootManager.SceneInstance.AddToActive(this.firstPistol.gameObject);
            this.firstPistol.onOpen = new System.Action(DropZombieChase);
            this.firstPistol.onTime = new System.Action(FirstPistolTimeout);
        }
    }

    /// <summary>
    /// Reminder shown when the crate's timer runs out; it has no callback, so the crate's onOpen
    /// still advances the tutorial.
    /// </summary>
    public void FirstPistolTimeout()
    {
        this.dialogBox.ShowDialog("John: I should run over and see what’s in that crate.",
                                  "Pick up the crate to proceed",
                                  false);
    }

    /// <summary>
    /// Releases every weapon-drop zombie toward the player with a 0.5-unit stop distance. Each
    /// zombie reports to DropZombieDeath when it dies.
    /// </summary>
    public void DropZombieChase()
    {
        this.dialogBox.HideDialog();

        if (this.weaponDropsZombies != null)
        {
            for (int i = 0; i < this.weaponDropsZombies.Length; i++)
            {
                this.weaponDropsZombies[i].gameObject.SetActive(true);
                this.weaponDropsZombies[i].targetPosition = GameManager.SceneInstance.playerController.transform;
                this.weaponDropsZombies[i].distanceThreshold = .5f;
                this.weaponDropsZombies[i].callbackOnDeath = new System.Action(DropZombieDeath);
            }
        }
    }

    /// <summary>
    /// The threshold is the literal 3, not the array length. Every death from the third onward
    /// calls MoreZombies.
    /// </summary>
    public void DropZombieDeath()
    {
        this.dialogBox.HideDialog();

        this.dropZombiesDeathCounter += 1;

        if (this.dropZombiesDeathCounter >= 3)
        {
            MoreZombies();
        }
    }

    /// <summary>
    /// Releases the second wave toward the player with a 0.5-unit stop distance. Each zombie
    /// reports to MoreZombieDeath when it dies.
    /// </summary>
    public void MoreZombies()
    {
        if (this.moreZombies != null)
        {
            for (int i = 0; i < this.moreZombies.Length; i++)
            {
                this.moreZombies[i].gameObject.SetActive(true);
                this.moreZombies[i].targetPosition = GameManager.SceneInstance.playerController.transform;
                this.moreZombies[i].distanceThreshold = .5f;
                this.moreZombies[i].callbackOnDeath = new System.Action(MoreZombieDeath);
            }
        }
    }

    /// <summary>
    /// Every death from the seventh onward calls AmmoPickup.
    /// </summary>
    public void MoreZombieDeath()
    {
        this.moreZombiesDeathCounter += 1;

        if (moreZombiesDeathCounter >= 7)
        {
            AmmoPickup();
        }
    }

    /// <summary>
    /// Starts Update's 20-second refill timer. If the active weapon is the pistol, the player
    /// controller is told it is out of ammo. The dialog's callback places the ammo crate.
    /// </summary>
    public void AmmoPickup()
    {
        this.ammoTutorial = true;

        if (GameManager.SceneInstance.playerController.activeWeapon.name == "Pistol")
        {
            GameManager.SceneInstance.playerController.NotifyOutOfAmmo(
                GameManager.SceneInstance.playerController.activeWeapon);
        }

        this.dialogBox.ShowDialog("Base: We’ll drop more weapons and fresh ammo for you as often as possible, John. Hang in there.",
                                  "Pick up the crate to proceed",
                                  new System.Action(AmmoPickupClear));
    }

    /// <summary>
    /// Places the ammo crate 0.7 units left of the player, in the same way as the pistol crate.
    /// Opening it ends the ammo stage through WeaponSwitching.
    /// </summary>
    public void AmmoPickupClear()
    {
        if (this.pistolAmmo != null)
        {
            this.pistolAmmo.gameObject.SetActive(true);
            this.pistolAmmo.gameObject.transform.position =
                new Vector3(GameManager.SceneInstance.playerController.transform.position.x - 0.7f,
                            this.pistolAmmo.gameObject.transform.position.y,
                            this.pistolAmmo.gameObject.transform.position.z);
              
            LootManager.SceneInstance.AddToActive(this.pistolAmmo.gameObject);
            this.pistolAmmo.onOpen = new System.Action(WeaponSwitching);
            this.pistolAmmo.onTime = new System.Action(PistolAmmoTimeout);
        }
    }

    /// <summary>
    /// Reminder shown when the ammo crate's timer runs out; it has no callback.
    /// </summary>
    public void PistolAmmoTimeout()
    {
        this.dialogBox.ShowDialog("John: I should run over and see what’s in that crate.",
                                  "Pick up the crate to proceed",
                                  false);
    }

    /// <summary>
    /// Stops the refill timer and clears unlockInput before PreFreePlay gives input back to the
    /// saved handlers.
    /// </summary>
    public void WeaponSwitching()
    {
        this.ammoTutorial = false;
        this.unlockInput = false;

        PreFreePlay();
    }

    /// <summary>
    /// Shows the swap arrow and the overlay after a two-second wait.
    /// </summary>
    private IEnumerator ShowArrow()
    {
        yield return new WaitForSeconds(2.0f);

        if (this.weaponSwapArrow != null)
        {
            this.weaponSwapArrow.SetActive(true);
            this.popupOverlayTutorial.Show();
        }
    }

    public void WeaponSwitchingMessage()
    {
    }

    /// <summary>
    /// Hides the swap hints and puts back the input handlers saved in Update, so the tutorial flags
    /// no longer affect input. The final dialog's callback starts FreePlay.
    /// </summary>
    public void PreFreePlay()
    {
        if (this.weaponSwapDemo != null)
        {
            this.weaponSwapDemo.SetActive(false);
            popupOverlayTutorial.Hide();
        }

        if (this.weaponSwapArrow != null)
        {
            this.weaponSwapArrow.SetActive(false);
            popupOverlayTutorial.Hide();
        }

        InputManager.SceneInstance.SetMoveEvent(this.moveAction);
        InputManager.SceneInstance.SetAttackEvent(this.attackAction);
        InputManager.SceneInstance.SetSwapWeaponEvent(this.swapAction);

        this.dialogBox.ShowDialog("We can have a missile strike out to that location to help clear that area. Do the best you can until it is ready!",
                                  "Survive",
                                  new System.Action(FreePlay));
    }

    /// <summary>
    /// Reverses Start: the zombie manager runs and spawns again, and loot can drop.
    /// </summary>
    public void FreePlay()
    {
        ZombieManager.SceneInstance.enabled = true;
        ZombieManager.SceneInstance.EnableSpawning();
        LootManager.SceneInstance.enableDrop = true;
    }

    /// <summary>
    /// After 85 seconds it stops the session timer, pauses zombie AI, stops spawning and turns
    /// input off. One second later it pauses the AI a second time and adds session time through
    /// ConsumablePressed.
    /// </summary>
    private IEnumerator ConsumableTutorial()
    {
        yield return new WaitForSeconds(85.0f);

        GameManager.SceneInstance.stopTimer = true;
        ZombieManager.SceneInstance.PauseAllZombieAI(true);
        ZombieManager.SceneInstance.DisableSpawning();
        InputManager.SceneInstance.EnableInput(false, 0.0f);

        yield return new WaitForSeconds(1.0f);

        // Make sure zombies are still paused.
        ZombieManager.SceneInstance.PauseAllZombieAI(true);

        ConsumablePressed();
    }

    /// <summary>
    /// Adds 15 seconds to the session time.
    /// </summary>
    public void ConsumablePressed()
    {
        GameManager.SceneInstance.AddSessionTime(15.0f);
    }

    public void PostConsumable()
    {

    }

    #endregion

    /// <summary>
    /// Ends at once without yielding a value, so a coroutine started from it finishes in the same
    /// frame.
    /// </summary>
    public IEnumerator EndTutorialMinigun()
    {
        yield break;
    }
}
