/*
 * Fills an unlock summary card with a title, a description and one highlighted icon from an
 * EarnedIconContainer. Each SetUIData overload first turns off every quest icon. Then, for
 * non-null data, it sets the texts and passes SetIcons a search string built from that data.
 * SetIcons turns on the first icon in list order whose GameObject name matches, so the container's
 * list must already be filled.
 */
using UnityEngine;

public class UnlockSummaryInfo : UIElement
{
    public UILabel title;
    public UILabel description;
    public UISprite locationSprite;

    public EarnedIconContainer earnIconContainer;

    /// <summary>
    /// Turns on at most one icon. If no name matches, every icon stays off.
    /// </summary>
    void SetIcons(string searchValue)
    {

        // The dual variants are tested before the plain ones because "Icon_DualPistol" also
        // contains "Pistol" and "Icon_DualSMG" contains "SMG". In the reverse order, dual searches
        // would fall into the plain branches.
        if (searchValue.Contains("DualPistol"))
        {
            foreach (UISprite ICON in earnIconContainer.questIcons)
            {
                if (ICON.gameObject.name == "Icon_DualPistol")
                {
                    ICON.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else if (searchValue.Contains("DualSMG"))
        {
            foreach (UISprite ICON in earnIconContainer.questIcons)
            {
                // Unlike the other named branches, this one matches any icon whose name contains
                // "Icon_DualSMG", not only an exact name.
                if (ICON.gameObject.name.Contains("Icon_DualSMG"))
                {
                    ICON.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else if (searchValue.Contains("Pistol"))
        {
            foreach (UISprite ICON in earnIconContainer.questIcons)
            {
                // The exact name comparison stops this branch from selecting "Icon_DualPistol".
                if (ICON.gameObject.name == "Icon_Pistol")
                {
                    ICON.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else if (searchValue.Contains("SMG"))
        {
            foreach (UISprite ICON in earnIconContainer.questIcons)
            {
                if (ICON.gameObject.name == "Icon_SMG")
                {
                    ICON.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else if (searchValue.Contains("Zombie_HospitalFarmer"))
        {
            foreach (UISprite ICON in earnIconContainer.questIcons)
            {
                if (ICON.gameObject.name == "Icon_Zombie_HospitalFarmer")
                {
                    ICON.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else if (searchValue.Contains("Zombie_Farmer"))
        {
            foreach (UISprite ICON in earnIconContainer.questIcons)
            {
                if (ICON.gameObject.name == "Icon_Zombie_Farmer")
                {
                    ICON.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            // Any other search string selects the first icon whose name contains it, for example
            // "Icon_levelsUnlocked".
            foreach (UISprite ICON in earnIconContainer.questIcons)
            {
                if (ICON.gameObject.name.Contains(searchValue))
                {
                    ICON.gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    public void SetUIData(KillComboData comboData)
    {
        foreach (UISprite ICON in earnIconContainer.questIcons)
        {
            ICON.gameObject.SetActive(false);
        }
        
        if (comboData != null)
        {
            title.text = "You've Unlocked the";
            description.text = comboData.killComboName + "!";
            // The search string is "Icon_" plus the combo name, so a combo named "Rampage" looks
            // for "Icon_Rampage".
            SetIcons("Icon_" + comboData.killComboName);
        }
    }

    public void SetUIData(WeaponData weapon)
    {
        foreach (UISprite ICON in earnIconContainer.questIcons)
        {
            ICON.gameObject.SetActive(false);
        }
        if (weapon != null)
        {
            title.text = "You've Unlocked the";
            description.text = weapon.displayName + "!";
            // The icon search uses weaponName, while the displayed text uses displayName.
            SetIcons("Icon_" + weapon.weaponName);
        }
    }

    public void SetUIData(LevelData level)
    {
        foreach (UISprite ICON in earnIconContainer.questIcons)
        {
            ICON.gameObject.SetActive(false);
        }
        
        if (level != null)
        {
            title.text = "You've Unlocked ";
            description.text = level.levelName + "!";
            
            // Only these four display names set locationSprite. Any other name leaves the previous
            // sprite in place.
            if (level.displayName == "Farm")
            {
                locationSprite.spriteName = "achievement_farm";
            }
            else if (level.displayName == "Prison")
            {
                locationSprite.spriteName = "achievement_prison";
            }
            else if (level.displayName == "Zoo")
            {
                locationSprite.spriteName = "achievement_zoo";
            }
            else if (level.displayName == "Hospital")
            {
                locationSprite.spriteName = "achievement_hospital";
            }

        }
        // This line is outside the null check, so the levels icon is turned on even when level is
        // null, and the texts are then left as they were.
        SetIcons("Icon_levelsUnlocked");

    }

    public void SetUIData(SkillData skillData)
    {
        foreach (UISprite ICON in earnIconContainer.questIcons)
        {
            ICON.gameObject.SetActive(false);
        }
        
        if (skillData != null)
        {
            title.text = "You've Unlocked ";
            description.text = skillData.displayName + "!";
            // Every skill unlock uses the same icon, whichever skill it is.
            SetIcons("Icon_skillsUnlocked");
            

        }
    }
}
