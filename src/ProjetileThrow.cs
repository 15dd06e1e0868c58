/*
 * Throws one or more projectiles per attack, with the count taken from the character's rank for
 * this weapon each time it is enabled. Each projectile gets its own offset two-point path, its own
 * Shuriken set up with the weapon's damage and knockback, its own linear tween and its own throw
 * sound.
 */
using UnityEngine;
using System.Collections;

public class ProjetileThrow : PlayerWeapon
{
    public GameObject projectilePrefab;
    public float timeToTarget = 2f;
    public int numThrown = 1;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Ranks 1–2 throw 2 and ranks 3–5 throw 3; rank 0 or any other value keeps the inspector
        // count.
        int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank("Dagger");
        switch (rank)
        {
            case 0:
                break;
            case 1:
                numThrown = 2;
                break;
            case 2:
                numThrown = 2;
                break;
            case 3:
                numThrown = 3;
                break;
            case 4:
                numThrown = 3;
                break;
            case 5:
                numThrown = 3;
                break;
        }
    }

    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
        // Charge
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < numThrown; i++)
        {

            Vector3 targetPos = this.effectAnchor.transform.position;
            // The end point is the anchor moved by the range along x in the facing direction. The
            // offsets below apply equally to start and end, so all paths run parallel.
            targetPos.x = targetPos.x + this._range.Value * this.actor.FacingDirection.x;

            Vector3[] path = new Vector3[2];
            if (i < 2)//setup arrow boundaries (3 arrows, 1st 2 are wide spread, last is more narrow)
            {
                // The x offset pushes against the facing direction: facing left adds to x,
                // otherwise it subtracts. For i = 1 the path shifts 0.15 on x and 0.1 up, while i
                // = 0 gets no offset.
                if (this.actor != null && this.actor.Facing == Actor.FacingType.LEFT)
                {
                    path = new Vector3[]{new Vector3(this.effectAnchor.transform.position.x+0.15f*i, this.effectAnchor.transform.position.y+0.1f*i, this.effectAnchor.transform.position.z), 
                                        new Vector3(targetPos.x+0.15f*i, targetPos.y+0.1f*i, targetPos.z)};
                }
                else
                {
                    path = new Vector3[] { new Vector3(this.effectAnchor.transform.position.x - 0.15f*i, this.effectAnchor.transform.position.y + 0.1f*i, this.effectAnchor.transform.position.z), 
                                        new Vector3(targetPos.x - 0.15f*i, targetPos.y + 0.1f*i, targetPos.z) };
                }
            }
            else
            {
                if (this.actor != null && this.actor.Facing == Actor.FacingType.LEFT)
                {
                    // From the third projectile on, x shifts 0.1 per index and y drops 0.02 per
                    // index, so i = 2 gives 0.2 on x and 0.04 down.
                    path = new Vector3[]{new Vector3(this.effectAnchor.transform.position.x+0.1f*i, this.effectAnchor.transform.position.y-0.02f*i, this.effectAnchor.transform.position.z), 
                                        new Vector3(targetPos.x+0.1f*i, targetPos.y-0.02f*i, targetPos.z)};
                }
                else
                {
                    path = new Vector3[] { new Vector3(this.effectAnchor.transform.position.x - 0.1f*i, this.effectAnchor.transform.position.y - 0.02f*i, this.effectAnchor.transform.position.z), 
                                        new Vector3(targetPos.x - 0.1f*i, targetPos.y - 0.02f*i, targetPos.z) };
                }
            }

            // Each projectile spawns at the anchor itself, not at its offset path start.
            GameObject cannister = (GameObject)GameObject.Instantiate(projectilePrefab, this.effectAnchor.transform.position, projectilePrefab.transform.rotation);
            cannister.transform.parent = this.actor.transform.parent;
            cannister.transform.localScale = Vector3.one;

            Shuriken cannisterScript = cannister.GetComponent<Shuriken>();
            cannisterScript.init(this.Damage, _knockBack, this.actor, actor.FacingDirection);

            Hashtable tween = new Hashtable();
            tween.Add("name", "Rae_Shuriken");
            tween.Add("path", path);
            tween.Add("time", timeToTarget);
            tween.Add("orienttopath", true);
            tween.Add("looktime", 0f);
            tween.Add("movetopath", false);
            tween.Add("oncompletetarget", cannister);
            tween.Add("oncomplete", "OnCannisterLand");
            tween.Add("easetype", iTween.EaseType.linear);
            iTween.MoveTo(cannister, tween);

            // The sound plays once per projectile, so three throws play it three times in the same
            // frame.
            AudioController.Play("NinjaStar");
        }
    }
}
