/*
 * Forces the game manager's kill streak count to numKills every frame while active.
 */
using UnityEngine;

public class KillStreakIncrease : MonoBehaviour
{
    public int numKills = 75;
    private void Update()
    {
        GameManager.SceneInstance.killStreakCount = numKills;
    }
}
