// Stand-in for Unity's UnityEngine static services (no engine here): Time, Input, KeyCode, Application, Screen, Debug, Gizmos, Random.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Set by EngineLoop.Frame: deltaTime is the frame step times timeScale.</summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32
    }

    /// <summary>Mouse button 0 and keys, driven by the host; "down" and "up" last one frame.</summary>
    public static class Input
    {
        static bool s_Held, s_Down, s_Up;
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        /// <summary>Screen pixels, origin bottom left.</summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>Host-facing: presses (or, while held, moves) button 0 at a screen point.</summary>
        public static void Touch(float screenX, float screenY)
        {
            s_Down |= !s_Held;
            s_Held = true;
            mousePosition = new Vector3(screenX, screenY, 0);
        }

        /// <summary>Host-facing: lets go of button 0.</summary>
        public static void Release()
        {
            s_Up = true;
            s_Held = false;
        }

        /// <summary>Host-facing: GetKeyDown(key) is true for the next frame.</summary>
        public static void PressKey(KeyCode key) => s_KeysDown.Add(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);

        internal static void EndFrame()
        {
            s_Down = s_Up = false;
            s_KeysDown.Clear();
        }
    }

    public static class Application
    {
        /// <summary>Host-facing setter: false for the editor pass.</summary>
        public static bool isPlaying { get; set; } = true;
        /// <summary>Host-facing: set by Quit.</summary>
        public static bool quitRequested { get; set; }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            quitRequested = true;
        }

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    /// <summary>Writes to standard error; standard output is the host's screen.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Text(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);

        static string Text(object message) => message?.ToString() ?? "Null";
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();

        public static void InitState(int seed) => s_Random = new System.Random(seed);

        /// <summary>0 to 1, both included.</summary>
        public static float value => s_Random.Next(0, 16777217) / 16777216f;

        /// <summary>max included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>max excluded.</summary>
        public static int Range(int min, int max) => max > min ? s_Random.Next(min, max) : min;

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }
}
