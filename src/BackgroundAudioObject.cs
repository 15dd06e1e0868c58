/*
 * Each frame, sets the attached AudioSource volume to the SFX category volume times initialVolume
 * (for example, 0.5 × 0.8 = 0.4), and skips the frame while the controller, source or category is
 * missing.
 */
using UnityEngine;

public class BackgroundAudioObject : MonoBehaviour {

    public float initialVolume;
    AudioSource source;

	// Use this for initialization
	void Start () {
        source = gameObject.GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
	    if(AudioController.Instance != null && source != null)
        {
            AudioCategory sfxCategory = AudioController.Instance._GetCategory("SFX");
            if (sfxCategory != null)
            {
                source.volume = sfxCategory.Volume * initialVolume;
            }
        }
	}
}
