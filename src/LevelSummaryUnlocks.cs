/*
 * Drives an animated unlock panel. Awake stores the from and to values that the three tweens were
 * given in the inspector, and SlideOn and SlideOff write those values back in forward or swapped
 * order before replaying the tweens. The SetUIData overloads fill the panel for a weapon, skill,
 * kill combo or level unlock, and each one turns different containers, icons and particles on or
 * off. Awake must run before either slide method, because both slides copy the stored values back
 * into the tweens. Icons are first made pixel perfect and then scaled up by iconScale.
 */
using UnityEngine;

public class LevelSummaryUnlocks : UIElement
{
    public TweenPosition unlockTransformTween;
    public TweenRotation unlockRotationTween;
    public TweenScale unlockScaleTween;

    public UILabel unlockName;
    public UISprite unlockIcon;
    public UISprite unlockIconShadow;
    public UISprite levelIcon;

    public GameObject weaponInfoContainer;
    public GameObject descriptionContainer;
    
    public ParticleSystem particles;
    public ParticleSystem particlesLevel;

    public UILabel description;
    public UILabel ammo;
    public UILabel critChance;
    public UILabel critDamage;
    public UILabel damage;
    public UILabel fireRate;
    public UILabel range;

    /// <summary>
    /// These are set in Awake from the tweens. Each tween's inspector "from" value counts as
    /// off-screen and its "to" value as on-screen.
    /// </summary>
    Vector3 offScreenPos = Vector3.zero, onScreenPos = Vector3.zero;
    Vector3 offScreenRot = Vector3.zero, onScreenRot = Vector3.zero;
    Vector3 offScreenScale = Vector3.zero, onScreenScale = Vector3.zero;

    /// <summary>
    /// Applied to the pixel-perfect sprite width. For example, a 64-px-wide sprite becomes (int)(64
    /// * 2.5) = 160.
    /// </summary>
    float iconScale = 2.5f;

    void Awake()
    {
        offScreenPos = unlockTransformTween.from;
        onScreenPos = unlockTransformTween.to;
        offScreenRot = unlockRotationTween.from;
        onScreenRot = unlockRotationTween.to;
        offScreenScale = unlockScaleTween.from;
        onScreenScale = unlockScaleTween.to;

    }

    void Refresh()
    {
        
    }

    /// <summary>
    /// Restores the off-to-on endpoints cached in Awake, rewinds the tweens and enables them so the
    /// panel slides back on.
    /// </summary>
    public void SlideOn()
    {
        unlockTransformTween.from = offScreenPos;
        unlockTransformTween.to = onScreenPos;
        unlockRotationTween.from = offScreenRot;
        unlockRotationTween.to = onScreenRot;
        unlockScaleTween.from = offScreenScale;
        unlockScaleTween.to = onScreenScale;

        // Rewinding before enabling makes each tween start from its first frame, not from where
        // the last slide stopped.
        unlockTransformTween.ResetToBeginning();
        unlockRotationTween.ResetToBeginning();
        unlockScaleTween.ResetToBeginning();

        unlockTransformTween.enabled = true;
        unlockRotationTween.enabled = true;
        unlockScaleTween.enabled = true;
        
        Debug.Log("Slide it!");
           
    }

    /// <summary>
    /// Works like SlideOn in the other direction: it hides both particle effects, swaps each
    /// tween's endpoints so the motion runs from on-screen to off-screen, then rewinds and plays.
    /// </summary>
    public void SlideOff()
    {
        //reset things
        particles.gameObject.SetActive(false);
        particlesLevel.gameObject.SetActive(false);

        // SlideOff swaps the endpoints and SlideOn restores them, so both slides play the tweens
        // forward from their start.
        unlockTransformTween.from = onScreenPos;
        unlockTransformTween.to = offScreenPos;
        unlockRotationTween.from = onScreenRot;
        unlockRotationTween.to = offScreenRot;
        unlockScaleTween.from = onScreenScale;
        unlockScaleTween.to = offScreenScale;

        unlockTransformTween.ResetToBeginning();
        unlockRotationTween.ResetToBeginning();
        unlockScaleTween.ResetToBeginning();

        unlockTransformTween.Play();
        unlockRotationTween.Play();
        unlockScaleTween.Play();
    }
 

