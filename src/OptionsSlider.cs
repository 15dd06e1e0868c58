/*
 * Ties a UISlider to one saved option chosen by sliderType. Awake loads the stored value into the
 * slider, and the FX case also pushes it to the SFX category. A click through DoEffect flips
 * on/off options between 0 and 1, and OnValueChange writes the slider value back to
 * DataManager.Options and, for music and FX, to the AudioController category volume rather than to
 * a mixer.
 */
using UnityEngine;

public class OptionsSlider : GUIButton
{

    public enum SliderType { MUSIC, FX, VIBRATION, AUTOLOOT }
    
    public UISlider slider;
    public SliderType sliderType;

    private float baseInit = 1f;
    private float midInit = 1f;
    private float epicInit = 1f;

    //Awake is called before Start
    private void Awake()
    {
        switch (sliderType)
        {

            case SliderType.MUSIC:
                // The music case only sets the slider; the Music category volume is changed here
                // only through OnValueChange.
                slider.value = DataManager.Options.musicVolume;

                break;
            case SliderType.FX:

                if (AudioController.GetCategory("SFX") != null)
                {
                    AudioController.GetCategory("SFX").Volume = DataManager.Options.soundFXVolume;
                }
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
                // Any value other than exactly 1 flips to 1, so 0.5 becomes 1 and 1 becomes 0.
                slider.value = slider.value == 1 ? 0 : 1;
                break;
            case SliderType.AUTOLOOT:
                slider.value = slider.value == 1 ? 0 : 1;
               break;
        }
        
    }

    public void OnValueChange()
    {
        switch (sliderType)
        {

            case SliderType.MUSIC:
                DataManager.Options.musicVolume = slider.value;
                // A missing Music category still saves the new value, just without changing what
                // is heard.
                if (AudioController.GetCategory("Music") != null)
                {
                    AudioController.GetCategory("Music").Volume = DataManager.Options.musicVolume;
                }

                break;
            case SliderType.FX:
                DataManager.Options.soundFXVolume = slider.value;
                if (AudioController.GetCategory("SFX") != null)
                {
                    AudioController.GetCategory("SFX").Volume = DataManager.Options.soundFXVolume;
                }

                break;
            case SliderType.VIBRATION:
                // Only an exact 1 counts as on; any other slider value turns the option off.
                DataManager.Options.vibrationOn = slider.value == 1? true : false;
                break;

            case SliderType.AUTOLOOT:
                DataManager.Options.autoLootOn = slider.value == 1 ? true : false;
                break;
        }
    }
}
