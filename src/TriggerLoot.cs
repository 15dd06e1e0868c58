/*
 * Loot that runs onOpen after opening, and runs onTime every frame once five seconds pass without
 * opening.
 */
using UnityEngine;
using System;

public class TriggerLoot : Loot {
	public Action onOpen;
	public Action onTime;

	private bool hasOpened;

	private float timer;

	public override void Open ()
	{
		hasOpened = true;	
		base.Open ();
		if(onOpen != null) { onOpen(); }
	}

	public void Update () {
		if(hasOpened) { return; }
		if(timer >= 5.0f) {
			if(onTime != null) { onTime(); }
		}else {
			timer += Time.deltaTime;
		}
	}
}
