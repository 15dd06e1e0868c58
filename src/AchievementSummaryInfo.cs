/*
 * Fills a quest summary panel: title, description, gold and XP labels, and one matching icon.
 * SetUIData first hides every icon and then, for a non-null achievement, fills the labels, shows
 * each reward block only when its reward is above zero, and calls SetIcons. SetIcons looks only at
 * the first requirement and shows the first icon that matches its stat name.
 */
using UnityEngine;

public class AchievementSummaryInfo : UIElement
{
    public GameObject goldInfo;
   	public GameObject xpInfo;
	public UILabel goldField;
	public UILabel xpField;
	public UILabel title;
	public UILabel description;
	public EarnedIconContainer earnedIconContainer;
    private void SetIcons(Achievement achievement)
    {
        // Every path ends with a break of this loop, so only the first requirement chooses an
        // icon.
        foreach (AchievementReq r in achievement.requirements)
        {
            string temp = r.stat.ToString();

            // Dual weapon names are checked before their single versions, since "DualPistol" also
            // contains "Pistol" and "DualSMG" also contains "SMG".
            if (temp.Contains("DualPistol")) {
                foreach (UISprite icon in earnedIconContainer.questIcons) {
                    if (icon.gameObject.name == "Icon_DualPistol") {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            if (temp.Contains("DualSMG")) {
                foreach (UISprite icon in earnedIconContainer.questIcons) {
                    if (icon.gameObject.name.Contains("Icon_DualSMG")) {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break; 
            }
            
            if (temp.Contains("Pistol")) {
                foreach (UISprite icon in earnedIconContainer.questIcons) {
                    if (icon.gameObject.name == "Icon_Pistol") {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            
            if (temp.Contains("SMG")) {
                foreach (UISprite icon in earnedIconContainer.questIcons) {
                    if (icon.gameObject.name == "Icon_SMG") {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            
           if (temp.Contains("Zombie_HospitalFarmer")) {
                foreach (UISprite icon in earnedIconContainer.questIcons) {
                    if (icon.gameObject.name == "Icon_Zombie_HospitalFarmer") {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            
            if (temp.Contains("Zombie_Farmer_Pitchfork")) {
                foreach (UISprite icon in earnedIconContainer.questIcons) {
                    if (icon.gameObject.name == "Icon_Zombie_Farmer_Pitchfork") {
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            
            if (temp.Contains("playerLevel")) {
                foreach (UISprite icon in earnedIconContainer.questIcons) {
                    if (icon.gameObject.name == "Icon_playerLevel") {
                        // The player-level icon object also carries a label, and it shows the
                        // requirement's target level.
                        icon.gameObject.GetComponent<UILabel>().text = r.countToReach.ToString();
                        icon.gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            }
            
            
            // Fallback for any other stat: the first icon whose name contains the stat text is
            // shown.
            foreach (UISprite icon in earnedIconContainer.questIcons)
            {
                if (icon.gameObject.name.Contains(temp))
                {
                    icon.gameObject.SetActive(true);
                    break;
                }
            }
            break;
        }
    }

    public void SetUIData(Achievement current)
    {

        // Hides every icon first so only the current achievement's icon shows; with a null
        // achievement the panel ends up with no icons and the labels unchanged.
        foreach (UISprite icon in earnedIconContainer.questIcons)
        {
            icon.gameObject.SetActive(false);
        }

        if (current != null)
        {
            title.text = current.name;
            description.text = current.info;
            goldField.text = current.goldReward.ToString();
            xpField.text = current.xpReward.ToString();
            if (current.goldReward > 0)
            {
                goldInfo.SetActive(true);
            }
            else
            {
                goldInfo.SetActive(false);
            }
            if (current.xpReward > 0)
            {
                xpInfo.SetActive(true);
            }
            else
            {
                xpInfo.SetActive(false);
            }
            SetIcons(current);

        }

    }
}
