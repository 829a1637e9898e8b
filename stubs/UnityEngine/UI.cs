// Stand-in for the Unity engine's events and UI: UnityEvent, Button, Text, Image, CanvasGroup.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction ();
    public delegate void UnityAction<T0> (T0 arg0);

    public class UnityEvent
    {
        /// <summary>
        /// Only listeners added in code are held here. Unity's UnityEvent also calls persistent
        /// listeners set up in the inspector.
        /// </summary>
        readonly List<UnityAction> calls = new List<UnityAction> ();

        public void AddListener (UnityAction call) { calls.Add (call); }
        public void RemoveListener (UnityAction call) { calls.RemoveAll (c => c.Equals (call)); }

        public void Invoke ()
        {
            foreach (UnityAction call in calls.ToArray ())
                call ();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>> ();

        public void AddListener (UnityAction<T0> call) { calls.Add (call); }
        public void RemoveListener (UnityAction<T0> call) { calls.RemoveAll (c => c.Equals (call)); }

        public void Invoke (T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray ())
                call (arg0);
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent ();
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
