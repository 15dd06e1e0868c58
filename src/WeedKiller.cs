/*
 * Lobbed weed-killer attack that throws a cannister in an arch toward a point range units ahead of
 * the actor and lets the cannister handle its own landing. No collider is generated. DoAttack
 * builds a seven-point path, spawns the cannister beside the actor and moves it along the path
 * with iTween, which calls the cannister's OnCannisterLand when the path ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WeedKiller : PlayerWeapon 
{
	public GameObject cannisterPrefab;
	
	public PixelUnit pathHeight = new PixelUnit(100);
	public float travelTime = 1.5f;
	
    public override void GenerateCollider() {}
	
    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
		yield return new WaitForSeconds(delay);
		
		AudioController.Play("WeedKiller");
		
		Vector3 targetPos = actor.transform.position;
		targetPos.x += _range.Value * actor.FacingDirection.x;
		
		float distance = Mathf.Abs(targetPos.x - effectAnchor.transform.position.x);
		
		// The arch rises by 0, 0.565, 0.895, 1, 0.895, 0.565 and 0 times pathHeight over even
		// sixths of the distance; with a distance of 300 facing right, x advances about 50, 100,
		// 150, 200, 250 and 300 from the anchor.
		Vector3[] path = new Vector3[7];
		path[6] = targetPos;
		path[0] = effectAnchor.transform.position;
		// path[4] is still the array's zero vector when it is read here and on the next lines, so
		// every point gets a z of 0.
		path[0].z = path[4].z;
		path[1] = new Vector3(path[0].x + (distance * 0.166f * actor.FacingDirection.x), path[6].y + (0.565f * pathHeight.Value), path[4].z);
		path[2] = new Vector3(path[0].x + (distance * 0.333f * actor.FacingDirection.x), path[6].y + (0.895f * pathHeight.Value), path[4].z);
		path[3] = new Vector3(path[0].x + (distance * 0.5f * actor.FacingDirection.x), path[6].y + (1.000f * pathHeight.Value), path[4].z);
		path[4] = new Vector3(path[0].x + (distance * 0.666f * actor.FacingDirection.x), path[6].y + (0.895f * pathHeight.Value), path[4].z);
		path[5] = new Vector3(path[0].x + (distance * 0.833f * actor.FacingDirection.x), path[6].y + (0.565f * pathHeight.Value), path[4].z);
		path[6] = new Vector3(path[0].x + (distance * 1f * actor.FacingDirection.x), path[6].y + (0f * pathHeight.Value), path[4].z);
		
		GameObject cannister = Instantiate(cannisterPrefab, effectAnchor.transform.position, cannisterPrefab.transform.rotation) as GameObject;
		cannister.transform.parent = actor.transform.parent;
		cannister.transform.localScale = Vector3.one;
		
		WeedKillerCannister cannisterScript = cannister.GetComponent<WeedKillerCannister>();
		cannisterScript.direction = actor.FacingDirection.x;
		cannisterScript.uniqueID = System.Guid.NewGuid();
		
        Hashtable tween = new Hashtable();
		// The fresh Guid keeps each tween name unique, so overlapping throws never share a name.
		tween.Add("name", "WK_Cannister_" + cannisterScript.uniqueID.ToString());
        tween.Add("path", path);
        tween.Add("time", travelTime);
        tween.Add("orienttopath", true);
        tween.Add("looktime", 0.0f);
        tween.Add("movetopath", false);
		tween.Add("oncompletetarget", cannister);
		tween.Add("oncomplete", "OnCannisterLand");
        tween.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(cannister, tween);
		
        yield break;
    }
}
