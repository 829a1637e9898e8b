// Stand-in for DOTween: tweens that interpolate frame by frame, run by a hidden object that
// survives scene loads; a tween whose target is destroyed ends quietly.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack
    }

    public delegate void TweenCallback ();
    public delegate T DOGetter<out T> ();
    public delegate void DOSetter<in T> (T pNewValue);

    /// <summary>
    /// Holds only an ease and a single completion callback. The library's tweens also carry delays,
    /// loops, ids and further callbacks, which this stub lacks.
    /// </summary>
    public class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        internal float Eased (float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * (2.70158f * t + 1.70158f) + 1;
                default:
                    return t;
            }
        }

        // Returns true once the tween has ended.
        internal bool Advance (float deltaTime)
        {
            if (target is Object o && !o)
                return true;
            elapsed += deltaTime;
            float t = duration <= 0 ? 1 : Mathf.Clamp01 (elapsed / duration);
            apply (Eased (t));
            if (t < 1)
                return false;
            onComplete?.Invoke ();
            return true;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T> (this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T> (this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade (this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            return DOTween.Add (target, duration, t => target.alpha = from + (endValue - from) * t);
        }

        public static Tweener DOFloat (this Material target, float endValue, string property, float duration)
        {
            float from = target.GetFloat (property);
            return DOTween.Add (target, duration, t => target.SetFloat (property, from + (endValue - from) * t));
        }

        public static Tweener DOScale (this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTween.Add (target, duration, t => target.localScale = Vector3.LerpUnclamped (from, endValue, t));
        }
    }

    /// <summary>
    /// Only To, Kill and the shortcut extensions exist here. The library's DOTween also offers
    /// sequences, initialisation and global settings.
    /// </summary>
    public static class DOTween
    {
        static TweenRunner runner;

        public static Tweener To (DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = getter ();
            return Add (null, duration, t => setter (from + (endValue - from) * t));
        }

        // Ends the target's tweens, at their end values when complete is set.
        public static int Kill (object targetOrId, bool complete = false)
        {
            if (!runner)
                return 0;
            List<Tween> killed = runner.tweens.FindAll (t => t.target != null && t.target.Equals (targetOrId));
            foreach (Tween t in killed)
            {
                runner.tweens.Remove (t);
                if (complete)
                    t.Advance (t.duration);
            }
            return killed.Count;
        }

        internal static Tweener Add (object target, float duration, Action<float> apply)
        {
            if (!runner)
            {
                var go = new GameObject ("[DOTween]");
                Object.DontDestroyOnLoad (go);
                runner = go.AddComponent<TweenRunner> ();
            }
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            runner.tweens.Add (tween);
            return tween;
        }

        class TweenRunner : Component
        {
            internal readonly List<Tween> tweens = new List<Tween> ();

            internal override void Advance (float deltaTime)
            {
                foreach (Tween t in tweens.ToArray ())
                {
                    if (tweens.Contains (t) && t.Advance (deltaTime))
                        tweens.Remove (t);
                }
            }
        }
    }
}
