/*
 * Shows a floating label through either a PlayAnimation or a uGUI Text, and each Play call
 * restarts a show-hold-resume sequence. With an animation, the clip plays briefly, pauses for
 * animDelay, then resumes, and its completion event deactivates the animation's object. Without
 * one, the text stays fully opaque for a while, is handed to TweenAlphaUGUI, and is switched off
 * after animDelay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FloatingTextControl : MonoBehaviour
{
    public PlayAnimation animation;
    public UILabel label;
    public Text uGUIlabel;

    /// <summary>
    /// Whether this instance is currently playing an animation.
    /// </summary>
    public bool Playing
    {
        get
        {
            return animation.Playing;
        }
    }

    public void OnEnable()
    {
        if (animation != null)
        {
            animation.onAnimationComplete += OnAnimationComplete;
        }
        else if (uGUIlabel != null)
        {
            uGUIlabel.gameObject.SetActive(false);
        }
    }

    public void Play(float animDelay = 0)
    {
        // Stopping earlier runs first means a second Play restarts the sequence from full alpha
        // instead of overlapping the one already running.
        StopAllCoroutines();
        StartCoroutine(_Play(animDelay));
    }

    IEnumerator _Play(float animDelay = 0)
    {
        if (animation != null)
        {
            animation.gameObject.SetActive(true);
            animation.Reset();
        }
        if (uGUIlabel != null)
        {
            uGUIlabel.gameObject.SetActive(true);
            Color tempColor = uGUIlabel.color;
            tempColor.a = 1;
            uGUIlabel.color = tempColor;
        }
        if (label != null)
        {
            label.alpha = 1;
        }
        if (animation != null)
        {
            animation.Play();
        }


        // Example with animDelay 2: with an animation, playback stops at 0.1 s and resumes at 2.1
        // s. Without one, TweenAlphaUGUI is started with 2 and 0 at 1.1 s, and the label is
        // switched off at 3.1 s.
        yield return new WaitForSeconds(.1f);
        if (animation != null)
        {
            animation.Stop();
        }
        else
        {
            yield return new WaitForSeconds(1f);
            TweenAlphaUGUI.Begin(gameObject, animDelay, 0f);
        }
        yield return new WaitForSeconds(animDelay);
        if (animation != null)
        {
            animation.Play();
        }
        else
        {
            uGUIlabel.gameObject.SetActive(false);
        }
    }

    public void SetColor(Color color)
    {
        if (label != null)
        {
            label.color = color;
        }
        if (uGUIlabel != null)
        {
            uGUIlabel.color = color;
        }
    }

    public void SetDepth(int depth)
    {
        if (label != null)
        {
            label.depth = depth;
        }
    }

    private void OnAnimationComplete()
    {
        if (animation != null)
        {
            animation.gameObject.SetActive(false);
        }
    }
}
