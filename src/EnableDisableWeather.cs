/*
 * On Awake, turns on at most one randomly picked weatherFX object and turns off all the others.
 */
using System;
using UnityEngine;

public class EnableDisableWeather : MonoBehaviour {

    public GameObject[] weatherFX;
    
    private void Awake() {
        // With 3 effects the value floors to 0 to 3, and 3 leaves every effect off.
        int weatherChance = Mathf.FloorToInt(UnityEngine.Random.value * (weatherFX.Length + 1));
        foreach (GameObject f in weatherFX) f.SetActive(false);
        if (weatherChance < weatherFX.Length) {
            weatherFX[weatherChance].SetActive(true);
        }
    }
}
