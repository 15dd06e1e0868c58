using UnityEngine;

/// <summary>
/// Moves its object's local position between from and to over duration seconds on the frame
/// loop: PlayForward runs toward to, PlayReverse back toward from, each from the current point, and
/// the tween disables itself at the end.
/// </summary>
public class TweenPositionUGUI : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;

	private float _factor;
	private bool _forward = true;

	public void PlayForward()
	{
		_forward = true;
		enabled = true;
	}

	public void PlayReverse()
	{
		_forward = false;
		enabled = true;
	}

	public void Sample(float factor, bool isFinished)
	{
		_factor = Mathf.Clamp(factor, 0f, 1f);
		transform.localPosition = Vector3.Lerp(from, to, _factor);
	}

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		float factor = _forward ? _factor + step : _factor - step;
		Sample(factor, false);
		if ((_forward && _factor >= 1f) || (!_forward && _factor <= 0f))
		{
			enabled = false;
		}
	}
}
