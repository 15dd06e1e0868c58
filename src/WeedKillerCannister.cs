/*
 * Lands a thrown weed-killer cannister either when its tween completes or early when it touches a
 * live zombie actor. Landing plays a gas cloud and an area status effect sized to explosionRadius,
 * disables the box collider, deactivates the object and hands it to DestructionManager for removal
 * after one second.
 */
using UnityEngine;
using System;

public class WeedKillerCannister : MonoBehaviour
{
	public CustomizableEffect gasCloud;
	public CustomizableEffect gasCloudAoE;
	
	public GameObject spriteObject;
	
	[HideInInspector]
	public float direction;
	
	public System.Guid uniqueID;
	
	public PixelUnit explosionRadius = new PixelUnit(100);
	
	public float dotDuration = 5.0f;
	public float dotDps = 5f;
	
	private void OnCannisterLand()
	{
		AudioController.Play("WeedKillerSplat");
		
		OnCannisterLand(false);
	}
	
	private void OnCannisterLand(bool earlyLand)
	{
		AudioController.Play("WeedKillerSplat");
		
    	GameManager.SceneInstance.PlayEffect(ref gasCloud, null);

		GameObject obj = GameManager.SceneInstance.PlayEffect(ref gasCloudAoE, null);
		AoeStatusEffect aoe = obj.GetComponent<AoeStatusEffect>();
		aoe.aoeSize = explosionRadius;
		aoe.GenerateCollider();

    	BoxCollider box = gameObject.GetComponent<BoxCollider>();
    	if(box != null)
		{
    		box.enabled = false;
    	}
    	
		if(spriteObject != null)
		{
			spriteObject.transform.position = new Vector3(0, 5000, 0);
		}

		gameObject.SetActive(false);
		DestructionManager.Instance.MarkForDestruction(gameObject, 1.0f);
	}
	
	void OnTriggerEnter(Collider other)
	{		
		if(other.gameObject.activeSelf && other.gameObject.layer == LayerMask.NameToLayer("Zombies") && other.gameObject.GetComponent<Actor>() != null)
		{
	        // The tween is stopped first so it cannot later fire its completion callback and land
	        // the cannister a second time.
	        iTween.Stop(gameObject);
			OnCannisterLand(true);
		}
	}
}
