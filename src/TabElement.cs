using UnityEngine;

/// <summary>
/// One tab page of a TabMasterElement. UIController finds tabs by the "Tab_" name prefix.
/// </summary>
public class TabElement : UIElement
{
}
