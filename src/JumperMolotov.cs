/*
 * Throws a molotov in an arc for a jumping zombie. After the delay it builds a seven-point path
 * from effectAnchor to a point range ahead in the facing direction. It then spawns molotovPrefab
 * and has iTween move it along that path over travelTime, after which iTween calls OnMolotovLand
 * on the molotov.
 */
using System.Collections;
using UnityEngine;

public class JumperMolotov : ZombieWeapon {

    public GameObject molotovPrefab;
    public PixelUnit pathHeight = new PixelUnit(100);
    public float travelTime = 1.5f;

    #region overrides
    protected override System.Collections.IEnumerator DoAttack(float delay, Actor.AimType aim = Actor.AimType.TORSO)
    {
        yield return new WaitForSeconds(delay);
        Vector3 targetPos = actor.transform.position;
        targetPos.x = targetPos.x + _range.Value* actor.FacingDirection.x;
        // Horizontal span of the arc, measured from the anchor rather than from the actor and
        // capped at range.
        float distance = Mathf.Abs(targetPos.x - effectAnchor.transform.position.x);
        if(distance > _range.Value)
            distance = _range.Value;
        Vector3[] path = new Vector3[7];
        path[6] = targetPos;
        path[0] = effectAnchor.transform.position;
        // path[4] is still zero-initialised here and is later rebuilt with z 0, so every point on
        // the path gets z 0.
        path[0].z = path[4].z;
        // Points sit at sixths of the span, with heights of 0.565, 0.895, 1, 0.895, 0.565 and 0
        // times pathHeight above the target's y. For a span of 3 and a height of 1, the peak is
        // 1.5 ahead and 1 up.
        path[1] = new Vector3(path[0].x + distance*.166f*actor.FacingDirection.x, path[6].y + 0.565f*pathHeight.Value, path[4].z);
        path[2] = new Vector3(path[0].x + distance*.333f*actor.FacingDirection.x, path[6].y + 0.895f*pathHeight.Value, path[4].z);
        path[3] = new Vector3(path[0].x + distance*.5f*actor.FacingDirection.x, path[6].y + 1f*pathHeight.Value, path[4].z);
        path[4] = new Vector3(path[0].x + distance*.666f*actor.FacingDirection.x, path[6].y + 0.895f*pathHeight.Value, path[4].z);
        path[5] = new Vector3(path[0].x + distance*.833f*actor.FacingDirection.x, path[6].y + 0.565f*pathHeight.Value, path[4].z);
        path[6] = new Vector3(path[0].x + distance*1f*actor.FacingDirection.x, path[6].y + 0f*pathHeight.Value, path[4].z);
        AudioController.Play("WeedKillerSplat");
        GameObject molotov = (GameObject)Instantiate(molotovPrefab, effectAnchor.transform.position, molotovPrefab.transform.rotation);
        molotov.transform.parent = actor.transform.parent;
        molotov.transform.localScale = Vector3.one;

        Hashtable tween = new Hashtable();
        tween.Add("path", path);
        tween.Add("time", travelTime);
        tween.Add("orienttopath", true);
        tween.Add("looktime", 0f);
        tween.Add("movetopath", false);
        // iTween sends OnMolotovLand to the molotov itself once the linear tween finishes.
        tween.Add("oncompletetarget", molotov);
        tween.Add("oncomplete", "OnMolotovLand");
        tween.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(molotov, tween);
    }
    #endregion
}
