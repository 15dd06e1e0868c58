/*
 * Fires projectiles for a ranged zombie. Its trigger box forwards enter, stay and exit events to
 * parentZombie. DoAttack spawns projectilePrefab, hands it damage and knockback through
 * ShooterProjectile.init, and moves it in a straight line with iTween. Hitting targets is left to
 * the projectile, which ends itself on contact or when the tween calls OnCannisterLand.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class RangedZombieWeapon : ZombieWeapon {
    
    public GameObject projectilePrefab;
    public Zombie parentZombie;
    public GameObject rightWeaponAnchor;
    public float timeToTarget = 2.0f;

    #region implemented abstract members of ZombieWeapon
    /// <summary>
    /// Unlike the base version, this ignores useActorCollider and always builds a trigger box that
    /// is range wide in pixels, 100 tall and 10000 deep.
    /// </summary>
    public override void GenerateCollider ()
    {
        BoxCollider col;

        // Make a new one or find the existing one
        if (gameObject.GetComponent<BoxCollider>() == null) {
            col = (BoxCollider)gameObject.AddComponent(typeof(BoxCollider));
        } else {
            col = gameObject.GetComponent<BoxCollider>();
        }
        // overwrite its settings
        col.isTrigger = true;
        col.size = new Vector3((float)PixelUnit.ConvertToPixels(_range.Value), 100, 10000);
        // The first term cancels the weapon's x offset from the actor, and the second shifts the
        // box half its width forward, so it spans from the actor to range ahead. For a 200-pixel
        // range facing right with no offset, the center is 100 and the box covers 0 to 200.
        if(!centerAutoAttackCollider)
            col.center = new Vector3(-PixelUnit.ConvertToPixels(transform.position.x - actor.transform.position.x) + (PixelUnit.ConvertToPixels(_range.Value) / 2) * actor.FacingDirection.x, 0, 0);
        else
            col.center = new Vector3(-PixelUnit.ConvertToPixels(transform.position.x - actor.transform.position.x), 0, 0);
    }
    #endregion

    #region callbacks
    void OnTriggerEnter(Collider other) {
        // Events are dropped while parentZombie is unassigned.
        if(parentZombie!= null) {
            parentZombie.WeaponRangeEnter(other);
        }
    }

    void OnTriggerStay(Collider other) {
        if(parentZombie!= null) {
            parentZombie.WeaponRangeStay(other);
        }
    }
    
    void OnTriggerExit(Collider other) {
        if(parentZombie!= null) {
            parentZombie.WeaponRangeExit(other);
        }
    }
    #endregion
    
    #region private methods
    protected override System.Collections.IEnumerator DoAttack(float delay, Actor.AimType aim = Actor.AimType.TORSO) {
        yield return new WaitForSeconds(delay);
        AudioController.Play("Pistol");
        Vector3 targetPos = effectAnchor.transform.position;
        // The end point is always range ahead of effectAnchor in the facing direction, even when
        // the shot starts at rightWeaponAnchor.
        targetPos.x = targetPos.x + _range.Value* actor.FacingDirection.x;
        float distance = Mathf.Abs(targetPos.x - effectAnchor.transform.position.x);
        // Falls back to effectAnchor so that right-facing shots still have a start point.
        if (rightWeaponAnchor == null) {
            rightWeaponAnchor = effectAnchor;
        }
        Vector3[] path = new Vector3[2];
        GameObject bullet;
        // Left-facing shots start at effectAnchor; any other case starts at rightWeaponAnchor.
        if (actor != null && actor.Facing == Actor.FacingType.LEFT) {
	        path[1] = new Vector3(targetPos.x, targetPos.y, targetPos.z);
	        path[0] = new Vector3(effectAnchor.transform.position.x, effectAnchor.transform.position.y, effectAnchor.transform.position.z);
	        bullet = (GameObject)Instantiate(projectilePrefab, effectAnchor.transform.position, projectilePrefab.transform.rotation);
		} else {
	        path[1] = new Vector3(targetPos.x, targetPos.y, targetPos.z);
	        path[0] = new Vector3(rightWeaponAnchor.transform.position.x, rightWeaponAnchor.transform.position.y, rightWeaponAnchor.transform.position.z);
	        bullet = (GameObject)Instantiate(projectilePrefab, rightWeaponAnchor.transform.position, projectilePrefab.transform.rotation);
        }
        bullet.transform.parent = actor.transform.parent;
        bullet.transform.localScale = Vector3.one;
        ShooterProjectile bulletScript = bullet.GetComponent<ShooterProjectile>();
        // The projectile keeps these values and applies them when its trigger fires.
        bulletScript.init(Damage, _knockBack, actor, actor.FacingDirection);

        Hashtable tween = new Hashtable();
        tween.Add("name", "Zombie_Shooter_Projectile");
        tween.Add("path", path);
        // The travel time is fixed, so speed is range divided by timeToTarget; a range of 4 with 2
        // seconds moves 2 units per second.
        tween.Add("time", timeToTarget);
        tween.Add("orienttopath", true);
        tween.Add("looktime", 0f);
        tween.Add("movetopath", false);
        tween.Add("oncompletetarget", bullet);
        tween.Add("oncomplete", "OnCannisterLand");
        tween.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(bullet, tween);
    }
    #endregion
}
