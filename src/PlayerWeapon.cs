/*
 * Base behaviour for the player's weapons: setting Ammo refreshes the HUD, and the default
 * DoAttack resolves an instant hit against on-screen zombies. After the charge delay it shakes the
 * camera if enabled and rolls a random aim zone. It then gathers the zombies that
 * CameraManager.CheckOverlap matches against the chosen collider, sorts them nearest first and
 * walks up to maxTargets of them, rolling accuracy, knockback and critical damage for each. The
 * trigger callbacks drive auto-fire by requesting attacks through the InputManager.
 */
using UnityEngine;
using System.Collections;

public class PlayerWeapon : Weapon
{
    public bool enableCameraShake;
    public float cameraShakeStrength;

    public bool isShotgun;

    public override int Ammo
    {
        get
        {
            return base.Ammo;
        }
        set
        {
            // The value is stored before the HUD refresh, so the refresh runs after every
            // assignment made through this property.
            base.Ammo = value;

            // Update the HUD to show the UI
            HUDControl.SceneInstance.UpdateAmmo();
        }
    }

    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
        yield return new WaitForSeconds(delay);

        if (enableCameraShake)
        {
            CameraManager.SceneInstance.ShakeCamera(1, cameraShakeStrength, 0.1f);
        }

        // Get a randomized aim if the player wants it
        float aimRoll = Random.value;

        // Aim zones: head for a roll up to 0.35 (35%), legs above 0.35 up to 0.55 (20%), and the
        // remaining 45% keeps the aim passed in, TORSO by default.
        if (aimRoll <= 0.35f)
        {
            aim = Actor.AimType.HEAD;
        }
        else if (aimRoll <= 0.55f)
        {
            aim = Actor.AimType.LEGS;
        }

        GameObject[] hits = new GameObject[0];

        // Get the active zombies only
        GameObject[] activeZombies = ZombieManager.SceneInstance.GetZombiesOnScreen();

        // Selecte the collider of the player or weapon
        Collider activeCollider = null;
        // useActorCollider chooses between the actor's collider and this weapon's own collider as
        // the hit area.
        if (useActorCollider)
        {
            activeCollider = actor.GetComponent<Collider>();
        }
        else
        {
            activeCollider = GetComponent<Collider>();
        }

