// Stand-in for Unity's runtime statics and script attributes: Time, Application, Debug (to
// standard output), Input (fed by the host from its device events), KeyCode, the coroutine yield
// types and the inspector attributes the game's fields carry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 60f;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isPlaying => true;
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context is ignored in this stub; Unity uses it to link the message to that object.
        /// </summary>
        public static void Log(object message, Object context) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum KeyCode { W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static bool button, buttonDown, buttonUp;

        /// <summary>
        /// mousePosition can be set here, unlike Unity, where it is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Only the left button is tracked, so buttons 1 and 2 always read false here, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        /// <summary>The host's side: the left button goes down or up before the next frame.</summary>
        public static void SetMouseButton(bool down)
        {
            if (down == button) return;
            button = down;
            buttonDown = down;
            buttonUp = !down;
        }

        /// <summary>The host's side: a key is held from the next frame on, or let go.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down) held.Remove(key);
            else if (held.Add(key)) pressed.Add(key);
        }

        internal static void EndFrame()
        {
            buttonDown = buttonUp = false;
            pressed.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            button = false;
            held.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal Coroutine waitFor;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class ColorUsageAttribute : Attribute { public ColorUsageAttribute(bool showAlpha, bool hdr) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
