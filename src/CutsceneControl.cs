/*
 * Plays a cutscene as a timed slideshow. PlayCutscene loads the frame textures from
 * CutsceneDatabase, then a coroutine shows each frame for frameTime seconds and briefly flashes
 * the next button after each wait. Skip stops every running coroutine and restarts the slideshow
 * at the frame after the current one, so skipping from the last frame only raises
 * onCutsceneComplete. When _frames is null, the event is raised at once.
 */
using System;
using System.Collections;

using UnityEngine;

using Holoville.HOTween;

public class CutsceneControl : GenericMenuControl
{
	private string _activeCutsceneName = string.Empty;
	private Texture2D[] _frames;

	public event Action onCutsceneComplete;

	public float frameTime = 2.5f;
	public float buttonPressTime = 0.25f;

	public UITexture frame;
	public UIImageButtonSelected nextButton;
	public UIImageButtonSelected skipButton;
	public UIImageButtonSelected backButton;

	/// <summary>
	/// Index of the frame on screen; it is -1 until a frame shows, so an early Skip starts at frame
	/// 0.
	/// </summary>
	private int _index = -1;

	public void PlayCutscene( string cutsceneName )
	{
		LoadTextures(cutsceneName);
		StartCoroutine(ShowCutscene());
	}

	public void SetAllowSkip( bool allow )
	{
		skipButton.gameObject.SetActive(allow);
	}

	public void SetAllowBack( bool allow )
	{
		backButton.gameObject.SetActive(allow);
	}

	void LoadTextures( string cutsceneName )
	{
		// When no data is found, the name and frames of the previous cutscene stay in place.
		CutsceneData cutsceneData = CutsceneDatabase.Asset.GetCutsceneData(cutsceneName);
		if (cutsceneData != null)
		{
			_activeCutsceneName = cutsceneName;
			_frames = cutsceneData.GetCutsceneTextures();
		}
	}

	/// <summary>
	/// -1 plays from the start, an index inside the array plays from there, and an index at or past
	/// the end only raises completion; any other negative index ends without raising it.
	/// </summary>
	IEnumerator ShowCutscene( int index = -1 )
	{
		if (_frames != null)
		{
			if (index >= 0 && index < _frames.Length)
			{
				// Show textures from given inex
				for (int i = index; i < _frames.Length; ++i )
				{
					_index = i;
					frame.mainTexture = _frames[i];
					frame.Update();

					yield return new WaitForSeconds(frameTime);
					// The flash starts after every frame's wait, the last one included, right
					// before completion fires.
					StartCoroutine(PressButton());
				}

				if (onCutsceneComplete != null)
				{
					onCutsceneComplete();
				}
			}
			else if (index == -1)
			{
				// Show textures from start
				for (int i = 0; i < _frames.Length; ++i)
				{
					_index = i;
					frame.mainTexture = _frames[i];
					frame.Update();

					yield return new WaitForSeconds(frameTime);
					StartCoroutine(PressButton());
				}

				if (onCutsceneComplete != null)
				{
					onCutsceneComplete();
				}
			}
			else if (index >= _frames.Length)
			{
				// We are at the end, call complete
				if (onCutsceneComplete != null)
				{
					onCutsceneComplete();
				}
			}
		}
		else
		{
			if (onCutsceneComplete != null)
			{
				onCutsceneComplete();
			}

			yield break;
		}
	}

	IEnumerator PressButton()
	{
		nextButton.SetSelected(true);
		yield return new WaitForSeconds(buttonPressTime);
		nextButton.SetSelected(false);
	}

	public void Skip()
	{
		// Stopping all coroutines ends both the current frame wait and any button flash in
		// progress.
		StopAllCoroutines();
		// With 4 frames and frame 3 showing, _index + 1 is 4, so ShowCutscene only raises
		// onCutsceneComplete.
		StartCoroutine(ShowCutscene(_index + 1));
	}
}
