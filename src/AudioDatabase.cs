/*
 * Stores per-level music and effect track names in a ScriptableObject asset that AudioAssets loads
 * lazily from Resources and caches in a static field. GetGameLevelTracks returns the first entry
 * whose levelName matches exactly, or logs and returns null.
 */
using UnityEngine;

[System.Serializable]
public class AudioGameLevels
{
    public string levelName;
    public string[] baseLevelTracks;
    public string[] levelEffectTracks;
}

public class AudioDatabase : ScriptableObject
{
    [SerializeField]
    private AudioGameLevels[] _audioTrack = new AudioGameLevels[0];
    public static AudioDatabase _audioDataBase;

    
    private static readonly string _audioDataPath = "Audio/AudioData/" + typeof(AudioDatabase);

    public static AudioDatabase AudioAssets
    {
        get
        {
            if(_audioDataBase == null)
            {
                // If no asset of this type exists at that path, the cache stays null and each
                // access tries the load again.
                _audioDataBase = Resources.Load(_audioDataPath) as AudioDatabase;
            }
            return _audioDataBase;
        }
    }

    public AudioGameLevels GetGameLevelTracks(string levelName)
    {
        for(int i = 0; i < _audioTrack.Length; i++)
        {
            if(levelName == _audioTrack[i].levelName)
            {
                return _audioTrack[i];
            }
        }
        Logger.Log("Could not find audio tracks for level: " + levelName);
        return null;
    }

}
