/*
 * Holds inspector settings: an item name, a boss level name and an object list; Start does
 * nothing.
 */
using UnityEngine;

public class DestroyBossKeyInteractable : MonoBehaviour 
{
    public string itemName = "Item Name";
    public string bossLevelName = "TropicoBoss";

    public GameObject[] objects = new GameObject[0];

	// Use this for initialization
	void Start () 
    {
	
	}
	
}
