using UnityEngine;

public class AudioLevelFX : SceneAudio {                          

    //class that has level specific effects that are coded into the script by default set on by default.

    public bool isConstantEvent = false;

    /// <summary>
    /// isConstantEvent takes precedence and loops. Otherwise the sound plays once, and is stopped
    /// after a set time only when isStopAfterSeconds is set.
    /// </summary>
    private void Start()
    {
        if(isConstantEvent)
        {
            StartCoroutine(SoundLoop());
        }
        else if(isStopAfterSeconds)
        {
            PlaySound();
            StopAfterSeconds();
        }
        else
        {
            PlaySound();
        }
    }
}
