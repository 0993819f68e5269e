// Stands in for the game engine (Unity): its plain types, time, screen, log and attributes, as the
// game's files call them.
using System;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);

        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);

        public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 down => new Vector2(0, -1);

        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
    }

    public struct Rect
    {
        public float height;
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Set by the host, as a device's display would give it.
        /// </summary>
        public static float dpi { get; set; }

        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>
    /// Writes to standard error.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// The context argument is ignored here; in Unity it links the message to that object in
        /// the editor console.
        /// </summary>
        public static void Log(object message, Object context = null) { Console.Error.WriteLine(message); }

        public static void LogWarning(object message, Object context = null) { Console.Error.WriteLine("Warning: " + message); }

        public static void LogError(object message, Object context = null) { Console.Error.WriteLine("Error: " + message); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        /// <summary>
        /// The item name is ignored here; Unity uses it to add an entry that runs the method to the
        /// component's context menu in the inspector.
        /// </summary>
        public ContextMenu(string itemName) { }
    }
}
