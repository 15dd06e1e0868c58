/*
 * Spins up a rapid-fire weapon while the attack input is held and fires only once it is charged.
 * Update tracks held input with a short grace period after release. While charging, it steps the
 * barrel animation and calls ChargeWeapon at the frameTime cadence; otherwise it runs the
 * spool-down branch every frame. Attack gates base.Attack on the _isCharged flag that ChargeWeapon
 * maintains, and Attack and Update share fireAudioPlaying to start and stop the looping fire
 * sounds.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Minigun : PlayerWeapon
{
    /// <summary>
    /// Seconds between barrel steps; a 60 fps frame (about 16.7 ms) is longer than 1/96 s, so at
    /// that rate the barrel and charge advance every frame.
    /// </summary>
    public float frameTime = 1f / 96f;
    public MeshRenderer[] barrels = new MeshRenderer[0];
    public int numShakes = 1;
    public float shakeStrength = 1.0f;
    public float shakeDuration = 1.0f;

    private float _frameTimer = 0;
    private int _activeBarrelIndex = 0;
    private bool _isCharged = false;
    private bool _isSpoolingDown = false;
    private bool _isSpoolingUp = false;

    private float _charge = 0;
    private float _chargeDuration = 0f;
    private bool _charging = false;
    private bool _allowing = false;
    private float _allowingTimer = 0;
    /// <summary>
    /// Seconds the weapon keeps charging after the input is released, so a brief gap in the input
    /// does not drop the charge.
    /// </summary>
    private float _chargingStateAllowance = 0.15f;

    bool fireAudioPlaying = false;

    protected void Start()
    {
        _charge = 0;

        // Leaves only barrel 0 visible, which matches the starting _activeBarrelIndex that
        // ChangeBarrel hides first.
        if (barrels.Length > 1)
        {
            for (int i = 1; i < barrels.Length; ++i)
            {
                barrels[i].enabled = false;
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // Holding the input cancels any pending grace period. On the first frame after release a
        // 0.15 s countdown is armed and later frames run it down, so charging stops about 0.15 s
        // plus one frame after release.
        if (InputManager.SceneInstance.IsAttacking)
        {
            // Begin firing
            _charging = true;
            _allowing = false;
            _allowingTimer = 0;
        }
        else if (_charging && !InputManager.SceneInstance.IsAttacking)
        {
            // If the player stopped attacking but weapon should still be firing...
            if (!_allowing)
            {
                _allowing = true;
                _allowingTimer = _chargingStateAllowance;
            }
            else if (_allowing)
            {
                _allowingTimer -= Time.deltaTime;
                if (_allowingTimer <= 0)
                {
                    _allowing = false;
                    _allowingTimer = 0;
                    _charging = false;
                }
            }
        }
            
        if (_charging)
        {
            // Update the state of the barrels
            _frameTimer += Time.deltaTime;
            if (_frameTimer >= frameTime)
            {
                // Subtracting rather than zeroing carries the leftover time into the next step.
                _frameTimer -= frameTime;

                // Change the barrel animations
                ChangeBarrel();
                ChargeWeapon(true);
            }
        }
        else if (!_charging)
        {
            // Slowly spool down
            ChargeWeapon(false);
        }

        // Fire sounds stop on any frame without input, even inside the grace period, and clearing
        // fireAudioPlaying lets the next charged Attack restart them.
        if (!InputManager.SceneInstance.IsAttacking)
        {
            AudioController.Stop("GunTurretFire");
            AudioController.Stop("MinigunBelt");
            fireAudioPlaying = false;
        }
    }

    /// <summary>
    /// Until charged, the call returns true without reaching base.Attack.
    /// </summary>
    public override bool Attack(GameObject other = null)
    {
        // Fire only if the weapon is done charging
        if (_isCharged)
        {
            // Shake the camera
            CameraManager.SceneInstance.ShakeCamera(numShakes, shakeStrength, shakeDuration);

            if (!fireAudioPlaying)
            {
                AudioController.Play("GunTurretFire");
                AudioController.Play("MinigunBelt");
                fireAudioPlaying = true;
            }

            // At one round or fewer, the loops are stopped in the same call that fires that shot.
            if (Ammo <= 1)
            {
                AudioController.Stop("GunTurretFire");
                AudioController.Stop("MinigunBelt");
                fireAudioPlaying = false;
            }

            return base.Attack(other);
        }

        return true;
    }

    private void ChargeWeapon(bool isAttacking)
    {
        // If user is firing, then spool up to max charge
        if (isAttacking)
        {
            _isSpoolingDown = false;
            // Play spool up sound
            if (!_isSpoolingUp && !_isCharged)
            {
                AudioController.Play("MinigunSpoolUp");
                _isSpoolingUp = true;
            }

            if (!_isCharged)
            {
                _charge += Time.deltaTime;
            }

            // Because _chargeDuration is 0, the first charging step that leaves _charge at or
            // above 0 marks the weapon charged.
            if (_charge >= _chargeDuration)
            {
                _isCharged = true;
                _isSpoolingDown = false;
                _isSpoolingUp = false;
            }
        }
        // If the user is not attacking, then spool down charge
        if (!isAttacking && _charge >= 0)
        {
            // Runs on each non-charging frame while _charge is not negative: it drains _charge by
            // the frame time and clears _isCharged, so Attack stops firing at once.
            _isSpoolingUp = false;
            // Play spool down sound
            if (!_isSpoolingDown)
            {
                AudioController.Play("MinigunSpoolDown");
                _isSpoolingDown = true;
            }

            _charge -= Time.deltaTime;
            _isCharged = false;
            AudioController.Stop("MinigunSpoolDown");
        }
    }

    /// <summary>
    /// Cycles visibility through the barrels: with three, the visible one goes 0, 1, 2, 0. An empty
    /// array is guarded and leaves the index at 0.
    /// </summary>
    protected void ChangeBarrel()
    {
        if (_activeBarrelIndex < barrels.Length)
        {
            barrels[_activeBarrelIndex].enabled = false;
        }

        ++_activeBarrelIndex;

        if (_activeBarrelIndex >= barrels.Length)
        {
            _activeBarrelIndex = 0;
        }

        if (_activeBarrelIndex < barrels.Length)
        {
            barrels[_activeBarrelIndex].enabled = true;
        }
    }
}
