using UnityEngine;
using System.Collections;
using System;
using DarkTonic.MasterAudio;

/// <summary>
/// Weapon that kills every eligible target along the facing ray outright and then reports itself
/// spent to the player controller.
/// </summary>
public class DeathTouchWeapon : PlayerWeapon
{
    protected override void OnEnable()
    {
        base.OnEnable();
        // The actor is always the scene's player controller, whatever was assigned before
        // enabling.
        actor = GameManager.SceneInstance.playerController;

        PlayerController pController = actor as PlayerController;
        if (pController != null)
        {
            // Auto-loot is switched off for the player while this weapon is enabled.
            pController.autoLoot = false;
        }

        AutoFire = false;
    }

    public override int Ammo
    {
        get
        {
            return base.Ammo;
        }
        // Writes are ignored, so ammo keeps whatever value the base holds.
        set
        {
            // Do nothing. Death touch weapon does not require ammo.
        }
    }

    protected override IEnumerator DoAttack(float delay = 0, Actor.AimType aim = Actor.AimType.TORSO)
    {
        yield return new WaitForSeconds(delay);

        RaycastHit[] hits = new RaycastHit[0];

        // Cache the position of the weapon
        Vector3 origin = new Vector3(actor.transform.position.x, this.transform.position.y, actor.transform.position.z);

        // Get the number of hits within the range
        hits = Physics.RaycastAll(origin, actor.FacingDirection, this._range.Value, (int)layerMask);

        // Sort by closest hit
        Array.Sort(hits, new RaycastSorter());

		int totalHit = 0;

		// Loop until we reach the number of targets or we have hit everything in that path
        int targets = MaxTargets;
        // Skipped hits raise the target count, so up to MaxTargets valid targets can be struck
        // while hits remain.
        for (int i = 0; i < targets; ++i)
        {
            if (hits.Length > i)
            {
                MovableActor target = hits[i].collider.gameObject.GetComponent<MovableActor>();
                // Bosses, inactive objects and the dead are skipped and do not count toward the
                // target limit.
                if (target != null && target.gameObject.activeSelf && !target.isBossMob && !target.IsDead)
                {
                    // Apply the rest that are under the weapon range
                    DoHitEffect(target, Actor.AimType.TORSO);
                    totalHit++;

                    // Only knockback if a value was set
                    if (this._knockBack.Value > 0)
                    {
                        target.KnockBack(this._knockBack.Value, this.actor.FacingDirection);
                    }

                    // Damage equals the target's current health, so a hit target dies regardless
                    // of armour or accuracy.
                    target.DealDamage((int)target.Health, null, false, Actor.AimType.TORSO);
                }
                else
                {
                    // Increase max targets since we hit a target already dying
                    ++targets;

                    // Raise the length
                    if (targets >= hits.Length)
                        targets = hits.Length;
                }
            }
        }

		//Player could be dead at this point
		if (totalHit >= 1) {
			// The weapon is only given up when at least one target was killed; a miss keeps it
			// equipped.
			PlayerController pController = actor as PlayerController;
			if (pController != null)
			{
				pController.NotifyOutOfAmmo(this);
			}
		}
    }
}
