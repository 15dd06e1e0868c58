/*
 * A named float stat that reports each new value to its subscribed observers.
 */
using UnityEngine;

[System.Serializable]
public class GameStat : StatObservable {
    public float value;

    public string name = string.Empty;

	public GameStat(string name)
	{
        this.name = name;
	}

    public void UpdateValue(float value)
    {
        this.value = value;
        NotifyObservers(name, value);
    }

}
