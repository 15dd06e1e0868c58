/*
 * A serializable setting that recolors a set of UI Text labels to one of two colors, so an element
 * can show whether it is selected.
 */
using UnityEngine;

[System.Serializable]
public class FontColorSwap
{
    // Exposed Fields
    public UnityEngine.UI.Text[] fontsToSwap;
    public Color selectedColor = Color.black;
    public Color deselectedColor = Color.white;

    // Public Methods
    public void SetSelected(bool selected) 
    {
        // Both branches walk the same array and differ only in the color they assign. A null array
        // changes nothing.
        if (selected)
        {
            if (fontsToSwap != null)
            {
                for (int i = 0; i < fontsToSwap.Length; i++)
                {
                    fontsToSwap[i].color = selectedColor;
                }
            }
        }
        else
        {
            if (fontsToSwap != null)
            {
                for (int i = 0; i < fontsToSwap.Length; i++)
                {
                    fontsToSwap[i].color = deselectedColor;
                }
            }
        }
    }
}
