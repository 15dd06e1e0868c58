/*
 * Base for zombie weapons built on Weapon. It derives the cooldown from rateOfFire, sizes a
 * trigger box from the range and provides a default melee DoAttack. That attack takes the bounds
 * of the actor's collider or the weapon's own, finds the player and allies chosen by priority
 * inside them, sorts them nearest first and damages up to maxTargets living Actors, knocking back
 * MovableActors. Subclasses replace DoAttack and in some cases GenerateCollider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZombieWeapon : Weapon {

    #region overrides
    override protected void OnEnable() { 
        base.OnEnable();
        // The cooldown is the inverse of the rate: a rateOfFire of 2 gives 0.5 seconds between
        // attacks.
        this.cooldownDuration = 1/rateOfFire;
    }
    #endregion

    #region implemented abstract members of Weapon
    public override void GenerateCollider ()
    {
        // When the actor's collider is in use, the weapon's own collider is removed, unless the
        // weapon sits on the actor's object so that the collider is the actor's own; no box is
        // built in this case.
        if(useActorCollider) {
            if (GetComponent<Collider>() != null && actor != null && gameObject != actor.gameObject) {
                Destroy(GetComponent<Collider>());
            }
            return;
        }
        BoxCollider col;
        
        // Make a new one or find the existing one
        if (gameObject.GetComponent<BoxCollider>() == null) {
            col = (BoxCollider)gameObject.AddComponent(typeof(BoxCollider));
        } else {
            col = gameObject.GetComponent<BoxCollider>();
        }
        // overwrite its settings
        col.isTrigger = true;
        // The box is range wide in pixels, 800 tall and 10000 deep.
        col.size = new Vector3((float)PixelUnit.ConvertToPixels(_range.Value), 800, 10000);
        // The first term cancels the weapon's x offset from the actor. Unless
        // centerAutoAttackCollider is set, the box is also shifted half its width forward so it
        // runs from the actor to range ahead; when centering is set, it sits range wide around the
        // actor.
        if(!centerAutoAttackCollider)
            col.center = new Vector3(-PixelUnit.ConvertToPixels(transform.position.x - actor.transform.position.x) + (PixelUnit.ConvertToPixels(_range.Value) / 2) * actor.FacingDirection.x, 0, 0);
        else
            col.center = new Vector3(-PixelUnit.ConvertToPixels(transform.position.x - actor.transform.position.x), 0, 0);
    }

    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO) {
        yield return new WaitForSeconds(delay);
        // Recomputed on every attack as well as in OnEnable, so a changed rateOfFire is picked up.
        cooldownDuration = 1/rateOfFire;
        // The sound plays only for an object named exactly ZombiePistol.
        if (name == "ZombiePistol") {
            AudioController.Play("ZombiePistol");
        }
        
        GameObject[] hits = new GameObject[0];
        Vector3 origin = new Vector3(actor.transform.position.x, this.transform.position.y, actor.transform.position.z);
        Collider activeCollider = null;
        if(useActorCollider) {
            activeCollider = actor.GetComponent<Collider>();
        } else {
            activeCollider = this.GetComponent<Collider>();
        }

        // Allies are tried in this order: barricade, decoy, companion, plasma shield, sentry,
        // demon, then etcActors. Only the first one present is passed to the check with the
        // player, except that a companion also brings a plasma shield if one is present.
        if (GameManager.SceneInstance.playerBarricade != null)
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject, GameManager.SceneInstance.playerBarricade.gameObject});
        else if (GameManager.SceneInstance.playerDecoy != null)
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject, GameManager.SceneInstance.playerDecoy.gameObject});
        else if (GameManager.SceneInstance.playerCompanion != null) {
            if (GameManager.SceneInstance.playerPlasmaShield != null)
                hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject,GameManager.SceneInstance.playerPlasmaShield.gameObject, GameManager.SceneInstance.playerCompanion.gameObject});
            else
                hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject, GameManager.SceneInstance.playerCompanion.gameObject});
        }
        else if (GameManager.SceneInstance.playerPlasmaShield != null)
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject,GameManager.SceneInstance.playerPlasmaShield.gameObject});
        else if (GameManager.SceneInstance.playerSentry != null)
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject,GameManager.SceneInstance.playerSentry.gameObject});
        else if (GameManager.SceneInstance.playerDemon != null)
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject,GameManager.SceneInstance.playerDemon.gameObject});
        else if (GameManager.SceneInstance.etcActors.Count > 0) {
            // Holds every etcActors entry plus the player in the last slot; two extras give a
            // length of 3, with the player at index 2.
            GameObject[] overlapMask = new GameObject[GameManager.SceneInstance.etcActors.Count + 1];
            for (int i = 0; i < overlapMask.Length - 1; i++)
                overlapMask[i] = GameManager.SceneInstance.etcActors[i];
            overlapMask[overlapMask.Length - 1] = GameManager.SceneInstance.playerController.gameObject;
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, overlapMask);
        }
        else 
            hits = CameraManager.CheckOverlap(activeCollider.bounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject});
        
        // Nearest first, so the maxTargets cap keeps the closest hits.
        Array.Sort(hits, new GameObjectDistanceSorter(actor.gameObject));
        int targets = maxTargets;
        for (int i = 0; i < targets; ++i) {
            if (hits.Length > i) {
                // Hits that are outside layerMask, inactive or dead still use up a target slot.
                if (Tools.IsInLayerMask(hits[i], layerMask)) {
                    Actor target = hits[i].GetComponent<Collider>().gameObject.GetComponent<Actor>();
                    if (target != null && target.gameObject.activeSelf && !target.IsDead) {
                        // handle heavies
                        MovableActor heavy = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
                        // MovableActors get knockback along the facing as well as damage; other
                        // Actors only take damage.
                        if (heavy != null) {
                            DoHitEffect(heavy, Actor.AimType.TORSO);
                            // knockback heavies
                            if (_knockBack.Value > 0)
                                heavy.KnockBack(_knockBack.Value, actor.FacingDirection);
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
