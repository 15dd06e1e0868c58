using UnityEngine;

/// <summary>
/// Fades its object's uGUI graphics in (to shownAlpha) or out (to hiddenAlpha) with TweenAlphaUGUI.
/// </summary>
public class TweenAlphaController : MonoBehaviour
{
	public float hiddenAlpha = 0f;
	public float shownAlpha = 1f;

	public void BeginForward(float duration)
	{
		TweenAlphaUGUI.Begin(gameObject, duration, shownAlpha);
	}

	public void BeginReverse(float duration)
	{
		TweenAlphaUGUI.Begin(gameObject, duration, hiddenAlpha);
	}
}
