/*
 * Flashes a randomly chosen set of UI sprites and textures. After a random delay it plays the
 * LIGHTNING sound, sets the set's alpha to full, fades it to zero over fadeTime, and then
 * schedules the next flash. The coroutines run on CoroutineManager.Instance rather than on this
 * component. StopLightningLoop does not cut a flash short: the current flash, or one still waiting
 * on its delay, plays out and no new one is queued.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lightning : MonoBehaviour 
{
    public LightningSpriteSet[] lightningSets;

    private bool stopLightningLoop = false;

    public float minLengthBetweenCalls = 1f;
    public float maxLengthBetweenCalls = 5f;

    public float fadeTime = 0.25f;

    void Start() 
    {
        StartLightningLoop();
    }

    public void StartLightningLoop()
    {
        // The delay is a float from Random.Range, so with the defaults any value from 1 to 5
        // seconds is possible.
        CoroutineManager.Instance.StartCoroutine(QueueLightningEffect(Random.Range(minLengthBetweenCalls, maxLengthBetweenCalls)));
    }

    public void StopLightningLoop()
    {
        stopLightningLoop = true;
    }

    IEnumerator QueueLightningEffect(float delay)
    {
        yield return new WaitForSeconds(delay);

        // The set index is floor(Length * Random.value); for example, 3 sets and a value of 0.5
        // give floor(1.5) = 1.
        CoroutineManager.Instance.StartCoroutine(StartLightningEffect(Mathf.FloorToInt(lightningSets.Length * Random.value)));
    }

    IEnumerator StartLightningEffect(int lightningSet)
    {
        AudioController.Play("LIGHTNING");

        foreach (UISprite lightningSprite in lightningSets[lightningSet].lightningSprites)
        {
            // The whole set starts fully visible before the fade begins.
            lightningSprite.alpha = 1f;    
        }
        foreach (UITexture lightningSprite in lightningSets[lightningSet].lightningTextures)
        {
            lightningSprite.alpha = 1f;
        }

        float time = 0f;

        while (time <= fadeTime)
        {
            foreach (UISprite lightningSprite in lightningSets[lightningSet].lightningSprites)
            {
                // Each frame removes deltaTime / fadeTime of alpha; with fadeTime 0.25 and a 1/60
                // s frame that is about 0.067, so the fade lasts about 15 frames.
                lightningSprite.alpha -= Time.deltaTime * (1f / fadeTime);
            }
            foreach (UITexture lightningSprite in lightningSets[lightningSet].lightningTextures)
            {
                lightningSprite.alpha -= Time.deltaTime * (1f / fadeTime);
            }

            yield return new WaitForEndOfFrame();

            time += Time.deltaTime;
        }

        // Per-frame steps rarely land exactly on zero, so the alpha is forced to 0 to leave the
        // set fully hidden.
        foreach (UISprite lightningSprite in lightningSets[lightningSet].lightningSprites)
        {
            lightningSprite.alpha = 0f;
        }
        foreach (UITexture lightningSprite in lightningSets[lightningSet].lightningTextures)
        {
            lightningSprite.alpha = 0f;
        }

        // The flag is checked only once a flash has finished, and this is the only place a new
        // delay is queued.
        if (!stopLightningLoop)
        {
            StartLightningLoop();
        }
        else
        {
            // Clearing the flag lets a later StartLightningLoop call run the loop repeatedly
            // again.
            stopLightningLoop = false;
        }


    }

}

/// <summary>
/// A group of sprites and textures that flash together; the constructor sets both arrays to empty
/// so that the foreach loops skip an unfilled set instead of hitting null.
/// </summary>
[System.Serializable]
public class LightningSpriteSet
{
    public UITexture[] lightningTextures;
    public UISprite[] lightningSprites;

    public LightningSpriteSet()
    {
        this.lightningSprites = new UISprite[0];
        this.lightningTextures = new UITexture[0];
    }
}
