using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Comparer. Used for sorting raycast hits
/// </summary>
public class RaycastSorter : System.Collections.IComparer 
{
	/// <summary>
	/// Compare the specified a and b only on their distances.
	/// </summary>
	/// <param name='a'>
	/// A.
	/// </param>
	/// <param name='b'>
	/// B.
	/// </param>
    public int Compare(System.Object a, System.Object b)
    {
        RaycastHit A = (RaycastHit)a;
        RaycastHit B = (RaycastHit)b;
        // Hits with a shorter distance sort first. The arguments must be boxed RaycastHit values,
        // or the cast throws.
        return A.distance.CompareTo(B.distance);
    }
}

/// <summary>
/// Game object distance sorter.
/// </summary>
public class GameObjectDistanceSorter : System.Collections.IComparer
{
	public GameObject sourceObject = null;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GameObjectDistanceSorter"/> class.
	/// </summary>
	/// <param name='source'>
	/// Source.
	/// </param>
	public GameObjectDistanceSorter(GameObject source)
	{
		sourceObject = source;
	}
	
	/// <summary>
	/// Compare the specified a and b.
	/// </summary>
	/// <param name='a'>
	/// A.
	/// </param>
	/// <param name='b'>
	/// B.
	/// </param>
    public int Compare(System.Object a, System.Object b)
    {
        GameObject A = (GameObject)a;
        GameObject B = (GameObject)b;

		// Vector2 drops z, so only x and y distance to the source decide the order, nearest first.
		float distA = Vector2.Distance(sourceObject.transform.position, A.transform.position);
		float distB = Vector2.Distance(sourceObject.transform.position, B.transform.position);
		
		return distA.CompareTo(distB);
    }
}
