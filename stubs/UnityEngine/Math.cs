// Stand-in for the Unity engine's math types: Vector3, Vector4, Quaternion, Color, Mathf, Random.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3 (float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
        public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
        public static Vector3 up { get { return new Vector3 (0, 1, 0); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt (sqrMagnitude); } }

        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
        public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator * (float d, Vector3 a) { return a * d; }
        public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
        public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals (object other) { return other is Vector3 v && this == v; }
        public override int GetHashCode () { return HashCode.Combine (x, y, z); }
        public override string ToString () { return "(" + x.ToString ("F2") + ", " + y.ToString ("F2") + ", " + z.ToString ("F2") + ")"; }

        public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 LerpUnclamped (Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

        // A critically damped spring toward target, as Unity's SmoothDamp.
        public static Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime;
            smoothTime = Mathf.Max (0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float k = omega * dt;
            float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            Vector3 change = current - target;
            Vector3 temp = (currentVelocity + omega * change) * dt;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            Vector3 output = target + (change + temp) * decay;
            if (Dot (target - current, output - target) > 0)
            {
                output = target;
                currentVelocity = zero;
            }
            return output;
        }
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4 (float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static implicit operator Vector4 (Vector3 v) { return new Vector4 (v.x, v.y, v.z, 0); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion (float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

        // A zero quaternion, as `new Quaternion()`, stands for no rotation.
        internal Quaternion Normalized ()
        {
            float m = (float)Math.Sqrt (x * x + y * y + z * z + w * w);
            return m < 1e-6f ? identity : new Quaternion (x / m, y / m, z / m, w / m);
        }

        static Quaternion Axis (Vector3 axis, float degrees)
        {
            float half = degrees * Mathf.Deg2Rad / 2;
            float s = Mathf.Sin (half);
            return new Quaternion (axis.x * s, axis.y * s, axis.z * s, Mathf.Cos (half));
        }

        // Unity's order: z, then x, then y.
        public static Quaternion Euler (Vector3 e)
        {
            return Axis (Vector3.up, e.y) * Axis (new Vector3 (1, 0, 0), e.x) * Axis (Vector3.forward, e.z);
        }

        public static Quaternion Euler (float x, float y, float z)
        {
            return Euler (new Vector3 (x, y, z));
        }

        public Vector3 eulerAngles
        {
            get
            {
                float ex = Mathf.Asin (Mathf.Clamp (2 * (w * x - y * z), -1, 1));
                float ey = Mathf.Atan2 (2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                float ez = Mathf.Atan2 (2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3 (Wrap (ex * Mathf.Rad2Deg), Wrap (ey * Mathf.Rad2Deg), Wrap (ez * Mathf.Rad2Deg));
            }
        }

        static float Wrap (float degrees)
        {
            return degrees < 0 ? degrees + 360 : degrees;
        }

        public static Quaternion Inverse (Quaternion q)
        {
            return new Quaternion (-q.x, -q.y, -q.z, q.w);
        }

        /// <summary>
        /// A zero forward leaves f and u zero, so the first branch gives (0, 0, 0, 0.707), which is
        /// not unit length; Unity instead logs that the viewing vector is zero and returns
        /// identity. Unity also has a one-argument overload where upwards defaults to Vector3.up.
        /// </summary>
        public static Quaternion LookRotation (Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            Vector3 r = Vector3.Cross (upwards, f).normalized;
            if (r.sqrMagnitude == 0)
                r = new Vector3 (1, 0, 0);
            Vector3 u = Vector3.Cross (f, r);
            float trace = r.x + u.y + f.z;
            if (trace > 0)
            {
                float s = Mathf.Sqrt (trace + 1) * 2;
                return new Quaternion ((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            if (r.x > u.y && r.x > f.z)
            {
                float s = Mathf.Sqrt (1 + r.x - u.y - f.z) * 2;
                return new Quaternion (s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                float s = Mathf.Sqrt (1 + u.y - r.x - f.z) * 2;
                return new Quaternion ((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float t = Mathf.Sqrt (1 + f.z - r.x - u.y) * 2;
            return new Quaternion ((f.x + r.z) / t, (f.y + u.z) / t, t / 4, (r.y - u.x) / t);
        }

        public static Quaternion operator * (Quaternion a, Quaternion b)
        {
            return new Quaternion (
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator * (Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3 (q.x, q.y, q.z);
            Vector3 t = 2 * Vector3.Cross (u, v);
            return v + q.w * t + Vector3.Cross (u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color (float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color (1, 1, 1, 1); } }
        public static Color black { get { return new Color (0, 0, 0, 1); } }

        public static Color operator + (Color x, Color y) { return new Color (x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
        public static Color operator - (Color x, Color y) { return new Color (x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
        public static Color operator * (Color x, float d) { return new Color (x.r * d, x.g * d, x.b * d, x.a * d); }
        public static Color operator * (float d, Color x) { return x * d; }
        /// <summary>
        /// This sums absolute channel differences and tests below 1e-5, while Unity compares the
        /// colours as Vector4s, with squared distance below about 1e-10, so this test can reject
        /// colours Unity calls equal. For example, a difference of 4e-6 in each channel sums to
        /// 1.6e-5 here but is only 8e-6 apart in distance.
        /// </summary>
        public static bool operator == (Color x, Color y) { return Math.Abs (x.r - y.r) + Math.Abs (x.g - y.g) + Math.Abs (x.b - y.b) + Math.Abs (x.a - y.a) < 1e-5f; }
        public static bool operator != (Color x, Color y) { return !(x == y); }
        public override bool Equals (object other) { return other is Color c && this == c; }
        public override int GetHashCode () { return HashCode.Combine (r, g, b, a); }
        public override string ToString () { return "RGBA(" + r.ToString ("F3") + ", " + g.ToString ("F3") + ", " + b.ToString ("F3") + ", " + a.ToString ("F3") + ")"; }

        public static Color Lerp (Color x, Color y, float t)
        {
            return LerpUnclamped (x, y, Mathf.Clamp01 (t));
        }

        /// <summary>
        /// Internal here, whereas Unity's Color.LerpUnclamped is public, so outside code can reach
        /// only the clamped Lerp.
        /// </summary>
        internal static Color LerpUnclamped (Color x, Color y, float t)
        {
            return x + (y - x) * t;
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Sin (float f) { return (float)Math.Sin (f); }
        public static float Cos (float f) { return (float)Math.Cos (f); }
        public static float Asin (float f) { return (float)Math.Asin (f); }
        public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
        public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
        public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
        public static float Floor (float f) { return (float)Math.Floor (f); }
        public static float Round (float f) { return (float)Math.Round (f); }
        public static int RoundToInt (float f) { return (int)Math.Round (f); }
        public static float Min (float a, float b) { return a < b ? a : b; }
        public static int Min (int a, int b) { return a < b ? a : b; }
        public static float Max (float a, float b) { return a > b ? a : b; }
        public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01 (float value) { return Clamp (value, 0, 1); }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random ();

        // 0 to 1, both included.
        public static float value
        {
            get { return generator.Next (0, (1 << 24) + 1) / (float)(1 << 24); }
        }

        public static float Range (float min, float max)
        {
            return min + value * (max - min);
        }

        // min included, max excluded.
        public static int Range (int min, int max)
        {
            return generator.Next (min, max);
        }
    }
}
