/*
 * Fades this GameObject's alpha with TweenAlpha and toggles its collider along with it: FadeIn
 * enables the collider at once, and FadeOut disables it at once or, when delayColliderFade is set,
 * after the tween's onFinished fires.
 */
using UnityEngine;

/// <summary>
/// Guarantees that the GetComponent&lt;Collider&gt;() calls below find a collider.
/// </summary>
[RequireComponent (typeof(BoxCollider))]
public class FadeSpriteControl : MonoBehaviour {

	public void FadeIn(float fadeTime = 0.5f)
	{
        TweenAlpha.Begin(gameObject, fadeTime, 1f);
		GetComponent<Collider>().enabled = true;
	}
	
	public void FadeOut(float fadeTime = 0.5f)
	{
		FadeOut(fadeTime, false);
	}

	public void FadeOut(float fadeTime, bool delayColliderFade)
	{
		if(delayColliderFade)
		{
            TweenAlpha.Begin(gameObject, fadeTime, 0f).onFinished.Add(new EventDelegate(this, "SetColliderDisabled"));
		}
		else
		{
            TweenAlpha.Begin(gameObject, fadeTime, 0f);
			GetComponent<Collider>().enabled = false;
		}
	}
	
	/// <summary>
	/// Invoked by name through EventDelegate, so it must keep this name and stay public.
	/// </summary>
	public void SetColliderDisabled()
	{
		gameObject.GetComponent<Collider>().enabled = false;
	}
}
