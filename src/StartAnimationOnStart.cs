using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartAnimationOnStart : MonoBehaviour 
{
    private Animator animator;
    public float delay = 1f;
    public string stateName = "Default";

    // Use this for initialization
    void Start() 
    {
        // Started on CoroutineManager because this object deactivates itself below, which would
        // stop a coroutine running on it.
        CoroutineManager.Instance.StartCoroutine(DelayEnable());

        animator = gameObject.GetComponent<Animator>();
        if (animator != null)
        {
            animator.StopPlayback();
        }

        gameObject.SetActive(false);
    }

    IEnumerator DelayEnable()
    {
        yield return new WaitForSeconds(delay);

        gameObject.SetActive(true);

        if (animator != null)
        {
            animator.Play(stateName);
        }
    }
}
