using UnityEngine;
using Velvotra.Pattern;

public class Snakes : MusicFollower
{
    public void PlaySnake(int i)
    {
        Debug.Log("Play snake " + MainManager.Instance.transform.position);
    }
}
