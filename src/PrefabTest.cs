/*
 * On the trigger key, spawns the prefab at this object's position with the prefab's rotation and
 * parents it under prefabParent.
 */
using UnityEngine;

public class PrefabTest : MonoBehaviour {
    public KeyCode trigger;
    public GameObject prefab;
    public GameObject prefabParent;
    void Update()
    {
        if(Input.GetKeyDown(trigger))
        {
            GameObject prefabInstance = (GameObject)Instantiate(prefab, transform.position, prefab.transform.rotation);

            prefabInstance.transform.parent = this.prefabParent.transform;
            // Assigning parent keeps the world scale by changing the local scale, so the local
            // scale is reset to one afterwards.
            prefabInstance.transform.localScale = Vector3.one;
        }
    }
}
