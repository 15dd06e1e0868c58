/*
 * Collects the icon sprites under this object into two lists, one for each UI system, so other
 * scripts can switch individual icons on and off by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class EarnedIconContainer : MonoBehaviour
{

    public List<UISprite> questIcons;
    public List<UnityEngine.UI.Image> questIconsUGUI;
    public EarnedIconContainer()
    {
    }

    void Awake()
    {
        // Only direct children are scanned. A child that carries both component types ends up in
        // both lists. The lists must already exist before Awake, because the code adds to them and
        // never creates them.
        foreach (Transform ch in transform)
        {
            UISprite sIcon = ch.GetComponent<UISprite>();
            if (sIcon != null)
            {
                questIcons.Add(sIcon);
            }

            UnityEngine.UI.Image uIcons = ch.GetComponent<UnityEngine.UI.Image>();
            if (uIcons != null)
            {
                questIconsUGUI.Add(uIcons);
            }
        }
    }
}
