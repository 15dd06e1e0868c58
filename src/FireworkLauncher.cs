/*
 * Fires a projectile prefab from the effect anchor along a straight horizontal path of range
 * length in the actor's facing direction. The projectile's Firework component gets the damage,
 * knockback, actor and facing. iTween then moves the projectile linearly over timeToTarget seconds
 * and calls OnCannisterLand on it when the path ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireworkLauncher : PlayerWeapon
{
    public float timeToTarget = 2f;
    public GameObject projectilePrefab;
    
    protected override IEnumerator DoAttack(float delay = 0f, Actor.AimType aim = Actor.AimType.TORSO)
	{
		yield return new WaitForSeconds(delay);

        // Calculate the end position of the projectile
        Vector3 targetPos = this.effectAnchor.transform.position;
        // The end point is offset only in x. An anchor at x 2 with range 5 facing left (-1) ends
        // at x -3.
        targetPos.x += this._range.Value * actor.FacingDirection.x;
        float distance = Mathf.Abs(targetPos.x - this.effectAnchor.transform.position.x);

        Vector3[] path = new Vector3[] { this.effectAnchor.transform.position, targetPos };

        GameObject cannister = (GameObject)Instantiate(projectilePrefab, this.effectAnchor.transform.position, projectilePrefab.transform.rotation);
        // The projectile is parented to the actor's parent, not the actor, so later actor movement
        // does not carry it; its scale is then reset to 1.
        cannister.transform.parent = this.actor.transform.parent;
        cannister.transform.localScale = Vector3.one;
        
        Firework cannisterScript = cannister.GetComponent<Firework>();
        cannisterScript.init(this.Damage, this._knockBack, this.actor, this.actor.FacingDirection);

        Hashtable hashtable = new Hashtable();
        hashtable.Add("name", "Rae_Shuriken");
        hashtable.Add("path", path);
        hashtable.Add("time", timeToTarget);
        hashtable.Add("orienttopath", true);
        hashtable.Add("looktime", 0f);
        hashtable.Add("movetopath", false);
        hashtable.Add("oncompletetarget", cannister);
        // When the tween finishes, iTween sends this method name to the object given as
        // oncompletetarget.
        hashtable.Add("oncomplete", "OnCannisterLand");
        hashtable.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(cannister, hashtable);
	}
}
