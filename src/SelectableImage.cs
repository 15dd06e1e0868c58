/*
 * Switches a Unity UI Image between a selected and a deselected sprite. Awake takes the Image from
 * the same GameObject, which replaces any Image set in the Inspector.
 */
using UnityEngine;

using UnityEngine.UI;


public class SelectableImage : MonoBehaviour
{
	public Image image;
	
	public Sprite selectedSprite;
	public Sprite deselectedSprite;
	
	public void SetSelected(bool selected)
	{
		if(image == null)
			Debug.Log("null image");
		if(deselectedSprite == null)
			Debug.Log("null deselected");
		if(selectedSprite == null)
			Debug.Log("null selected");
		
		if(selected)
			image.sprite = selectedSprite;
		else
			image.sprite = deselectedSprite;
	}
	
	void Awake()
	{
		image = gameObject.GetComponent<Image>();
	}

	void Update() 
	{
		
	}
}
