using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the alpha of the uGUI graphics on an object and its children from one value to another
/// over duration seconds on the frame loop, then disables itself.
/// </summary>
public class TweenAlphaUGUI : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	/// <summary>
	/// Eases in and out: slow at both ends, steeper in the middle.
	/// </summary>
	public bool steeperCurves;

	private float _elapsed;

	/// <summary>
	/// Starts a fade from the current alpha to alpha, reusing the object's tween if it has one. A
	/// duration of zero or less sets the alpha at once.
	/// </summary>
	public static TweenAlphaUGUI Begin(GameObject go, float duration, float alpha)
	{
		TweenAlphaUGUI tween = go.GetComponent<TweenAlphaUGUI>();
		if (tween == null)
		{
			tween = go.AddComponent<TweenAlphaUGUI>();
		}

		Graphic graphic = go.GetComponentInChildren<Graphic>();
		tween.from = graphic != null ? graphic.color.a : 1f;
		tween.to = alpha;
		tween.duration = duration;
		tween.steeperCurves = false;
		tween._elapsed = 0f;

		if (duration <= 0f)
		{
			tween.Sample(1f);
			tween.enabled = false;
		}
		else
		{
			tween.enabled = true;
		}
		return tween;
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		float factor = Mathf.Clamp(_elapsed / duration, 0f, 1f);
		Sample(factor);
		if (factor >= 1f)
		{
			enabled = false;
		}
	}

	private void Sample(float factor)
	{
		if (steeperCurves)
		{
			factor = factor * factor * (3f - 2f * factor);
		}

		float alpha = from + (to - from) * factor;
		foreach (Graphic graphic in GetComponentsInChildren<Graphic>())
		{
			Color color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}
	}
}
