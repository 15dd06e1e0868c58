/*
 * Forces Time.timeScale to the inspector value every frame, replacing other changes.
 */
using UnityEngine;

public class TimescaleDebug : MonoBehaviour
{
    public float Timescale = 1.0f;

    private void Update()
    {
        Time.timeScale = Timescale;
    }
}