    /// <summary>
    /// Shows a weapon unlock: the name, the large icon with its shadow, and a stat block read only
    /// from rank index 0.
    /// </summary>
    public void SetUIData(WeaponData wData)
    {
        unlockName.text = wData.displayName;
        unlockIcon.spriteName = wData.spriteNameLarge;
        unlockIconShadow.spriteName = wData.spriteNameLarge;
        unlockIcon.gameObject.SetActive(true);
        unlockIconShadow.gameObject.SetActive(true);

        weaponInfoContainer.SetActive(true);
        particlesLevel.gameObject.SetActive(false);

        //special code for scaled sprites
        unlockIcon.MakePixelPerfect();
        unlockIconShadow.MakePixelPerfect();

        // Both dimensions come from the width, so the icon ends up square. A 40-px-wide sprite
        // becomes 100x100.
        unlockIcon.SetDimensions((int)(unlockIcon.width * iconScale), (int)(unlockIcon.width * iconScale));
        unlockIconShadow.SetDimensions((int)(unlockIconShadow.width * iconScale), (int)(unlockIconShadow.width * iconScale));

        //populate the infos
        ammo.text = wData.weaponRanks[0].ammo.ToString();

        // The crit rate is shown as a percentage, so 0.25 displays as "25%". Crit damage and
        // damage are shown as a min-max range.
        critChance.text = (wData.weaponRanks[0].critRate * 100).ToString() + "%";
        critDamage.text = wData.weaponRanks[0].minCritDamage.ToString() + "-" + wData.weaponRanks[0].maxCritDamage.ToString();
        damage.text = wData.WeaponRanks[0].minDamage.ToString() + "-" + wData.WeaponRanks[0].maxDamage.ToString();
        fireRate.text = wData.WeaponRanks[0].speed.ToString();
        range.text = wData.WeaponRanks[0].range.ToString();

    }

    /// <summary>
    /// Shows a skill unlock. It hides the weapon stats, takes the description from
    /// GetFormattedDescription(0), shows the description block and scales the icon in the same way
    /// as the weapon overload.
    /// </summary>
    public void SetUIData(SkillData sData)
    {
        unlockName.text = sData.displayName;
        description.text = sData.GetFormattedDescription(0);
        
        particlesLevel.gameObject.SetActive(false);
        weaponInfoContainer.SetActive(false);

        unlockIcon.spriteName = sData.spriteNameLarge;
        unlockIconShadow.spriteName = sData.spriteNameLarge;
        unlockIcon.gameObject.SetActive(true);
        unlockIconShadow.gameObject.SetActive(true);

        descriptionContainer.SetActive(true);

        //special code for scaled sprites
        unlockIcon.MakePixelPerfect();
        unlockIconShadow.MakePixelPerfect();

        unlockIcon.SetDimensions((int)(unlockIcon.width * iconScale), (int)(unlockIcon.width * iconScale));
        unlockIconShadow.SetDimensions((int)(unlockIconShadow.width * iconScale), (int)(unlockIconShadow.width * iconScale));
        
    }

    /// <summary>
    /// Uses the same layout as the skill overload, but the description text is copied straight from
    /// the combo data.
    /// </summary>
    public void SetUIData(KillComboData kData)
    {
        unlockName.text = kData.displayName;
        description.text = kData.description;

        particlesLevel.gameObject.SetActive(false);
        weaponInfoContainer.SetActive(false);

        unlockIcon.spriteName = kData.spriteNameLarge;
        unlockIconShadow.spriteName = kData.spriteNameLarge;
        unlockIcon.gameObject.SetActive(true);
        unlockIconShadow.gameObject.SetActive(true);

        descriptionContainer.SetActive(true);

        //special code for scaled sprites
        unlockIcon.MakePixelPerfect();
        unlockIconShadow.MakePixelPerfect();

        unlockIcon.SetDimensions((int)(unlockIcon.width * iconScale), (int)(unlockIcon.width * iconScale));
        unlockIconShadow.SetDimensions((int)(unlockIconShadow.width * iconScale), (int)(unlockIconShadow.width * iconScale));
    }

    /// <summary>
    /// Shows a level unlock. It hides the icon and its shadow and the weapon stats, and shows
    /// levelIcon instead.
    /// </summary>
    public void SetUIData(LevelData lData)
    {
        unlockName.text = lData.displayName;
        
        particles.gameObject.SetActive(false);
        weaponInfoContainer.SetActive(false);

        unlockIcon.gameObject.SetActive(false);
        unlockIconShadow.gameObject.SetActive(false);

        levelIcon.gameObject.SetActive(true);
        // The sprite name comes from the lowercased display name, so "Farm" gives
        // "achievement_farm".
        levelIcon.spriteName = "achievement_" + lData.displayName.ToLower();
    }
}
