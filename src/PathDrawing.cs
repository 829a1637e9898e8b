/*
 * Holds inspector settings for an animator clip, a path id, a speed color gradient and MaxSpeed,
 * while OnDrawGizmos draws nothing.
 */
using UnityEngine;

public class PathDrawing : MonoBehaviour
{
    public Animator animator;
    public string animationClipName;

    AnimationClip _animationClip;

    public string animationPathId = string.Empty;

    public Gradient speedColors;

    public float MaxSpeed = 6.0f;

    void OnDrawGizmos ()
    {
    }
}
