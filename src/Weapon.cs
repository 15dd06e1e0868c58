/*
 * Drives one actor's weapon in Unity: it holds the weapon's stats, rolls damage, picks attack
 * animations and runs each attack with its hit checks, effects and sound. Equip assigns the owning
 * actor, loads stats for the weapon's rank through SetData, which applies only once per instance,
 * and builds a trigger box sized to the range. Attack gates shots with a cooldown timer that
 * Update counts down and with ammo, where -1 means unlimited. It then starts DoAttack, which after
 * a delay finds overlapping zombies, sorts them by distance and rolls accuracy, crit and damage
 * for up to a rolled number of targets. Player weapons add skill-rank bonuses read from the active
 * character. Running out of ammo hooks the actor's state machine so the player is told when the
 * attack state ends.
 */
using UnityEngine;
using System.Collections;
using System;

public class Weapon : MonoBehaviour 
{
    #region Inspector Fields
    public float defaultAttackEffectDelay = 0f;
    public float defaultAttackAudioDelay = 0f;
    public string[] animNames = new string[0];
    /// <summary>
    /// When true, AnimName picks the next index at random instead of stepping through animNames in
    /// order.
    /// </summary>
    public bool cycleRandomly = false;
    /// <summary>
    /// When true, AttackChainComplete sends the animation cycle back to the first entry.
    /// </summary>
    public bool resetCycle = false;
    /// <summary>
    /// Indexed with the same _animNameIndex as animNames, so entry i lines up with animation i; a
    /// missing entry falls back to defaultAttackEffectDelay.
    /// </summary>
    public float[] attackEffectDelays = new float[0];
    public float[] attackAudioDelays = new float[0];
    /// <summary>
    /// Both delay properties divide by this value, so 2 halves every delay; 0 would divide by zero
    /// and give infinite delays.
    /// </summary>
    public float animSpeedMod = 1f;
    public bool isPlayerWeapon = false;
    public bool isMeleeWeapon = false;
    public bool isHeavyWeapon = false;
    /// <summary>
    /// Used twice: the trigger handlers test it before asking the actor to attack, and DoAttack
    /// skips any hit outside it.
    /// </summary>
    public LayerMask layerMask;
    public GameObject effectAnchor;
    public GameObject spriteAnchor;
    /// <summary>
    /// Picks how GenerateCollider places the box and how OnDrawGizmos draws the range: centred on
    /// the actor, or pushed half the range ahead of it in the facing direction.
    /// </summary>
    public bool centerAutoAttackCollider;
    public bool animLengthToRoF;
    /// <summary>
    /// When true, DoAttack takes its overlap bounds from the actor's own collider, and this object
    /// neither follows the actor in LateUpdate nor builds a box in Equip.
    /// </summary>
    public bool useActorCollider;
    public bool isSummon;
    public int shots_fired = 0;
    public int maxAmmo;
    /// <summary>
    /// DoForcefulHitEffect reads this from the weapon that killed the target; 5 or more lets the
    /// forceful hit effects play.
    /// </summary>
    public int weaponFXForceLevel = 0;

    public MovableActor actor;
    public bool ignoreFXRank = false;
    /// <summary>
    /// Used as the database key in Equip, as the audio clip key in DoAttackAudio, for the
    /// specialist-weapon check and for the weapon-rank lookups. AnimName also returns it when
    /// animNames has no valid entry.
    /// </summary>
    public string name = String.Empty;
    public int minDamage = 5;
    public int maxDamage = 12;
    public float critRate = 0.1f;              // The percent chance to crit. 1 = 100%
    public int minCritDamage = 7;
    public int maxCritDamage = 15;
    public float rateOfFire = 3.5f;
    /// <summary>
    /// MaxTargets rolls between these two values inclusive, so 1 and 3 give 1, 2 or 3 targets per
    /// attack.
    /// </summary>
    public int minTargets = 1;
    public int maxTargets = 1;
    public int zOffsetRight = 100;
    public int zOffsetLeft = 200;
    public CustomizableEffect[] onAttackEffects = new CustomizableEffect[0];
    public CustomizableEffect[] onHitEffects = new CustomizableEffect[0];
    public CustomizableEffect[] onForcefulHitEffects = new CustomizableEffect[0];
    /// <summary>
    /// Hit effects that DoHitEffect plays only when the entry's rank equals the active character's
    /// rank for this weapon, or for every entry when ignoreFXRank is set.
    /// </summary>
    public RankSpecificFX[] rankSpecificHitFX = new RankSpecificFX[0];
    public ParticleSystem[] onAttackPersistentSystems = new ParticleSystem[0];
    public int weight = 1;
    public float accuracy = 100;           // Weapon accuracy percentage. High number is more accurate.  Zombie will have negative numbers added to this number.
    public string textureName = String.Empty;

