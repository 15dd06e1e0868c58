using UnityEngine;

/// <summary>
/// A panel that owns a set of tab pages. Showing it shows its default tab and hides the other
/// tabs, unless a subclass already showed a tab and said so with "didshowtab" in the parameters.
/// </summary>
public class TabMasterElement : UIElement
{
	public UIElement[] tabs = new UIElement[0];
	public int defaultTab = 0;

	protected override void _Show(string parameters)
	{
		if (parameters.Contains("didshowtab"))
		{
			return;
		}

		for (int i = 0; i < tabs.Length; i++)
		{
			if (i == defaultTab)
			{
				tabs[i].Show(parameters);
			}
			else
			{
				tabs[i].Hide("immediate");
			}
		}
	}
}
