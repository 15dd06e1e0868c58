/*
 * Performs a charging melee attack for a runner zombie. After the delay it takes the bounds of the
 * actor's collider or the weapon's own, finds the player and at most one ally picked by priority
 * inside them, sorts them nearest first and hits up to maxTargets living ones. Movable targets are
 * knocked forward while the runner recoils, and both receive the same status effect.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RunnerWeapon : ZombieWeapon {

    #region Public Properties

    /// <summary>
    /// Used both as the effect type and as the start of the effect key that is applied to the
    /// runner and the target.
    /// </summary>
    public MovableActor.ActorStatusEffectType statusType = MovableActor.ActorStatusEffectType.STUN;
    /// <summary>
    /// Seconds the struck target keeps the effect; selfStunDuration is the runner's own duration.
    /// </summary>
    public float playerStunDuration = 1.0f;
    public float selfStunDuration = 2.0f;
    
    #endregion

    #region implemented abstract members of ZombieWeapon
    protected override IEnumerator DoAttack (float delay, Actor.AimType aim = Actor.AimType.TORSO)
    {
        yield return new WaitForSeconds(delay);
        GameObject[] hits = new GameObject[0];
        Vector3 origin = new Vector3(actor.transform.position.x, this.transform.position.y, actor.transform.position.z);
        Collider activeCollider = null;
        // useActorCollider picks whose collider bounds define the hit area.
        if(useActorCollider) {
            activeCollider = actor.GetComponent<Collider>();
        } else {
            activeCollider = this.GetComponent<Collider>();
        }

        // Only the first present of barricade, decoy, companion and plasma shield is passed to the
        // check along with the player.
        if (GameManager.SceneInstance.playerBarricade != null)
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject, GameManager.SceneInstance.playerBarricade.gameObject});
        else if (GameManager.SceneInstance.playerDecoy != null)
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject, GameManager.SceneInstance.playerDecoy.gameObject});
        else if (GameManager.SceneInstance.playerCompanion != null)
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject, GameManager.SceneInstance.playerCompanion.gameObject});
        else if (GameManager.SceneInstance.playerPlasmaShield != null)
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject,GameManager.SceneInstance.playerPlasmaShield.gameObject});
        else 
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject});

       
        Array.Sort(hits, new GameObjectDistanceSorter(actor.gameObject));
        int targets = maxTargets;
        for (int i = 0; i < targets; ++i) {
            if (hits.Length > i) {
                if (Tools.IsInLayerMask(hits[i], layerMask)) {
                    Actor target = hits[i].GetComponent<Collider>().gameObject.GetComponent<Actor>();
                    // Dead targets are skipped here, so they still use up a target slot.
                    if (target != null && target.gameObject.activeSelf && !target.IsDead) {
                        // handle heavies
                        MovableActor heavy = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
                        // Movable targets get the full charge response; plain actors only get the
                        // hit effect and damage.
                        if (heavy != null) {
                            DoHitEffect(heavy, Actor.AimType.TORSO);
                            // knockback heavies
                            if (_knockBack.Value > 0) {
                                // Recoil is a third of the knockback, in the direction opposite to
                                // facing: with a knockBack of 90, the runner moves back 30 and the
                                // target forward 90. Both effects are applied only inside this
                                // branch, so with zero knockback nobody gets one. The effect key
                                // is the type name followed by this component's instance ID, and
                                // runner and target share it.
                                actor.KnockBack(_knockBack.Value/3, -actor.FacingDirection);
                                heavy.KnockBack(_knockBack.Value, actor.FacingDirection);   
                                // put zombie in a stunned state
                                actor.ApplyStatusEffect(statusType+""+GetInstanceID(),statusType,selfStunDuration,1f);
                                // stun the heavy as well
                                heavy.ApplyStatusEffect(statusType+""+GetInstanceID(),statusType,playerStunDuration,1f);
                            }
                            // deal damage to heavies
                            if (Damage > 0)
                                heavy.DealDamage(Damage, this);
                        } else {
                            DoHitEffect(target, Actor.AimType.TORSO);
                            if (Damage > 0)
                                target.DealDamage(Damage, this);
                        }
                    }
                }
            } else {
                // Reached only once i is past the end of hits; targets then exceeds the length and
                // the loop breaks.
                targets++;
                if (targets >= hits.Length) {
                    break;
                }
            }
        }
    }
    #endregion
}
