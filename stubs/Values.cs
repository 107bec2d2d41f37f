// Stand-in for Unity's value types and static services used by the scripts: vectors, colours, Mathf,
// Random (seedable with InitState), Time, Debug, Screen, Input, key codes and inspector attributes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity value types and static services; Random draws from one shared System.Random,
    /// which InitState replaces with a seeded generator so runs repeat.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        // the scripts compare the exact values that they set
        public static bool operator ==(Vector3 a, Vector3 b) { return a.Equals(b); }

        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public bool Equals(Vector3 other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z); }
        public override bool Equals(object other) { return other is Vector3 v && Equals(v); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }

        public static bool operator ==(Color c, Color o) { return c.r == o.r && c.g == o.g && c.b == o.b && c.a == o.a; }

        public static bool operator !=(Color c, Color o) { return !(c == o); }
        public override bool Equals(object other) { return other is Color c && this == c; }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
    }

    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Clamp01(float value) { return Math.Clamp(value, 0f, 1f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }

        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        /// <summary>
        /// The result never reaches max because NextDouble stays below 1, unlike Unity, whose float
        /// Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }

        /// <summary>
        /// The result stays below 1 here, unlike Unity, whose Random.value can return 1.0.
        /// </summary>
        public static float value { get { return (float)random.NextDouble(); } }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.DeltaTime; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log("log", message?.ToString()); }
        public static void LogWarning(object message) { Engine.Log("warning", message?.ToString()); }
        public static void LogError(object message) { Engine.Log("error", message?.ToString()); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720 in this stub, unlike Unity, which reports the actual
        /// window or screen size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
        public static bool GetButtonDown(string buttonName) { return Engine.buttonsDown.Contains(buttonName); }
        public static bool GetMouseButtonUp(int button) { return Engine.mouseUps.Contains(button); }
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }
    }

    /// <summary>
    /// The numeric values here run from 0 to 3, unlike Unity, where Return is 13, Escape is 27 and
    /// D is 100.
    /// </summary>
    public enum KeyCode { None, Return, Escape, D }

    public enum SystemLanguage { English, Russian, Unknown }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The min and max arguments are ignored in this stub, unlike Unity, whose RangeAttribute
        /// keeps them as public fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
