using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the per-rank weapon art and shows the short celebration after a weapon upgrade or a
/// purchase: the display comes up with the image and hides itself after displayTime.
/// </summary>
public class WeaponUpgradeAnimation : MonoBehaviour
{
	private static WeaponUpgradeAnimation _sceneInstance;
	public static WeaponUpgradeAnimation SceneInstance
	{
		get
		{
			if (_sceneInstance == null)
			{
				_sceneInstance = FindObjectOfType<WeaponUpgradeAnimation>();
				if (_sceneInstance == null)
				{
					Logger.LogWarning("Unable to find WeaponUpgradeAnimation!");
				}
			}
			return _sceneInstance;
		}
	}

	/// <summary>
	/// Rank art named by the lowercase weapon name plus the rank, e.g. "machete2".
	/// </summary>
	public Sprite[] weaponRankImages = new Sprite[0];

	public GameObject display;
	public Image displayImage;
	public Text displayLabel;
	public float displayTime = 2f;

	/// <summary>
	/// Returns null when there is no art of that name.
	/// </summary>
	public Sprite GetWeaponRankImage(string imageName)
	{
		foreach (Sprite sprite in weaponRankImages)
		{
			if (sprite != null && sprite.name == imageName)
			{
				return sprite;
			}
		}
		return null;
	}

	public void ShowWeaponUpgrade(string weaponName, int rank)
	{
		Show(GetWeaponRankImage(weaponName.ToLower() + rank), weaponName.ToUpper() + " RANK " + rank);
	}

	public void HighlightItem(Sprite sprite)
	{
		Show(sprite, string.Empty);
	}

	private void Show(Sprite sprite, string text)
	{
		displayImage.sprite = sprite;
		displayLabel.text = text;
		display.SetActive(true);

		StopAllCoroutines();
		StartCoroutine(HideOnDelay(displayTime));
	}

	IEnumerator HideOnDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		display.SetActive(false);
	}
}