        // Next get all zombies that is in 3D with the given collider
        hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, activeZombies);

        // Sort by closest hit
        System.Array.Sort(hits, new GameObjectDistanceSorter(actor.gameObject));

		// Each index up to maxTargets is one slot, and hits that fail the layer, null, active or
		// dead checks still use up their slot.
		int targets = this.maxTargets;

		// Loop until we reach the number of targets or we have hit everything in that path
        int i = 0;
        while (i < targets)
        {
            // Once i runs past the last hit, targets is already above hits.Length, so the else
            // branch always breaks. An empty hits array ends the loop on the first pass.
            if (hits.Length > i)
            {
                if (Tools.IsInLayerMask(hits[i], this.layerMask))
                {
                    MovableActor target = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
                    if (target != null && target.gameObject.activeSelf && !target.IsDead)
                    {
                        int damageMultiplier = 1;
                        // The force level resets to 4 for each target and is set before any
                        // DoHitEffect call for it.
                        weaponFXForceLevel = 4;
                        if(isShotgun)
                        {
                            // Shotgun close-range bonus: a target whose x distance from the player
                            // is under PixelUnit.ConvertToWorldUnit(150, false) takes triple
                            // damage and gets force level 5.
                            if(Mathf.Abs(target.transform.transform.position.x - GameManager.SceneInstance.playerController.transform.position.x) < PixelUnit.ConvertToWorldUnit(150, false))
                            {
                                damageMultiplier = 3;
                                weaponFXForceLevel = 5;
                            }
                        }
                        // Check if the target is in the defense
                        float zombieAccuracyModifier = 0;
                        // Only the chosen zone's modifier is used, and it is added to the weapon's
                        // accuracy below.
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

                        // Compute the weapons accuracy with the targets accuracy
                        float accuracyRoll = 1.0f - (Mathf.Abs(this.accuracy + zombieAccuracyModifier) / 100.0f);

                        // accuracyRoll is a miss threshold, and a hit needs Random.value above it.
                        // With accuracy 70 and a zone modifier of -10, the sum 60 gives 0.4, about
                        // a 60% hit chance. Because of the absolute value, a sum of -60 gives the
                        // same chance, and any sum above 100 makes every roll a hit.
                        if (PController != null)
                        {
                            //check for null
                            if(actor != null && DataManager.PlayerData.ActiveCharacter != null)
                            {
                                // Knockout ranks 0 and 1 scale knockback by knockoutRank0Mod and
                                // knockoutRank1Mod, and any other rank uses the raw knockback.
                                // When PController is set but actor or the active character is
                                // null, none of these branches run and the target gets no
                                // DealDamage call at all.
                                if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 0)
                                {
                                    // On a hit the order is knockback, then damage, then
                                    // DoHitEffect.
                                    if (Random.value > accuracyRoll)
                                    {
                                        target.KnockBack(this._knockBack.Value * SkillConstants.knockoutRank0Mod, actor.FacingDirection);

                                        // Compute if critical or not
                                        if (Random.value <= this.critRate)
                                        {
                                            // critRate is compared against a fresh roll, so 0.1
                                            // gives about a 10% chance of CritDamage, which the
                                            // shotgun bonus multiplies like normal damage.
                                            target.DealDamage(this.CritDamage * damageMultiplier, this, true, aim);
                                        }
                                        else
                                        {
                                            target.DealDamage(this.Damage * damageMultiplier, this, false, aim);
                                        }
                                        DoHitEffect(target, aim);
           
                                    }
                                    else
                                    {
                                        // A miss still reaches the target as a zero-damage
                                        // DealDamage call.
                                        target.DealDamage(0, this, false, aim);
                                    }
                                }
                                else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 1)
                                {
                                    if (Random.value > accuracyRoll)
                                    {
                                        target.KnockBack(this._knockBack.Value * SkillConstants.knockoutRank1Mod, actor.FacingDirection);

                                        // Compute if critical or not
                                        if (Random.value <= this.critRate)
                                        {
                                            target.DealDamage(this.CritDamage * damageMultiplier, this, true, aim);
                                        }
                                        else
                                        {
                                            target.DealDamage(this.Damage * damageMultiplier, this, false, aim);
                                        }
                                        DoHitEffect(target, aim);

                                    }
                                    else
                                    {
                                        target.DealDamage(0, this, false, aim);
                                    }
                                }
                                else
                                {
                                    if (Random.value > accuracyRoll)
                                    {
                                        target.KnockBack(this._knockBack.Value, actor.FacingDirection);

                                        // Compute if critical or not
                                        if (Random.value <= this.critRate)
                                        {
                                            target.DealDamage(this.CritDamage * damageMultiplier, this, true, aim);
                                        }
                                        else
                                        {
                                            target.DealDamage(this.Damage * damageMultiplier, this, false, aim);
                                        }

                                        DoHitEffect(target, aim);
                                    }
                                    else
                                    {
                                        target.DealDamage(0, this, false, aim);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a player controller the raw knockback is used and the
                            // knockout rank is not read.
                            if (Random.value > accuracyRoll)
                            {
                                target.KnockBack(this._knockBack.Value, actor.FacingDirection);

                                // Compute if critical or not
                                if (Random.value <= this.critRate)
                                {
                                    target.DealDamage(this.CritDamage * damageMultiplier, this, true, aim);
                                }
                                else
                                {
                                    target.DealDamage(this.Damage * damageMultiplier, this, false, aim);
                                }

                                DoHitEffect(target, aim);
                            }
                            else
                            {
                                target.DealDamage(0, this, false, aim);
                            }
                        }
                    }
                }
            }
            else
            {
                // Increase max targets since we hit a target already dying
                ++targets;

                // Raise the length
                if (targets >= hits.Length)
                    break;
            }

            ++i;
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        // Reacts only to objects on a layer in layerMask; for layer 8 the test checks bit 256.
        // Enter, stay and exit all request an attack, so a target that stays inside the trigger
        // keeps auto-fire going on every physics step.
        if (AutoFire && ((this.layerMask.value & 1 << other.gameObject.layer) != 0))
        {
            InputManager.SceneInstance.Attack();
        }
    }

    protected override void OnTriggerStay(Collider other)
    {
        if (AutoFire && ((this.layerMask.value & 1 << other.gameObject.layer) != 0))
        {
            InputManager.SceneInstance.Attack();
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        if (AutoFire && ((this.layerMask.value & 1 << other.gameObject.layer) != 0))
        {
            InputManager.SceneInstance.Attack();
        }
    }
}
