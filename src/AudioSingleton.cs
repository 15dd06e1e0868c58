using UnityEngine;

public class AudioSingleton : MonoBehaviour {

    private void Awake()
    {
        GameObject[] _audioControllerArray = GameObject.FindGameObjectsWithTag("AudioController");
        Logger.Log("Number of AudioControllers: " + _audioControllerArray.Length);
        // The count includes this object. Only one tagged controller is kept; any further copy
        // is destroyed before its AudioController is enabled.
        if(_audioControllerArray.Length > 1)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            GetComponent<AudioController>().enabled = true;
        }
    }
}