    [SerializeField]
    protected PixelUnit _knockBack = new PixelUnit(100);
    [SerializeField]
    protected PixelUnit _range = new PixelUnit(100);
    #endregion

    #region Static Fields
    #endregion

    #region Private and Protected Fields
    /// <summary>
    /// Cache for the PController property; it stays null for non-player weapons.
    /// </summary>
    protected PlayerController _pController;

    [SerializeField]
    protected bool _autoFire = false;
    /// <summary>
    /// Seconds left before the next shot; Attack sets it to cooldownDuration and Update counts it
    /// down, so IsOnCooldown is true while it is above zero.
    /// </summary>
    protected float _cooldownTimer;
    /// <summary>
    /// Derived from rateOfFire by RefreshCooldownDuration; changing rateOfFire directly has no
    /// effect until that method runs again.
    /// </summary>
    public float cooldownDuration;
    /// <summary>
    /// Makes SetData one-shot: after the first call on an instance, later calls, including ones
    /// with a different rank, are ignored.
    /// </summary>
    protected bool _dataIsSet = false;
    /// <summary>
    /// Index of the animation AnimName will return next. The delay properties read the same index,
    /// so their values depend on whether AnimName has already been read for the current attack.
    /// </summary>
    protected int _animNameIndex = 0;
    [SerializeField]
    private int _ammo = -1;
    protected Transform _transform;
    #endregion

