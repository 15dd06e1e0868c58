/*
 * Spawns prefab where this object was when it is destroyed, under the same parent, with the
 * prefab's rotation and unit local scale.
 */
using UnityEngine;

public class InstantiateOnDeath : MonoBehaviour {

    public GameObject prefab;
    
    private void OnDestroy() {
        GameObject g =  (GameObject)Instantiate(prefab, this.transform.position, prefab.transform.rotation);
        g.transform.parent = this.transform.parent;
        g.transform.localScale = Vector3.one;
    }
}
