/*
 * Zombie variant whose AI can be frozen through freezeAI. On death it hides its rig, plays each
 * non-null death effect, deactivates, tells the zombie manager, and schedules its release one
 * second later. Its deactivation only disables the collider.
 */
using UnityEngine;

public class Chicken : Zombie
{

	public bool freezeAI = false;
	public AnimationClip run1;
	public AnimationClip run2;

	protected override void Start ()
	{
		base.Start ();
		if(asm.states.Length > 1 && asm.states[1] != null && run1 != null && run2 != null)
		{
			Logger.LogError("ASM REFACTOR ISSUE - FIX!");
		}
	}

	protected override void Update()
	{
		if(freezeAI)
		{
			Logger.LogError("ASM REFACTOR ISSUE - FIX!");
			return;
		}

		base.Update();
	}

	protected override void DoKill()
	{
		rigObject.SetActive(false);
		
		for(int i = 0; i < onDeathEffects.Length; i++)
		{
			if(onDeathEffects[i] != null)
				GameManager.SceneInstance.PlayEffect(ref onDeathEffects[i]);
		}

		// do this one, it should have the animation lock tied to it
		Deactivate();

		ZombieManager.SceneInstance.NotifyDead(this);
		
		CoroutineManager.Instance.StartCoroutine(ReleaseAfterDeath(1f));
	}

	protected override void DoDeactivate()
	{
		GetComponent<Collider>().enabled = false;
	}
}
