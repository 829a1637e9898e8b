/*
 * Fires the animator's Rotate trigger in an endless coroutine started at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dolphin : MonoBehaviour
{
    public Animator animator;

    public float firstWait = 1.0f;
    public float minWait = 5.0f;
    public float maxWait = 20.0f;

    void Start ()
    {
        StartCoroutine (Animate ());
    }

    IEnumerator Animate ()
    {
        while (true)
        {
            // firstWait is used once and then zeroed, so every later delay is random between
            // minWait and maxWait. A firstWait of 0 is random from the start.
            float delay = firstWait == 0 ? Random.Range (minWait, maxWait) : firstWait;
            firstWait = 0.0f;
            yield return new WaitForSeconds (delay);
            animator.SetTrigger ("Rotate");
        }
    }
}
