using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Shotgun that can fire only after a pump cycle lasting one rate-of-fire interval.
/// </summary>
public class Shotgun : PlayerWeapon
{
    private bool _isLoaded; // Tells us whether the weapon is ready or not...
    private bool _hasLoaded; // Tells us whether the weapon has played the sound effect or not...
    private float _timeElapsed; // Basically loads the shotgun up... depending on the RoF

    private void Start()          
    {
        _isLoaded = true;
    }

    private void Update()
    {
        base.Update();

        if (!IsLoaded)
        {
            ReloadChamber();
        }
    }

    public override bool Attack(GameObject other = null)
    {
        if (IsLoaded)
        {
            IsLoaded = false;
            ReloadChamber();
            // Loaded is cleared before the base attack, so a second call in the same frame is
            // refused.
            return base.Attack(other);
        }

        return false;
    }

    private bool IsLoaded
    {
        get { return _isLoaded; }
        set { _isLoaded = value; }
    }

    private void ReloadChamber()
    {
        if (!IsLoaded)
        {
            // The pump sound plays at half the interval; at rate 2 that is 0.25 s into a 0.5 s
            // cycle.
            if (!_hasLoaded && _timeElapsed >= (1.0f / rateOfFire / 2.0f))
            {
                // The sound name is the object's name followed by "Pumping".
                AudioController.Play(name + "Pumping");
                _hasLoaded = true;
            }

            if (_timeElapsed <= (1.0f / rateOfFire))
            {
                _timeElapsed += Time.deltaTime;
            }

            if (_timeElapsed >= (1.0f / rateOfFire))
            {
                _timeElapsed = 0.0f;
                IsLoaded = true;
                _hasLoaded = false;
            }
        }
    }
}
