/*
 * Turns the scene kill count into a decaying streak: kills gained since the last frame add to
 * killStreak and reset the idle timer. After decayStartThreshold idle seconds, the streak loses
 * one every decaySpeed seconds and never goes below zero. With the defaults, a streak of 6
 * followed by 5 quiet seconds drops to about 4.
 */
using UnityEngine;

public class InteractiveMusicKillCounter : MonoBehaviour {

    public int midLevelTrigger = 5;
    public int epicLevelTrigger = 10;

    public float decayStartThreshold = 4;
    public float decaySpeed = 0.5f;
    

    public int killStreak = 0;
    private float timer = 0f;
    private float decayTimer = 0f;
    private int previousKillCount = 0;

    void Update()
    {
        if(GameManager.SceneInstance != null)
        {
            if( GameManager.SceneInstance.killCount > previousKillCount)
            {
                killStreak += (GameManager.SceneInstance.killCount - previousKillCount);
                timer = 0.0f;
            }
            else
            {
                timer += Time.deltaTime;
                
                if (timer >= decayStartThreshold)
                {
                    //start the decay 
                    decayTimer += Time.deltaTime;

                    if (decayTimer >= decaySpeed && killStreak > 0)
                    {
                        killStreak -= 1;

                        decayTimer = 0f;
                    }
                }
            }

            // A falling kill count adds nothing, since only increases are counted.
            previousKillCount = GameManager.SceneInstance.killCount;
        }
    }

}
