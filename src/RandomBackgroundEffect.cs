/*
 * Spawns the prefab as a child of this object, without end, at random intervals between
 * minProcTime and maxProcTime seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomBackgroundEffect : MonoBehaviour 
{
    public GameObject prefab;

    public float minProcTime = 5f;
    public float maxProcTime = 15f;

	// Use this for initialization
	void Start () 
    {
        StartCoroutine(MainEffectLoop());
	}

    IEnumerator MainEffectLoop()
    {
        yield return new WaitForSeconds(Random.Range(minProcTime,maxProcTime));

        // The clone appears at this object's position but keeps the prefab's own rotation.
        var clone = (GameObject)Instantiate(prefab,transform.position,prefab.transform.rotation);
        clone.transform.parent = transform;
        // The scale is reset after parenting so the clone's local scale is one under this object.
        clone.transform.localScale = Vector3.one;

        // Each run starts the next one only after its spawn, giving one pending spawn at a time.
        StartCoroutine(MainEffectLoop());
    }
}
