/*
 * Pounce ability. Activation launches the parent along an iTween arc toward the player. On
 * landing, OnJumpComplete starts a pin lasting pinTime and reports completion at once.
 * AbilityUpdate then stuns the player, counts the pin down every frame, and deals damagePerROFTick
 * every pinAttackRateOfFire seconds. When the pin runs out or the parent dies, it removes the stun
 * and starts the cooldown.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TigerPounce : ZombieAbility
{
	public PixelUnit jumpHeight = new PixelUnit(300);
	public float jumpTime = 10f;
	public float pinTime = 5f;
	public float pinAttackRateOfFire = 0.5f;
	public int damagePerROFTick = 5;
	
	private float pinTimeRemaining = 0;
	private bool _jumping = false;

	private float pinAttackTimer = 0;
	private bool stunApplied = false;
	
	public TigerPounce(bool rangedTrigger, bool pauseAI, bool waitForCompletion, float delay)
	{
		this.rangedTrigger = rangedTrigger;
		this.pauseAI = pauseAI;
		this.waitForCompletion = waitForCompletion;
		this.delay = delay;
	}

	public override void ActivateAbility()
	{
		// Every blocked attempt still reports completion, so a paused AI starts up again.
		if(cooldownTimer > 0 || abilityDeactivated || _jumping)
		{
			parent.AbilityComplete(this);
			return;
		}
		
		abilityInProgress = true;
		Jump();
	}
	
	public override void DeactivateAbility ()
	{
		base.DeactivateAbility ();
		
		GameManager.SceneInstance.playerController.RemoveStatusEffect("Stun_TigerPin");
	}
	
	public override void AbilityUpdate()
	{
		base.AbilityUpdate();
		if(!abilityInProgress && !stunApplied)
			return;

		if(_jumping)
		{
			return;
		}
		
		if(parent.IsDead){
			// Death zeroes the pin, so this same frame goes to the branch that ends the stun.
			pinTimeRemaining = 0;
		}

		if(pinTimeRemaining > 0)
		{
			if(!stunApplied)
			{
                Debug.LogError("STUN!");
				// The stun lasts 5 no matter what pinTime is; the end branch removes it by name.
				GameManager.SceneInstance.playerController.ApplyStatusEffect("Stun_TigerPin", MovableActor.ActorStatusEffectType.STUN, 5f, 1f);
				// Clearing abilityInProgress here lets other abilities run; the per-frame updates
				// continue while stunApplied is set, so pin time and pin damage keep advancing
				// until the pin ends.
				abilityInProgress = false; // to allow other passive abilities while stun is on player.
				stunApplied = true;
			}
			
			// With pinTime 5, a rate of 0.5 and 5 damage per tick, the first tick lands at once
			// and later ones come about every half second, for roughly ten ticks and 50 damage.
			pinTimeRemaining -= Time.deltaTime;
			
			if(pinAttackTimer > 0)
			{
				pinAttackTimer -= Time.deltaTime;
			}
			else
			{
				pinAttackTimer = pinAttackRateOfFire;
				GameManager.SceneInstance.playerController.DealDamage(damagePerROFTick, null);
			}
		}
		else
		{
			//end the stun
			GameManager.SceneInstance.playerController.RemoveStatusEffect("Stun_TigerPin");

			abilityInProgress = false;
			stunApplied = false;
			cooldownTimer = cooldown;
			parent.AbilityComplete(this);
		}
	}
	
	protected void Jump()
	{
		if(_jumping)
			return;
		
		Vector3 targetPos = GameManager.SceneInstance.playerController.transform.position;
		
		float distanceX = Mathf.Abs(targetPos.x - parent.transform.position.x);
		
		Vector3[] path = new Vector3[7];
		
		path[6] = targetPos;
		
		path[0] = parent.transform.position;
		// path[4] is still the zero vector here, so every point on the path has z equal to 0.
		path[0].z = path[4].z;
		
		// Uses the same arc shape as the lunge. With the default jumpHeight of 300, the middle
		// point is 300 above the player's y, and the points at one sixth and five sixths are about
		// 170 above it.
		path[1] = new Vector3(path[0].x + distanceX * 0.166f * parent.FacingDirection.x, path[6].y + 0.565f * jumpHeight.Value, path[4].z);
		path[2] = new Vector3(path[0].x + distanceX * 0.333f * parent.FacingDirection.x, path[6].y + 0.895f * jumpHeight.Value, path[4].z);
		path[3] = new Vector3(path[0].x + distanceX * 0.5f * parent.FacingDirection.x, path[6].y + 1f * jumpHeight.Value, path[4].z);
		path[4] = new Vector3(path[0].x + distanceX * 0.666f * parent.FacingDirection.x, path[6].y + 0.895f * jumpHeight.Value, path[4].z);
		path[5] = new Vector3(path[0].x + distanceX * 0.833f * parent.FacingDirection.x, path[6].y + 0.565f * jumpHeight.Value, path[4].z);
		path[6] = new Vector3(path[0].x + distanceX * 1f * parent.FacingDirection.x, path[6].y + 0f * jumpHeight.Value, path[4].z);
		
		Hashtable tween = new Hashtable();
		tween.Add("path", path);
		tween.Add("time", jumpTime);
		tween.Add("orienttopath", false);
		tween.Add("movetopath", false);
		tween.Add("oncompletetarget", this.gameObject);
		tween.Add("oncomplete","OnJumpComplete");
		tween.Add("easetype", iTween.EaseType.linear);
		
		iTween.MoveTo(parent.gameObject, tween);
		
		_jumping = true;
	}
	
	private void OnJumpComplete()
	{
		_jumping = false;
		pinTimeRemaining = pinTime;
		// Completion is reported at landing, so a paused AI resumes during the pin while
		// AbilityUpdate keeps the pin going.
		parent.AbilityComplete(this);
	}
	 
	public void DecreasePinTime(float decrement)
	{
		// Shortens the pin; once it is at or below zero, the next AbilityUpdate ends it.
		pinTimeRemaining -= decrement;
	}
}
