/*
 * Launches a projectile that deals damage over time, with the per-second damage and duration set
 * from the character's rank for this weapon each time it is enabled. The attack flies the
 * projectile straight along x over the weapon's range and hands damage, knockback and the DOT
 * values to a CrossbowBolt.
 */
using UnityEngine;
using System.Collections;

public class PoisonWeapon : PlayerWeapon
{
    public float DOTDps;
    public float DOTDuration;

    public GameObject projectilePrefab;
    public float timeToTarget = 2f;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Rank 0 or any value outside 1 to 5 keeps the inspector values. Ranks 1–2 give 3 per
        // second, ranks 3–4 give 5, and rank 5 gives 10, each lasting 5 seconds.
        int rank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank("GiantSparrowBee");
        switch (rank)
        {
            case 0:
                break;
            case 1:
                DOTDps = 3;
                DOTDuration = 5;
                break;
            case 2:
                DOTDps = 3;
                DOTDuration = 5;
                break;
            case 3:
                DOTDps = 5;
                DOTDuration = 5;
                break;
            case 4:
                DOTDps = 5;
                DOTDuration = 5;
                break;
            case 5:
                DOTDps = 10;
                DOTDuration = 5;
                break;
        }
    }
    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
        // Charge
        yield return new WaitForSeconds(delay);

        Vector3 targetPos = this.effectAnchor.transform.position;
        targetPos.x = targetPos.x + this._range.Value * this.actor.FacingDirection.x;

        Vector3[] path = new Vector3[] { this.effectAnchor.transform.position, targetPos };

        GameObject cannister = (GameObject)GameObject.Instantiate(projectilePrefab, this.effectAnchor.transform.position, projectilePrefab.transform.rotation);
        cannister.transform.parent = this.actor.transform.parent;
        cannister.transform.localScale = Vector3.one;

        CrossbowBolt cannisterScript = cannister.GetComponent<CrossbowBolt>();
        // DOTDps and DOTDuration are read at fire time, so they reflect the rank applied in the
        // latest OnEnable.
        cannisterScript.init(this.Damage, _knockBack, this.actor, DOTDps, DOTDuration, actor.FacingDirection);

        Hashtable tween = new Hashtable();
        tween.Add("name", "Rae_CrossbowBolt");
        tween.Add("path", path);
        tween.Add("time", timeToTarget);
        tween.Add("orienttopath", true);
        tween.Add("looktime", 0f);
        tween.Add("movetopath", false);
        tween.Add("oncompletetarget", cannister);
        // The tween calls OnCannisterLand on the projectile when it reaches the end point after
        // timeToTarget seconds.
        tween.Add("oncomplete", "OnCannisterLand");
        tween.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(cannister, tween);
    }
}
