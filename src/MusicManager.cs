/*
 * On Awake, starts music chosen by three flags and begins a check, repeated every
 * externalAudioCheckFrequency seconds, for music from outside the game. When the result of that
 * check changes, the Music category is muted while outside music plays and set back to the saved
 * musicVolume once it stops.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour {


    public bool Level_Music;
    public bool Menu_Music;
    public bool Boss_Music;
    public float FadeTime = 2.0f;

    public static readonly float externalAudioCheckFrequency = 1.0f;
    public static bool isExternalAudioPlaying = false;

	// Use this for initialization
	void Awake () 
	{
        PlayMusic();
        StartCoroutine(CheckExternalAudioCoroutine());
	}
	
	void Update () 
	{
	}

    private IEnumerator CheckExternalAudioCoroutine()
    {
        CheckExternalAudio();

        // Each run waits and then starts a fresh copy of itself, so the check repeats for as long
        // as this component keeps running coroutines.
        yield return StartCoroutine(Coroutines.WaitForRealSeconds(externalAudioCheckFrequency));

        StartCoroutine(CheckExternalAudioCoroutine());
    }

    private void CheckExternalAudio()
    {
        bool prevVal = isExternalAudioPlaying;

        isExternalAudioPlaying = AudioDetector.IsMusicPlaying();

        if (prevVal != isExternalAudioPlaying)
        {
            if (isExternalAudioPlaying)
            {
                if (AudioController.GetCategory("Music") != null)
                {
                    AudioController.GetCategory("Music").Volume = 0;
                }
            }
            else
            {
                if (AudioController.GetCategory("Music") != null)
                {
                    AudioController.GetCategory("Music").Volume = DataManager.Options.musicVolume;
                }
            }
        }
    }

    /// <summary>
    /// Menu music wins only when Level_Music is off and MenuMusic is not already playing; for
    /// example, with Menu and Level both set and Boss off, nothing starts.
    /// </summary>
    private void PlayMusic()
    {
        //play music

        if (Menu_Music && !Level_Music && !AudioController.IsPlaying("MenuMusic"))
        {
            AudioController.StopMusic(FadeTime);
            AudioController.PlayMusic("MenuMusic");
        }
        else if (Level_Music && !Menu_Music)
        {
                AudioController.StopMusic(FadeTime);
                AudioController.PlayMusicPlaylist();
        }
        else if (Boss_Music)
        {
            AudioController.StopMusic(FadeTime);
            AudioController.PlayMusic("Boss");
        }
    }
}
