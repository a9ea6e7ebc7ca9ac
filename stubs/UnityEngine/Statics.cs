// Stand-in for Unity's static services (Application, Screen, Input, PlayerPrefs, QualitySettings,
// Debug, RenderSettings, Gizmos); no part of the game. The host program feeds Input through EngineHost.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>True while the host runs the game; false is Unity's edit mode.</summary>
        public static bool isPlaying { get; internal set; }
        /// <summary>
        /// This is always false here, whereas Unity gives true when the game runs inside the
        /// editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        internal static bool quitRequested;

        /// <summary>The scene is swapped at the end of the frame.</summary>
        public static void LoadLevel(int index) { EngineHost.RequestLoad(index); }
        public static void LoadLevel(string name) { EngineHost.RequestLoad(EngineHost.SceneIndex(name)); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.RequestLoad(EngineHost.SceneIndex(name)); }

        public static void Quit() { quitRequested = true; }
    }

    public static class Screen
    {
        private static int refreshRate = 60;

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        public static bool showCursor = true;

        /// <summary>
        /// This is a fixed list here, whereas Unity lists the resolutions the display supports.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                int[,] sizes = { { 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1920, 1080 } };
                Resolution[] result = new Resolution[sizes.GetLength(0)];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = 60 };
                }
                return result;
            }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = refreshRate }; }
        }

        /// <summary>
        /// Only the stored values change here and nothing is resized. Screen.width and height take
        /// the new values at once, whereas in Unity the switch happens when the current frame
        /// finishes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : 60;
        }

        static Screen() { SetResolution(1024, 768, false); }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return EngineHost.keysHeld.Contains(key) || (key == KeyCode.Mouse0 && EngineHost.mouseDown); }
        public static bool GetKey(string name) { return GetKey(EngineHost.ParseKey(name)); }
        public static bool GetKeyDown(KeyCode key) { return EngineHost.keysDown.Contains(key) || (key == KeyCode.Mouse0 && EngineHost.mouseDown); }
        public static bool anyKeyDown { get { return EngineHost.keysDown.Count > 0 || EngineHost.mouseDown; } }

        /// <summary>Pixels from the bottom left of the screen, as in Unity.</summary>
        public static Vector3 mousePosition { get { return new Vector3(EngineHost.mouse.x, Screen.height - EngineHost.mouse.y, 0f); } }

        /// <summary>A click of the host presses and releases the left button within one frame.</summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && EngineHost.mouseDown; }
    }

    /// <summary>Kept in PlayerPrefs.json in the working folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.GetFullPath(FileName);
                if (path != loadedFrom)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
        }

        private static string Get(string key, char kind)
        {
            string value;
            return Values.TryGetValue(key, out value) && value[0] == kind ? value.Substring(2) : null;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static int GetInt(string key, int defaultValue)
        {
            string value = Get(key, 'i');
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string value = Get(key, 'f');
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
    }

    public static class QualitySettings
    {
        public static QualityLevel currentLevel = QualityLevel.Good;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
        public static bool fog;
        public static Color fogColor;
        public static float fogDensity;

        static RenderSettings() { Reset(); }

        internal static void Reset()
        {
            ambientLight = new Color(0.2f, 0.2f, 0.2f);
            fog = false;
            fogColor = Color.gray;
            fogDensity = 0.01f;
        }
    }

    /// <summary>Gizmos draw in Unity's editor only, so here they have no effect.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
