using UnityEngine;
using Velvotra.Pattern;

public class Snakes : MusicFollower
{
    public void PlaySnake(int i)
    {
        // The cue reaches only Snakes, so it hands on to snake i, inactive ones included.
        GetComponentsInChildren<SnakeBehavior>(true)[i].PlayAnimation();
    }
}
