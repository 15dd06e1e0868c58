/*
 * On start, adds each name in dropNames to the game manager's session items, passing true for
 * each.
 */
using UnityEngine;

public class AutoDropper : MonoBehaviour {
    public string[] dropNames;

    void Start()
    {
        foreach(string name in dropNames)
        {
            GameManager.SceneInstance.AddSessionItem(name, true);
        }    
    }
}
