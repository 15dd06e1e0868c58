/*
 * Ranged ability. Activation passes the deactivation, cooldown and death checks, then runs the
 * base activation and the parent's normal attack. DoAttack waits for a delay, fires a projectile
 * from the parent's effect anchor toward a point range ahead along the facing, initializes it with
 * damage and knockback, tweens it along a two-point path with iTween, and restarts the cooldown.
 */
using UnityEngine;
using System.Collections;

public class GenericRanged : ZombieAbility 
{
	public GameObject projectilePrefab;
	public GameObject effectAnchor;
	
	public float timeToTarget = 2f;
	public PixelUnit range = new PixelUnit(200);
	public int damage = 10;
	public PixelUnit knockback = new PixelUnit(50);
	public float bulletLifetime = 2f;
	
	public override void ActivateAbility()
	{
		if(abilityDeactivated)
			return;
		
		if(cooldownTimer > 0)
			return;
		
		if(parent.IsDead)
			return;
		
		base.ActivateAbility();
		parent.NormalAttack();
	}
	
	public override void DeactivateAbility()
	{
		base.DeactivateAbility();
	}
	
	protected IEnumerator DoAttack(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// The anchor is re-read from the parent on every shot, which replaces whatever was
		// assigned to this field.
		effectAnchor = parent.effectAnchor;
		
		Vector3 targetPos = effectAnchor.transform.position;
		// FacingDirection.x sets the sign, so with a range value of 200 the target is 200 units
		// ahead in x, while y and z stay at the anchor's values.
		targetPos.x += range.Value * parent.FacingDirection.x;
		
		float distance = Mathf.Abs(targetPos.x - effectAnchor.transform.position.x);
		
		//fire bullet
		Vector3[] path = new Vector3[2];
		GameObject bullet = (GameObject)Instantiate(projectilePrefab, this.transform.position, projectilePrefab.transform.rotation);
		bullet.transform.parent = parent.transform.parent;
		bullet.transform.localScale = Vector3.one;
		
		// actively aim
		if(parent != null)
		{
			path[1] = new Vector3(targetPos.x, targetPos.y, targetPos.z);
			path[0] = new Vector3(effectAnchor.transform.position.x, effectAnchor.transform.position.y, effectAnchor.transform.position.z);
			
			
			bullet = (GameObject)Instantiate(projectilePrefab, effectAnchor.transform.position, projectilePrefab.transform.rotation);
		}
		
		bullet.transform.parent = parent.transform.parent;
		bullet.transform.localScale = Vector3.one;
		
		ShooterProjectile bulletScript = bullet.GetComponent<ShooterProjectile>();
		bulletScript.init(damage, knockback, parent, parent.FacingDirection);
		
		Hashtable tween = new Hashtable();
		tween.Add("name", "Zombie_Shooter_Projectile");
		tween.Add("path", path);
		tween.Add("time", timeToTarget);
		tween.Add("orienttopath", true);
		tween.Add("looktime", 0f);
		tween.Add("movetopath", false);
		
		tween.Add("oncompletetarget", bullet);
		// When the tween finishes, iTween sends OnCannisterLand to the bullet object, so the
		// projectile prefab has to handle that message.
		tween.Add("oncomplete","OnCannisterLand");
		
		tween.Add("easetype", iTween.EaseType.linear);
		
		iTween.MoveTo(bullet, tween);
		
		cooldownTimer = cooldown;
	}
		
}
