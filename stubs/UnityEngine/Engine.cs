// Stand-in for the Unity engine's host side, driven by the host (example/, tests/): the world of
// objects, the messages found as Unity finds them, the frame loop, coroutines and the scene list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject> ();
        internal static readonly List<Component> components = new List<Component> ();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
        internal static int loading;
        internal static int frame;

        static readonly List<Object> destroyQueue = new List<Object> ();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> sceneQueue = new List<(string, LoadSceneMode, AsyncOperation)> ();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo> ();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Set by Application.Quit: the host ends its run.
        public static bool QuitRequested { get; internal set; }

        // The build's scene list: a name and the code that builds its objects.
        public static void AddScene (string name, Action build)
        {
            scenes[name] = build;
        }

        // Builds objects as a scene load does: Awake and OnEnable run once all of them exist.
        public static void Build (Action build)
        {
            loading++;
            try
            {
                build ();
            }
            finally
            {
                loading--;
            }
            if (loading == 0)
            {
                foreach (GameObject go in objects.ToArray ())
                {
                    if (!go.activeInHierarchy)
                        continue;
                    foreach (Component c in go.components.ToArray ())
                    {
                        if (!c.awoken)
                            Enable (c);
                    }
                }
            }
        }

        // A prefab: an object outside the scene that Instantiate copies.
        public static GameObject Prefab (string name)
        {
            return new GameObject (name) { asset = true };
        }

        // A key pressed during the next frame.
        public static void Press (KeyCode key)
        {
            Input.down.Add (key);
        }

        // An empty world, as at the start of a run.
        public static void Reset ()
        {
            foreach (GameObject go in objects.ToArray ())
            {
                if (go.transform.parent == null)
                    Destroy (go, true);
            }
            objects.Clear ();
            components.Clear ();
            coroutines.Clear ();
            destroyQueue.Clear ();
            sceneQueue.Clear ();
            scenes.Clear ();
            Input.down.Clear ();
            Time.Set (0, 0, 0);
            frame = 0;
            QuitRequested = false;
            OVRInput.Reset ();
            OVRPlugin.isOculusRift = false;
            Oculus.Platform.Core.initialized = false;
        }

        /// <summary>
        /// Unlike Unity, a frame sends only Start, Update and LateUpdate: no FixedUpdate, physics,
        /// rendering or OnGUI step runs. The time added is exactly the host's deltaTime, with no
        /// time scale applied.
        /// </summary>
        public static void Frame (float deltaTime)
        {
            frame++;
            Time.Set (deltaTime, Time.exactTime + deltaTime, Time.timeSinceLevelLoad + deltaTime);

            List<Component> pending;
            while ((pending = components.FindAll (c => c is MonoBehaviour && !c.started && Live (c))).Count > 0)
            {
                foreach (Component c in pending)
                {
                    if (Live (c) && !c.started)
                    {
                        c.started = true;
                        Call (c, "Start");
                    }
                }
            }

            Component[] all = components.ToArray ();
            foreach (Component c in all)
            {
                if (c.started && Live (c))
                    Call (c, "Update");
            }

            foreach (Coroutine co in coroutines.ToArray ())
            {
                if (!co.done && Ready (co))
                    Step (co);
            }

            foreach (Component c in all)
            {
                if (c.started && Live (c))
                    Call (c, "LateUpdate");
            }

            foreach (Component c in components.ToArray ())
            {
                if (Live (c))
                    c.Advance (deltaTime);
            }

            foreach (Coroutine co in coroutines.ToArray ())
            {
                if (!co.done && co.wait is WaitForEndOfFrame && OwnerActive (co))
                    Step (co);
            }

            // An OnDestroy may queue more.
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt (0);
                Destroy (o, true);
            }

            LoadQueuedScenes ();
            Input.down.Clear ();
        }

        static bool Live (Component c)
        {
            return !c.destroyed && c.awoken && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        // Messages are found by name on the most derived class first, public or private.
        static MethodInfo Message (Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (messages.TryGetValue (key, out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof (MonoBehaviour); t = t.BaseType)
                found = t.GetMethod (name, Declared, null, Type.EmptyTypes, null);
            messages[key] = found;
            return found;
        }

        // An exception inside a message is logged and the frame goes on.
        internal static void Call (Component c, string name)
        {
            if (!(c is MonoBehaviour))
                return;
            MethodInfo m = Message (c.GetType (), name);
            if (m == null)
                return;
            try
            {
                m.Invoke (c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException (e.InnerException);
            }
        }

        internal static void Enable (Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call (c, "Awake");
            }
            if (c.destroyed || c is Behaviour b && !b.enabled || !c.go.activeInHierarchy)
                return;
            c.OnEngineEnable ();
            Call (c, "OnEnable");
        }

        internal static void ActiveChanged (GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || loading > 0)
                return;
            foreach (Component c in go.components.ToArray ())
            {
                if (now)
                    Enable (c);
                else if (c.awoken && (!(c is Behaviour b) || b.enabled))
                {
                    Call (c, "OnDisable");
                    StopCoroutines (c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray ())
            {
                if (child.gameObject.active)
                    ActiveChanged (child.gameObject, was);
            }
        }

        internal static T Instantiate<T> (T original, Transform parent, bool setPose, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = original.Copy ();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }

            var map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
            GameObject root = null;
            Build (() =>
            {
                root = CopyTree (source, map);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields (c, (Component)pair.Value, map);
                }
                if (parent != null)
                    root.transform.SetParent (parent, false);
                if (setPose)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
            });
            return (T)map[original];
        }

        static GameObject CopyTree (GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject (source.name) { active = source.active, isStatic = source.isStatic };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyPose (source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                map[c] = copy.AddComponent (c.GetType ());
            }
            foreach (Transform child in source.transform.children)
                CopyTree (child.gameObject, map).transform.SetParent (copy.transform, false);
            return copy;
        }

        // Field values are copied as Unity serializes them: every field of the engine's own
        // components, the public and [SerializeField] ones of scripts. References into the copied
        // hierarchy point at the copies.
        static void CopyFields (Component source, Component copy, Dictionary<object, object> map)
        {
            for (Type t = source.GetType (); t != typeof (Component); t = t.BaseType)
            {
                if (t == typeof (MonoBehaviour))
                    continue;
                bool engineType = t.Assembly == typeof (Engine).Assembly;
                foreach (FieldInfo f in t.GetFields (Declared))
                {
                    if (typeof (Delegate).IsAssignableFrom (f.FieldType) || (engineType ? f.Attributes.HasFlag (FieldAttributes.NotSerialized) : !Serialized (f)))
                        continue;
                    f.SetValue (copy, CopyValue (f.GetValue (source), map));
                }
            }
        }

        static bool Serialized (FieldInfo f)
        {
            return !f.IsInitOnly && !f.Attributes.HasFlag (FieldAttributes.NotSerialized) && (f.IsPublic || f.GetCustomAttribute<SerializeField> () != null);
        }

        // Unity's serializer leaves no serialized field of a script null: strings and arrays start
        // empty, gradients and curves at their defaults.
        internal static void Defaults (Component c)
        {
            for (Type t = c.GetType (); c is MonoBehaviour && t != typeof (MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields (Declared))
                {
                    Type type = f.FieldType;
                    if (!Serialized (f) || f.GetValue (c) != null)
                        continue;
                    if (type == typeof (string))
                        f.SetValue (c, string.Empty);
                    else if (type.IsArray)
                        f.SetValue (c, Array.CreateInstance (type.GetElementType (), 0));
                    else if (type == typeof (Gradient) || type == typeof (AnimationCurve))
                        f.SetValue (c, Activator.CreateInstance (type));
                }
            }
        }

        static object CopyValue (object value, Dictionary<object, object> map)
        {
            if (value is Object o)
                return map.TryGetValue (o, out object mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone ();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue (CopyValue (array.GetValue (i), map), i);
                return copy;
            }
            // Any other value is assigned as is, so a List or serializable class field ends up
            // shared between the original and its copy. Unity's serializer gives the copy its own.
            return value;
        }

        internal static void Destroy (Object obj, bool immediate)
        {
            if (!obj)
                return;
            if (!immediate)
            {
                destroyQueue.Add (obj);
                return;
            }
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove (go.transform);
                DestroyTree (go, active);
            }
            else if (obj is Component c)
            {
                c.go.components.Remove (c);
                DestroyComponent (c, c.go.activeInHierarchy);
            }
            else
                obj.destroyed = true;
        }

        static void DestroyTree (GameObject go, bool active)
        {
            active = active && go.active;
            foreach (Transform child in go.transform.children.ToArray ())
                DestroyTree (child.gameObject, active);
            foreach (Component c in go.components.ToArray ())
                DestroyComponent (c, active);
            go.destroyed = true;
            objects.Remove (go);
        }

        static void DestroyComponent (Component c, bool active)
        {
            if (c.awoken)
            {
                if (active && (!(c is Behaviour b) || b.enabled))
                    Call (c, "OnDisable");
                Call (c, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove (c);
            StopCoroutines (c);
        }

        // Coroutines: run to the next yield, and find whether the wait is over.
        internal static void Step (Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext ();
            }
            catch (Exception e)
            {
                Debug.LogException (e);
                more = false;
            }
            if (!more)
            {
                Stop (co);
                // A routine waiting on this one goes on at once.
                foreach (Coroutine waiter in coroutines.ToArray ())
                {
                    if (waiter.wait == co && !waiter.done)
                        Step (waiter);
                }
                return;
            }
            co.wait = co.routine.Current;
            co.frame = frame;
            if (co.wait is WaitForSeconds w)
                co.wakeTime = Time.exactTime + w.seconds;
            else if (co.wait is IEnumerator nested)
                co.wait = co.owner.StartCoroutine (nested);
        }

        internal static void Stop (Coroutine co)
        {
            co.done = true;
            coroutines.Remove (co);
        }

        static void StopCoroutines (Component owner)
        {
            foreach (Coroutine co in coroutines.FindAll (co => co.owner == owner))
                Stop (co);
        }

        static bool OwnerActive (Coroutine co)
        {
            return co.owner && co.owner.gameObject.activeInHierarchy;
        }

        static bool Ready (Coroutine co)
        {
            if (!OwnerActive (co) || co.frame >= frame)
                return false;
            switch (co.wait)
            {
                case WaitForSeconds _:
                    return Time.exactTime >= co.wakeTime - 1e-6;
                case WaitForEndOfFrame _:
                    return false;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        // Scenes: a load replaces every object but those kept with DontDestroyOnLoad; an additive
        // load adds one. Both happen at the end of the frame.
        internal static AsyncOperation QueueScene (string name, LoadSceneMode mode)
        {
            if (!scenes.ContainsKey (name))
            {
                Debug.LogError ("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation ();
            if (mode == LoadSceneMode.Single)
                sceneQueue.Clear ();
            sceneQueue.Add ((name, mode, op));
            return op;
        }

        static void LoadQueuedScenes ()
        {
            foreach ((string name, LoadSceneMode mode, AsyncOperation op) in sceneQueue.ToArray ())
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in objects.ToArray ())
                    {
                        if (go.transform.parent == null && !go.keep && !go.destroyed)
                            Destroy (go, true);
                    }
                    Time.Set (Time.deltaTime, Time.exactTime, 0);
                }
                Build (scenes[name]);
                op.isDone = true;
            }
            sceneQueue.Clear ();
        }
    }

    public static class Time
    {
        static double _time;

        public static float deltaTime { get; private set; }
        public static float time { get { return (float)_time; } }
        /// <summary>
        /// Unity's fixedTime moves in the fixed steps of its physics loop. Here it always equals
        /// time.
        /// </summary>
        public static float fixedTime { get { return (float)_time; } }
        public static float timeSinceLevelLoad { get; private set; }

        internal static double exactTime { get { return _time; } }

        internal static void Set (float delta, double now, float sinceLoad)
        {
            deltaTime = delta;
            _time = now;
            timeSinceLevelLoad = sinceLoad;
        }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    /// <summary>
    /// Only keys given to Engine.Press count, and only for the next frame. Unity's GetKey,
    /// GetKeyUp, axes and the other Input calls are absent.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode> ();

        public static bool GetKeyDown (KeyCode key)
        {
            return down.Contains (key);
        }
    }

    public enum SystemLanguage
    {
        English,
        French
    }

    public static class Application
    {
        /// <summary>
        /// Always false, as in a player build. Unity gives true when run inside the editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        // From the machine's locale: LANG fr... is French, anything else English.
        public static SystemLanguage systemLanguage
        {
            // Only English or French can come out, unlike Unity, which reports the operating
            // system's language from a long list.
            get { return (Environment.GetEnvironmentVariable ("LANG") ?? string.Empty).StartsWith ("fr") ? SystemLanguage.French : SystemLanguage.English; }
        }

        /// <summary>
        /// Unity closes the player and sends OnApplicationQuit. Here only the flag is set, and
        /// scripts keep running until the host stops calling Frame.
        /// </summary>
        public static void Quit ()
        {
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log (object message)
        {
            Console.WriteLine (message);
        }

        public static void LogError (object message)
        {
            // Unity writes errors to its log with a stack trace. Here they go to the console with
            // an "Error: " prefix only.
            Console.WriteLine ("Error: " + message);
        }

        public static void LogException (Exception exception)
        {
            Console.WriteLine (exception);
        }
    }

    [AttributeUsage (AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage (AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute (float min, float max)
        {
        }
    }

    [AttributeUsage (AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute (string header)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static void LoadScene (string sceneName)
        {
            Engine.QueueScene (sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync (string sceneName, LoadSceneMode mode)
        {
            return Engine.QueueScene (sceneName, mode);
        }
    }
}