    #region Properties
    /// <summary>
    /// Caches the component's transform on first read and returns the cached value after that.
    /// </summary>
    public Transform Transform
    {
        get
        {
            if (_transform == null)
            {
                _transform = transform;
            }
            return _transform;
        }
    }
    /// <summary>
    /// Returns null whenever isPlayerWeapon is false, even if the actor is a PlayerController.
    /// Otherwise it casts the actor once; if the cast fails the cache stays null and the cast is
    /// tried again on the next read.
    /// </summary>
    protected PlayerController PController
    {
        get
        {
            if (!isPlayerWeapon)
            {
                return null;
            }

            if (_pController == null)
            {
                _pController = actor as PlayerController;
            }

            return _pController;
        }
    }
    /// <summary>
    /// Each read rolls fresh damage, so two reads in one attack give different numbers. Unity's
    /// integer Random.Range excludes the upper bound, so the base roll falls between minDamage and
    /// maxDamage - 1. Each matching skill adds (int)(damage * mod) - damage, always measured from
    /// the base roll. For example, base 10 with a 1.2 specialist mod and a 1.5 swordmaster mod
    /// gives 2 + 5, so 17 plus the scene damageBonus.
    /// </summary>
    protected int Damage                                // Perform the damage roll
    {
        get
        {
            int damage = UnityEngine.Random.Range(minDamage, maxDamage);
            int skillBonus = 0;

            // Skill bonuses apply only to player weapons that have an actor and an active
            // character. Enemy weapons get just the base roll plus the scene damageBonus.
            if (PController != null && actor != null && DataManager.PlayerData.ActiveCharacter != null)
            {
                // Only ranks 0 and 1 of each skill are checked here. Any other rank value,
                // including one that means the skill is missing, adds nothing.
                if (SkillConstants.SpecialistWeaponNames.Contains(name))
                {
                    if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPECIALIST) == 0)
                    {
                        skillBonus += (int)((float)damage * SkillConstants.specialistRank0Mod) - damage;
                    }
                    else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPECIALIST) == 1)
                    {
                        skillBonus += (int)((float)damage * SkillConstants.specialistRank1Mod) - damage;
                    }
                }

                if (isMeleeWeapon)
                {
                    if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SWORDMASTER) == 0)
                    {
                        skillBonus += (int)((float)damage * SkillConstants.swordmasterRank0Mod) - damage;
                    }
                    else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SWORDMASTER) == 1)
                    {
                        skillBonus += (int)((float)damage * SkillConstants.swordmasterRank1Mod) - damage;
                    }

                    // Focus applies only while the player's health is at or below maxHealth times
                    // the threshold fraction. The product is truncated to an int before the
                    // comparison.
                    if (PController.Health <= (int)(PController.maxHealth * SkillConstants.focusHealthThreshhold))
                    {
                        if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.FOCUS) == 0)
                        {
                            skillBonus += (int)((float)damage * SkillConstants.focusRank0Mod) - damage;
                        }
                        else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.FOCUS) == 1)
                        {
                            skillBonus += (int)((float)damage * SkillConstants.focusRank1Mod) - damage;
                        }
                    }
                }
            }

            return damage + skillBonus + GameManager.SceneInstance.damageBonus;
        }
    }
    /// <summary>
    /// Same structure and skill rules as Damage, but it rolls between minCritDamage and
    /// maxCritDamage - 1 and applies the modifiers to that roll.
    /// </summary>
    protected int CritDamage                            // Perform the crit damage roll
    {
        get
        {
            int critDamage = UnityEngine.Random.Range(minCritDamage, maxCritDamage);
            int skillBonus = 0;

            if (PController != null && actor != null && DataManager.PlayerData.ActiveCharacter != null)
            {
                if (SkillConstants.SpecialistWeaponNames.Contains(name))
                {
                    if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPECIALIST) == 0)
                    {
                        skillBonus += (int)((float)critDamage * SkillConstants.specialistRank0Mod) - critDamage;
                    }
                    else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SPECIALIST) == 1)
                    {
                        skillBonus += (int)((float)critDamage * SkillConstants.specialistRank1Mod) - critDamage;
                    }
                }

                if (isMeleeWeapon)
                {
                    if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SWORDMASTER) == 0)
                    {
                        skillBonus += (int)((float)critDamage * SkillConstants.swordmasterRank0Mod) - critDamage;
                    }
                    else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.SWORDMASTER) == 1)
                    {
                        skillBonus += (int)((float)critDamage * SkillConstants.swordmasterRank1Mod) - critDamage;
                    }

                    if (PController.Health <= (int)(PController.maxHealth * SkillConstants.focusHealthThreshhold))
                    {
                        if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.FOCUS) == 0)
                        {
                            skillBonus += (int)((float)critDamage * SkillConstants.focusRank0Mod) - critDamage;
                        }
                        else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.FOCUS) == 1)
                        {
                            skillBonus += (int)((float)critDamage * SkillConstants.focusRank1Mod) - critDamage;
                        }
                    }
                }
            }

            return critDamage + skillBonus + GameManager.SceneInstance.damageBonus;
        }
    }
    /// <summary>
    /// Unlike the damage rolls, this adds 1 to the upper bound so maxTargets itself can be rolled.
    /// Each read rolls again.
    /// </summary>
    public int MaxTargets
    {
        get
        {
            return UnityEngine.Random.Range(minTargets, maxTargets + 1);
        }
    }                   // Perform the max targets roll
    public int Range
    {
        get { return _range.Count; }
        set { _range.Count = value; }
    }
    public int KnockBack
    {
        get { return _knockBack.Count; }
        set { _knockBack.Count = value; }
    }
    /// <summary>
    /// Setting the value to exactly 0 subscribes OnActorStateEnd to the actor's state machine. The
    /// actor must therefore be assigned before ammo can reach 0.
    /// </summary>
    public virtual int Ammo
    {
        get { return _ammo; }
        set
        {
            _ammo = value;
            if (value == 0)
            {
                actor.asm.onStateEnd += OnActorStateEnd;
            }
        }
    }
    public bool AutoFire
    {
        get { return _autoFire; }
        set { _autoFire = value; }
    }
    /// <summary>
    /// Reading this advances the animation cycle as a side effect. For example, with three names
    /// and index 2 it returns names[2], steps to 3 and wraps to 0. With cycleRandomly, the returned
    /// name is the current one and the next index is drawn at random.
    /// </summary>
    public string AnimName
    {
        get
        {
            if (_animNameIndex >= 0 && _animNameIndex < animNames.Length)
            {
                string anim = animNames[_animNameIndex];

                if (!cycleRandomly)
                {
                    ++_animNameIndex;
                }
                else
                {
                    _animNameIndex = UnityEngine.Random.Range(0, animNames.Length);
                }

                if (_animNameIndex >= animNames.Length)
                {
                    _animNameIndex = 0;
                }

                return anim;
            }

            // Falls back to the weapon name when animNames is empty or the index is out of range,
            // for example after ReverseAnimNameIndexCount on an empty array leaves it at -1.
            return name;
        }
    }
    public void AttackChainComplete()
    {
        if (resetCycle)
        {
            _animNameIndex = 0;
        }
    }
    /// <summary>
    /// Uses the per-animation delay at the current index, scaled by animSpeedMod; 0.3 s at a speed
    /// of 1.5 gives 0.2 s.
    /// </summary>
    public float AttackEffectDelay
    {
        get
        {
            if (_animNameIndex >= 0 && _animNameIndex < attackEffectDelays.Length)
            {
                float delay = attackEffectDelays[_animNameIndex];

                return delay / animSpeedMod;
            }

            return defaultAttackEffectDelay / animSpeedMod;
        }
    }
    public float AttackAudioDelay
    {
        get
        {
            if (_animNameIndex >= 0 && _animNameIndex < attackAudioDelays.Length)
            {
                float delay = attackAudioDelays[_animNameIndex];

                return delay / animSpeedMod;
            }

            return defaultAttackAudioDelay / animSpeedMod;
        }
    }
    /// <summary>
    /// Update drives the countdown, so a disabled component stays on cooldown until it is enabled
    /// again.
    /// </summary>
    public virtual bool IsOnCooldown { get { return _cooldownTimer > 0f; } }
    public virtual float CooldownDuration { get { return cooldownDuration; } }
    #endregion

    #region Event Methods
    /// <summary>
    /// Unity only reports trigger contacts when one side has a Rigidbody. The body is fully frozen
    /// so physics never moves the weapon, and LateUpdate positions it instead.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (gameObject.GetComponent<Rigidbody>() == null)
        {
            gameObject.AddComponent(typeof(Rigidbody));
        }
        gameObject.GetComponent<Rigidbody>().useGravity = false;
        gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        gameObject.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Continuous;
        // A negative sleep threshold sits below any speed, so the body never qualifies for sleep
        // and keeps reporting trigger contacts.
        gameObject.GetComponent<Rigidbody>().sleepVelocity = -1f;
        GenerateCollider();
    }
    protected virtual void Update()
    {
        if (_cooldownTimer > 0f)
        {
            _cooldownTimer -= Time.deltaTime;
        }
    }
    protected virtual void LateUpdate()
    {
        // Keeps the weapon's trigger box on the actor's x and y while keeping its own z, so the
        // box moves with its owner.
        if (!useActorCollider && actor != null)
        {
            transform.position = new Vector3(actor.Transform.position.x, actor.Transform.position.y, transform.position.z);
        }
    }
    /// <summary>
    /// With AutoFire on, any contact from a layer in layerMask asks the actor to attack. Shifts
    /// bind tighter than &amp;, so this tests the single bit for the other object's layer.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (AutoFire)
        {
            if ((layerMask.value & 1 << other.gameObject.layer) != 0)
            {
                actor.Attack();
            }
        }
    }
    /// <summary>
    /// Fires on every physics step the contact lasts, so any limit on attack rate has to come from
    /// the attack call itself.
    /// </summary>
    protected virtual void OnTriggerStay(Collider other)
    {
        if (AutoFire)
        {
            if ((layerMask.value & 1 << other.gameObject.layer) != 0)
            {
                actor.Attack();
            }
        }
    }
    protected virtual void OnTriggerExit(Collider other)
    {
        if (AutoFire)
        {
            if ((layerMask.value & 1 << other.gameObject.layer) != 0)
            {
                actor.Attack();
            }
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Copies stats for one rank from the weapon data, then applies the owner's speed and ammo
    /// skills. A rankIndex of -1 is treated as rank 0, and any other rank must exist in
    /// WeaponRanks.
    /// </summary>
    public virtual void SetData(WeaponData wData, int rankIndex = 0, int ammoOverride = 0)
    {
        if (!_dataIsSet)
        {
            _dataIsSet = true;

            if (rankIndex == -1)
            {
                rankIndex = 0;
            }

            isPlayerWeapon = wData.isPlayerWeapon;
            isMeleeWeapon = wData.isMeleeWeapon;
            isHeavyWeapon = wData.isHeavyWeapon;
            minTargets = wData.minNumTargets;
            maxTargets = wData.maxNumTargets;
            minDamage = wData.WeaponRanks[rankIndex].minDamage;
            maxDamage = wData.WeaponRanks[rankIndex].maxDamage;
            critRate = wData.WeaponRanks[rankIndex].critRate;
            minCritDamage = wData.WeaponRanks[rankIndex].minCritDamage;
            maxCritDamage = wData.WeaponRanks[rankIndex].maxCritDamage;
            rateOfFire = wData.WeaponRanks[rankIndex].speed;
            Range = wData.WeaponRanks[rankIndex].range;
            KnockBack = wData.WeaponRanks[rankIndex].knockback;
            weight = wData.weight;
            accuracy = wData.WeaponRanks[rankIndex].accuracy;

            // Active Skill: NINJASPEED modifier
            float ninjaSpeedModifier = 1f;

            // NINJASPEED adds its perk modifier to 1 and scales rateOfFire by the result. For
            // example, speed 3.5 with a 0.2 modifier becomes 4.2.
            if (DataManager.PlayerData.ActiveCharacter != null)
            {
                int skillRank = DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.NINJASPEED);
                // A negative rank skips the perk lookup and leaves the modifier at 1.
                if (skillRank >= 0)
                {
                    ninjaSpeedModifier = 1f + SkillDatabase.Asset.GetSkillData(SkillType.NINJASPEED).PerkRanks[skillRank].modifier;
                }
            }

            rateOfFire *= (ninjaSpeedModifier);

            // Ammo is chosen in this order: a positive override wins; finite rank ammo is scaled
            // by the commando rank for a player with an active character; unlimited rank ammo (-1)
            // is copied as is. A finite rank value with no player controller leaves Ammo
            // unchanged.
            if (ammoOverride > 0)
            {
                Ammo = ammoOverride;
            }
            else if (wData.WeaponRanks[rankIndex].ammo != -1)
            {
                if (PController != null && DataManager.PlayerData.ActiveCharacter != null)
                {
                    if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.COMMANDO) == 0)
                    {
                        Ammo = (int)(wData.WeaponRanks[rankIndex].ammo * SkillConstants.commandoRank0Mod);
                    }
                    else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.COMMANDO) == 1)
                    {
                        Ammo = (int)(wData.WeaponRanks[rankIndex].ammo * SkillConstants.commandoRank1Mod);
                    }
                    else
                    {
                        Ammo = wData.WeaponRanks[rankIndex].ammo;
                    }
                }
            }
            else
            {
                Ammo = wData.WeaponRanks[rankIndex].ammo;
            }

            // maxAmmo records the starting amount after any override or commando scaling.
            maxAmmo = Ammo;

            // Must run after the speed modifier so the cooldown reflects the final rate of fire.
            RefreshCooldownDuration();
        }
    }
    /// <summary>
    /// Weapons with unlimited ammo (-1) are left untouched. Passing a value that brings the total
    /// to exactly 0 triggers the out-of-ammo hook in the Ammo setter.
    /// </summary>
    public virtual void AddAmmo(int ammo)
    {
        if (Ammo != -1)
        {
            Ammo += ammo;
        }
    }
    /// <summary>
    /// Fills only empty anchor, parent and actor slots in each effect list with this weapon's
    /// effect anchor, GameObject and actor. Values set in the inspector are kept, and a slot left
    /// null because actor was not yet assigned gets filled on a later call.
    /// </summary>
    public virtual void Initialize()
    {
        for (int i = 0; i < onHitEffects.Length; ++i )
        {
            if (onHitEffects[i].anchor == null)
            {
                onHitEffects[i].anchor = effectAnchor;
            }

            if (onHitEffects[i].parent == null)
            {
                onHitEffects[i].parent = gameObject;
            }

            if (onHitEffects[i].actor == null)
            {
                onHitEffects[i].actor = actor;
            }
        }

        for (int i = 0; i < onForcefulHitEffects.Length; ++i)
        {
            if (onForcefulHitEffects[i].anchor == null)
            {
                onForcefulHitEffects[i].anchor = effectAnchor;
            }

            if (onForcefulHitEffects[i].parent == null)
            {
                onForcefulHitEffects[i].parent = gameObject;
            }

            if (onForcefulHitEffects[i].actor == null)
            {
                onForcefulHitEffects[i].actor = actor;
            }
        }

        for (int i = 0; i < rankSpecificHitFX.Length; ++i)
        {
            if (rankSpecificHitFX[i].effect.anchor == null)
            {
                rankSpecificHitFX[i].effect.anchor = effectAnchor;
            }

            if (rankSpecificHitFX[i].effect.parent == null)
            {
                rankSpecificHitFX[i].effect.parent = gameObject;
            }

            if (rankSpecificHitFX[i].effect.actor == null)
            {
                rankSpecificHitFX[i].effect.actor = actor;
            }
        }

        for (int i = 0; i < onAttackEffects.Length; ++i)
        {
            if (onAttackEffects[i].anchor == null)
            {
                onAttackEffects[i].anchor = effectAnchor;
            }

            if (onAttackEffects[i].parent == null)
            {
                onAttackEffects[i].parent = gameObject;
            }

            if (onAttackEffects[i].actor == null)
            {
                onAttackEffects[i].actor = actor;
            }
        }
    }
    /// <summary>
    /// Needs an actor to measure from; without one it leaves any existing collider as it is. An
    /// existing BoxCollider is reused, so calling this again only resizes and moves it.
    /// </summary>
    public virtual void GenerateCollider()
    {
        if (actor == null)
        {
            return;
        }

        BoxCollider col;

        if (gameObject.GetComponent<BoxCollider>() == null)
        {
            col = gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
        }
        else
        {
            col = gameObject.GetComponent<BoxCollider>();
        }

        col.isTrigger = true;
        // The width is the range converted to pixels. Height and depth are fixed, so the hit test
        // depends only on horizontal reach.
        col.size = new Vector3((float)PixelUnit.ConvertToPixels(_range.Value), 800f, 10000f);
        if (!centerAutoAttackCollider)
        {
            // Cancels the weapon's x offset from the actor, then moves half the range in the
            // facing direction. Mathf.Abs keeps the result non-negative whatever the facing sign.
            // For example, with no offset, a 200-pixel range and a facing of -1, the sum is -100
            // and the centre becomes 100.
            col.center = new Vector3(Mathf.Abs(-PixelUnit.ConvertToPixels(transform.position.x - actor.transform.position.x) + PixelUnit.ConvertToPixels(_range.Value) / 2 * actor.FacingDirection.x), 0f, 0f);
        }
        else
        {
            // Places the box centre on the actor's x, so the range extends equally to both sides.
            col.center = new Vector3((-PixelUnit.ConvertToPixels(transform.position.x - actor.transform.position.x)), 0f, 0f);
        }
    }
    /// <summary>
    /// A rate of 3.5 shots per second gives about 0.286 s between shots. Float division makes a
    /// rate of 0 produce an infinite cooldown rather than an exception.
    /// </summary>
    public void RefreshCooldownDuration()
    {
        cooldownDuration = 1f / rateOfFire;
    }
    /// <summary>
    /// The actor must be assigned before SetData, because PController and the Ammo setter both read
    /// it. For a player weapon this reads the active character's rank for this weapon name, so an
    /// active character must exist.
    /// </summary>
    public void Equip(MovableActor player, int ammoOverride = 0)
    {
        actor = player;

        // Update weapon values with weapon owner modifiers (skills, traits, etc.)
        WeaponData wData = WeaponDatabase.Asset.GetWeaponData(name);

        if (wData != null)
        {
            if (PController != null)
            {
                SetData(wData, DataManager.PlayerData.ActiveCharacter.GetWeaponRank(name), ammoOverride);
            }
            else
            {
                SetData(wData, 0, ammoOverride);
            }
        }

        if (!useActorCollider)
        {
            GenerateCollider();
        }

        // Clears any rotation inherited from a previous parent so the box stays aligned with the
        // world axes.
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// Steps the cycle back one entry, wrapping from 0 to the last animation. This undoes a read of
    /// AnimName whose animation was not used.
    /// </summary>
    public void ReverseAnimNameIndexCount()
    {
        --_animNameIndex;
        if (_animNameIndex < 0)
        {
            _animNameIndex = animNames.Length - 1;
        }
    }
    /// <summary>
    /// Returns true only when a shot actually starts. The cooldown restarts even when the weapon is
    /// out of ammo, so empty attempts are also paced.
    /// </summary>
    public virtual bool Attack(GameObject other = null)
    {
        if (other != null && other.GetComponent<MovableActor>() == null)
        {
        }

        if (!IsOnCooldown)
        {
            _cooldownTimer = cooldownDuration;

            if (_ammo == -1 || _ammo > 0)
            {
                if (_ammo != -1)
                {
                    --Ammo;
                }

                if (isPlayerWeapon)
                {
                }

                // Hit resolution runs on the shared CoroutineManager so it still finishes if this
                // object is disabled during the delay. It uses the effect delay, so damage lands
                // when the visual fires, and the aim is always TORSO here.
                CoroutineManager.Instance.StartCoroutine(DoAttack(AttackEffectDelay, Actor.AimType.TORSO));

                // Unity refuses to start coroutines on an inactive GameObject, so visuals and
                // sound are skipped while the weapon is hidden.
                if (gameObject.activeSelf)
                {
                    StartCoroutine(DoAttackEffect(AttackEffectDelay));
                    StartCoroutine(DoAttackAudio(AttackAudioDelay));
                }

                return true;
            }
        }

        return false;
    }
    #endregion

    #region Private and Protected Methods
#pragma warning disable 0219
    protected virtual IEnumerator DoAttackAudio(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        AudioController.Play(name);
    }
    /// <summary>
    /// After the delay, gathers zombies whose objects overlap the active collider's bounds along X,
    /// nearest first, and resolves each one against the accuracy, crit and damage rolls.
    /// </summary>
    protected virtual IEnumerator DoAttack(float delay = 0f, Actor.AimType aim = Actor.AimType.TORSO)
    {
        yield return new WaitForSeconds(delay);

        GameObject[] hits = new GameObject[0];

        // Perform the range check for the weapon.
        Vector3 origin = new Vector3(actor.transform.position.x, transform.position.y, actor.transform.position.z);

        GameObject[] activeZombies = ZombieManager.SceneInstance.ActiveZombies;
        Collider activeCollider = null;
        if (useActorCollider)
        {
            activeCollider = actor.GetComponent<Collider>();
        }
        else
            activeCollider = GetComponent<Collider>();

        // Uses the actor's collider or the weapon's generated box depending on useActorCollider.
        // Either one must exist, or reading its bounds fails.
        hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, activeZombies);

        // Sort the hits by distance from the actor.
        Array.Sort(hits, new GameObjectDistanceSorter(actor.gameObject));

        // Cycle through the hits to see if they're valid targets.   Depending how many targets we're allowed to hit, return when we've hit them all.
        // Don't try to hit more targets than we actually hit in the range check.
        int targets = maxTargets;
        // A hit that fails the layer test, has no MovableActor or is dead still uses up one target
        // slot, so the rolled target count is an upper bound on the number damaged.
        for (int i = 0; i < targets; ++i )
        {
            if (hits.Length > i)
            {
                // Valid Targets do these things when hit.
                if (Tools.IsInLayerMask(hits[i], layerMask))
                {
                    MovableActor target = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();

                    if (target != null && target.gameObject.activeSelf && !target.IsDead)
                    {
                        // Accuracy roll - The closer this number is to zero, the more likely the target will get hit.
                        //      The negative number gets knocked off the weapon's accuracy rate.  If the number is negative
                        //      then it will boost the chances of hitting it.  If the resulting number is positive, the it
                        //      will reduce the chances that it gets hit.

                        float zombieAccuracyModifier = 0f;
                        switch (aim)
                        {
                            case Actor.AimType.HEAD:
                                zombieAccuracyModifier = target.headAccuracyModifier;
                                break;
                            case Actor.AimType.TORSO:
                                zombieAccuracyModifier = target.torsoAccuracyModifier;
                                break;
                            case Actor.AimType.LEGS:
                                zombieAccuracyModifier = target.legsAccuracyModifier;
                                break;
                        }

                        // For example, accuracy 100 and a modifier of -20 gives 1 - 0.8 = 0.2, so
                        // a roll above 0.2 hits about 80% of the time. Mathf.Abs means a negative
                        // sum such as -30 still gives a 30% chance.
                        float accuracyRoll = 1f - (Mathf.Abs(accuracy + zombieAccuracyModifier) / 100f);

                        // A hit applies knockback and hit effects before the damage, and the crit
                        // roll only happens after the accuracy roll has passed.
                        if (UnityEngine.Random.value > accuracyRoll)
                        {
                            target.KnockBack(_knockBack.Value, actor.FacingDirection);
                            DoHitEffect(target, aim);

                            if (UnityEngine.Random.value <= critRate)
                            {
                                target.DealDamage(CritDamage, this, true, Actor.AimType.TORSO);
                            }
                            else
                            {
                                target.DealDamage(Damage, this, false, Actor.AimType.TORSO);
                            }
                        }
                        else
                        {
                            // A miss still calls DealDamage with 0, so the target receives the
                            // attack event without losing health.
                            target.DealDamage(0, this, false, Actor.AimType.TORSO);
                        }
                    }
                }
            }
            else
            {
                // Reached once i passes the last hit. At that point targets is already past
                // hits.Length, so the check below ends the loop.
                ++targets;

                if (targets >= hits.Length)     // We've iterated through all of our hits
                {
                    break;
                }
            }
        }
    }
