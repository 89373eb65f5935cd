// Stand-in for the game engine (UnityEngine): Time, Input (fed by the host), Screen, Application, Debug; written for this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float scaledTime, realTime, scaledDelta, realDelta = Engine.FrameTime;
        internal static int frames;
        public static float time { get { return scaledTime; } }
        public static float unscaledTime { get { return realTime; } }
        /// <summary>
        /// Returns the same stepped value as unscaledTime, so it does not move within a frame;
        /// Unity's reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return realTime; } }
        public static float deltaTime { get { return scaledDelta; } }
        public static float unscaledDeltaTime { get { return realDelta; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return frames; } }
        internal static void Reset()
        {
            scaledTime = realTime = scaledDelta = 0; realDelta = Engine.FrameTime;
            frames = 0; timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
        static Touch[] touchList = new Touch[0];
        public static Vector3 mousePosition { get; private set; }

        // Host side: hold or release a key, move the mouse / press its left button, set the touches.
        public static void SetKey(KeyCode k, bool down) { if (down) keys.Add(k); else keys.Remove(k); }
        public static void SetMouse(Vector3 position, bool leftDown) { mousePosition = position; SetKey(KeyCode.Mouse0, leftDown); }
        public static void SetTouches(Touch[] t) { touchList = t ?? new Touch[0]; }

        public static bool GetKey(KeyCode k) { return keys.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return keys.Contains(k) && !keysBefore.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return !keys.Contains(k) && keysBefore.Contains(k); }
        public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

        internal static void EndFrame() { keysBefore.Clear(); keysBefore.UnionWith(keys); }
        internal static void Reset() { keys.Clear(); keysBefore.Clear(); touchList = new Touch[0]; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, with fixed defaults of 1280 by 720; in Unity width and height are
        /// read-only and report the actual screen.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum SystemLanguage { English = 10, Turkish = 37, Unknown = 42 }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Turkish or English comes out here, taken from the LANG environment
                // variable; Unity reports the device's language.
                var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("tr", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Turkish : SystemLanguage.English;
            }
        }
        public static string bundleIdentifier { get { return "com.example.parking"; } }
        /// <summary>
        /// Only prints the address; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("[Application] OpenURL " + url); }
        // The app ends at the end of this frame (Engine.Quit).
        public static void Quit() { Console.Out.WriteLine("[Application] Quit"); Engine.quitRequested = true; }
    }

    public class UnityException : Exception { }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine("[Log] " + message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("[Warning] " + message); }
        public static void LogError(object message) { Console.Out.WriteLine("[Error] " + message); }
        public static void LogException(Exception e)
        {
            var at = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
            Console.Out.WriteLine("[Error] " + e.GetType().Name + ": " + e.Message + (at == null ? "" : " (" + at + ")"));
        }
    }
}
