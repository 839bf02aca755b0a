// A stand-in for the Unity engine: the rest of the host. Time, screen and input hold what the
// host sets for each frame; physics adds forces to velocities and moves nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public static class Application
    {
        public static bool isPlaying = true;
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public static class Screen
    {
        public static int height = 600;
        public static bool lockCursor;
        public static bool showCursor = true;
    }

    public enum KeyCode
    {
        A,
        D,
        S,
        W
    }

    public static class Input
    {
        public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        /// <summary>
        /// The names of the keys released this frame, such as "p" or "space".
        /// </summary>
        public static readonly HashSet<string> releasedKeys = new HashSet<string>();
        public static readonly HashSet<int> heldMouseButtons = new HashSet<int>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 acceleration;

        public static bool GetKey(KeyCode key) { return heldKeys.Contains(key); }
        public static bool GetKeyUp(string name) { return releasedKeys.Contains(name); }
        public static bool GetMouseButton(int button) { return heldMouseButtons.Contains(button); }
        public static float GetAxis(string axisName) { return axes.GetValueOrDefault(axisName); }
    }

    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// Max is included.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * s_Random.Next(int.MaxValue) / (int.MaxValue - 1);
        }

        /// <summary>
        /// Max is left out.
        /// </summary>
        public static int Range(int min, int max)
        {
            return s_Random.Next(min, max);
        }
    }

    public enum ForceMode
    {
        Force,
        Impulse
    }

    /// <summary>
    /// A unit mass: each force is added to the velocity in one step.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity = velocity + force;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }
    }

    public class Collider : Component
    {
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
        }

        /// <summary>
        /// The stand-in's screen is standard output: each label is a line.
        /// </summary>
        public static void Label(Rect position, string text)
        {
            Console.WriteLine(text);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }
}
