using UnityEngine;

/// <summary>
/// The highlight on the kill streak button of the HUD tray, used by the kill streak tutorial. It
/// lives on the tray button, so SceneInstance is null until that button exists.
/// </summary>
public class HighlightKillcomboButton : MonoBehaviour
{
	public GameObject highlight;

	private static HighlightKillcomboButton _sceneInstance;
	public static HighlightKillcomboButton SceneInstance
	{
		get { return _sceneInstance; }
	}

	void Awake()
	{
		_sceneInstance = this;
	}

	public void ShowButton()
	{
		highlight.SetActive(true);
	}

	public void HideButton()
	{
		highlight.SetActive(false);
	}
}
