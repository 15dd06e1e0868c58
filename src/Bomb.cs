/*
 * Carries out a single self-destructing area attack for a zombie. After the delay it gathers the
 * player, plus at most one ally picked by priority, that overlap a cube around the actor. It sorts
 * them nearest first, hits up to maxTargets of them and then kills its own actor. It reads the
 * player and allies from GameManager.SceneInstance and uses the inherited range, knockback,
 * damage, layer mask and target cap.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bomb : ZombieWeapon {

    #region implemented abstract members of ZombieWeapon
    protected override IEnumerator DoAttack (float delay, Actor.AimType aim = Actor.AimType.TORSO)
    {
        yield return new WaitForSeconds(delay);
        GameObject[] hits = new GameObject[0];
        Vector3 origin = new Vector3(actor.transform.position.x, this.transform.position.y, actor.transform.position.z);
        // Bounds takes the full size, so doubling the range gives a cube that reaches range on
        // each side of the origin; a range of 3 gives a cube 6 units wide.
        Bounds activeBounds = new Bounds(origin, new Vector3(_range.Value * 2, _range.Value * 2, _range.Value * 2));

        // Only the first present of barricade, decoy, companion and plasma shield is passed to the
        // overlap check along with the player.
        if (GameManager.SceneInstance.playerBarricade != null)
            hits = CameraManager.CheckOverlap(activeBounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject, GameManager.SceneInstance.playerBarricade.gameObject});
        else if (GameManager.SceneInstance.playerDecoy != null)
            hits = CameraManager.CheckOverlap(activeBounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject, GameManager.SceneInstance.playerDecoy.gameObject});
        else if (GameManager.SceneInstance.playerCompanion != null)
            hits = CameraManager.CheckOverlap(activeBounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject, GameManager.SceneInstance.playerCompanion.gameObject});
        else if (GameManager.SceneInstance.playerPlasmaShield != null)
            hits = CameraManager.CheckOverlap(activeBounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject,GameManager.SceneInstance.playerPlasmaShield.gameObject});
        else 
            hits = CameraManager.CheckOverlap(activeBounds, CameraManager.OverlapType.X, new GameObject[] {GameManager.SceneInstance.playerController.gameObject});
       
        // Nearest first, so the maxTargets cap keeps the closest hits.
        Array.Sort(hits, new GameObjectDistanceSorter(actor.gameObject));
        int targets = maxTargets;
        // Hits that fail the layer mask, lack an Actor or are inactive still use up one of the
        // maxTargets slots.
        for (int i = 0; i < targets; ++i) {
            if (hits.Length > i) {
                if (Tools.IsInLayerMask(hits[i], layerMask)) {
                    Actor target = hits[i].GetComponent<Collider>().gameObject.GetComponent<Actor>();
                    if (target != null && target.gameObject.activeSelf) {
                        // handle heavies
                        MovableActor heavy = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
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
                // Reached only once i is past the end of hits; targets then exceeds hits.Length,
                // so the loop breaks.
                targets++;
                if (targets >= hits.Length) {
                    break;
                }
            }
        }
        // Runs whether or not anything was hit, so the bomb actor dies after every attack.
        actor.Kill();
    }
    #endregion
}
