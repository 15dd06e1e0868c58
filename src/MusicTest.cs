/*
 * Exposes an output Text field and a public method with an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicTest : MonoBehaviour {
    public Text outputText;

    public void TestIfAudioIsPlaying()
    {
    }
}
