/*
 * Revives dead zombies in a strip that runs from the actor's x to range beyond it in +x. Each
 * entry in ZombieManager's DeadZombies is tested on its own against the strip. Up to maxTargets
 * MovableActors that are still dead are revived in list order, each with a hit effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShamanRevive : ZombieWeapon {

    #region implemented abstract members of ZombieWeapon
    protected override IEnumerator DoAttack (float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
        yield return new WaitForSeconds(delay);
        List<GameObject> hits = new List<GameObject>();
        Vector3 origin = new Vector3(actor.transform.position.x + _range.Value/2f, this.transform.position.y, actor.transform.position.z);
        // A range of 4 gives an origin of actor.x + 2 and a width of 4, covering actor.x to
        // actor.x + 4 whatever the facing.
        Bounds bounds = new Bounds(origin, new Vector3(_range.Value, new PixelUnit(10000).Value, new PixelUnit(10000).Value));

        foreach (GameObject g in ZombieManager.SceneInstance.DeadZombies) {
            if (CameraManager.CheckOverlap(bounds, CameraManager.OverlapType.X, new GameObject[] {g}).Length > 0)
                hits.Add(g);
        }
        
        int targets = maxTargets;
        for (int i = 0; i < targets; ++i) {
            if (hits.Count > i) {
                    MovableActor target = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
                    if (target != null) {
                        if (target.IsDead) {
                            target.Revive();
                            DoHitEffect(target, Actor.AimType.TORSO);
                        }
                        
                    } else {
                        // An entry without a MovableActor extends the cap by one, and the loop
                        // stops once the cap reaches the hit count.
                        targets++;
                        if (targets >= hits.Count) {
                            break;
                        }
                    }
            }
        }
    }
    
    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }
    #endregion
}
