// Stand-in for the Unity engine's rendering side: no rendering, only the values that the scripts
// set and read back (materials, renderers, lights, cameras, render settings, gradients, curves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object> ();

        public Material (string name)
        {
            this.name = name;
        }

        public Material (Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object> (source.properties);
        }

        public Color color
        {
            get { return GetColor ("_Color"); }
            set { SetColor ("_Color", value); }
        }

        T Get<T> (string property)
        {
            return properties.TryGetValue (property, out object value) && value is T t ? t : default (T);
        }

        public Color GetColor (string property) { return Get<Color> (property); }
        public float GetFloat (string property) { return Get<float> (property); }
        public Vector4 GetVector (string property) { return Get<Vector4> (property); }
        public void SetColor (string property, Color value) { properties[property] = value; }
        public void SetFloat (string property, float value) { properties[property] = value; }
        public void SetVector (string property, Vector4 value) { properties[property] = value; }

        // Colours and floats that both materials hold are blended.
        public void Lerp (Material start, Material end, float t)
        {
            foreach (KeyValuePair<string, object> p in start.properties)
            {
                if (!end.properties.TryGetValue (p.Key, out object to))
                    continue;
                if (p.Value is Color c && to is Color d)
                    properties[p.Key] = Color.LerpUnclamped (c, d, t);
                else if (p.Value is float f && to is float g)
                    properties[p.Key] = f + (g - f) * t;
            }
        }

        internal override Object Copy ()
        {
            return new Material (this);
        }
    }

    public class Renderer : Behaviour
    {
        Material[] _materials = new Material[0];
        [NonSerialized] bool[] _own = new bool[0];

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone (); }
            set
            {
                _materials = (Material[])value.Clone ();
                _own = new bool[value.Length];
            }
        }

        // The first read gives this renderer its own copy, named with " (Instance)".
        public Material material
        {
            get { return materials.Length > 0 ? _materials[0] : null; }
            set
            {
                sharedMaterial = value;
                _own[0] = true;
            }
        }

        public Material[] materials
        {
            get
            {
                if (_own.Length != _materials.Length)
                    _own = new bool[_materials.Length];
                for (int i = 0; i < _materials.Length; i++)
                {
                    if (!_own[i] && _materials[i] != null)
                        _materials[i] = new Material (_materials[i]) { name = _materials[i].name + " (Instance)" };
                    _own[i] = true;
                }
                return (Material[])_materials.Clone ();
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float widthMultiplier = 1;
        public float time = 5;
        public Gradient colorGradient = new Gradient ();
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object.
        public static Camera main
        {
            // No tag is checked here. Unity's Camera.main returns the first enabled camera tagged
            // MainCamera, so an untagged camera can be main in this stub but not in Unity.
            get
            {
                foreach (Component c in Engine.components)
                {
                    if (c is Camera camera && camera.enabled && !c.destroyed && c.gameObject.activeInHierarchy)
                        return camera;
                }
                return null;
            }
        }
    }

    public class Collider : Behaviour
    {
    }

    public class Collision
    {
    }

    public class Sprite : Object
    {
    }

    public enum FogMode
    {
        Linear,
        Exponential,
        ExponentialSquared
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Rendering.AmbientMode ambientMode;
        public static bool fog;
        public static FogMode fogMode;
        public static Color ambientLight;
        public static Color fogColor;
        public static float fogStartDistance;
        public static float fogEndDistance;
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey (Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey (float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    // White by default; colour and alpha keys blended linearly.
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey (Color.white, 0), new GradientColorKey (Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey (1, 0), new GradientAlphaKey (1, 1) };

        public void SetKeys (GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate (float time)
        {
            Color c = Blend (colorKeys, k => k.time, k => k.color, time);
            c.a = Blend (alphaKeys, k => k.time, k => new Color (0, 0, 0, k.alpha), time).a;
            return c;
        }

        internal static Color Blend<T> (T[] keys, Func<T, float> at, Func<T, Color> value, float time)
        {
            if (time <= at (keys[0]))
                return value (keys[0]);
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= at (keys[i]))
                    return Color.LerpUnclamped (value (keys[i - 1]), value (keys[i]), (time - at (keys[i - 1])) / (at (keys[i]) - at (keys[i - 1])));
            }
            return value (keys[keys.Length - 1]);
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe (float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Linear between its keys; 0 with none.
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve () : this (new Keyframe[0])
        {
        }

        public AnimationCurve (params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// Unity's AnimationCurve interpolates with each key's tangents, and Keyframe(time, value)
        /// gives flat ones, so between keys Unity eases where this stub draws a straight line. The
        /// two agree at the keys.
        /// </summary>
        public float Evaluate (float time)
        {
            return keys.Length == 0 ? 0 : Gradient.Blend (keys, k => k.time, k => new Color (k.value, 0, 0, 0), time).r;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox,
        Trilight,
        Flat
    }
}
