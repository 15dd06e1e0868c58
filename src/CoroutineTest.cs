/*
 * Pressing P toggles pause by setting Time.timeScale to 0 or 1. Each pause also starts a coroutine
 * that logs after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineTest : MonoBehaviour
{
    private bool paused = false;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            if (paused == true)
            {
                Time.timeScale = 1;
            }
            else
            {
                StartCoroutine(TestCoroutine());
                Time.timeScale = 0;
            }
            paused = !paused;
        }
    }

    private IEnumerator TestCoroutine()
    {
        // WaitForSeconds counts scaled time, so while timeScale is 0 the log only appears after
        // unpausing and five more seconds.
        yield return new WaitForSeconds(5.0f);
        Logger.Log("Waited 5 seconds.");
    }
}
