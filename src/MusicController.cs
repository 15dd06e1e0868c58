/*
 * Controls three music layers, base, mid and epic, which Awake starts together and which are then
 * shaped through exposed mixer volume parameters. Each frame, Update picks the layer set from the
 * GameManager kill streak against midLevelTrigger and epicLevelTrigger. The MusicType setter
 * starts a fade coroutine only when the value changes in play mode, and just stores it in edit
 * mode. The fade moves every layer at one rate that spans unaudibleThreshold to fullVolumeValue in
 * fadeTime seconds, snapping faded-out layers to muteValue, while the nested MusicLevel fades a
 * single AudioSource in ten steps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class MusicController : MonoBehaviour 
{
    public string baseName = "Base";
    public string midName = "Mid";
    public string epicName = "Epic";

    public string baseExposedVariableName = "baseVol";
    public string midExposedVariableName = "midVol";
    public string epicExposedVariableName = "epicVol";

    /// <summary>
    /// Layers at or below this level are treated as silent and are set to muteValue instead of
    /// being lowered further.
    /// </summary>
    public float unaudibleThreshold = -18.0f;

    public float muteValue = -80;

    public AudioMixer mainMixer;

    public enum MusicTypeTest { NONE, BASE, EPIC, MID }

    private static MusicController _sceneInstance;
    private MusicTypeTest _musicType;

    public float fullVolumeValue;
    

    public float fadeTime = 2.5f;


    /// <summary>
    /// With the defaults, a kill streak of 0–4 selects BASE, 5–9 selects MID and 10 or more selects
    /// EPIC.
    /// </summary>
    public int midLevelTrigger = 5;
    public int epicLevelTrigger = 10;

    public static MusicController SceneInstance
    {
        get
        {
            if(_sceneInstance == null)
            {
                GameObject instance = GameObject.FindGameObjectWithTag("MusicController");

                if (instance != null)
                    _sceneInstance = instance.GetComponent<MusicController>();
            }

            return _sceneInstance;
        }
    }

    [ExposeProperty]
    public MusicTypeTest MusicType
    {
        get
        {
            return _musicType;
        }
        set
        {
            // Outside play mode the value is stored without fading, so edits in the editor start
            // no coroutine.
            if (!Application.isPlaying)
            {
                _musicType = value;
                return;
            }

            // ChangeMusicType compares against the old value, so it must run before _musicType is
            // overwritten; reversing these lines would make every change look like no change.
            ChangeMusicType(value);
            _musicType = value;

        }
    }

    public void Awake()
    {
        //base music
        if(!AudioController.IsPlaying(baseName))
            AudioController.Play(baseName);
                

        //mid
        if (!AudioController.IsPlaying(midName))
            AudioController.Play(midName);

        //epic
        if (!AudioController.IsPlaying(epicName))
            AudioController.Play(epicName);

        // _musicType starts as NONE, so this assignment counts as a change and fades the base
        // layer in while the others fade down.
        MusicType = MusicTypeTest.BASE;
    }

    public void Update()
    {
        if (GameManager.SceneInstance.killStreakCount >= epicLevelTrigger)
        {
            //change music type.
            MusicType = MusicTypeTest.EPIC;
        }
        else if (GameManager.SceneInstance.killStreakCount >= midLevelTrigger)
        {
            MusicType = MusicTypeTest.MID;
        }
        else
        {
            MusicType = MusicTypeTest.BASE;
            //revert back to the base music level.
        }
    }


    public void ChangeMusicType(MusicTypeTest type)
    {
        if (type == MusicType)
            return;

        // The fade runs on CoroutineManager rather than on this component, so it is not stopped
        // along with this object.
        CoroutineManager.Instance.StartCoroutine(FadeSwitchTypes(type));
    }

    private IEnumerator FadeSwitchTypes(MusicTypeTest type)
    {
        float baseLevel = 0f;
        float midLevel = 0f;
        float epicLevel = 0f;
        mainMixer.GetFloat(baseExposedVariableName, out baseLevel);
        mainMixer.GetFloat(midExposedVariableName, out midLevel);
        mainMixer.GetFloat(epicExposedVariableName, out epicLevel);
        // The rate below covers the gap from unaudibleThreshold, so a muted layer starts there; a
        // falling one is muted again on the first step.
        baseLevel = Mathf.Max(baseLevel, unaudibleThreshold);
        midLevel = Mathf.Max(midLevel, unaudibleThreshold);
        epicLevel = Mathf.Max(epicLevel, unaudibleThreshold);

        //up to down to get total gap.
        float valumeIncrement = (fullVolumeValue - unaudibleThreshold) / fadeTime;
        float timer = 0f;
        // Stops after fadeTime seconds of frame time, whether or not each layer has reached its
        // end value.
        while (timer < fadeTime)
        {
            // Each case raises the layers it keeps toward fullVolumeValue, clamping once they
            // reach it, and lowers the others until they pass unaudibleThreshold, then mutes them;
            // EPIC keeps all three layers, MID keeps base and mid, BASE keeps only base, and NONE
            // keeps none.
            switch (type)
            {
                case MusicTypeTest.NONE:
                    if (baseLevel > unaudibleThreshold)
                        baseLevel -= valumeIncrement * Time.deltaTime;
                    else
                        baseLevel = muteValue;

                    //if mid level is playing,
                    if (midLevel > unaudibleThreshold)
                        midLevel -= valumeIncrement * Time.deltaTime;
                    else
                        midLevel = muteValue;


                    //if epic is playing
                    if (epicLevel > unaudibleThreshold)
                        epicLevel -= valumeIncrement * Time.deltaTime;
                    else
                        epicLevel = muteValue;
                    break;
                case MusicTypeTest.BASE:
                    if(baseLevel < fullVolumeValue)
                        baseLevel += valumeIncrement * Time.deltaTime;
                    else
                        baseLevel = fullVolumeValue;

                    if (midLevel > unaudibleThreshold)
                        midLevel -= valumeIncrement * Time.deltaTime;
                    else
                        midLevel = muteValue;

                    if (epicLevel > unaudibleThreshold)
                        epicLevel -= valumeIncrement * Time.deltaTime;
                    else
                        epicLevel = muteValue;
                    break;
                case MusicTypeTest.MID:
                    if (baseLevel < fullVolumeValue)
                        baseLevel += valumeIncrement * Time.deltaTime;
                    else
                        baseLevel = fullVolumeValue;

                    if (midLevel < fullVolumeValue)
                        midLevel += valumeIncrement * Time.deltaTime;
                    else
                        midLevel = fullVolumeValue;

                    if (epicLevel > unaudibleThreshold)
                        epicLevel -= valumeIncrement * Time.deltaTime;
                    else
                        epicLevel = muteValue;
                    break;
                case MusicTypeTest.EPIC:
                    if (baseLevel < fullVolumeValue)
                        baseLevel += valumeIncrement * Time.deltaTime;
                    else
                        baseLevel = fullVolumeValue;

                    if (midLevel < fullVolumeValue)
                        midLevel += valumeIncrement * Time.deltaTime;
                    else
                        midLevel = fullVolumeValue;

                    if (epicLevel < fullVolumeValue)
                        epicLevel += valumeIncrement * Time.deltaTime;
                    else
                        epicLevel = fullVolumeValue;
                    break;
            }
            mainMixer.SetFloat(baseExposedVariableName, baseLevel);
            mainMixer.SetFloat(midExposedVariableName, midLevel);
            mainMixer.SetFloat(epicExposedVariableName, epicLevel);
            // Waits for the end of the frame and then adds that frame's deltaTime, so the three
            // mixer values change once per frame.
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Fades one AudioSource toward a target volume in ten equal steps on CoroutineManager; Fading
    /// stays true until the last step, and Fade calls made in the meantime are ignored rather than
    /// queued.
    /// </summary>
    [System.Serializable]
    public class MusicLevel
    {
        public AudioSource source;

        private bool _fading = false;

        public bool Fading { get { return _fading; } }

		public void Fade(float targetVol, float time)
        {
            if (!_fading)
            {
                _fading = true;
                CoroutineManager.Instance.StartCoroutine(_Fade(targetVol, time));
            }
        }
        private IEnumerator _Fade(float targetVol, float time = 1.0f)
        {
            float timeIncrement = time / 10.0f;
            // Going from volume 1 to 0 over 1 s, each step lowers the volume by 0.1 and waits 0.1
            // s of scaled time; the final assignment removes rounding drift.
            float volIncrement = (targetVol - source.volume) / 10.0f;

            for (int i = 0; i < 10; i++)
            {
                source.volume += volIncrement;
                yield return new WaitForSeconds(timeIncrement);
            }

            source.volume = targetVol;
            _fading = false;
        }
    }
}
