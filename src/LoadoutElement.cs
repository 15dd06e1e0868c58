using UnityEngine;

// a loadout for the level summary element
public class LoadoutElement : TabMasterElement
{    
    /// <summary>
    /// Each tab keyword is removed and "-didshowtab" appended, so the base class sees the tab as
    /// already chosen.
    /// </summary>
    protected override void _Show(string parameters)
    {
        // If we're supposed to jump to a tab.
        if (parameters.Contains("profile"))
        {
            parameters = parameters.Replace("profile", string.Empty);
            UIController.SceneInstance.ShowTab("Tab_Profile");
            parameters += "-didshowtab";
        }
        if (parameters.Contains("gear"))
        {
            parameters = parameters.Replace("gear", string.Empty);
            UIController.SceneInstance.ShowTab("Tab_Gear");
            parameters += "-didshowtab";
        }

        base._Show(parameters);
    }    
}
