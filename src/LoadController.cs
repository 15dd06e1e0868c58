/*
 * Runs a looping label animation alongside the load sequence. The load waits for the connector's
 * database update and its Working flag to clear before it calls StartLoading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadController : MonoBehaviour {

    public UnityDataConnector databaseConnector;
    public LoadingManager loadManager;
    public UILabel LoadingLabel;

    float animDelay = 0.3f;

    void Start()
    {
        StartCoroutine(AnimateLoadingText());
        StartCoroutine(LoadData());
    }

    public IEnumerator LoadData()
    {
        yield return StartCoroutine(databaseConnector.UpdateAllLocalDatabases());
        
        while (databaseConnector.Working == true)
            yield return null;

        loadManager.StartLoading();

    }

   


    public IEnumerator AnimateLoadingText()
    {
        yield return new WaitForSeconds(animDelay);

        // Resets once the text reaches ten characters, so "LOADING..." wraps back to one dot.
        if (LoadingLabel.text.Length >= 10)
        {
            LoadingLabel.text = "LOADING.";
        }
        else
        {
            LoadingLabel.text += ".";
        }
        // Schedules the next step, so the dots keep cycling for as long as the coroutine runs.
        StartCoroutine(AnimateLoadingText());
    }


}
