/*
 * Trigger volume that sets the player's health to zero when the player's own GameObject enters;
 * any other collider is ignored.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

[RequireComponent(typeof(BoxCollider))]
public class KillBox : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject == GameManager.SceneInstance.playerController.gameObject)
        {
            GameManager.SceneInstance.playerController.Health = 0;
        }
    }
}