#pragma warning restore 0219
    protected virtual IEnumerator DoAttackEffect(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < onAttackEffects.Length; ++i)
        {
            if (onAttackEffects[i] != null)
            {
                // Passed by ref, so anything PlayEffect writes back to the effect lands in this
                // array slot.
                GameManager.SceneInstance.PlayEffect(ref onAttackEffects[i], null);
            }
        }

        yield return new WaitForSeconds(0.25f);
    }
    /// <summary>
    /// The target must not be null, because its killer is read straight away. The effects play only
    /// when the killing weapon's force level is 5 or more, and each one is moved to the target's
    /// general anchor when it has one.
    /// </summary>
    public virtual void DoForcefulHitEffect(Actor target = null)
    {
        if (target.killedBy != null && target.killedBy.weaponFXForceLevel >= 5)
        {
            for (int i = 0; i < onForcefulHitEffects.Length; ++i)
            {
                if (onForcefulHitEffects[i] != null)
                {
                    if (target.effectAnchor != null)
                    {
                        onForcefulHitEffects[i].anchor = target.effectAnchor;
                    }
                    GameManager.SceneInstance.PlayEffect(ref onForcefulHitEffects[i], target);
                }
            }
        }
    }
    /// <summary>
    /// Moves each hit effect to the target's anchor for the aimed body part, falling back to the
    /// general anchor. If neither exists, the effect keeps whatever anchor it had before, either
    /// from Initialize or from an earlier hit.
    /// </summary>
    protected virtual void DoHitEffect(Actor target = null, Actor.AimType aim = Actor.AimType.TORSO)
    {
        if (target != null)
        {
            for (int i = 0; i < onHitEffects.Length; ++i)
            {
                if (onHitEffects[i] != null)
                {
                    switch (aim)
                    {
                        case Actor.AimType.HEAD:
                            if (target.effectAnchorHead != null)
                            {
                                onHitEffects[i].anchor = target.effectAnchorHead;
                            }
                            else if (target.effectAnchor != null)
                            {
                                onHitEffects[i].anchor = target.effectAnchor;
                            }
                            break;
                        case Actor.AimType.LEGS:
                            if (target.effectAnchorLegs != null)
                            {
                                onHitEffects[i].anchor = target.effectAnchorLegs;
                            }
                            else if (target.effectAnchor != null)
                            {
                                onHitEffects[i].anchor = target.effectAnchor;
                            }
                            break;
                        case Actor.AimType.TORSO:
                            if (target.effectAnchor != null)
                            {
                                onHitEffects[i].anchor = target.effectAnchor;
                            }
                            break;
                    }
                    GameManager.SceneInstance.PlayEffect(ref onHitEffects[i], target);
                }
            }

            for (int i = 0; i < rankSpecificHitFX.Length; ++i)
            {
                // Reads the active character's rank for this weapon, so the rank-specific effects
                // follow the player's rank even when another actor owns the weapon.
                int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(name);
                if ((rankSpecificHitFX[i].rank == rank && rankSpecificHitFX[i].effect != null) || ignoreFXRank)
                {
                    // Aim-agnostic entries always use the target's general anchor and ignore the
                    // aimed body part.
                    if (rankSpecificHitFX[i].aimAgnostic)
                    {
                        if (target.effectAnchor != null)
                        {
                            rankSpecificHitFX[i].effect.anchor = target.effectAnchor;
                        }
                    }
                    else
                    {
                        switch (aim)
                        {
                            case Actor.AimType.HEAD:
                                if (target.effectAnchorHead != null)
                                {
                                    rankSpecificHitFX[i].effect.anchor = target.effectAnchorHead;
                                }
                                else if (target.effectAnchor != null)
                                {
                                    rankSpecificHitFX[i].effect.anchor = target.effectAnchor;
                                }
                                break;
                            case Actor.AimType.LEGS:
                                if (target.effectAnchorLegs != null)
                                {
                                    rankSpecificHitFX[i].effect.anchor = target.effectAnchorLegs;
                                }
                                else if (target.effectAnchor != null)
                                {
                                    rankSpecificHitFX[i].effect.anchor = target.effectAnchor;
                                }
                                break;
                            case Actor.AimType.TORSO:
                                if (target.effectAnchor != null)
                                {
                                    rankSpecificHitFX[i].effect.anchor = target.effectAnchor;
                                }
                                break;
                        }
                    }
                    GameManager.SceneInstance.PlayEffect(ref rankSpecificHitFX[i].effect, target);
                }
            }
        }
    }
    /// <summary>
    /// After the delay, emits one particle from every system in the list.
    /// </summary>
    protected virtual IEnumerator PlayPersistentAttackFX(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        if (onAttackPersistentSystems != null && onAttackPersistentSystems.Length > 0)
        {
            foreach (ParticleSystem persistentSystem in onAttackPersistentSystems)
            {
                persistentSystem.Emit(1);
            }
        }
    }
    /// <summary>
    /// Draws the attack reach in the editor from the actor along its facing direction. In centred
    /// mode the line starts half the range behind the actor so it spans both sides.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        if (actor != null)
        {
            if (!centerAutoAttackCollider)
            {
                Vector3 origin = new Vector3(actor.transform.position.x, transform.position.y, actor.transform.position.z);
                Gizmos.DrawLine(origin, origin + (actor.FacingDirection * _range.Value));
            }
            else
            {
                Vector3 origin = new Vector3(actor.transform.position.x - _range.Value / 2f * actor.FacingDirection.x, transform.position.y, actor.transform.position.z);
                Gizmos.DrawLine(origin, origin + (actor.FacingDirection * _range.Value));
            }
        }
    }
    /// <summary>
    /// Subscribed by the Ammo setter when ammo hits 0. When an attack action state ends with ammo
    /// still at 0, it notifies the player, but only if this is the active weapon, and then
    /// unsubscribes. While ammo is above 0, the handler stays attached.
    /// </summary>
    protected void OnActorStateEnd(ASM.ASM_State state)
    {
        if (state.stateType == ASM.ASM_ActorStateType.ACTION && state.actionStateType == ASM.ASM_ActionStateType.ATTACK && _ammo == 0)
        {
            PlayerController pController = actor as PlayerController;
            if (pController != null && pController.activeWeapon == this)
            {
                pController.NotifyOutOfAmmo(this);
            }

            actor.asm.onStateEnd -= OnActorStateEnd;
        }
    }
    #endregion
}
/// <summary>
/// Serializable entry that pairs a weapon rank with the hit effect DoHitEffect plays at that rank,
/// plus a flag that anchors the effect to the target's general anchor instead of the aimed body
/// part.
/// </summary>
[System.Serializable]
public class RankSpecificFX
{
    public int rank;
    public bool aimAgnostic = false;
    public CustomizableEffect effect;
}
