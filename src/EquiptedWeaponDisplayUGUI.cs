/*
 * Draws a HUD of the player's default, secondary and tertiary weapons. For each slot, the panel
 * shows when the player controller holds that weapon, and a selected marker shows when the active
 * weapon's name matches. The icon comes from weaponSpriteLibrary by the weapon data's name and is
 * dimmed when its ammo is zero. On the first Update it subscribes UpdateElement to swap, equip and
 * pickup events, then redraws every frame as well. All overloads funnel into the full one, which
 * null-checks each panel, marker and icon reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquiptedWeaponDisplay : MonoBehaviour
{
    public GameObject defaultWeaponPanel;
    public GameObject defaultWeaponSelected;
    public Image defaultWeaponIcon;

    public GameObject secondaryWeaponPanel;
    public GameObject secondaryWeaponSelected;
    public Image secondaryWeaponIcon;

    public GameObject tertiaryWeaponPanel;
    public GameObject tertiaryWeaponSelected;
    public Image tertiaryWeaponIcon;

    /// <summary>
    /// Matched by exact, case-sensitive name against weaponData.weaponName; the first match wins,
    /// and no match yields a null sprite.
    /// </summary>
    public SpriteLibraryEntry[] weaponSpriteLibrary;

    /// <summary>
    /// Set after the first Update subscribes, so the three handlers are added only once per
    /// instance.
    /// </summary>
    private bool init = false;

    private int frameCounter = 0;

	private void Update()
	{
        if (!init)
        {
            // Each event binds to whichever UpdateElement overload matches its delegate type.
            InputManager.SceneInstance.swapWeapon += UpdateElement;
            EventManager.Instance.weaponEquipped += UpdateElement;
            EventManager.Instance.playerItemPickup += UpdateElement;
            init = true;
        }
        // Redraws every frame whether or not an event fired.
        UpdateElement();
    }

    /// <summary>
    /// Entry points without full arguments create a fresh EventResult and pass FacingType.NONE to
    /// the full overload.
    /// </summary>
    public void UpdateElement()
    {
        EventResult result = new EventResult();
        UpdateElement(Actor.FacingType.NONE, ref result);
    }

    public void UpdateElement(Weapon weapon)
    {
        EventResult result = new EventResult();
        UpdateElement(Actor.FacingType.NONE, ref result);
    }

    /// <summary>
    /// Runs the same three-part pass for each slot; activeWeapon must be non-null whenever a slot's
    /// weapon and marker exist, since its name is read without a check.
    /// </summary>
    public void UpdateElement(Actor.FacingType facing, ref EventResult result)
    {
        if (GameManager.SceneInstance.playerController.defaultWeapon != null)
        {
            if (defaultWeaponPanel != null)
            {
                defaultWeaponPanel.gameObject.SetActive(true); 
            }
            WeaponData weaponData = WeaponDatabase.Asset.GetWeaponData(GameManager.SceneInstance.playerController.defaultWeapon.name);

            if (defaultWeaponSelected != null) {
                // Selection compares names, so two slots holding weapons with the same name would
                // both be marked.
                if (GameManager.SceneInstance.playerController.activeWeapon.name == GameManager.SceneInstance.playerController.defaultWeapon.name)
                {
                    defaultWeaponSelected.SetActive(true);
                }
                else
                {
                    defaultWeaponSelected.SetActive(false);
                }
            }

            // When the weapon data or the icon is missing, the icon keeps its previous sprite and
            // alpha.
            if (weaponData != null && defaultWeaponIcon != null)
            {
                defaultWeaponIcon.gameObject.SetActive(true);
                defaultWeaponIcon.sprite = findWeaponSprite(weaponData.weaponName);
                // Color is a struct, so it is copied, changed and reassigned: ammo 0 gives alpha
                // 0.4, any other ammo gives 1, and RGB is kept.
                if (GameManager.SceneInstance.playerController.defaultWeapon.Ammo == 0)
                {
                    Color color = defaultWeaponIcon.color;
                    color.a = 0.4f;
                    defaultWeaponIcon.color = color;
                }
                else
                {
                    Color color = defaultWeaponIcon.color;
                    color.a = 1f;
                    defaultWeaponIcon.color = color;
                }
            }


        }
        else
        {

            // No weapon in this slot: hide the panel, the marker and the icon.
            if (defaultWeaponPanel != null)
            {
                defaultWeaponPanel.gameObject.SetActive(false);
            }

            if (defaultWeaponSelected != null)
            {
                defaultWeaponSelected.gameObject.SetActive(false);
            }

            if (defaultWeaponIcon != null)
            {
                defaultWeaponIcon.gameObject.SetActive(false);
            }


        }

        // Secondary slot, same rules as the default slot.
        if (GameManager.SceneInstance.playerController.secondaryWeapon != null)
        {
            if (secondaryWeaponPanel != null)
            {
                secondaryWeaponPanel.gameObject.SetActive(true);
            }

            WeaponData secondaryWeaponData = WeaponDatabase.Asset.GetWeaponData(GameManager.SceneInstance.playerController.secondaryWeapon.name);

            if (secondaryWeaponSelected != null) {
                if (GameManager.SceneInstance.playerController.activeWeapon.name == GameManager.SceneInstance.playerController.secondaryWeapon.name)
                {
                    secondaryWeaponSelected.gameObject.SetActive(true);
                }
                else
                {
                    secondaryWeaponSelected.gameObject.SetActive(false);
                }
            }

            if (secondaryWeaponIcon != null && secondaryWeaponData != null)
            {
                secondaryWeaponIcon.gameObject.SetActive(true);
                secondaryWeaponIcon.sprite = findWeaponSprite(secondaryWeaponData.weaponName);
                if (GameManager.SceneInstance.playerController.secondaryWeapon.Ammo == 0)
                {
                    Color color = secondaryWeaponIcon.color;
                    color.a = 0.4f;
                    secondaryWeaponIcon.color = color;
                }
                else
                {
                    Color color = secondaryWeaponIcon.color;
                    color.a = 1f;
                    secondaryWeaponIcon.color = color;
                }
            }


        }
        else
        {

            if (secondaryWeaponPanel != null)
            {
                secondaryWeaponPanel.gameObject.SetActive(false);
            }

            if (secondaryWeaponSelected != null)
            {
                secondaryWeaponSelected.gameObject.SetActive(false);
            }

            if (secondaryWeaponIcon != null)
            {
                secondaryWeaponIcon.gameObject.SetActive(false);
            }
        }

        // Tertiary slot, same rules as the default slot.
        if (GameManager.SceneInstance.playerController.tertiaryWeapon != null)
        {
            if (tertiaryWeaponPanel != null)
            {
                tertiaryWeaponPanel.gameObject.SetActive(true);
            }

            WeaponData tertiaryWeaponData = WeaponDatabase.Asset.GetWeaponData(GameManager.SceneInstance.playerController.tertiaryWeapon.name);

            if (tertiaryWeaponSelected != null) {
                if (GameManager.SceneInstance.playerController.activeWeapon.name == GameManager.SceneInstance.playerController.tertiaryWeapon.name)
                {
                    tertiaryWeaponSelected.gameObject.SetActive(true);
                }
                else
                {
                    tertiaryWeaponSelected.gameObject.SetActive(false);
                }
            }

            if (tertiaryWeaponIcon != null && tertiaryWeaponData != null)
            {
                tertiaryWeaponIcon.gameObject.SetActive(true);
                tertiaryWeaponIcon.sprite = findWeaponSprite(tertiaryWeaponData.weaponName);
                if (GameManager.SceneInstance.playerController.tertiaryWeapon.Ammo == 0)
                {
                    Color color = tertiaryWeaponIcon.color;
                    color.a = 0.4f;
                    tertiaryWeaponIcon.color = color;
                }
                else
                {
                    Color color = tertiaryWeaponIcon.color;
                    color.a = 1f;
                    tertiaryWeaponIcon.color = color;
                }
            }
        }
        else
        {

            if (tertiaryWeaponPanel != null)
            {
                tertiaryWeaponPanel.gameObject.SetActive(false);
            }

            if (tertiaryWeaponSelected != null)
            {
                tertiaryWeaponSelected.gameObject.SetActive(false);
            }

            if (tertiaryWeaponIcon != null)
            {
                tertiaryWeaponIcon.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Linear scan of weaponSpriteLibrary; the array must be non-null for the foreach.
    /// </summary>
    public Sprite findWeaponSprite(string name){
        foreach(SpriteLibraryEntry obj in weaponSpriteLibrary){
            if(name == obj.name){
                return obj.sprite;
            }
        }
        return null;
    }

}

/// <summary>
/// Inspector pair for the sprite lookup; name defaults to empty rather than null.
/// </summary>
[System.Serializable]
public class SpriteLibraryEntry
{
    public Sprite sprite;
    public string name = string.Empty;
}
