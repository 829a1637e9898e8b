// Stand-in for the Unity engine's Animator: no state machine runs; the controller's clips are held,
// and what was triggered or played can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;

        // Read back by the host: the triggers taken, and the state last played at its time.
        [NonSerialized] public readonly List<string> triggered = new List<string> ();
        public string playedState;
        public float playedTime;

        // An Animator on an inactive object takes nothing.
        public void SetTrigger (string name)
        {
            if (gameObject.activeInHierarchy)
                triggered.Add (name);
        }

        public void Play (string stateName, int layer, float normalizedTime)
        {
            if (!gameObject.activeInHierarchy)
                return;
            playedState = stateName;
            playedTime = normalizedTime;
        }
    }
}
