/*
 * On start, draws one random value and enables each effect whose chance exceeds it while disabling
 * the others, so any effect with a higher chance is on whenever a lower one is.
 */
using UnityEngine;

public class Weather : MonoBehaviour 
{
    public WeatherData[] possibleEffects;

	// Use this for initialization
	void Start () 
    {
        float chanceToEnable = Random.value;

        if (possibleEffects != null && possibleEffects.Length > 0)
        {
            foreach (WeatherData data in possibleEffects)
            {
                if (data != null)
                {
                    // With a roll of 0.3, an effect with chance 0.5 turns on and one with 0.2
                    // turns off; chance 0 never turns on.
                    if (chanceToEnable < data.chance)
                    {
                        data.enableObjects.SetActive(true);
                    }
                    else
                    {
                        data.enableObjects.SetActive(false);
                    }
                }
            }
        }
	}
	
}

/// <summary>
/// Pairs one object to toggle with its chance, compared against a single shared roll from 0 to 1.
/// </summary>
[System.Serializable]
public class WeatherData
{
    public GameObject enableObjects;

    public float chance;
}
