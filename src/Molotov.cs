/*
 * A thrown object that hits the player: on entering an active "Player"-layer object with a
 * PlayerController it stops its tween, applies a DOT, plays the optional effect, then hides its
 * sprite, deactivates itself and is destroyed after 1 second.
 */
using UnityEngine;

public class Molotov : MonoBehaviour {
	
	public float dotDuration = 5.0f;
	public float dotDps = 5.0f;
    [HideInInspector]
    public float direction = 0f;
    public CustomizableEffect effect;
	public GameObject spriteObject;
    public System.Guid uniqueID;
    
    private void OnMolotovLand()
    {
        if (spriteObject != null)
        {
            spriteObject.transform.position = new Vector3(0f, 5000, 0);
        }
        // A deactivated object gets no further trigger callbacks, so the player is hit once.
        gameObject.SetActive(false);
        DestructionManager.Instance.MarkForDestruction(gameObject, 1f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.activeSelf && other.gameObject.layer == LayerMask.NameToLayer("Player") && other.gameObject.GetComponent<PlayerController>() != null)
        {
            iTween.Stop(gameObject);
            PlayerController pc = other.gameObject.GetComponent<PlayerController>();
            pc.ApplyDOT(dotDuration, dotDps);
            if (effect != null && effect.prefab!=null) {
                GameManager.SceneInstance.PlayEffect(ref effect, null);
            }
			OnMolotovLand();
        }
    }
}
