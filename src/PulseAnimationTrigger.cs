/*
 * Public Idle and Pulse methods set the matching animator triggers, so events or other scripts can
 * switch between the two animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PulseAnimationTrigger : MonoBehaviour
{
    public Animator animator;

    public void Idle ()
    {
        animator.SetTrigger ("Idle");
    }

    public void Pulse ()
    {
        animator.SetTrigger ("Pulse");
    }

    IEnumerator Test ()
    {
        while (true)
        {
            yield return new WaitForSeconds (3);
            Pulse ();
        }
    }
}
