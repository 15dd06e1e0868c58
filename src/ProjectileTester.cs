/*
 * On keyPress, spawns the prefab half a unit above the player with the prefab's rotation. It then
 * parents the projectile to the player container and resets its local scale. Nothing happens while
 * no prefab is assigned.
 */
using UnityEngine;

public class ProjectileTester : MonoBehaviour {
    public KeyCode keyPress;
    public GameObject prefab;

    void Update()
    {
        if (prefab == null)
            return;

        if (Input.GetKeyDown(keyPress))
        {

            // The offset is Vector3.up * 0.5, so the spawn point is the player's position raised
            // by 0.5 on y.
            GameObject projectileObject = (GameObject)Instantiate(prefab, GameManager.SceneInstance.playerController.transform.position + (Vector3.up * 0.5f), prefab.transform.rotation);
           
            if (projectileObject != null)
            {
                projectileObject.transform.parent = GameManager.SceneInstance.playerContainer.transform;
                projectileObject.transform.localScale = Vector3.one;
            }
        }
    }
}
