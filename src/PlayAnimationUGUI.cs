/*
 * Plays, stops and resets the default clip of the attached Animation component, and can swap the
 * atlas and sprite shown by an effect sprite. Update is empty, so the Playing flag changes only
 * through Play, Stop and Reset, and this class never raises onAnimationComplete.
 */
using UnityEngine;

public class PlayAnimationUGUI : MonoBehaviour
{
	private bool _playing = false;
	public bool Playing { get { return _playing; } }
	public System.Action onAnimationComplete;

	public UISprite effectSprite;

	public bool clearSpriteOnStart;

	void OnEnable()
	{
		// With clearSpriteOnStart set, each enable removes the atlas, leaving the sprite without
		// one until SetSprite assigns one.
		if (effectSprite != null)
		{
			if (clearSpriteOnStart == true)
			{
				effectSprite.atlas = null;
			}
		}
	}

	public void SetSprite(UIAtlas atlas, string spriteName)
	{
		// Without an effect sprite the call does nothing.
		if (effectSprite != null)
		{
			effectSprite.atlas = atlas;
			effectSprite.spriteName = spriteName;
		}
	}

	public void Play()
	{
		GetComponent<Animation>().Stop(GetComponent<Animation>().clip.name);
		GetComponent<Animation>().Play(GetComponent<Animation>().clip.name);
		
		_playing = true;
	}

	public void Stop()
	{
		GetComponent<Animation>().Stop(GetComponent<Animation>().clip.name);
		_playing = false;
	}

	void Update()
	{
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
