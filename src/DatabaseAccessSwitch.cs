/*
 * Half a second after Start, it asks the DatabaseAccess singleton, created on first access, to
 * fetch and apply every tuning table.
 */
#region Using

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#endregion // Using

public class DatabaseAccessSwitch : MonoBehaviour {
	
	#region Create
	void Start () {
		StartCoroutine("Wait");	
	}
	
	private void StartAccess()
	{
		if( DatabaseAccess.AccessInstance != null )
		{
			DatabaseAccess.AccessInstance.AccessData();
		}
	}
	
	private IEnumerator Wait () {
		yield return new WaitForSeconds(0.5f);
		StartAccess();
	}
	#endregion // Create
}
