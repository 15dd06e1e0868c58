using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The revive offer shown when the player dies: a ConfirmationPrompt (yes = revive for gold, no =
/// skip) that also shows the items collected this session. PlayerReviveControl on the same prompt
/// keeps the watch-an-ad option.
/// </summary>
public class RevivalPrompt : ConfirmationPrompt
{
	public Image[] itemImages = new Image[0];

	/// <summary>
	/// Everything that offers an ad revive (the watch button and its buffering label).
	/// </summary>
	public GameObject[] adReviveObjects = new GameObject[0];

	/// <summary>
	/// Fills the item slots in order with the icons of the known items; unknown ids take no slot,
	/// and slots past the last item are hidden.
	/// </summary>
	public void SetItemSprites(string[] items)
	{
		int count = 0;
		for (int i = 0; i < items.Length && count < itemImages.Length; i++)
		{
			ItemData data = ItemDatabase.Asset.GetItemData(items[i]);
			if (data != null)
			{
				itemImages[count].sprite = Resources.Load<Sprite>(data.spriteNameDefault);
				itemImages[count].gameObject.SetActive(true);
				count++;
			}
		}

		for (int i = count; i < itemImages.Length; i++)
		{
			itemImages[i].sprite = null;
			itemImages[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Takes away both ways to revive, leaving only the skip answer.
	/// </summary>
	public void NoRevivesLeft()
	{
		yesButton.SetActive(false);
		foreach (GameObject go in adReviveObjects)
		{
			go.SetActive(false);
		}
	}
}
