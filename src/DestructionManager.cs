using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Use this class to batch deletions outside of the calling code.
// Simply add the object's GameObject to the objsToDestroy list, and all objects in this list will get destroyed
// 	on the next Update.
public class DestructionManager : MonoBehaviour 
{
	private static DestructionManager _instance;
	
	public List<GameObject> objsToDestroy = new List<GameObject>();

	private DestructionManager()
	{
	}
	
	public static DestructionManager Instance 
	{
		get
		{
			if (_instance == null) 
			{
				GameObject newObj = new GameObject();
				newObj.name = "_DestructionManager";
				_instance = newObj.AddComponent<DestructionManager>();
			}
			return _instance;
		}
	}
	
	public void Create(){}
	
	void Update()
	{
		// Null entries, such as objects destroyed elsewhere, are skipped. The whole list is
		// cleared after each frame.
		for (int i = 0; i < objsToDestroy.Count; i ++)
			if (objsToDestroy[i] != null)
				Destroy(objsToDestroy[i]);
		objsToDestroy.Clear();
	}

	public void MarkForDestruction(GameObject objToDestroy)
	{
		objsToDestroy.Add(objToDestroy);
	}

	public void MarkForDestruction(GameObject objToDestroy, float delay)
	{
		StartCoroutine( ActivateMark(objToDestroy, delay) );
	}

	IEnumerator ActivateMark (GameObject objToDestroy, float delay)
	{
		// The object is only queued after the delay, so its destruction happens on the first
		// Update after that.
		yield return new WaitForSeconds(delay);
		objsToDestroy.Add(objToDestroy);
	}
}
