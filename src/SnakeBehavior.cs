/*
 * Shows the snake, activating it first so its animator can take the Slither trigger.
 */
using UnityEngine;

public class SnakeBehavior : MonoBehaviour
{
    public void PlayAnimation()
    {
        gameObject.SetActive(true);
        gameObject.GetComponent<Animator>().SetTrigger("Slither");
    }
}
