using UnityEngine;
using System.Collections;

/// <summary>
/// Base enemy. Takes its stats from ZombieData, faces and walks toward the player (or targetObject
/// when one is set) and attacks through its weapon: a melee weapon fires itself on its range
/// trigger (Weapon AutoFire), a ranged one passes the trigger on to WeaponRangeEnter/Stay/Exit.
/// On death it reports to GameManager and ZombieManager, drops its loot (LootManager) and is
/// released after a delay.
/// </summary>
public class Zombie : MovableActor {
	public string zombieName = string.Empty;
	public float score = 1;
	public int numShakeStun = 0;
	public float zombieDifficultyModifier = 0;
	public GameObject targetObject;

	// Set while the player stands in the weapon's range; the zombie stops walking then.
	protected bool _hittingPlayer = false;

	// The sheet row SetData took (what the zombie drops on death); defaults until then.
	private ZombieData _data = new ZombieData();

	/// <summary>
	/// The weapon is equipped first, so its own WeaponData (if any) is the base and the zombie
	/// sheet's weapon attributes override only where their use flag is set.
	/// </summary>
	public void SetData(ZombieData zData) {
		_data = zData;
		zombieName = zData.zombieName;
		score = zData.score;
		// zombieDifficultyModifier is set by the spawner before this; 0.12 gives 12% more health.
		maxHealth = (int)(zData.maxHealth * (1 + zombieDifficultyModifier));
		shield = zData.maxShield;
		headAccuracyModifier = zData.headAccuracyMultiplier;
		torsoAccuracyModifier = zData.torsoAccuracyMultiplier;
		legsAccuracyModifier = zData.legsAccuracyMultiplier;
		// Int Range excludes the upper bound, hence the +1.
		_walkSpeed = new PixelUnit(Random.Range(zData.minWalkSpeed, zData.maxWalkSpeed + 1));
		_runSpeed = new PixelUnit(Random.Range(zData.minRunSpeed, zData.maxRunSpeed + 1));

		activeWeapon.Equip(this);
		ZombieWeaponData wData = zData.weaponStats;
		if (wData.useTargetAttribute) {
			activeWeapon.minTargets = wData.minNumTargets;
			activeWeapon.maxTargets = wData.maxNumTargets;
		}
		if (wData.useDamageAttribute) {
			activeWeapon.minDamage = wData.minDamage;
			activeWeapon.maxDamage = wData.maxDamage;
		}
		if (wData.useRangeAttribute) {
			activeWeapon.Range = wData.range;
		}
		if (wData.useSpeedAtrtibute) {
			activeWeapon.rateOfFire = wData.speed;
			activeWeapon.RefreshCooldownDuration();
		}
		if (wData.useKnockbackAttribute) {
			activeWeapon.KnockBack = wData.knockback;
		}
		// The range trigger is rebuilt for the new range.
		activeWeapon.GenerateCollider();
	}

	public override void Initialize() {
		base.Initialize();
		activeWeapon.Initialize();
	}

	/// <summary>
	/// Faces the target on x; at the same x the facing is kept.
	/// </summary>
	public void DetermineFacing() {
		Vector3 targetPos = targetObject != null ? targetObject.transform.position : GameManager.SceneInstance.playerController.transform.position;
		if (targetPos.x < Transform.position.x) {
			Facing = FacingType.LEFT;
		} else if (targetPos.x > Transform.position.x) {
			Facing = FacingType.RIGHT;
		}
	}

	/// <summary>
	/// No AI while dead, deactivated, paused or in an override state (knockback, stun). The zombie
	/// walks unless the player is in range or an attack is playing.
	/// </summary>
	protected override void Update() {
		base.Update();
		if (!_isActive || IsDead || pauseAI || asm.IsActive(ASM.ASM_ActorStateType.OVERRIDE)) {
			return;
		}
		DetermineFacing();
		if (!_hittingPlayer && !asm.IsActive(ASM.ASM_ActionStateType.ATTACK)) {
			Move(Facing);
		}
	}

	public void WeaponRangeEnter(Collider other) {
		if (!IsDead && GameManager.SceneInstance.playerController.gameObject == other.gameObject) {
			_hittingPlayer = true;
			Attack();
		}
	}

	public void WeaponRangeStay(Collider other) {
		if (!IsDead && GameManager.SceneInstance.playerController.gameObject == other.gameObject) {
			_hittingPlayer = true;
			Attack();
		}
	}

	public void WeaponRangeExit(Collider other) {
		if (!IsDead && GameManager.SceneInstance.playerController.gameObject == other.gameObject) {
			_hittingPlayer = false;
		}
	}

	/// <summary>
	/// ZombieManager keeps its depth lanes per facing, so it is told after every turn.
	/// </summary>
	protected override void ReverseFacing() {
		FacingType before = Facing;
		base.ReverseFacing();
		if (Facing != before) {
			ZombieManager.SceneInstance.NotifyReversed(this);
		}
	}

	/// <summary>
	/// The base kill plays the death effects and deactivates (the DEAD state); the bullet-time
	/// check there still counts this zombie as active, so the managers are told afterwards.
	/// </summary>
	protected override void DoKill() {
		base.DoKill();
		if (killedBy != null) {
			SetDeathObjectsEnabled(killedBy.name);
			SetDeathObjectsDisabled(killedBy.name);
		}
		GameManager.SceneInstance.NotifyDead(this);
		ZombieManager.SceneInstance.NotifyDead(this);
		LootManager.SceneInstance.DropKillLoot(_data, transform.position);
		// The release runs on CoroutineManager so it is not tied to this object's state.
		CoroutineManager.Instance.StartCoroutine(ReleaseAfterDeath(3f));
	}

	/// <summary>
	/// The body stays as a corpse in the DEAD state, which only a revive or the release ends. Its
	/// collider stays on: a reviver (ShamanRevive) finds the dead by their colliders.
	/// </summary>
	protected override void DoDeactivate() {
		asm.StartState(ASM.ASM_OverrideStateType.DEAD, 999f, new string[] { activeWeapon.name });
	}

	protected override void DoRevive() {
		base.DoRevive();
		GameManager.SceneInstance.NotifyRevived(this);
		ZombieManager.SceneInstance.NotifyRevived(this);
	}

	/// <summary>
	/// A zombie revived during the delay (active again) is not released.
	/// </summary>
	protected override void DoReleaseAfterDeath() {
		if (this && !_isActive) {
			ZombieManager.SceneInstance.NotifyReleased(this);
			base.DoReleaseAfterDeath();
		}
	}
}
