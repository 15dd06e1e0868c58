/*
 * On Awake, loops over backGroundEffects without acting on any entry, then raises
 * AudioEvents.BGLevelEffect so that registered level-effect handlers run.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGEffectSubscription : MonoBehaviour {

    public List<GameObject> backGroundEffects;

    private void Awake()
    {
        SubscribeBGEffects();
        AudioEvents.BGLevelEffect();
    }

    private void SubscribeBGEffects()
    {
        for(int i = 0; i < backGroundEffects.Count; i++)
        {
        }   
    }

    private void Destory()
    {
        for(int i = 0; i < backGroundEffects.Count; i++)
        {
        }  
    }
}
