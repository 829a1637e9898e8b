/*
 * Scrubs an Animator each frame: the BaseMotion Value, from 0 to 1, is used as the normalized time
 * in the named clip on layer 0. When no clip name is given, the name of the controller's first
 * clip is used.
 */
using UnityEngine;

public class AnimationMotionController : BaseMotion
{
    public Animator Animator;
    public string AnimationClipName = string.Empty;

    float _duration;
	
	void Start ()
    {
        if (Animator == null)
        {
            Animator = GetComponent<Animator> ();
        }

        if (Animator)
        {
            var rac = Animator.runtimeAnimatorController;
            if(AnimationClipName == string.Empty) { AnimationClipName = rac.animationClips[0].name; }
            _duration = rac.animationClips[0].length - 0.01f;
        }
    }
	
	void Update ()
    {
        BaseMotion_Update ();
        Animator.Play (AnimationClipName, 0, Value);
	}
}
