/*
 * Delays UI transitions with coroutines. ShowDelayed activates the parent object and shows this
 * element after one second, and HideDelay shows otherUIElement once otherTween's duration has
 * passed.
 */
using UnityEngine;
using System.Collections;

public class CharacterElement : UIElement 
{
	public UIElement otherUIElement;
	public TweenPosition otherTween;
	public GameObject parentUIElement; 
	private bool scheduled;
	public void ShowDelayed()
	{
		scheduled = true;
		StartCoroutine(_ShowDelayed(1.0f));
	}
	
	private IEnumerator _ShowDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);
		parentUIElement.SetActive(true);
		scheduled = false;
		Show();
	}
	
	public void HideDelay()
	{
		tween = otherTween;
		StartCoroutine(_HideDelayed(tween.duration));
	}
	
	private IEnumerator _HideDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);
		otherUIElement.Show ();
	}
}
