/*
 * Wraps the default clip of the attached Animation component with play, stop and reset calls, and
 * tracks whether a play started here is still running. Update polls the component each frame; once
 * it stops playing, Update clears the flag and raises onAnimationComplete.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour 
{
	private bool _playing = false;
	public bool Playing { get { return _playing; } }

	public System.Action onAnimationComplete;

	void OnEnable()
	{

	}
	
	public void Play()
	{
		// Stopping first makes Play restart the clip from its beginning even when it is already
		// playing.
		GetComponent<Animation>().Stop(GetComponent<Animation>().clip.name);
		GetComponent<Animation>().Play(GetComponent<Animation>().clip.name);
		
		_playing = true;
	}
	
	public void Stop()
	{
		GetComponent<Animation>().Stop(GetComponent<Animation>().clip.name);
		_playing = false;
	}
	
	// A play ends when the clip has run out.
	void Update()
	{
		if (_playing && !GetComponent<Animation>().isPlaying)
		{
			_playing = false;
			if (onAnimationComplete != null)
			{
				onAnimationComplete();
			}
		}
	}
	
	// Resets the Animation as if it never got played.
	public void Reset()
	{
		// Sampling at 0.01 seconds poses the object near the clip's first frame before it is
		// stopped.
		GetComponent<Animation>()[GetComponent<Animation>().clip.name].time = 0.01f;
		GetComponent<Animation>().Sample();
		GetComponent<Animation>().Stop(GetComponent<Animation>().clip.name);
		
		_playing = false;
	}
}
