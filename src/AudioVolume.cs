/*
 * On Start, copies the saved music and effects volumes into the mixer's exposed mxVol and sfxVol
 * parameters, then starts the music playlist.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioVolume : MonoBehaviour {

    //this class sets an on scene world audioMixer volume to the audio controller.

    public AudioMixer mainMixer;

    void Start()
    {
        Debug.Log("DataManager.Options null?" + (DataManager.Options == null) );
        Debug.Log("mainMixer null?" + (mainMixer == null));
        // Anything at or below -18 is sent as -80: a saved -18 becomes -80, while a saved -17.5
        // stays -17.5.
        if (DataManager.Options.musicVolume > -18)
        {
            mainMixer.SetFloat("mxVol", DataManager.Options.musicVolume);
        }
        else
        {
            mainMixer.SetFloat("mxVol", -80);
        }

        if (DataManager.Options.soundFXVolume > -18)
        {
            mainMixer.SetFloat("sfxVol", DataManager.Options.soundFXVolume);
        }
        else
        {
            mainMixer.SetFloat("sfxVol", -80);
        }
        AudioController.PlayMusicPlaylist();
    }
}
