/*
 * Lunge ability. Activation tweens the parent along an arc to the player's horizontal distance. On
 * landing, OnJumpComplete either attaches the zombie or ends the ability with a cooldown. While
 * attached, AbilityUpdate keeps the parent under the player, applies one slow, and deals periodic
 * damage until attachTimeRemaining reaches zero. In this class only DecreasePinTime and the
 * parent's death lower that value. The detach branch then returns the parent to the player
 * container, removes the slow and reports completion.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PrisonerLunge : ZombieAbility 
{
	public PixelUnit jumpHeight = new PixelUnit(0);
	public float jumpTime = 1f;
	public float attachProbability = 0.2f;
	public float attachTimeBuffer = 5f;
	public float attachDOTRate = 0.5f;
	public int damagePerROFTick = 5;
	
	private Vector3 attachPosition;
	private float attachTimeRemaining = 0;
	private bool _jumping = false;
	private float attachAttackTimer = 0;
	private bool slowApplied = false;
	
	public PrisonerLunge(bool rangedTrigger, bool pauseAI, bool waitForCompletion, float delay)
	{
		this.rangedTrigger = rangedTrigger;
		this.pauseAI = pauseAI;
		this.waitForCompletion = waitForCompletion;
		this.delay = delay;
	}
	
	public override void ActivateAbility()
	{
		if(abilityDeactivated)
			return;
		
		// Even on cooldown the attempt reports completion, so a parent that paused its AI for this
		// ability starts up again.
		if(cooldownTimer > 0){
			abilityInProgress = false;
			parent.AbilityComplete(this);
			return;
		}
		
		// A lunge already in the air is left alone. Completion comes later, from OnJumpComplete or
		// from the detach branch.
		if(_jumping){
			return;
		}
		
		abilityInProgress = true;
		Jump();
	}
	
	public override void DeactivateAbility ()
	{
		base.DeactivateAbility ();
		
		// Undoes the attach effects on deactivation, so a zombie that dies while attached does not
		// stay parented to the player or keep the player slowed.
		parent.transform.parent = GameManager.SceneInstance.playerContainer.transform;
		GameManager.SceneInstance.playerController.RemoveStatusEffect("PrisonerSlow");
	}
	
	public override void AbilityUpdate()
	{
		if(abilityDeactivated)
			return;
		
		// The base update counts the cooldown down before the in-progress check, so the cooldown
		// keeps running between lunges.
		base.AbilityUpdate();
		if(!abilityInProgress)
			return;
		
		// Attach handling waits until the tween has finished; OnJumpComplete clears this flag.
		if(_jumping)
		{
			return;
		}
		if(parent.IsDead){
			// Death zeroes the attach time, so this same frame goes to the detach branch.
			attachTimeRemaining = 0;
		}

		//applies the attached effects
		if(attachTimeRemaining > 0)
		{
			// On the first attached frame the parent is reparented under the player and this
			// object's local position is recorded. Every later frame puts that position back.
			if(!parent.transform.parent.Equals(GameManager.SceneInstance.playerController.transform))
			{
				parent.transform.parent = GameManager.SceneInstance.playerController.transform;
				attachPosition = transform.localPosition;
			}
			transform.localPosition = attachPosition;
			
			if(!slowApplied)
			{
				// slowApplied keeps the slow from being reapplied every frame. The long duration
				// of 100 depends on the detach branch removing the slow by the same name.
				GameManager.SceneInstance.playerController.ApplyStatusEffect("PrisonerSlow", MovableActor.ActorStatusEffectType.SLOW, 100f, 0.25f);
				slowApplied = true;
			}
			// The timer starts at 0, so the first attached frame deals damage at once and then
			// every attachDOTRate seconds. With 0.5 and 5 per tick, that comes to about 10 damage
			// a second.
			if(attachAttackTimer > 0)
			{
				attachAttackTimer -= Time.deltaTime;
			}
			else
			{
				attachAttackTimer = attachDOTRate;
				GameManager.SceneInstance.playerController.DealDamage(damagePerROFTick, null);
			}
		}
		else
		{
			if(parent.transform.parent.Equals(GameManager.SceneInstance.playerController.transform))
			{
				parent.transform.parent = GameManager.SceneInstance.playerContainer.transform;
			}
			GameManager.SceneInstance.playerController.RemoveStatusEffect("PrisonerSlow");
			slowApplied = false;
			
			abilityInProgress = false;
			parent.AbilityComplete(this);
			cooldownTimer = cooldown;
		}
	}
	
	protected void Jump()
	{
		if(_jumping)
			return;
		
		if(abilityDeactivated)
			return;
		
		Vector3 targetPos = GameManager.SceneInstance.playerController.transform.position;
		
		float distanceX = Mathf.Abs(targetPos.x - parent.transform.position.x);
		
		Vector3[] path = new Vector3[7];
		
		path[6] = targetPos;
		
		path[0] = parent.transform.position;
		// path[4] still holds the default zero vector at this point, so every point on the path
		// gets z equal to 0.
		path[0].z = path[4].z;
		
		// The x values advance in sixths of the horizontal gap along the facing. With a gap of 120
		// facing right, the offsets are about 20, 40, 60, 80, 100 and 120. The y values rise from
		// the player's height by 0.565, 0.895 and 1 times jumpHeight and then fall back. With the
		// default height of 0, the arc is flat at the player's y.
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
		// iTween sends OnJumpComplete to this ability's object, not to the parent it moves.
		tween.Add("oncompletetarget", this.gameObject);
		tween.Add("oncomplete","OnJumpComplete");
		tween.Add("easetype", iTween.EaseType.linear);
		
		iTween.MoveTo(parent.gameObject, tween);
		
		_jumping = true;
	}
	
	private void OnJumpComplete()
	{
		_jumping = false;
		
		// Attaching needs both a horizontal gap under melee range and a roll at or below
		// attachProbability. With 0.2, about one landing in five within range attaches.
		if(Mathf.Abs(parent.transform.position.x - GameManager.SceneInstance.playerController.transform.position.x) < parent.meleeRange.Value &&
			Random.value <= attachProbability)
		{
			attachTimeRemaining = attachTimeBuffer;
		}
		else
		{
			abilityInProgress = false;
			parent.AbilityComplete(this);
			cooldownTimer = cooldown;
		}
	}
	
	public void DecreasePinTime(float decrement)
	{
		// Lowers the attach time; once it is at or below zero, the next AbilityUpdate detaches.
		attachTimeRemaining -= decrement;
	}
}
