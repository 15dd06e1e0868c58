/*
 * Fires a projectile that flies straight along x for the weapon's range in the facing direction,
 * handing damage and knockback to the PlasmaBolt it carries.
 */
using UnityEngine;
using System.Collections;

public class PlasmaWeapon : PlayerWeapon
{
    public GameObject projectilePrefab;
    public float timeToTarget = 1.0f;

    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
        // The sound starts before the charge delay, so it covers the wind-up.
        AudioController.Play("PlasmaCannon");

        // Charge
        yield return new WaitForSeconds(delay);

        Vector3 targetPos = this.effectAnchor.transform.position;
        // Only x is offset: a range of 3 facing right puts the end point 3 units further along x,
        // at the anchor's height and depth.
        targetPos.x = targetPos.x + this._range.Value * this.actor.FacingDirection.x;

        Vector3[] path = new Vector3[] {this.effectAnchor.transform.position, targetPos};

        GameObject cannister = (GameObject)GameObject.Instantiate(projectilePrefab, this.effectAnchor.transform.position, projectilePrefab.transform.rotation);
        cannister.transform.parent = this.actor.transform.parent;
        cannister.transform.localScale = Vector3.one;

        PlasmaBolt cannisterScript = cannister.GetComponent<PlasmaBolt>();
        cannisterScript.init(this.Damage, _knockBack, this.actor, actor.FacingDirection);

        Hashtable tween = new Hashtable();
        tween.Add("name", "Rae_Shuriken");
        tween.Add("path", path);
        tween.Add("time", timeToTarget);
        tween.Add("orienttopath", true);
        tween.Add("looktime", 0f);
        tween.Add("movetopath", false);
        // When the linear tween ends, iTween calls OnCannisterLand on the projectile itself.
        tween.Add("oncompletetarget", cannister);
        tween.Add("oncomplete", "OnCannisterLand");
        tween.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(cannister, tween);
    }
}
