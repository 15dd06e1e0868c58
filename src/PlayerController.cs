/*
 * Drives the player character: it turns input events into walking, looting, weapon swaps, attacks,
 * kill-combo use and interaction, and it keeps three weapon slots plus the art and rank effects
 * shown for the selected weapon. Initialize reads the active character's skills, equipped weapons,
 * skin and weapon ranks from DataManager, fills the slots through Equip, and registers input
 * handlers last. Activation, deactivation, scene loads and OnDestroy add or drop those handlers
 * through one flag, so they are not subscribed twice. Equip, AddAmmo, SwapWeapon and Unequip share
 * the slot fields and activeWeapon, and selecting a weapon restarts the animation state machine
 * with that weapon's name. Damage passes through the Health setter, which applies skill-based
 * reduction and raises low-health events, while Update clamps position to level bounds and a
 * plasma shield and times out stuns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.CodeDom;

public class PlayerController : MovableActor
{
    /// <summary>
    /// Signature of the callback raised with a weapon name and the active character's rank for that
    /// weapon.
    /// </summary>
    public delegate void WeaponTextureUpdate(string weaponName, int rank);
    /// <summary>
    /// Raised from Initialize once for each child mesh whose texture name matches an entry of
    /// weaponNamesWithRankTextures, before the rank texture is looked up; having no listeners is
    /// allowed.
    /// </summary>
    public event WeaponTextureUpdate onWeaponTextureUpdate;

    public bool autoLoot = false;
    /// <summary>
    /// Makes MoveSpeed use the run count instead of the walk count.
    /// </summary>
    public bool canRun = false;
    /// <summary>
    /// Set in Initialize to whatever weapon sits in slot 1. Update keeps its object active while it
    /// is selected, and _HandleOutOfAmmo falls back to it when a non-dual weapon runs dry.
    /// </summary>
    public Weapon macheteWeapon;
    /// <summary>
    /// Slot 1. IsEquipped, SwapWeapon and AddAmmo number the slots 1, 2 and 3 in the order
    /// defaultWeapon, secondaryWeapon, tertiaryWeapon.
    /// </summary>
    public Weapon defaultWeapon;
    public Weapon secondaryWeapon;
    public Weapon tertiaryWeapon;
    public GameObject consumableTypeAnchor;
    /// <summary>
    /// Effect PlayBeamDownSequence passes to GameManager.PlayEffect; BeamMeUpEffect below is used
    /// the same way by PlayBeamUpSequence.
    /// </summary>
    public CustomizableEffect BeamMeDownEffect;
    public CustomizableEffect BeamMeUpEffect;
    /// <summary>
    /// Resources folder prefix for skin and rank textures; Initialize appends names of the form
    /// character_skin or weapon_rankN.
    /// </summary>
    public readonly string materialPath = @"Textures/";
    public string name = string.Empty;
    /// <summary>
    /// Seconds a stun override state may last before Update ends it.
    /// </summary>
    public float maxStun = 3f;

    public string defaultWeaponName = string.Empty;
    /// <summary>
    /// Scenes the player object survives into; OnLevelWillLoad destroys it when any other scene is
    /// about to load.
    /// </summary>
    public string[] persistSceneNames = new string[0];
    /// <summary>
    /// Rank-specific effect objects, matched by weapon name in enabler, by rank and by the onAttack
    /// flag, with one object for each facing side.
    /// </summary>
    public RankSpecificWeaponFX[] weaponRankFX = new RankSpecificWeaponFX[0];
    /// <summary>
    /// Art objects grouped by the weapon name in enabler; GetWeaponObject returns the first group
    /// matching a name.
    /// </summary>
    public GameObjectList[] weaponObjects = new GameObjectList[0];

    /// <summary>
    /// Extra seconds PlayBeamDownSequence waits after the rig reappears before timer and input come
    /// back.
    /// </summary>
    public float BeamDownEffectLength = 1f;
    /// <summary>
    /// Extra seconds PlayBeamUpSequence waits, after a fixed 0.4 seconds, before input comes back.
    /// </summary>
    public float BeamUpEffectLength = 3f;
    /// <summary>
    /// Multiplier applied to MoveSpeed together with the skill and speed modifiers; 1 leaves the
    /// speed unchanged.
    /// </summary>
    public float externalMoveSpeedModifier = 1f;

    /// <summary>
    /// Weapon names whose world models get rank textures; each is tested, lowercased, as a
    /// substring of a renderer's texture name.
    /// </summary>
    public string[] weaponNamesWithRankTextures = new string[0];

    /// <summary>
    /// Combo waiting for ActivateKillCombo; always set through ActiveCombo so the HUD label
    /// follows.
    /// </summary>
    private KillCombo _activeCombo = null;

    /// <summary>
    /// Guards input subscription, so RegisterEvents and DeregisterEvents can be called repeatedly
    /// without adding or removing handlers twice.
    /// </summary>
    private bool _isRegistered = false;
    /// <summary>
    /// Seconds the current stun has lasted; set back to 0 only when it reaches maxStun.
    /// </summary>
    private float stunImmunityTimer = 0;
    /// <summary>
    /// Move speed multiplier from the LEGDAY skill rank, set in Initialize; 1 when the skill is
    /// inactive.
    /// </summary>
    private float _moveSpeedModSkill = 1f;
    /// <summary>
    /// Move speed multiplier while the active weapon is heavy; 0.5 halves the speed.
    /// </summary>
    private float _moveSpeedModHeavyWeapon = 0.5f;
    private bool beamDownPlayed;
    /// <summary>
    /// Share of each hit given back to health, from the ENDURANCETRAINING skill rank; 0 means no
    /// reduction.
    /// </summary>
    public float _damageReductionMod = 0;

    /// <summary>
    /// Setting the combo also updates the HUD: its name when one is set, an empty label when
    /// cleared.
    /// </summary>
    public KillCombo ActiveCombo
    {
        get
        {
            return _activeCombo;
        }
        set
        {
            _activeCombo = value;

            if (_activeCombo != null)
            {
                HUDControl.SceneInstance.ShowKillCombo(_activeCombo.Name);
            }
            else
            {
                HUDControl.SceneInstance.ShowKillCombo(String.Empty);
            }
        }
    }

    /// <summary>
    /// Damage path for the player. A lower value counts as a hit only while playing and while
    /// _immunityTimer is 0 or less; higher or equal values, hits during immunity and edits outside
    /// play mode go straight to the base setter unchanged.
    /// </summary>
    [ExposeProperty]
    public override float Health
    {
        get
        {
            return base.Health;
        }
        set
        {
            if (Application.isPlaying)
            {
                if (value < _health &&
                    _immunityTimer <= 0f)
                {
                    bool didReflect = false;
                    float mod = 0;
                    // The REFLEXES rank gives the chance, as a fraction from 0 to 1, that a hit is
                    // reflected; with no active character or a rank of -1 the chance stays 0.
                    if (DataManager.PlayerData.ActiveCharacter != null)
                    {
                        int r = DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.REFLEXES);
                        if (r >= 0)
                        {
                            mod = SkillDatabase.Asset.GetSkillData(SkillType.REFLEXES).PerkRanks[r].modifier;
                        }
                    }

                    // Random.value lies between 0 and 1, so a modifier of 0.25 reflects about one
                    // hit in four.
                    if (UnityEngine.Random.value <= mod)
                    {
                        didReflect = true;
                    }

                    // Part of the loss is given back: floor(loss * _damageReductionMod), with the
                    // product halved before flooring on a reflect, plus the scene's flat
                    // damageReduction. From 100 to 80 with mod 0.2 and no flat reduction, health
                    // becomes 80 + floor(4) = 84, or 80 + floor(2) = 82 on a reflect.
                    if (didReflect)
                    {
                        base.Health = value + GameManager.SceneInstance.damageReduction + Mathf.FloorToInt((base.Health - value) * _damageReductionMod * 0.5f);
                    }
                    else
                    {
                        base.Health = value + GameManager.SceneInstance.damageReduction + Mathf.FloorToInt((base.Health - value) * _damageReductionMod);
                    }

                    // Every counted hit makes the companion drop its current attack target.
                    if (GameManager.SceneInstance.playerCompanion != null)
                    {
                        GameManager.SceneInstance.playerCompanion.ResetAttackTarget();
                    }

                    // The thresholds are tested separately after the new value is stored, so a hit
                    // that leaves 5 health raises both the low and very-low events, and each later
                    // hit under a threshold raises it again.
                    if (_health <= 20f)
                    {
                        EventManager.Instance.PlayerLowHealth();
                    }

                    if (_health <= 10f)
                    {
                        EventManager.Instance.PlayerVeryLowHealth();
                    }

                    if (_health <= 0f)
                    {
                        EventManager.Instance.PlayerZeroHealth();
                    }
                }
                else
                {
                    base.Health = value;
                }
            }
            else
            {
                base.Health = value;
            }
        }
    }

    /// <summary>
    /// Pixels per second used by Move: the walk or run count times the speed, skill and external
    /// multipliers, halved for a heavy weapon, then truncated to int. Walk 100 with LEGDAY 1.2 and
    /// a heavy weapon gives 100 * 1.2 * 0.5 = 60. Reads activeWeapon, so a weapon must be selected.
    /// </summary>
    public override int MoveSpeed
    {
        get
        {
            float newMod = 0;
            if (canRun == false)
            {
                newMod = _walkSpeed.Count * _speedModifier * _moveSpeedModSkill * externalMoveSpeedModifier;
                if (activeWeapon.isHeavyWeapon == true)
                {
                    newMod = newMod * _moveSpeedModHeavyWeapon;
                }
            }
            else
            {
                newMod = _runSpeed.Count * _speedModifier * _moveSpeedModSkill * externalMoveSpeedModifier;
                if (activeWeapon.isHeavyWeapon == true)
                {
                    newMod = newMod * _moveSpeedModHeavyWeapon;
                }
            }
            return (int)newMod;
        }
    }
    /// <summary>
    /// Raw walk count, before the multipliers MoveSpeed applies; RunSpeed below is the same for
    /// running.
    /// </summary>
    public int WalkSpeed
    {
        get
        {
            return _walkSpeed.Count;
        }
        set
        {
            _walkSpeed.Count = value;
        }
    }

    public int RunSpeed
    {
        get
        {
            return _runSpeed.Count;
        }
        set
        {
            _runSpeed.Count = value;
        }
    }

    /// <summary>
    /// Drops input and load handlers so the InputManager and LoadingManager keep no handler on a
    /// destroyed player.
    /// </summary>
    protected void OnDestroy()
    {
        DeregisterEvents();
    }

    /// <summary>
    /// Unsubscribes first, then keeps the object only when nextLevel equals an entry of
    /// persistSceneNames; on any other scene the player is destroyed. A surviving object subscribes
    /// again in OnLevelWasLoaded.
    /// </summary>
    protected void OnLevelWillLoad(string nextLevel)
    {
        DeregisterEvents();
        for (int i = 0; i < persistSceneNames.Length; i++)
        {
            // CompareTo is a culture-aware string comparison; 0 means the two names are equal.
            if (nextLevel.CompareTo(persistSceneNames[i]) == 0)
            {
                return;
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// After a load, a player that came through unparented is put back under the new scene's
    /// playerContainer, then handlers are attached to the new InputManager.
    /// </summary>
    protected void OnLevelWasLoaded(int levelIndex)
    {
        if (Transform.parent == null &&
            GameManager.SceneInstance.playerContainer != null)
        {
            Transform.parent = GameManager.SceneInstance.playerContainer.transform;
        }
        RegisterEvents();
    }

    /// <summary>
    /// Subscribes only when an InputManager exists; if none does, the flag stays false so a later
    /// call can still subscribe.
    /// </summary>
    protected void RegisterEvents()
    {
        if (InputManager.SceneInstance != null &&
            _isRegistered == false)
        {
            _isRegistered = true;
            DoRegisterEvents();
        }
    }

    /// <summary>
    /// Mirror of RegisterEvents: unsubscribes only what was subscribed, and only while an
    /// InputManager exists.
    /// </summary>
    protected void DeregisterEvents()
    {
        if (InputManager.SceneInstance != null &&
            _isRegistered == true)
        {
            _isRegistered = false;
            DoDeregisterEvents();
        }
    }

    /// <summary>
    /// Virtual so a subclass can add handlers. Also joins LoadingManager.onLevelWillLoad, reached
    /// through the type, so the player hears of the next scene load.
    /// </summary>
    protected virtual void DoRegisterEvents()
    {
        InputManager.SceneInstance.move += new InputManager.ActorSpatialAction(Move);
        InputManager.SceneInstance.loot += new Action(this.Loot);
        InputManager.SceneInstance.swapWeapon += new InputManager.ActorSpatialAction(SwapWeapon);
        InputManager.SceneInstance.attack += new Action(Attack);
        InputManager.SceneInstance.useKillstreak += new Action(ActivateKillCombo);
        InputManager.SceneInstance.interact += new Action(Interact);
        LoadingManager.onLevelWillLoad += new Action<string>(OnLevelWillLoad);
    }

    /// <summary>
    /// Removal uses fresh delegates; C# matches delegates for removal on target and method, so
    /// these remove the handlers added above.
    /// </summary>
    protected virtual void DoDeregisterEvents()
    {
        InputManager.SceneInstance.move -= new InputManager.ActorSpatialAction(Move);
        InputManager.SceneInstance.loot -= new Action(this.Loot);
        InputManager.SceneInstance.swapWeapon -= new InputManager.ActorSpatialAction(SwapWeapon);
        InputManager.SceneInstance.attack -= new Action(Attack);
        InputManager.SceneInstance.useKillstreak -= new Action(ActivateKillCombo);
        InputManager.SceneInstance.interact -= new Action(Interact);
        LoadingManager.onLevelWillLoad -= new Action<string>(OnLevelWillLoad);
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Per-frame corrections after the base update, in this order: show the machete when selected,
    /// clamp to level bounds, push away from the plasma shield, time out stuns, then adjust facing.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // Keeps the machete object visible while it is the selected weapon, even if something
        // turned it off.
        if ((activeWeapon != null) &&
            (macheteWeapon != null) &&
            (activeWeapon == macheteWeapon) && macheteWeapon.gameObject.activeSelf == false)
        {
            macheteWeapon.gameObject.SetActive(true);
        }

        //Bounds Check/////////////////////////////////////////////
        if (GameManager.SceneInstance.levelLeftBounds != null)
        {
            // Keeps x at least 50 pixels inside the left and right bound objects. The check only
            // runs when levelLeftBounds is set and then reads levelRightBounds as well, so a scene
            // needs both together.
            if (gameObject.transform.position.x <= GameManager.SceneInstance.levelLeftBounds.transform.position.x + PixelUnit.ConvertToWorldUnit(50))
            {
                gameObject.transform.position = new Vector3(GameManager.SceneInstance.levelLeftBounds.transform.position.x + PixelUnit.ConvertToWorldUnit(50), gameObject.transform.position.y, gameObject.transform.position.z);
            }
            else if (gameObject.transform.position.x >= GameManager.SceneInstance.levelRightBounds.transform.position.x - PixelUnit.ConvertToWorldUnit(50))
            {
                gameObject.transform.position = new Vector3(GameManager.SceneInstance.levelRightBounds.transform.position.x - PixelUnit.ConvertToWorldUnit(50), gameObject.transform.position.y, gameObject.transform.position.z);

            }
        }

        // While a plasma shield exists the player cannot come within 150 pixels of it
        // horizontally: x snaps to 150 pixels on the side the player is on, and to the left side
        // when both x values are equal.
        if (GameManager.SceneInstance.playerPlasmaShield != null)
        {
            //Plasma Shield Check////////////////////////////////////
            if (Math.Abs(gameObject.transform.position.x - GameManager.SceneInstance.playerPlasmaShield.transform.position.x) < PixelUnit.ConvertToWorldUnit(150))
            {
                if (gameObject.transform.position.x - GameManager.SceneInstance.playerPlasmaShield.transform.position.x > 0)
                {
                    gameObject.transform.position = new Vector3(GameManager.SceneInstance.playerPlasmaShield.transform.position.x + PixelUnit.ConvertToWorldUnit(150), gameObject.transform.position.y, gameObject.transform.position.z);
                }
                else
                {
                    gameObject.transform.position = new Vector3(GameManager.SceneInstance.playerPlasmaShield.transform.position.x - PixelUnit.ConvertToWorldUnit(150), gameObject.transform.position.y, gameObject.transform.position.z);
                }
            }

            // A shield object that has been turned off is destroyed here.
            if (GameManager.SceneInstance.playerPlasmaShield.gameObject.activeSelf == false)
            {
                Destroy(GameManager.SceneInstance.playerPlasmaShield.gameObject);
            }

        }

        // A stun lasts maxStun seconds: time adds up each frame while the STUN state is active,
        // and at the limit the state ends and every STUN status effect is removed. With maxStun 3,
        // the stun ends on the first frame at or past 3 seconds.
        if (asm.IsActive(ASM.ASM_OverrideStateType.STUN))
        {
            stunImmunityTimer = stunImmunityTimer + Time.deltaTime;
            if (stunImmunityTimer >= maxStun)
            {
                stunImmunityTimer = 0;
                asm.EndState(ASM.ASM_OverrideStateType.STUN);
                for (int i = 0; i < statusEffects.Count; i++)
                {
                    if (statusEffects[i].statusType == ActorStatusEffectType.STUN)
                    {
                        statusEffects.Remove(statusEffects[i]);
                        // Steps back after Remove so the element shifted into this index is
                        // checked too.
                        i--;
                    }
                }
            }
        }

        //ensure proper facing is set based on scale.
        if (!reverseFacing)
        {
            if (rigObject.transform.localScale.x < 0 && Facing == FacingType.RIGHT)
            {
                Facing = FacingType.LEFT;
            }
            ;
            if (rigObject.transform.localScale.x > 0 && Facing == FacingType.RIGHT)
            {
                Facing = FacingType.RIGHT;
            }
            ;
        } else
        {
            if (rigObject.transform.localScale.x > 0 && Facing == FacingType.RIGHT)
            {
                Facing = FacingType.LEFT;
            }
            ;
            if (rigObject.transform.localScale.x < 0 && Facing == FacingType.RIGHT)
            {
                Facing = FacingType.RIGHT;
            }
            ;
        }
    }

    /// <summary>
    /// Builds the player from the active character's saved data; it expects
    /// DataManager.PlayerData.ActiveCharacter to be set and defaultWeapon to be filled once the
    /// equip steps are done. Input is registered at the very end, so no handler runs on a
    /// half-built player.
    /// </summary>
    public override void Initialize()
    {

        base.Initialize();

        // A player facing RIGHT is flipped through ReverseFacing, which also moves visible rank
        // effects to the matching side.
        if (Facing == FacingType.RIGHT)
        {
            ReverseFacing();
        }

        //Init pseudo forever action speed skillz
        int legdayRank = DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.LEGDAY);
        // A rank of -1 means the skill is inactive, so the multipliers go back to their neutral
        // values, 1 for speed and 0 for damage reduction.
        if (legdayRank >= 0)
        {
            _moveSpeedModSkill = SkillDatabase.Asset.GetSkillData(SkillType.LEGDAY).PerkRanks[legdayRank].modifier;
        }
        else
        {
            _moveSpeedModSkill = 1f;
        }

        int enduranceTrainingRank = DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.ENDURANCETRAINING);
        if (enduranceTrainingRank >= 0)
        {
            _damageReductionMod = SkillDatabase.Asset.GetSkillData(SkillType.ENDURANCETRAINING).PerkRanks[enduranceTrainingRank].modifier;
        }
        else 
        {
            _damageReductionMod = 0;
        }

        // Clears any combo left from before and blanks the HUD label through the setter.
        ActiveCombo = null;

        if (DataManager.PlayerData.ActiveCharacter.EquippedWeapon1 != null)
        {
            Weapon wep = LootManager.SceneInstance.GetWeapon(DataManager.PlayerData.ActiveCharacter.EquippedWeapon1.Name);
            if (wep != null)
            {
                // Each equipped weapon goes through Equip with 0 ammo, which keeps the weapon's own
                // ammo. That call also runs its slot placement and weapon swap.
                Equip(wep, 0);
            }
        }

        if (DataManager.PlayerData.ActiveCharacter.EquippedWeapon2 != null)
        {
            Weapon wep = LootManager.SceneInstance.GetWeapon(DataManager.PlayerData.ActiveCharacter.EquippedWeapon2.Name);
            if (wep != null)
            {
                Equip(wep, 0);
            }
        }

        if (DataManager.PlayerData.ActiveCharacter.EquippedWeapon3 != null)
        {
            Weapon wep = LootManager.SceneInstance.GetWeapon(DataManager.PlayerData.ActiveCharacter.EquippedWeapon3.Name);
            if (wep != null)
            {
                Equip(wep, 0);
            }
        }

        // Selects slot 1 after equipping; when slot 1 is already the active object SwapWeapon
        // returns without changes.
        SwapWeapon(1);

        // The skin path is materialPath + lowercased character name + underscore + skin; when that
        // texture is missing, the same character's default skin is loaded instead.
        string skinName = DataManager.PlayerData.ActiveCharacter.Skin;
        Texture skinTex = Resources.Load<Texture>(materialPath + DataManager.PlayerData.ActiveCharacter.Name.ToLower() + "_" + skinName);
        if (skinTex == null)
        {
            skinName = "default";
            Debug.LogError("Skin name: " + skinName + " not found. Using default...");
            skinTex = Resources.Load<Texture>(materialPath + DataManager.PlayerData.ActiveCharacter.Name.ToLower() + "_" + skinName);
        }

        //NOTE: this is used to set the rank texture for world models
        MeshRenderer[] _renderers = rigObject.GetComponentsInChildren<MeshRenderer>();

        // Each material takes the skin only when its current texture name contains the character
        // name, so other materials keep their textures.
        if (forwardMaterial != null)
        {
            string name = forwardMaterial.mainTexture.name.ToLower();
            if (name.Contains(DataManager.PlayerData.ActiveCharacter.Name.ToLower()) && skinTex != null)
            {
                forwardMaterial.mainTexture = skinTex;
            }
        }

        if (reverseMaterial != null)
        {
            string name = reverseMaterial.mainTexture.name.ToLower();
            if (name.Contains(DataManager.PlayerData.ActiveCharacter.Name.ToLower()) && skinTex != null)
            {
                reverseMaterial.mainTexture = skinTex;
            }
        }

        if (_renderers != null)
        {
            // Renderers are changed through sharedMaterial, so a texture set here changes every
            // object using that material asset.
            foreach (MeshRenderer mr in _renderers)
            {
                string wepName = string.Empty;
                bool withRank = false;
                string texName = mr.sharedMaterial.mainTexture.name.ToLower();
                if (texName.Contains(DataManager.PlayerData.ActiveCharacter.Name.ToLower()) && skinTex != null)
                {
                    mr.sharedMaterial.mainTexture = skinTex;
                }


                // Each name is a lowercase substring test; when several match, the last one in the
                // array wins.
                foreach (string wep in weaponNamesWithRankTextures)
                {
                    if(texName.Contains(wep.ToLower()))
                    {
                        withRank = true;
                        wepName = wep;
                    }
                }

                if (withRank)
                {
                    // A WeaponTextureData component on the renderer's object replaces the matched
                    // name with its own weaponName.
                    WeaponTextureData data = mr.gameObject.GetComponent<WeaponTextureData>();
                    if (data != null)
                    {
                        wepName = data.weaponName;
                    }

                    int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(wepName);
                    if(onWeaponTextureUpdate != null)
                    {
                        onWeaponTextureUpdate(wepName, rank);
                    }
                    //attempt to load lower rank textures if they are missing
                    int index = rank;
                    Texture rankTex = null;
    
                    // The variant is the texture name before its first underscore, so rifle_base
                    // gives rifle; with no underscore the weapon name is used for the path.
                    int underscoreIndex = texName.IndexOf("_");
                    string variantName = string.Empty;
                    if (underscoreIndex >= 0)
                    {
                        variantName = texName.Substring(0, underscoreIndex);
                    }
                    // Tries rank textures from the character's rank downward and stops at the
                    // first one found: rank 2 tries rank2, rank1, then rank0. The body runs at
                    // least once, so a rank of -1 makes one try with rank-1 and stops.
                    do
                    {
                        if (string.IsNullOrEmpty(variantName))
                        {
                            rankTex = Resources.Load<Texture>(materialPath + wepName.ToLower() + "_rank" + index);
                        }
                        else
                        {
                            rankTex = Resources.Load<Texture>(materialPath + variantName + "_rank" + index);
                        }
                        if (rankTex != null)
                        {
                            mr.sharedMaterial.mainTexture = rankTex;
                        }
                        index = index - 1;
                    
                    } while (rankTex == null && index >= 0);

                }

            }
        }

        // Shows only the art group of defaultWeapon and its rank effects for the current facing;
        // SwapWeaponArt runs the same steps for the active weapon.
        GameObjectList wepList = GetWeaponObject(defaultWeapon.name);
        if (wepList != null)
        {
            for (int i = 0; i < weaponObjects.Length; i++)
            {
                for (int j = 0; j < weaponObjects[i].gameObjects.Length; j++)
                {
                    weaponObjects[i].gameObjects[j].SetActive(false);
                }
            }

            for (int i = 0; i < wepList.gameObjects.Length; i++)
            {
                wepList.gameObjects[i].SetActive(true);
            }

            int rankIndex = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(defaultWeapon.name);

            for (int i = 0; i < weaponRankFX.Length; i++)
            {
                if (Facing == FacingType.LEFT)
                {
                    if (weaponRankFX[i].leftEnableObj != null)
                    {
                        // An effect shows only when it is not an on-attack effect, belongs to this
                        // weapon and matches its rank; every other effect with an object on this
                        // side has both sides hidden.
                        if (weaponRankFX[i].onAttack == false && weaponRankFX[i].enabler == defaultWeapon.name && weaponRankFX[i].rank == rankIndex)
                        {
                            weaponRankFX[i].leftEnableObj.SetActive(true);
                        }
                        else
                        {
                            weaponRankFX[i].rightEnableObj.SetActive(false);
                            weaponRankFX[i].leftEnableObj.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (weaponRankFX[i].rightEnableObj != null)
                    {
                        if (weaponRankFX[i].onAttack == false && weaponRankFX[i].enabler == defaultWeapon.name && weaponRankFX[i].rank == rankIndex)
                        {
                            weaponRankFX[i].rightEnableObj.SetActive(true);
                        }
                        else
                        {
                            weaponRankFX[i].rightEnableObj.SetActive(false);
                            weaponRankFX[i].leftEnableObj.SetActive(false);
                        }
                    }
                }
            }
        }  
        Debug.Log("Switching to Machete? 2");
        // Hides all three slot objects and then shows slot 1 as the selected weapon.
        activeWeapon = defaultWeapon;
        if (defaultWeapon != null)
        {
            defaultWeapon.gameObject.SetActive(false);
        };

        if (secondaryWeapon != null)
        {
            secondaryWeapon.gameObject.SetActive(false);
        }

        if (tertiaryWeapon != null)
        {
            tertiaryWeapon.gameObject.SetActive(false);
        }
        activeWeapon.gameObject.SetActive(true);
        // Whatever weapon ended up in slot 1 becomes the fallback used when other weapons run out
        // of ammo.
        macheteWeapon = defaultWeapon;
        GetComponent<Rigidbody>().sleepVelocity = 0;


        RegisterEvents();
    }

    /// <summary>
    /// With auto-loot on, touching anything on the Loot layer picks up while loot input is enabled;
    /// with it off, only consumables are picked up on touch, and the object must carry a Loot
    /// component. Loot itself takes the first overlapping item, which need not be other.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (DataManager.Options.autoLootOn == true)
        {
            if (InputManager.SceneInstance.InputEnabled(InputManager.InputType.LOOT) &&
                InputManager.SceneInstance.IsEnabled &&
                LayerMask.LayerToName(other.gameObject.layer) == "Loot")
            {
                Loot();
            }
        }
        else
        {
            if (LayerMask.LayerToName(other.gameObject.layer) == "Loot" &&
                other.gameObject.GetComponent<Loot>().lootType == ItemType.CONSUMABLE)
            {
                Loot();
            }
        }
    }

    /// <summary>
    /// Same rules as OnTriggerEnter, so leaving a loot trigger also picks up whatever still
    /// overlaps the player.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (DataManager.Options.autoLootOn == true)
        {
            if (InputManager.SceneInstance.InputEnabled(InputManager.InputType.LOOT) &&
                InputManager.SceneInstance.IsEnabled &&
                LayerMask.LayerToName(other.gameObject.layer) == "Loot")
            {
                Loot();
            }
        }
        else
        {
            if (LayerMask.LayerToName(other.gameObject.layer) == "Loot" &&
                other.gameObject.GetComponent<Loot>().lootType == ItemType.CONSUMABLE)
            {
                Loot();
            }
        }
    }

    /// <summary>
    /// Knockback applies to an active, living player or one just revived, and only while
    /// _immunityTimer is 0 or less.
    /// </summary>
    public override void KnockBack(float force, Vector3 direction)
    {
        if ((_isActive == true && IsDead == false) ||
            _wasRevived == true)
        {
            if (_immunityTimer <= 0f)
            {
                DoKnockBackDefault(force, direction);
            }
        }
    }

    /// <summary>
    /// After the base knockback step, the tween is stopped early once the collider leaves the
    /// camera's level bounds, tested against the facing with a 1.025 factor, and the actor state is
    /// finished.
    /// </summary>
    protected override void OnKnockbackUpdate()
    {
        base.OnKnockbackUpdate();
        if (CameraManager.SceneInstance.IsWithinLevelBounds(this.GetComponent<Collider>().bounds,
                                                            this.Facing, 1.025f) == false)
        {
            iTween.StopByName(this.gameObject, "knockback-" + this.gameObject.GetInstanceID().ToString());
            OnActorStateComplete();
        }
    }

    protected override void OnMovementStateComplete()
    {
    }

    protected override void OnActionStateComplete()
    {

    }

    /// <summary>
    /// Only a revival is finished here: DEAD ends, IDLE starts with the active weapon's name, and
    /// the revive flag is cleared so this runs once.
    /// </summary>
    protected override void OnActorStateComplete()
    {
        if (_isActive == true && IsDead == false && _wasRevived == true)
        {
            asm.EndState(ASM.ASM_OverrideStateType.DEAD);
            asm.StartState(ASM.ASM_MovementStateType.IDLE, new string[] { activeWeapon.name });
            _wasRevived = false;

        }
    }

    /// <summary>
    /// Positive damage vibrates the device when the vibration option is on and shakes the camera
    /// once at strength 1 for 0.25 seconds.
    /// </summary>
    protected override void OnTookDamage(float amount)
    {
        base.OnTookDamage(amount);

        if (amount > 0f)
        {
            if (DataManager.Options.vibrationOn == true)
            {
                Handheld.Vibrate();
            }
            CameraManager.SceneInstance.ShakeCamera(numShakes: 1, strength: 1f, duration: 0.25f);
        }
    }

    /// <summary>
    /// For positive damage outside immunity the HUD shows the number toward the attacker's facing,
    /// or with no direction when the source or its actor is missing. The base call receives crit
    /// false and aim TORSO whatever the caller passed.
    /// </summary>
    public override void DealDamage(int damage, Weapon source = null, bool crit = false, AimType attackAim = AimType.TORSO)
    {
        if (damage > 0 && _immunityTimer <= 0f)
        {
            if (source != null && source.actor != null)
            {
                HUDControl.SceneInstance.PlayDamageFX(damage, source.actor.Facing);
            }
            else
            {
                HUDControl.SceneInstance.PlayDamageFX(damage, FacingType.NONE);
            }
        }
        base.DealDamage(damage, source, false, AimType.TORSO);
    }

    /// <summary>
    /// Death runs in this order: base kill, death art for the active weapon, a 999 second DEAD
    /// state, deactivation, which drops input, then the Defeat coroutine. That coroutine is started
    /// on GameManager, so it does not depend on this object.
    /// </summary>
    protected override void DoKill()
    {
        base.DoKill();
        SetDeathObjectsEnabled(activeWeapon.name);
        asm.StartState(ASM.ASM_OverrideStateType.DEAD, 999f, new string[] { activeWeapon.name });
        Deactivate();
        //Once the player dies, we're done!
        GameManager.SceneInstance.StartCoroutine(GameManager.SceneInstance.Defeat());
    }

    /// <summary>
    /// Reactivation subscribes to input again; deactivation below only drops the handlers.
    /// </summary>
    protected override void DoActivate()
    {
        base.DoActivate();
        RegisterEvents();
    }

    protected override void DoDeactivate()
    {
        DeregisterEvents();
    }

    /// <summary>
    /// Moves only in free-move state: either FREEMOVE is already active with no override, or
    /// FREEMOVE can be started now, tried only when the first test fails. On success the player
    /// turns and moves in world x; otherwise result.success is set false and nothing moves.
    /// </summary>
    protected void Move(Actor.FacingType direction, ref EventResult result)
    {
        if ((asm.IsActive(ASM.ASM_MovementStateType.FREEMOVE) &&
            !asm.IsActive(ASM.ASM_ActorStateType.OVERRIDE)) ||
            asm.StartState(ASM.ASM_MovementStateType.FREEMOVE, new string[] { activeWeapon.name }))
        {
            Facing = direction;

            if (Facing == FacingType.LEFT)
            {
                // MoveSpeed is in pixels per second, converted to world units and scaled by frame
                // time, so speed does not depend on frame rate.
                Transform.Translate(new Vector3(-1, 0, 0) * PixelUnit.ConvertToWorldUnit(MoveSpeed) * Time.deltaTime, Space.World);
            }
            if (Facing == FacingType.RIGHT)
            {
                Transform.Translate(new Vector3(1, 0, 0) * PixelUnit.ConvertToWorldUnit(MoveSpeed) * Time.deltaTime, Space.World);
            }

            _isMoving = true;
        }
        else
        {
            result.success = false;
        }
    }

    /// <summary>
    /// Public entry for callers outside input handling, with exactly the rules of Move.
    /// </summary>
    public virtual void ManualMove(Actor.FacingType direction, ref EventResult result)
    {
        this.Move(direction, ref result);
    }

    /// <summary>
    /// Picks up one item: the first object overlapping the player, regular loot before custom loot.
    /// Opened loot is skipped; otherwise the item is applied by its type, the pickup event fires
    /// and the loot is opened.
    /// </summary>
    protected void Loot()
    {
        GameObject[] lootObjs = CameraManager.CheckOverlap(this.GetComponent<Collider>().bounds, CameraManager.OverlapType.BOTH, LootManager.SceneInstance.ActiveLoot);
        GameObject[] customLootObjs = CameraManager.CheckOverlap(this.GetComponent<Collider>().bounds, CameraManager.OverlapType.BOTH, LootManager.SceneInstance.CustomActiveLoot);

        // Custom loot is appended after regular loot, so regular loot is taken first when both
        // overlap.
        int originalSize = lootObjs.Length;
        Array.Resize(ref lootObjs, originalSize + customLootObjs.Length);

        Array.Copy(customLootObjs, 0, lootObjs, originalSize, customLootObjs.Length);

        if (lootObjs.Length > 0)
        {
            Loot loot = lootObjs[0].GetComponent<Loot>();

            // Cannot pick up more than once
            if (loot.Opened)
            {
                return;
            }

            if (loot.lootType == ItemType.CONSUMABLE)
            {
                // A BallisticVest sets the shield to 50; any other consumable is created as a
                // ScriptableObject whose type name is lootName, then initialized and activated.
                if (loot.lootName == "BallisticVest")
                {
                    this.shield = 50f;
                }
                else
                {
                    Consumable c = (Consumable)ScriptableObject.CreateInstance(loot.lootName);
                    c.Initialize();
                    c.Activate();
                }
            }
            else if (loot.lootType == ItemType.WEAPON)
            {
                // A weapon pickup either equips a new weapon or, when one of the same name is
                // held, turns into ammo for it.
                WeaponData wepData = WeaponDatabase.Asset.GetWeaponData(loot.lootName);

                // With the DUALPISTOLS skill active, a single pistol or SMG pickup upgrades a held
                // single to its dual version; the slot search looks for a held single pistol
                // first, then a single SMG.
                if (wepData.weaponName == SkillConstants.dualPistolsWeaponName || wepData.weaponName == SkillConstants.dualSMGsWeaponName)
                {
                    if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.DUALPISTOLS) != -1)
                    {
                        int eqIndex = IsEquipped(SkillConstants.dualPistolsWeaponName);
                        if (eqIndex < 0)
                        {
                            eqIndex = IsEquipped(SkillConstants.dualSMGsWeaponName);
                        }

                        switch (eqIndex)
                        {
                            //pick up a pickup and we already have a dual weapon equipped
                            case 1:
                                // If the held single still has ammo, -1 or above 0, its dual
                                // version replaces it carrying that ammo, and when Equip refuses
                                // the spare dual object is destroyed. An empty single gets one
                                // rank's worth of ammo instead.
                                if (defaultWeapon.Ammo == -1 || defaultWeapon.Ammo > 0)
                                {
                                    Weapon w = LootManager.SceneInstance.GetDualWeapon(wepData.weaponName);
                                    if (!Equip(w, defaultWeapon.Ammo))
                                    {
                                        Logger.Log("Destroying dual weapon...: " + w.gameObject.name);
                                        Destroy(w.gameObject);
                                    }
                                }
                                else
                                {
                                    Logger.Log("Adding ammo... (1)");
                                    int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(wepData.weaponName);
                                    // The amount is WeaponRanks[rank].ammo for the character's
                                    // rank of that weapon, so the rank must be a valid index
                                    // there.
                                    AddAmmo(wepData.weaponName, wepData.WeaponRanks[rank].ammo);
                                }

                                break;
                            // Same as slot 1, using the ammo of the weapon in slot 2.
                            case 2:
                                if (secondaryWeapon.Ammo == -1 || secondaryWeapon.Ammo > 0)
                                {
                                    Weapon w = LootManager.SceneInstance.GetDualWeapon(wepData.weaponName);
                                    if (!Equip(w, secondaryWeapon.Ammo))
                                    {
                                        Logger.Log("Destroying dual weapon...: " + w.gameObject.name);
                                        Destroy(w.gameObject);
                                    }
                                }
                                else
                                {
                                    Logger.Log("Adding ammo... (2)");
                                    int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(wepData.weaponName);
                                    AddAmmo(wepData.weaponName, wepData.WeaponRanks[rank].ammo);
                                }

                                break;
                            // Same as slot 1, using the ammo of the weapon in slot 3.
                            case 3:
                                if (tertiaryWeapon.Ammo == -1 || tertiaryWeapon.Ammo > 0)
                                {
                                    Weapon w = LootManager.SceneInstance.GetDualWeapon(wepData.weaponName);
                                    if (!Equip(w, tertiaryWeapon.Ammo))
                                    {
                                        Logger.Log("Destroying dual weapon...: " + w.gameObject.name);
                                        Destroy(w.gameObject);
                                    }
                                }
                                else
                                {
                                    Logger.Log("Adding ammo... (3)");
                                    int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(wepData.weaponName);
                                    AddAmmo(wepData.weaponName, wepData.WeaponRanks[rank].ammo);
                                }

                                break;
                            default:
                                // The single version is not held. If a dual version already is,
                                // the pickup becomes ammo for it, using that dual weapon's data and
                                // the rank of its single version.
                                if (IsEquipped(SkillConstants.dualPistolsDualWeaponName) != -1 ||
                                    IsEquipped(SkillConstants.dualSMGsDualWeaponName) != -1)
                                {
                                    //We pick up another dual weapon, but it wasn't
                                    //equipped so just throw the ammo at that
                                    //weapon...
                                    Logger.Log("Adding ammo... (default)");
                                    string singleName = SkillConstants.dualPistolsWeaponName;
                                    string dualName = SkillConstants.dualPistolsDualWeaponName;
                                    // Dual SMGs get the ammo when they are held and the pickup is
                                    // an SMG or no dual pistols are held; otherwise dual pistols
                                    // get it. The amount uses the dual weapon's data at the single
                                    // weapon's rank.
                                    if (IsEquipped(SkillConstants.dualSMGsDualWeaponName) != -1 &&
                                        (wepData.weaponName == SkillConstants.dualSMGsWeaponName ||
                                         IsEquipped(SkillConstants.dualPistolsDualWeaponName) == -1))
                                    {
                                        singleName = SkillConstants.dualSMGsWeaponName;
                                        dualName = SkillConstants.dualSMGsDualWeaponName;
                                    }
                                    wepData = WeaponDatabase.Asset.GetWeaponData(dualName);
                                    int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(singleName);
                                    AddAmmo(wepData.weaponName, wepData.WeaponRanks[rank].ammo);
                                }
                                else
                                {
                                    // Neither a single nor a dual version is held, so the single
                                    // weapon is equipped as a new weapon and destroyed if refused.
                                    Weapon w = LootManager.SceneInstance.GetWeapon(loot.lootName);
                                    if (!Equip(w))
                                    {
                                        Destroy(w.gameObject);
                                    }
                                }

                                break;
                        }
                    }
                    else
                    {
                        // Without the skill, an unheld pistol or SMG is equipped like any weapon
                        // and a held one gets ammo.
                        if (IsEquipped(wepData.weaponName) == -1)
                        {
                            Weapon w = LootManager.SceneInstance.GetWeapon(loot.lootName);

                            if (!Equip(w))
                            {
                                Destroy(w.gameObject);
                            }
                        }
                        else
                        {
                            Logger.Log("Adding ammo... (else no dual)");

                            //we already have a different tier of this
                            //weapon equipped, so just give us ammo...
                            int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(wepData.weaponName);
                            AddAmmo(wepData.weaponName, wepData.WeaponRanks[rank].ammo);
                        }
                    }
                }
                else
                {
                    // Any other weapon: equipped when no weapon of its name is held, otherwise
                    // turned into ammo.
                    if (IsEquipped(wepData.weaponName) == -1)
                    {
                        Weapon w = LootManager.SceneInstance.GetWeapon(loot.lootName);

                        if (!Equip(w))
                        {
                            Destroy(w.gameObject);
                        }

                    }
                    else
                    {
                        Logger.Log("Adding ammo... (else not dual weapon incoming)");

                        //we already have a different tier of this
                        //weapon equipped, so just give us ammo...
                        int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(wepData.weaponName);
                        AddAmmo(wepData.weaponName, wepData.WeaponRanks[rank].ammo);
                    }
                }
            }
            else if (loot.lootType == ItemType.ITEM)
            {
                // Items go into the session; names containing BonusCoinCrate pass true to
                // AddSessionItem.
                if (loot.lootName.Contains("BonusCoinCrate"))
                {
                    GameManager.SceneInstance.AddSessionItem(loot.lootName, true);
                }
                else
                {
                    GameManager.SceneInstance.AddSessionItem(loot.lootName, false);
                }
            }
            else if (loot.lootType == ItemType.NONE)
            {
                Logger.LogWarning("Loot does not have a type assigned!");
            }

            // The event and Open run for every type, NONE included, so the loot is spent even when
            // nothing was applied.
            EventManager.Instance.PlayerItemPickup();

            loot.Open();
        }

    }

    /// <summary>
    /// Spends the stored combo: streak count and combo level reset, the label clears, the combo
    /// runs, and the stored combo is dropped, so the input does nothing until a new combo is set.
    /// </summary>
    protected void ActivateKillCombo()
    {
        if (ActiveCombo != null)
        {
            GameManager.SceneInstance.killStreakCount = 0;
            GameManager.SceneInstance.killComboLevel = 0;
            HUDControl.SceneInstance.ShowKillCombo(string.Empty);
            Debug.Log(ActiveCombo.Name);
            ActiveCombo.Activate();
            ActiveCombo = null;

        }
    }

    /// <summary>
    /// Interacts with each overlapping interactive object in turn, skipping objects without an
    /// InteractiveObject component.
    /// </summary>
    protected void Interact()
    {
        GameObject[] overlapInteractiveObjs = CameraManager.CheckOverlap(this.GetComponent<Collider>().bounds,
                                                                         CameraManager.OverlapType.BOTH,
                                                                         GameManager.SceneInstance.interactiveObjects);
        for (int i = 0; i < overlapInteractiveObjs.Length; i++)
        {
            InteractiveObject interactive = overlapInteractiveObjs[i].GetComponent<InteractiveObject>();
            if (interactive != null)
            {
                interactive.InteractWith(this);
            }
        }
    }

    /// <summary>
    /// Linear search: the first group whose enabler equals the name, or null when none does.
    /// </summary>
    protected GameObjectList GetWeaponObject(string enabler)
    {
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            if (weaponObjects[i].enabler == enabler)
            {
                return weaponObjects[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Cycles the selection left or right to the next slot whose weapon has ammo, -1 or above 0. At
    /// most three steps are taken, wrapping between 1 and 3; if no slot qualifies, the last one
    /// tried is used, which after three steps is the starting slot.
    /// </summary>
    public void SwapWeapon(FacingType direction, ref EventResult result)
    {
        int index = -1;
        int nextWeaponIndex = -1;
        // The slot of activeWeapon; it stays -1 when the active weapon is in no slot.
        if (activeWeapon == defaultWeapon &&
            defaultWeapon != null)
        {
            index = 1;
        }
        if (activeWeapon == secondaryWeapon &&
            secondaryWeapon != null)
        {
            index = 2;
        }
        if (activeWeapon == tertiaryWeapon &&
            tertiaryWeapon != null)
        {
            index = 3;
        }

        nextWeaponIndex = index;
        // Worked case: active slot 1, going RIGHT, slot 2 empty and slot 3 with ammo: step one
        // reaches 2 and passes it, step two reaches 3 and stops. Starting from -1 and going RIGHT,
        // the steps reach 3, 1, then 2.
        for (int i = 0; i < 3; i++)//odd statement for skipping over null weapons
        {
            switch (direction)
            {
                case FacingType.LEFT:
                    nextWeaponIndex--;
                    break;
                case FacingType.RIGHT:
                    nextWeaponIndex++;
                    break;
                // Any other direction leaves the index unchanged; an index of -1 then wraps to 3
                // below.
                default:
                    break;
            }

            if (nextWeaponIndex <= 0)
            {
                nextWeaponIndex = 3;
            }

            if (nextWeaponIndex > 3)
            {
                nextWeaponIndex = 1;
            }

            if (nextWeaponIndex == 1)
            {
                if (defaultWeapon != null &&
                   (defaultWeapon.Ammo == -1 || defaultWeapon.Ammo > 0))
                {
                    break;
                }

            }
            else if (nextWeaponIndex == 2)
            {
                if (secondaryWeapon != null &&
                    (secondaryWeapon.Ammo == -1 || secondaryWeapon.Ammo > 0))
                {
                    break;
      
                }

            }
            else if (nextWeaponIndex == 3)
            {
                if (tertiaryWeapon != null &&
                    (tertiaryWeapon.Ammo == -1 || tertiaryWeapon.Ammo > 0))
                {
                    break;
                }

            }
        }

        // SwapWeapon(int) returns early when the chosen slot's weapon is already active.
        SwapWeapon(nextWeaponIndex);
    }


    /// <summary>
    /// Selects a slot by number, wrapping numbers under 1 to 3 and over 3 to 1. Nothing happens
    /// when that slot's weapon is already active; otherwise only the new weapon is shown, the
    /// movement state restarts with its name, the action state ends, the HUD refreshes,
    /// WeaponEquipped fires and the art is swapped. The chosen slot must hold a weapon.
    /// </summary>
    public void SwapWeapon(int weaponIndex)
    {
        if (weaponIndex <= 0)
        {
            weaponIndex = 3;
        }

        if (weaponIndex > 3)
        {
            weaponIndex = 1;
        }

        switch (weaponIndex)
        {
            case 1:
                if (activeWeapon != defaultWeapon)
                {
                    // Only slot 1 has its data reloaded for the character's current rank on
                    // selection.
                    WeaponData data = WeaponDatabase.Asset.GetWeaponData(defaultWeapon.name);
            		int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(defaultWeapon.name);
                    defaultWeapon.SetData(data, rank);
                    activeWeapon = defaultWeapon;
                    // All three slot objects are hidden first and then the selected one is shown,
                    // leaving one weapon visible.
                    if (defaultWeapon != null)
                    {
                        defaultWeapon.gameObject.SetActive(false);

                    }

                    if (secondaryWeapon != null)
                    {
                        secondaryWeapon.gameObject.SetActive(false);
                    }
                    if (tertiaryWeapon != null)
                    {
                        tertiaryWeapon.gameObject.SetActive(false);
                    }
                    activeWeapon.gameObject.SetActive(true);
                }
                else
                {
                    return;
                }
                break;
            case 2:
                if (activeWeapon != secondaryWeapon)
                {
                    activeWeapon = secondaryWeapon;
                    if (defaultWeapon != null)
                    {
                        defaultWeapon.gameObject.SetActive(false);
                    }

                    if (secondaryWeapon != null)
                    {
                        secondaryWeapon.gameObject.SetActive(false);

                    }

                    if (tertiaryWeapon != null)
                    {
                        tertiaryWeapon.gameObject.SetActive(false);
                    }
                    activeWeapon.gameObject.SetActive(true);
                }
                else
                {
                    return;
                }
                break;
            case 3:
                if (activeWeapon != tertiaryWeapon)
                {
                    activeWeapon = tertiaryWeapon;
                    if (defaultWeapon != null)
                    {
                        defaultWeapon.gameObject.SetActive(false);
                    }
                    if (secondaryWeapon != null)
                    {
                        secondaryWeapon.gameObject.SetActive(false);
                    }
                    if (tertiaryWeapon != null)
                    {
                        tertiaryWeapon.gameObject.SetActive(false);
                    }
                    activeWeapon.gameObject.SetActive(true);
                }
                else
                {
                    return;
                }
                break;
        }

        asm.fsa.SetFidelity(0.01f, 0.1f);

        // Restarting the current movement state with the new weapon's name switches the animation
        // set; the action state, such as an attack, is ended and not restarted.
        ASM.ASM_MovementStateType currMoveState = asm.ActiveMoveStateType;
        ASM.ASM_ActionStateType currActionState = asm.ActiveActionStateType;
        asm.EndState(currMoveState);
        asm.EndState(currActionState);

        asm.StartState(currMoveState, new string[] { activeWeapon.name });

        //restore default cursor after swapping weapons (necessary for hold-to-shoot weapons where you swapped to Machete while holding fire button)
        HUDControl.SceneInstance.UpdateWeapon();
        HUDControl.SceneInstance.UpdateAmmo();

        EventManager.Instance.WeaponEquipped(activeWeapon);
        SwapWeaponArt();
    }

    /// <summary>
    /// Hides every art group, shows the group named by the active weapon, and shows that weapon's
    /// rank effect on the current facing side; nothing changes when the weapon has no art group.
    /// </summary>
    private void SwapWeaponArt()
    {
        GameObjectList wepList = GetWeaponObject(activeWeapon.name);
        if (wepList != null)
        {
            for (int i = 0; i < weaponObjects.Length; i++)
            {
                for (int j = 0; j < weaponObjects[i].gameObjects.Length; j++)
                {
                    weaponObjects[i].gameObjects[j].SetActive(false);
                }
            }

            for (int i = 0; i < wepList.gameObjects.Length; i++)
            {
                wepList.gameObjects[i].SetActive(true);
            }

            int rankIndex = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(activeWeapon.name);

            for (int i = 0; i < weaponRankFX.Length; i++)
            {
                if (Facing == FacingType.LEFT)
                {
                    if (weaponRankFX[i].leftEnableObj != null)
                    {
                        if (weaponRankFX[i].onAttack == false && weaponRankFX[i].enabler == activeWeapon.name && weaponRankFX[i].rank == rankIndex)
                        {
                            weaponRankFX[i].leftEnableObj.SetActive(true);
                        }
                        else
                        {
                            weaponRankFX[i].rightEnableObj.SetActive(false);
                            weaponRankFX[i].leftEnableObj.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (weaponRankFX[i].rightEnableObj != null)
                    {
                        if (weaponRankFX[i].onAttack == false && weaponRankFX[i].enabler == activeWeapon.name && weaponRankFX[i].rank == rankIndex)
                        {
                            weaponRankFX[i].rightEnableObj.SetActive(true);
                        }
                        else
                        {
                            weaponRankFX[i].rightEnableObj.SetActive(false);
                            weaponRankFX[i].leftEnableObj.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds amount to the first slot whose weapon has the given name, checking slots 1, 2, 3 in
    /// turn; nothing happens when none matches. The weapon is also selected when slot 1 holds 0 or
    /// less, slots 2 and 3 are empty or at exactly 0, and it is not already active. Slot 1 at -1
    /// and slots 2 and 3 at 0, ammo for slot 3 is added and slot 3 is selected.
    /// </summary>
    public void AddAmmo(string weaponName, int amount)
    {
        if (defaultWeapon != null && defaultWeapon.name == weaponName)
        {
            // Every path of the branch adds the amount to this slot; the nested checks only decide
            // whether to switch to it as well.
            if ((defaultWeapon == null ||
                (defaultWeapon != null && defaultWeapon.Ammo <= 0))) //normally, we'd look for (isActive == false), BUT NOT WITH NON-LOCKED WEAPONS
            {
                if (secondaryWeapon == null ||
                    (secondaryWeapon != null && secondaryWeapon.Ammo == 0)) //normally, we'd look for (isActive == false), BUT NOT WITH NON-LOCKED WEAPONS
                {

                    if (tertiaryWeapon == null ||
                    (tertiaryWeapon != null && tertiaryWeapon.Ammo == 0)) //normally, we'd look for (isActive == false), BUT NOT WITH NON-LOCKED WEAPONS
                    {
                        if (activeWeapon != defaultWeapon)
                        {
                            defaultWeapon.AddAmmo(amount);
                            SwapWeapon(1);
                        }
                        else
                        {
                            defaultWeapon.AddAmmo(amount);
                        }
                    } 
                    else
                    {
                        //tertiaryWeapon not empty, leave
                        defaultWeapon.AddAmmo(amount);
                    }
                } 
                else //secondary weapon not empty, leave
                {
                    defaultWeapon.AddAmmo(amount);
                }
            }
            else //first weapon not empty, leave
            {
                defaultWeapon.AddAmmo(amount);
            }
        }
        else if (secondaryWeapon != null && secondaryWeapon.name == weaponName)
        {
            if ((defaultWeapon == null ||
                (defaultWeapon != null && defaultWeapon.Ammo <= 0))) //normally, we'd look for (isActive == false), BUT NOT WITH NON-LOCKED WEAPONS
            {
                if (secondaryWeapon == null ||
                    (secondaryWeapon != null && secondaryWeapon.Ammo == 0)) //normally, we'd look for (isActive == false), BUT NOT WITH NON-LOCKED WEAPONS
                {

                    if (tertiaryWeapon == null ||
                    (tertiaryWeapon != null && tertiaryWeapon.Ammo == 0)) //normally, we'd look for (isActive == false), BUT NOT WITH NON-LOCKED WEAPONS
                    {
                        if (activeWeapon != secondaryWeapon)
                        {
                            secondaryWeapon.AddAmmo(amount);
                            SwapWeapon(2);
                        }
                        else
                        {
                            secondaryWeapon.AddAmmo(amount);
                        }
                    }
                    else
                    {
                        //tertiaryWeapon not empty, leave
                        secondaryWeapon.AddAmmo(amount);
                    }
                }
                else //secondary weapon not empty, leave
                {
                    secondaryWeapon.AddAmmo(amount);
                }
            }
            else //first weapon not empty, leave
            {
                secondaryWeapon.AddAmmo(amount);
            }
        }
        else if (tertiaryWeapon != null && tertiaryWeapon.name == weaponName)
        {
            if ((defaultWeapon == null ||
                (defaultWeapon != null && defaultWeapon.Ammo <= 0))) //normally, we'd look for (isActive == false), BUT NOT WITH NON-LOCKED WEAPONS
            {
                if (secondaryWeapon == null ||
                    (secondaryWeapon != null && secondaryWeapon.Ammo == 0)) //normally, we'd look for (isActive == false), BUT NOT WITH NON-LOCKED WEAPONS
                {

                    if (tertiaryWeapon == null ||
                    (tertiaryWeapon != null && tertiaryWeapon.Ammo == 0)) //normally, we'd look for (isActive == false), BUT NOT WITH NON-LOCKED WEAPONS
                    {
                        if (activeWeapon != tertiaryWeapon)
                        {
                            tertiaryWeapon.AddAmmo(amount);
                            SwapWeapon(3);
                        }
                        else
                        {
                            tertiaryWeapon.AddAmmo(amount);
                        }
                    }
                    else
                    {
                        //tertiaryWeapon not empty, leave
                        tertiaryWeapon.AddAmmo(amount);
                    }
                }
                else //secondary weapon not empty, leave
                {
                    tertiaryWeapon.AddAmmo(amount);
                }
            }
            else //first weapon not empty, leave
            {
                tertiaryWeapon.AddAmmo(amount);
            }
        }
    }

    /// <summary>
    /// The number, 1, 2 or 3, of the first slot whose weapon has this name, or -1; Loot, Equip and
    /// AddAmmo rely on this order.
    /// </summary>
    public int IsEquipped(string weaponName)
    {
        if (defaultWeapon != null &&
            defaultWeapon.name == weaponName)
        {
            return 1;
        }
        else if (secondaryWeapon != null &&
                 secondaryWeapon.name == weaponName)
        {
            return 2;
        }
        else if (tertiaryWeapon != null &&
                 tertiaryWeapon.name == weaponName)
        {
            return 3;
        }
        return -1;
    }

    /// <summary>
    /// Equips with an override of -1, which leaves the weapon's own ammo.
    /// </summary>
    public bool Equip(Weapon newWeapon)
    {
        return Equip(newWeapon, -1);
    }

    /// <summary>
    /// Puts a weapon into a slot and returns whether it was taken. A dual weapon only replaces a
    /// held single pistol or SMG and is refused otherwise, leaving the caller to destroy it; every
    /// other weapon is taken.
    /// </summary>
    public virtual bool Equip(Weapon newWeapon, int ammoOverride)
    {
        if (newWeapon.name == SkillConstants.dualPistolsDualWeaponName ||
            newWeapon.name == SkillConstants.dualSMGsDualWeaponName)
        {
            // A dual weapon goes into the slot of the held single pistol, or else of the single
            // SMG.
            int eqIndex = IsEquipped(SkillConstants.dualPistolsWeaponName);
            if (eqIndex < 0)
            {
                eqIndex = IsEquipped(SkillConstants.dualSMGsWeaponName);
            }

            if (eqIndex > 0 && eqIndex < 4)
            {
                switch (eqIndex)
                {
                    case 1:
                        {
                            Weapon oldWep = defaultWeapon;
                            defaultWeapon = newWeapon;
                            // The new weapon is parented to the actor, reset to unit scale and
                            // placed at the weapon anchor with z 0, then bound to this player and
                            // initialized while hidden.
                            defaultWeapon.transform.parent = actorObject.transform;
                            defaultWeapon.transform.localScale = Vector3.one;
                            defaultWeapon.transform.position = new Vector3(weaponAnchor.transform.position.x, weaponAnchor.transform.position.y, 0);
                            // Adding 0 ammo changes no count but, under AddAmmo's rules, can
                            // already select this slot before the weapon is bound and initialized.
                            AddAmmo(defaultWeapon.name, 0);
                            defaultWeapon.Equip(this);

                            defaultWeapon.Initialize();
                            defaultWeapon.gameObject.SetActive(false);
                            // Here an override of 0 or more is added to the weapon's ammo, while
                            // the non-dual path below sets it, and only when above 0.
                            if (ammoOverride >= 0)
                            {
                                defaultWeapon.AddAmmo(ammoOverride);
                            }
                            // When the replaced single was selected, the dual takes over at once:
                            // art, rank effects, visibility, HUD and movement state are refreshed
                            // as SwapWeapon would.
                            if (activeWeapon == oldWep)
                            {

                                GameObjectList wepList = GetWeaponObject(defaultWeapon.name);
                                if (wepList != null)
                                {
                                    for (int i = 0; i < weaponObjects.Length; i++)
                                    {
                                        for (int j = 0; j < weaponObjects[i].gameObjects.Length; j++)
                                        {
                                            weaponObjects[i].gameObjects[j].SetActive(false);
                                        }
                                    }

                                    for (int i = 0; i < wepList.gameObjects.Length; i++)
                                    {
                                        wepList.gameObjects[i].SetActive(true);
                                    }
                                }

                                int rankIndex = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(defaultWeapon.name);
                                for (int i = 0; i < weaponRankFX.Length; i++)
                                {
                                    if (Facing == FacingType.LEFT)
                                    {
                                        if (weaponRankFX[i].leftEnableObj != null)
                                        {
                                            if (weaponRankFX[i].onAttack == false && weaponRankFX[i].enabler == defaultWeapon.name && weaponRankFX[i].rank == rankIndex)
                                            {
                                                weaponRankFX[i].leftEnableObj.SetActive(true);
                                            }
                                            else
                                            {
                                                weaponRankFX[i].rightEnableObj.SetActive(false);
                                                weaponRankFX[i].leftEnableObj.SetActive(false);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (weaponRankFX[i].rightEnableObj != null)
                                        {
                                            if (weaponRankFX[i].onAttack == false && weaponRankFX[i].enabler == defaultWeapon.name && weaponRankFX[i].rank == rankIndex)
                                            {
                                                weaponRankFX[i].rightEnableObj.SetActive(true);
                                            }
                                            else
                                            {
                                                weaponRankFX[i].rightEnableObj.SetActive(false);
                                                weaponRankFX[i].leftEnableObj.SetActive(false);
                                            }
                                        }
                                    }
                                }
                                Debug.Log("Switching to Machete? 1");
                                activeWeapon = defaultWeapon;
                                if (defaultWeapon != null)
                                {
                                    defaultWeapon.gameObject.SetActive(false);
                                }
                                if (secondaryWeapon != null)
                                {
                                    secondaryWeapon.gameObject.SetActive(false);
                                }
                                if (tertiaryWeapon != null)
                                {
                                    tertiaryWeapon.gameObject.SetActive(false);
                                }
                                activeWeapon.gameObject.SetActive(true);

                                HUDControl.SceneInstance.UpdateWeapon();
                                HUDControl.SceneInstance.UpdateAmmo();

                                ASM.ASM_MovementStateType currMoveState = asm.ActiveMoveStateType;
                                ASM.ASM_ActionStateType currActionState = asm.ActiveActionStateType;
                                asm.EndState(currMoveState);
                                asm.EndState(currActionState);

                                asm.StartState(currMoveState, new string[] { activeWeapon.name });
                                EventManager.Instance.WeaponEquipped(defaultWeapon);
                            }

                            // The replaced single is handed to DestructionManager rather than
                            // destroyed here.
                            DestructionManager.Instance.MarkForDestruction(oldWep.gameObject);
                            return true;
                        }

                    // Same steps as slot 1, for slot 2.
                    case 2:
                        {
                            Weapon oldWep = secondaryWeapon;
                            secondaryWeapon = newWeapon;

                            secondaryWeapon.transform.parent = actorObject.transform;
                            secondaryWeapon.transform.localScale = Vector3.one;
                            secondaryWeapon.transform.position = new Vector3(weaponAnchor.transform.position.x, weaponAnchor.transform.position.y, 0);
                            AddAmmo(secondaryWeapon.name, 0);
                            secondaryWeapon.Equip(this);

                            secondaryWeapon.Initialize();
                            secondaryWeapon.gameObject.SetActive(false);
                            if (ammoOverride >= 0)
                            {
                                secondaryWeapon.AddAmmo(ammoOverride);
                            }

                            if (activeWeapon == oldWep)
                            {
                                GameObjectList wepList = GetWeaponObject(secondaryWeapon.name);
                                if (wepList != null)
                                {
                                    for (int i = 0; i < weaponObjects.Length; i++)
                                    {
                                        for (int j = 0; j < weaponObjects[i].gameObjects.Length; j++)
                                        {
                                            weaponObjects[i].gameObjects[j].SetActive(false);
                                        }
                                    }

                                    for (int i = 0; i < wepList.gameObjects.Length; i++)
                                    {
                                        wepList.gameObjects[i].SetActive(true);
                                    }
                                }

                                int rankIndex = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(secondaryWeapon.name);
                                for (int i = 0; i < weaponRankFX.Length; i++)
                                {
                                    if (Facing == FacingType.LEFT)
                                    {
                                        if (weaponRankFX[i].leftEnableObj != null)
                                        {
                                            if (weaponRankFX[i].onAttack == false && weaponRankFX[i].enabler == secondaryWeapon.name && weaponRankFX[i].rank == rankIndex)
                                            {
                                                weaponRankFX[i].leftEnableObj.SetActive(true);
                                            }
                                            else
                                            {
                                                weaponRankFX[i].rightEnableObj.SetActive(false);
                                                weaponRankFX[i].leftEnableObj.SetActive(false);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (weaponRankFX[i].rightEnableObj != null)
                                        {
                                            if (weaponRankFX[i].onAttack == false && weaponRankFX[i].enabler == secondaryWeapon.name && weaponRankFX[i].rank == rankIndex)
                                            {
                                                weaponRankFX[i].rightEnableObj.SetActive(true);
                                            }
                                            else
                                            {
                                                weaponRankFX[i].rightEnableObj.SetActive(false);
                                                weaponRankFX[i].leftEnableObj.SetActive(false);
                                            }
                                        }
                                    }
                                }
                                activeWeapon = secondaryWeapon;
                                if (defaultWeapon != null)
                                {
                                    defaultWeapon.gameObject.SetActive(false);
                                }
                                if (secondaryWeapon != null)
                                {
                                    secondaryWeapon.gameObject.SetActive(false);
                                }
                                if (tertiaryWeapon != null)
                                {
                                    tertiaryWeapon.gameObject.SetActive(false);
                                }
                                activeWeapon.gameObject.SetActive(true);

                                HUDControl.SceneInstance.UpdateWeapon();
                                HUDControl.SceneInstance.UpdateAmmo();

                                ASM.ASM_MovementStateType currMoveState = asm.ActiveMoveStateType;
                                ASM.ASM_ActionStateType currActionState = asm.ActiveActionStateType;
                                asm.EndState(currMoveState);
                                asm.EndState(currActionState);

                                asm.StartState(currMoveState, new string[] { activeWeapon.name });
                                EventManager.Instance.WeaponEquipped(secondaryWeapon);
                            }

                            DestructionManager.Instance.MarkForDestruction(oldWep.gameObject);
                            return true;
                        }

                    // Same steps as slot 1, for slot 3.
                    case 3:
                        {
                            Weapon oldWep = tertiaryWeapon;
                            tertiaryWeapon = newWeapon;

                            tertiaryWeapon.transform.parent = actorObject.transform;
                            tertiaryWeapon.transform.localScale = Vector3.one;
                            tertiaryWeapon.transform.position = new Vector3(weaponAnchor.transform.position.x, weaponAnchor.transform.position.y, 0);
                            AddAmmo(tertiaryWeapon.name, 0);
                            tertiaryWeapon.Equip(this);

                            tertiaryWeapon.Initialize();
                            tertiaryWeapon.gameObject.SetActive(false);
                            if (ammoOverride >= 0)
                            {
                                tertiaryWeapon.AddAmmo(ammoOverride);
                            }

                            if (activeWeapon == oldWep)
                            {
                                GameObjectList wepList = GetWeaponObject(tertiaryWeapon.name);
                                if (wepList != null)
                                {
                                    for (int i = 0; i < weaponObjects.Length; i++)
                                    {
                                        for (int j = 0; j < weaponObjects[i].gameObjects.Length; j++)
                                        {
                                            weaponObjects[i].gameObjects[j].SetActive(false);
                                        }
                                    }

                                    for (int i = 0; i < wepList.gameObjects.Length; i++)
                                    {
                                        wepList.gameObjects[i].SetActive(true);
                                    }
                                }

                                int rankIndex = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(tertiaryWeapon.name);
                                for (int i = 0; i < weaponRankFX.Length; i++)
                                {
                                    if (Facing == FacingType.LEFT)
                                    {
                                        if (weaponRankFX[i].leftEnableObj != null)
                                        {
                                            if (weaponRankFX[i].onAttack == false && weaponRankFX[i].enabler == tertiaryWeapon.name && weaponRankFX[i].rank == rankIndex)
                                            {
                                                weaponRankFX[i].leftEnableObj.SetActive(true);
                                            }
                                            else
                                            {
                                                weaponRankFX[i].rightEnableObj.SetActive(false);
                                                weaponRankFX[i].leftEnableObj.SetActive(false);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (weaponRankFX[i].rightEnableObj != null)
                                        {
                                            if (weaponRankFX[i].onAttack == false && weaponRankFX[i].enabler == tertiaryWeapon.name && weaponRankFX[i].rank == rankIndex)
                                            {
                                                weaponRankFX[i].rightEnableObj.SetActive(true);
                                            }
                                            else
                                            {
                                                weaponRankFX[i].rightEnableObj.SetActive(false);
                                                weaponRankFX[i].leftEnableObj.SetActive(false);
                                            }
                                        }
                                    }
                                }
                                activeWeapon = tertiaryWeapon;
                                if (defaultWeapon != null)
                                {
                                    defaultWeapon.gameObject.SetActive(false);
                                }
                                if (secondaryWeapon != null)
                                {
                                    secondaryWeapon.gameObject.SetActive(false);
                                }
                                if (tertiaryWeapon != null)
                                {
                                    tertiaryWeapon.gameObject.SetActive(false);
                                }
                                activeWeapon.gameObject.SetActive(true);

                                HUDControl.SceneInstance.UpdateWeapon();
                                HUDControl.SceneInstance.UpdateAmmo();

                                ASM.ASM_MovementStateType currMoveState = asm.ActiveMoveStateType;
                                ASM.ASM_ActionStateType currActionState = asm.ActiveActionStateType;
                                asm.EndState(currMoveState);
                                asm.EndState(currActionState);

                                asm.StartState(currMoveState, new string[] { activeWeapon.name });
                                EventManager.Instance.WeaponEquipped(tertiaryWeapon);
                            }

                            DestructionManager.Instance.MarkForDestruction(oldWep.gameObject);
                            return true;
                        }
                }

                return false;
            }
        }

        // A non-dual weapon takes the slot of the weapon of its name, else the first empty slot (slot
        // 1 when none is empty), and is then selected. Only a positive ammo override replaces the
        // weapon's ammo.
        int slot = IsEquipped(newWeapon.name);
        if (slot == -1)
        {
            slot = defaultWeapon == null ? 1 : secondaryWeapon == null ? 2 : tertiaryWeapon == null ? 3 : 1;
        }
        if (slot == 2)
        {
            secondaryWeapon = newWeapon;
        }
        else if (slot == 3)
        {
            tertiaryWeapon = newWeapon;
        }
        else
        {
            defaultWeapon = newWeapon;
        }
        // Placement and setup match the dual path; the weapon stays hidden until SwapWeapon(slot)
        // shows it.
        newWeapon.transform.parent = actorObject.transform;
        newWeapon.transform.localScale = Vector3.one;
        newWeapon.transform.position = new Vector3(weaponAnchor.transform.position.x, weaponAnchor.transform.position.y, 0);
        newWeapon.Equip(this);

        newWeapon.Initialize();
        newWeapon.gameObject.SetActive(false);
        if (ammoOverride > 0)
        {
            newWeapon.Ammo = ammoOverride;
        }
        // WeaponEquipped fires here, and again inside SwapWeapon when the selection changes.
        EventManager.Instance.WeaponEquipped(newWeapon);

        // SwapWeapon compares objects, so a new object placed in the active slot still differs
        // from activeWeapon and gets shown.
        SwapWeapon(slot);

        return true;
    }

    /// <summary>
    /// Removes a weapon: the selection first moves right to the next slot with ammo, then the
    /// weapon's slot is cleared, an optional replacement is equipped, and the weapon goes to
    /// DestructionManager before the HUD refreshes.
    /// </summary>
    protected void Unequip(Weapon weapon, Weapon replacement = null, int ammoOverride = 0)
    {
        if (weapon != null)
        {
            EventResult res = new EventResult();

            // Moving the selection before the slot is cleared keeps activeWeapon on a filled slot
            // whenever another slot has ammo.
            SwapWeapon(FacingType.RIGHT, ref res);
            int eqIndex = IsEquipped(weapon.name);
            switch (eqIndex)
            {
                default:
                    break;
                case 1:
                    defaultWeapon = null;
                    break;
                case 2:
                    secondaryWeapon = null;
                    break;
                case 3:
                    tertiaryWeapon = null;
                    break;
            }

            if (replacement != null)
            {
                // The replacement is equipped by Equip's rules, so a non-dual weapon lands in the
                // slot of a weapon of its name, else in the first empty slot.
                Equip(replacement, ammoOverride);
            }

            DestructionManager.Instance.MarkForDestruction(weapon.gameObject);
            HUDControl.SceneInstance.UpdateWeapon();
            HUDControl.SceneInstance.UpdateAmmo();
        }
    }

    /// <summary>
    /// Waits for the running attack to finish, using the attack state's remaining time, before the
    /// empty weapon is swapped out; with no attack the swap starts with zero delay.
    /// </summary>
    public void NotifyOutOfAmmo(Weapon wep)
    {

        if (asm.IsActive(ASM.ASM_ActionStateType.ATTACK))
        {
            ASM.ASM_State attack = asm.GetState(ASM.ASM_ActionStateType.ATTACK);

            if (attack != null)
            {
                StartCoroutine(_HandleOutOfAmmo(wep, attack.TimeRemaining));
                return;
            }
        }

        StartCoroutine(_HandleOutOfAmmo(wep, 0));


    }

    /// <summary>
    /// A dual weapon is replaced by its single version, found by removing Dual from its object
    /// name, so DualX becomes X; when that weapon is not found nothing changes. Any other weapon is
    /// replaced by the machete with an override of -1, which keeps the machete's own ammo.
    /// </summary>
    private IEnumerator _HandleOutOfAmmo(Weapon wep, float delay)
    {
        yield return new WaitForSeconds(delay);

        DualWeapon dWep = wep as DualWeapon;
        if (dWep != null)
        {
            string name = dWep.name.Replace("Dual", String.Empty);
            Weapon newWep = LootManager.SceneInstance.GetWeapon(name);
            if (newWep != null)
            {
                Unequip(wep, newWep);
            }
        }
        else
        {
            Weapon nWep = macheteWeapon;
            if (nWep != null)
            {
                Unequip(wep, nWep, -1);
            }
        }
    }

    /// <summary>
    /// Editor context-menu helper: clears immunity and sets Health to 1 through the damage path, so
    /// skill reduction applies and the result can be above 1. From 100 with mod 0.2 and no flat
    /// reduction: 1 + floor(99 * 0.2) = 20.
    /// </summary>
    [ContextMenu("Nearly Kill John")]
    public void NearlyKillJohn()
    {
        _immunityTimer = 0f;
        Health = 1f;
    }

    /// <summary>
    /// Marks the player to survive the next load and detaches it from its parent; OnLevelWasLoaded
    /// then puts it under the new scene's playerContainer.
    /// </summary>
    public void PrepareForBossLevelTransition()
    {
        DontDestroyOnLoad(this.gameObject);
        Transform.parent = null;
    }

    /// <summary>
    /// The DEAD override started in DoKill is ended before the base revive runs.
    /// </summary>
    protected override void DoRevive()
    {
        asm.EndState(ASM.ASM_OverrideStateType.DEAD);
        base.DoRevive();
    }

    /// <summary>
    /// Coroutine that blocks all input for 0.4 seconds plus BeamUpEffectLength while the beam-up
    /// effect plays, then restores it.
    /// </summary>
    public IEnumerator PlayBeamUpSequence()
    {
        AudioController.Play("BeamOut");

        InputManager.SceneInstance.DisableInput(InputManager.InputType.ALL);
        GameManager.SceneInstance.PlayEffect(ref BeamMeUpEffect, this);
        yield return new WaitForSeconds(0.4f);
        yield return new WaitForSeconds(BeamUpEffectLength);
        InputManager.SceneInstance.EnableInput(InputManager.InputType.ALL);

    }

    /// <summary>
    /// Hides the rig, stops the level timer and blocks input, waits 1 second, plays the beam-down
    /// effect, shows the rig 0.3 seconds later, then waits BeamDownEffectLength before restoring
    /// timer and input. With the default length of 1 the whole sequence takes 2.3 seconds.
    /// </summary>
    public IEnumerator PlayBeamDownSequence()
    {
        rigObject.SetActive(false);
        GameManager.SceneInstance.stopTimer = true;
        InputManager.SceneInstance.DisableInput(InputManager.InputType.ALL);
        AudioController.Play("BeamIn");

        yield return new WaitForSeconds(1.0f);

        GameManager.SceneInstance.PlayEffect(ref BeamMeDownEffect, this);
        yield return new WaitForSeconds(0.3f);
        rigObject.SetActive(true);
        yield return new WaitForSeconds(BeamDownEffectLength);

        InputManager.SceneInstance.EnableInput(InputManager.InputType.ALL);
        GameManager.SceneInstance.stopTimer = false;

    }

    public void PlayStomp()
    {

    }

    /// <summary>
    /// Only waits half a second, so callers can yield on it.
    /// </summary>
    public IEnumerator PlayVictory()
    {
        yield return new WaitForSeconds(0.5f);

    }

    /// <summary>
    /// After the base flip, any rank effect visible on the old side moves to the new side; effects
    /// lacking either side object are left alone.
    /// </summary>
    protected override void ReverseFacing()
    {
        base.ReverseFacing();
        for (int i = 0; i < weaponRankFX.Length; i++)
        {
            if (Facing == FacingType.RIGHT)
            {
                if (weaponRankFX[i].leftEnableObj != null &&
                    weaponRankFX[i].rightEnableObj != null &&
                    weaponRankFX[i].leftEnableObj.activeSelf == true)
                {
                    weaponRankFX[i].leftEnableObj.SetActive(false);
                    weaponRankFX[i].rightEnableObj.SetActive(true);
                }
            }
            else
            {
                if (weaponRankFX[i].leftEnableObj != null &&
                    weaponRankFX[i].rightEnableObj != null &&
                    weaponRankFX[i].rightEnableObj.activeSelf == true)
                {
                    weaponRankFX[i].leftEnableObj.SetActive(true);
                    weaponRankFX[i].rightEnableObj.SetActive(false);
                }
            }
        }
    }
}
