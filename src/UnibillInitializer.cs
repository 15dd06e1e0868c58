using UnityEngine;

/// <summary>
/// Both Start and OnApplicationPause are empty, so this component does nothing.
/// </summary>
public class UnibillInitializer : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
	    
	}

    
    void OnApplicationPause(bool pauseStatus)
    {
    }
	
}
