/*
 * On Awake, a game level pauses the "Music" track if it is playing; any other scene unpauses
 * paused music or, when music is neither paused nor playing, starts "Music". The pause and unpause
 * calls both pass 3.0.
 */
using UnityEngine;

public class BackgroundAudio : MonoBehaviour {

    public bool isGameLevel;

    private void Awake()
    {
        if (isGameLevel)
        {
            if (AudioController.IsPlaying("Music"))
            {
                AudioController.PauseMusic(3.0f);
            }
        }
        else
        {
            if (AudioController.IsMusicPaused())
            {
                AudioController.UnpauseMusic(3.0f);
            }
            else if (!AudioController.IsPlaying("Music"))
            {
                AudioController.PlayMusic("Music");
            }
        }
    }
}
