// Stand-in of Unity's Time, Application, Debug, Cursor, QualitySettings, PlayerPrefs, Gizmos and the
// legacy Input class (UnityEngine), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }

        internal static void ResetState()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Under the working directory here, not Unity's per-platform folder named after company
        /// and product.
        /// </summary>
        public static string persistentDataPath => Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");

        /// <summary>
        /// Only raises quitting and the program keeps running, while Unity's Quit shuts the player
        /// down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) =>
            Console.WriteLine("Error: " + (message is Exception e ? e.GetType().Name + ": " + e.Message : message));

        /// <summary>
        /// Prints type and message only, with no stack trace, unlike Unity's console entry.
        /// </summary>
        public static void LogException(Exception exception) =>
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class PlayerPrefs
    {
        // This stand-in stores no preferences, so there is nothing to delete.
        public static void DeleteAll()
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public enum KeyCode { BackQuote, F1 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void Press(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame() => keysDown.Clear();
    }
}
