/*
 * On death, plays each non-null death effect, clears the scene's player decoy reference, hides the
 * object and schedules its release one second later.
 */
using UnityEngine;

public class DecoyActor : Actor {
	protected override void DoKill() {

        for(int i = 0; i < this.onDeathEffects.Length; i++)
            if(this.onDeathEffects[i] != null)
                GameManager.SceneInstance.PlayEffect(ref this.onDeathEffects[i]);

		GameManager.SceneInstance.playerDecoy = null;
        gameObject.SetActive(false);
        CoroutineManager.Instance.StartCoroutine(ReleaseAfterDeath(1.0f));
	}
	
}
