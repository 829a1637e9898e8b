// Stand-in for the Unity engine: objects, GameObjects, components and behaviours. Not the engine
// itself; Engine.cs gives them their life (messages, frames, coroutines, scenes).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        // A destroyed object compares equal to null and is false as a bool, as in Unity.
        public static implicit operator bool (Object o)
        {
            return !ReferenceEquals (o, null) && !o.destroyed;
        }

        public static bool operator == (Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals (a, b);
        }

        public static bool operator != (Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals (object other)
        {
            return ReferenceEquals (this, other) || other == null && !this;
        }

        public override int GetHashCode ()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this);
        }

        public override string ToString ()
        {
            return name;
        }

        // What Instantiate gives for an object that is neither a GameObject nor a component.
        internal virtual Object Copy ()
        {
            return (Object)MemberwiseClone ();
        }

        public static T Instantiate<T> (T original) where T : Object
        {
            return Engine.Instantiate (original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T> (T original, Transform parent) where T : Object
        {
            return Engine.Instantiate (original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Engine.Instantiate (original, parent, true, position, rotation);
        }

        public static void Destroy (Object obj)
        {
            Engine.Destroy (obj, false);
        }

        public static void DestroyImmediate (Object obj)
        {
            Engine.Destroy (obj, true);
        }

        /// <summary>
        /// Any object here marks its root, so a child keeps its whole hierarchy; Unity acts only on
        /// root GameObjects or components on them, and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad (Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType (Type type)
        {
            foreach (Component c in Engine.components)
            {
                if (type.IsInstanceOfType (c) && !c.destroyed && c.gameObject.activeInHierarchy)
                    return c;
            }
            return null;
        }
    }

    /// <summary>
    /// Empty here, without Unity's ScriptableObject.CreateInstance.
    /// </summary>
    public class ScriptableObject : Object
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component> ();
        internal bool active = true;
        internal bool keep;
        internal bool asset;
        public bool isStatic;

        public Transform transform { get; private set; }

        public GameObject (string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform ();
            transform.go = this;
            components.Add (transform);
            Engine.objects.Add (this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return active && !destroyed && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive (bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged (this, was);
        }

        public T AddComponent<T> () where T : Component
        {
            return (T)AddComponent (typeof (T));
        }

        public Component AddComponent (Type type)
        {
            var c = (Component)Activator.CreateInstance (type, true);
            c.go = this;
            Engine.Defaults (c);
            components.Add (c);
            Engine.components.Add (c);
            if (activeInHierarchy && Engine.loading == 0)
                Engine.Enable (c);
            return c;
        }

        public T GetComponent<T> ()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    return t;
            }
            return default (T);
        }

        public T GetComponentInChildren<T> ()
        {
            T[] found = GetComponentsInChildren<T> ();
            return found.Length > 0 ? found[0] : default (T);
        }

        public T[] GetComponentsInChildren<T> (bool includeInactive = false)
        {
            var found = new List<T> ();
            Collect (this, includeInactive, found);
            return found.ToArray ();
        }

        static void Collect<T> (GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
            {
                if (c is T t)
                    found.Add (t);
            }
            foreach (Transform child in go.transform.children)
                Collect (child.gameObject, includeInactive, found);
        }

        // A name, or a "Parent/child" path; active objects only.
        public static GameObject Find (string name)
        {
            string[] path = name.Split ('/');
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Transform t = go.transform;
                int i = path.Length - 1;
                while (i >= 0 && t != null && t.name == path[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0)
                    return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T> ()
        {
            return go.GetComponent<T> ();
        }

        public T GetComponentInChildren<T> ()
        {
            return go.GetComponentInChildren<T> ();
        }

        public T[] GetComponentsInChildren<T> (bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T> (includeInactive);
        }

        // Engine hooks: the component comes alive, and the frame's advance after LateUpdate.
        internal virtual void OnEngineEnable ()
        {
        }

        internal virtual void Advance (float deltaTime)
        {
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (awoken && go.activeInHierarchy)
                {
                    if (value)
                        Engine.Enable (this);
                    else
                        Engine.Call (this, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine (IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError ("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine (routine, this);
            Engine.coroutines.Add (co);
            Engine.Step (co);
            return co;
        }

        public void StopCoroutine (Coroutine routine)
        {
            if (routine != null)
                Engine.Stop (routine);
        }

        public static void print (object message)
        {
            Debug.Log (message);
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds (float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal readonly MonoBehaviour owner;
        internal object wait;
        internal int frame;
        internal double wakeTime;
        internal bool done;

        internal Coroutine (IEnumerator routine, MonoBehaviour owner)
        {
            this.routine = routine;
            this.owner = owner;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
