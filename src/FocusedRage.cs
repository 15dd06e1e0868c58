/*
 * Buffs the player for a fixed time: Activate attaches the rage effect to the player's effect
 * anchor, multiplies move speed and each equipped weapon's fire rate and damage, scales damage
 * reduction, then starts a coroutine that divides the same values back after duration seconds. The
 * coroutine is handed the weapons equipped at activation, while move speed and reduction are read
 * from the player both times, so the two steps must run as a pair.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class FocusedRage :  KillCombo {
    /// <summary>
    /// Seconds before the buffs are reversed.
    /// </summary>
    [XmlIgnore]
    public float duration = 5;
    [XmlIgnore]
    public float offensiveMultiplier = 2;
    /// <summary>
    /// Scales the player's _damageReductionMod; the same factor is divided out at the end.
    /// </summary>
    [XmlIgnore]
    public float defensiveMultiplier = 0.5f;
    public override string Name
    {
        get
        {
            return "FocusedRage";
        }
    }

    public override void Activate() {
        base.Activate();
        GameObject ragePrefab = (GameObject)Resources.Load(path + Name);
        GameObject rage = (GameObject)Instantiate(ragePrefab, GameManager.SceneInstance.playerController.effectAnchor.transform.position, Quaternion.identity);
        // The effect is parented to the anchor, so it moves with the player.
        rage.transform.parent = GameManager.SceneInstance.playerController.effectAnchor.transform;
        rage.transform.localScale = ragePrefab.transform.localScale;
        rage.transform.rotation = ragePrefab.transform.rotation;

        GameManager.SceneInstance.playerController.externalMoveSpeedModifier *= offensiveMultiplier;
        GameManager.SceneInstance.playerController.defaultWeapon.rateOfFire *= offensiveMultiplier;
        // Each weapon's cooldown is refreshed right after its rate changes, both when buffing and
        // when reversing.
        GameManager.SceneInstance.playerController.defaultWeapon.RefreshCooldownDuration();
        // Damage is floored to an int; with the default multiplier of 2, minDamage 7 becomes 14
        // and is divided back to 7.
        GameManager.SceneInstance.playerController.defaultWeapon.minDamage = Mathf.FloorToInt(GameManager.SceneInstance.playerController.defaultWeapon.minDamage * offensiveMultiplier);
        GameManager.SceneInstance.playerController.defaultWeapon.maxDamage = Mathf.FloorToInt(GameManager.SceneInstance.playerController.defaultWeapon.maxDamage * offensiveMultiplier);
        // Secondary and tertiary weapons are buffed only when present, and ReverseBuffs applies
        // the same checks.
        if (GameManager.SceneInstance.playerController.secondaryWeapon != null)
        {
            GameManager.SceneInstance.playerController.secondaryWeapon.rateOfFire *= offensiveMultiplier;
            GameManager.SceneInstance.playerController.secondaryWeapon.RefreshCooldownDuration();
            GameManager.SceneInstance.playerController.secondaryWeapon.minDamage = Mathf.FloorToInt(GameManager.SceneInstance.playerController.secondaryWeapon.minDamage * offensiveMultiplier);
            GameManager.SceneInstance.playerController.secondaryWeapon.maxDamage = Mathf.FloorToInt(GameManager.SceneInstance.playerController.secondaryWeapon.maxDamage * offensiveMultiplier);
        }
        if (GameManager.SceneInstance.playerController.tertiaryWeapon != null)
        {
            GameManager.SceneInstance.playerController.tertiaryWeapon.rateOfFire *= offensiveMultiplier;
            GameManager.SceneInstance.playerController.tertiaryWeapon.RefreshCooldownDuration();
            GameManager.SceneInstance.playerController.tertiaryWeapon.minDamage = Mathf.FloorToInt(GameManager.SceneInstance.playerController.tertiaryWeapon.minDamage * offensiveMultiplier);
            GameManager.SceneInstance.playerController.tertiaryWeapon.maxDamage = Mathf.FloorToInt(GameManager.SceneInstance.playerController.tertiaryWeapon.maxDamage * offensiveMultiplier);
        }

        GameManager.SceneInstance.playerController._damageReductionMod *= defensiveMultiplier;
        // All three weapons are captured now and passed in, nulls included, so the reversal
        // touches only what was buffed.
        CoroutineManager.Instance.StartCoroutine(ReverseBuffs(GameManager.SceneInstance.playerController.defaultWeapon, GameManager.SceneInstance.playerController.secondaryWeapon, GameManager.SceneInstance.playerController.tertiaryWeapon));
    }

    private IEnumerator ReverseBuffs(Weapon defaultWeapon, Weapon secondaryWeapon, Weapon tertiaryWeapon)
    {
        // Reverses the weapons that were buffed, even if others have been equipped since.
        yield return new WaitForSeconds(duration);
        // Multiplying and dividing by the same factor means any other change made to this modifier
        // during the buff is kept in proportion.
        GameManager.SceneInstance.playerController.externalMoveSpeedModifier /= offensiveMultiplier;
        defaultWeapon.rateOfFire /= offensiveMultiplier;
        defaultWeapon.RefreshCooldownDuration();
        defaultWeapon.minDamage = Mathf.FloorToInt(defaultWeapon.minDamage / offensiveMultiplier);
        defaultWeapon.maxDamage = Mathf.FloorToInt(defaultWeapon.maxDamage / offensiveMultiplier);
        if (secondaryWeapon != null)
        {
            secondaryWeapon.rateOfFire /= offensiveMultiplier;
            secondaryWeapon.RefreshCooldownDuration();
            secondaryWeapon.minDamage = Mathf.FloorToInt(secondaryWeapon.minDamage / offensiveMultiplier);
            secondaryWeapon.maxDamage = Mathf.FloorToInt(secondaryWeapon.maxDamage / offensiveMultiplier);
        }
        if (tertiaryWeapon != null)
        {
            tertiaryWeapon.rateOfFire /= offensiveMultiplier;
            tertiaryWeapon.RefreshCooldownDuration();
            tertiaryWeapon.minDamage = Mathf.FloorToInt(tertiaryWeapon.minDamage / offensiveMultiplier);
            tertiaryWeapon.maxDamage = Mathf.FloorToInt(tertiaryWeapon.maxDamage / offensiveMultiplier);
        }

        GameManager.SceneInstance.playerController._damageReductionMod /= defensiveMultiplier;
    }
}
