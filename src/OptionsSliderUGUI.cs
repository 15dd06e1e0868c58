/*
 * Ties a Unity UI Slider to one saved option, like OptionsSlider, but drives the mixer's exposed
 * mxVol and sfxVol parameters instead of AudioController categories. Awake applies the stored
 * volumes and loads the slider, DoEffect flips on/off options between 0 and 1 on click, and
 * OnValueChange saves the slider value and, for volumes, updates the mixer.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class OptionsSliderUGUI : GUIButton
{

    public enum SliderType { MUSIC, SFX, VIBRATION, AUTOLOOT }
    
    public AudioMixer mainMixer;
	public Slider slider;
    public SliderType sliderType;

    void Awake()
    {
        switch (sliderType)
        {

            case SliderType.MUSIC:
                // Awake writes the stored volume without the -18 cutoff used in OnValueChange, so
                // a saved -20 reaches the mixer as -20 here but as -80 after the slider moves.
                mainMixer.SetFloat("mxVol", DataManager.Options.musicVolume);
                slider.value = DataManager.Options.musicVolume;
                break;
            case SliderType.SFX:
                mainMixer.SetFloat("sfxVol", DataManager.Options.soundFXVolume);
                slider.value = DataManager.Options.soundFXVolume;
                break;

            case SliderType.VIBRATION:
                slider.value = DataManager.Options.vibrationOn ? 1 : 0;
                break;

            case SliderType.AUTOLOOT:
                slider.value = DataManager.Options.autoLootOn ? 1 : 0;
                break;
        }
        
    }

    protected override void DoEffect()
    {
        base.DoEffect();

        switch (sliderType)
        {
            case SliderType.VIBRATION:
                slider.value = slider.value == 1 ? 0 : 1;
                break;
            case SliderType.AUTOLOOT:
                slider.value = slider.value == 1 ? 0 : 1;
               break;
        }
        
    }

    public void OnValueChange()
    {
        Debug.Log("DataManager.Options null?" + (DataManager.Options == null));
        Debug.Log("mainMixer null?" + (mainMixer == null));
        switch (sliderType)
        {

            case SliderType.MUSIC:
                // Values at or below -18 are sent as -80, matching AudioVolume: a slider at -18
                // mutes, and a slider at -17 sets -17.
                if (slider.value > -18)
                {
                    mainMixer.SetFloat("mxVol", slider.value);
                }
                else
                {
                    mainMixer.SetFloat("mxVol", -80);
                }
                // The raw slider value is saved, not -80, so the slider returns to the same
                // position next time.
                DataManager.Options.musicVolume = slider.value;
             break;
            case SliderType.SFX:

                if (slider.value > -18)
                {
                    mainMixer.SetFloat("sfxVol", slider.value);
                }
                else
                {
                    mainMixer.SetFloat("sfxVol", -80);
                }
                DataManager.Options.soundFXVolume = slider.value;
                break;
            case SliderType.VIBRATION:
                DataManager.Options.vibrationOn = slider.value == 1? true : false;
                break;

            case SliderType.AUTOLOOT:
                DataManager.Options.autoLootOn = slider.value == 1 ? true : false;
                break;
        }
    }
}
