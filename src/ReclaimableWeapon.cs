/*
 * Resolves an instant hit like the shared player weapon attack and may leave a recoverable ammo
 * pickup in the loot layer. A proc roll made once per attack decides whether a pickup is allowed.
 * If it is, the pickup spawns at the first valid target, or ahead of the player at half the
 * weapon's range when no target took it. Each target then gets rolls for aim, accuracy,
 * knockout-scaled knockback and critical damage, without any shotgun bonus.
 */
using UnityEngine;
using System.Collections;

public class ReclaimableWeapon : PlayerWeapon
{
    public GameObject recoverableAmmoDrop;

    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
        yield return new WaitForSeconds(delay);

        // Did the ammo drop?
        bool ammoDidDrop = false;
        float procChance = 0;
        // procChance stays 0 unless the active character has a REINFORCEDWEAPONS rank of 0 or
        // more, which then indexes PerkRanks directly.
        if (DataManager.PlayerData.ActiveCharacter != null)
        {
            int msRank = DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.REINFORCEDWEAPONS);
            if (msRank >= 0)
            {
                procChance = SkillDatabase.Asset.GetSkillData(SkillType.REINFORCEDWEAPONS).PerkRanks[msRank].modifier;
            }
        }

        // Setting ammoDidDrop to true here blocks every pickup for this attack; it stays false
        // only when the roll lands below procChance. With procChance 0.3 that is about a 30%
        // chance, and with procChance 0 no pickup ever spawns.
        if (UnityEngine.Random.value >= procChance)
        {
            ammoDidDrop = true;
        }

        // Get a randomized aim if the player wants it
        float aimRoll = Random.value;

        // Aim zones: head for a roll up to 0.15 (15%), legs above 0.15 up to 0.35 (20%), and the
        // remaining 65% keeps the aim passed in.
        if (aimRoll <= 0.15f)
        {
            aim = Actor.AimType.HEAD;
        }
        else if (aimRoll <= 0.35f)
        {
            aim = Actor.AimType.LEGS;
        }

        GameObject[] hits = new GameObject[0];

        // Get the active zombies only
        GameObject[] activeZombies = ZombieManager.SceneInstance.GetZombiesOnScreen();

        // Selecte the collider of the player or weapon
        Collider activeCollider = null;
        // useActorCollider picks the actor's collider or this weapon's own as the hit area.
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
		// dead checks still use theirs.
		int targets = this.maxTargets;

        // Loop until we reach the number of targets or we have hit everything in that path
        int i = 0;
        while (i < targets)
        {
            // When i passes the last hit, targets already exceeds hits.Length, so the else branch
            // always breaks; an empty result ends the loop at once.
            if (hits.Length > i)
            {
                if (Tools.IsInLayerMask(hits[i], this.layerMask))
                {
                    MovableActor target = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
                    if (target != null && target.gameObject.activeSelf && !target.IsDead)
                    {
                        // Check if the ammo dropped, no need to use performance intensive random value calling
                        if (ammoDidDrop == false)
                        {
                            // The pickup is spawned before the accuracy roll, so it appears at the
                            // first valid target whether or not that shot hits. It sits 0.1 above
                            // the target at the loot manager's depth, is parented to the loot
                            // panel with unit scale and is registered as active, and setting
                            // ammoDidDrop limits it to one per attack.
                            if (recoverableAmmoDrop != null)
                            {
                                GameObject ammoDrop = (GameObject)GameObject.Instantiate(recoverableAmmoDrop, new Vector3(target.transform.position.x, target.transform.position.y + 0.1f, LootManager.SceneInstance.transform.position.z), recoverableAmmoDrop.transform.rotation);
                                if (ammoDrop != null)
                                {
                                    ammoDrop.transform.parent = LootManager.SceneInstance.lootPanel.transform;
                                    ammoDrop.transform.localScale = Vector3.one;
                                    LootManager.SceneInstance.AddToActive(ammoDrop);
                                    ammoDidDrop = true;
                                }
                            }
                        }

                        // Check if the target is in the defense
                        float zombieAccuracyModifier = 0;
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


                        // A missing player controller, actor or active character falls through to
                        // the plain branch below rather than skipping the target.
                        if (this.PController != null && actor != null && DataManager.PlayerData.ActiveCharacter != null)
                        {
                            // Knockout ranks 0 and 1 scale knockback by their SkillConstants
                            // modifiers; any other rank uses the raw value.
                            if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 0)
                            {
                                // On a hit the order here is DoHitEffect first, then knockback,
                                // then damage.
                                if (Random.value > accuracyRoll)
                                {
                                    DoHitEffect(target, aim);
                                    target.KnockBack(this._knockBack.Value * SkillConstants.knockoutRank0Mod, actor.FacingDirection);

                                    // Compute if critical or not
                                    if (Random.value <= this.critRate)
                                    {
                                        // A fresh roll at or below critRate deals CritDamage, so a
                                        // critRate of 0.25 crits about one hit in four.
                                        target.DealDamage(this.CritDamage, this, true, aim);
                                    }
                                    else
                                    {
                                        target.DealDamage(this.Damage, this, false, aim);
                                    }
                                }
                                else
                                {
                                    // A miss still reaches the target as a zero-damage DealDamage
                                    // call.
                                    target.DealDamage(0, this, false, aim);
                                }
                            }
                            else if (DataManager.PlayerData.ActiveCharacter.GetActiveSkillRank(SkillType.KNOCKOUT) == 1)
                            {
                                if (Random.value > accuracyRoll)
                                {
                                    DoHitEffect(target, aim);
                                    target.KnockBack(this._knockBack.Value * SkillConstants.knockoutRank1Mod, actor.FacingDirection);

                                    // Compute if critical or not
                                    if (Random.value <= this.critRate)
                                    {
                                        target.DealDamage(this.CritDamage, this, true, aim);
                                    }
                                    else
                                    {
                                        target.DealDamage(this.Damage, this, false, aim);
                                    }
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
                                    DoHitEffect(target, aim);
                                    target.KnockBack(this._knockBack.Value, actor.FacingDirection);

                                    // Compute if critical or not
                                    if (Random.value <= this.critRate)
                                    {
                                        target.DealDamage(this.CritDamage, this, true, aim);
                                    }
                                    else
                                    {
                                        target.DealDamage(this.Damage, this, false, aim);
                                    }
                                }
                                else
                                {
                                    target.DealDamage(0, this, false, aim);
                                }
                            }
                        }
                        else
                        {
                            // This is the path taken when the player controller, actor or active
                            // character is missing, and it uses the raw knockback.
                            if (Random.value > accuracyRoll)
                            {
                                DoHitEffect(target, aim);
                                target.KnockBack(this._knockBack.Value, actor.FacingDirection);

                                // Compute if critical or not
                                if (Random.value <= this.critRate)
                                {
                                    target.DealDamage(this.CritDamage, this, true, aim);
                                }
                                else
                                {
                                    target.DealDamage(this.Damage, this, false, aim);
                                }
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

        // No zombie is killed, force the ammo drop
        if (ammoDidDrop == false)
        {
            // Reached only when the proc allowed a pickup but no valid target received one. The
            // pickup goes ahead of the player by half of this.Range converted with
            // PixelUnit.ConvertToWorldUnit: if that gives 2 units, it lands 1 unit away in the
            // facing direction, 0.1 above the player.
            if (recoverableAmmoDrop != null)
            {
                GameObject ammoDrop = (GameObject)GameObject.Instantiate(recoverableAmmoDrop, new Vector3(GameManager.SceneInstance.playerController.transform.position.x + PixelUnit.ConvertToWorldUnit(this.Range, false) * GameManager.SceneInstance.playerController.FacingDirection.x * 0.5f, GameManager.SceneInstance.playerController.transform.position.y + 0.1f, LootManager.SceneInstance.transform.position.z), recoverableAmmoDrop.transform.rotation);
                if (ammoDrop != null)
                {
                    ammoDrop.transform.parent = LootManager.SceneInstance.lootPanel.transform;
                    ammoDrop.transform.localScale = Vector3.one;
                    LootManager.SceneInstance.AddToActive(ammoDrop);
                    ammoDidDrop = true;
                }
            }
        }
    }
}
