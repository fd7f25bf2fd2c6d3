// Stand-in for Unity's Application, PlayerPrefs, Debug, Resources, Handheld, Input and Screen: in-memory device state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Belarusian = 3,
        English = 10,
        Russian = 30,
        Ukrainian = 38,
    }

    /// <summary>Android and English by default; a test may set the platform and the language. The data
    /// folders are a fresh temporary folder for each run.</summary>
    public static class Application
    {
        private static string _root;

        public static RuntimePlatform platform { get; set; }
        public static SystemLanguage systemLanguage { get; set; }
        public static string persistentDataPath => Path.Combine(_root, "persistent");
        public static string streamingAssetsPath => Path.Combine(_root, "StreamingAssets");

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
            systemLanguage = SystemLanguage.English;
            _root = Path.Combine(Path.GetTempPath(), "game-stand-in-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(persistentDataPath);
            Directory.CreateDirectory(streamingAssetsPath);
        }

        /// <summary>
        /// Only logged, where Unity opens the link.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        /// <summary>
        /// Only logged, where Unity closes the player (the editor ignores it).
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static void DeleteKey(string key) => _values.Remove(key);
        public static void DeleteAll() => _values.Clear();

        public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => _values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => _values[key] = value;
        public static void SetFloat(string key, float value) => _values[key] = value;
        public static void SetString(string key, string value) => _values[key] = value;
    }

    /// <summary>Writes to the console and keeps every line in FrameLoop.Log.</summary>
    public static class Debug
    {
        /// <summary>
        /// Fixed at false, where Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        private static void Write(string kind, object message)
        {
            var line = kind + ": " + message;
            FrameLoop.Log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    /// <summary>The project's assets are not here: every Load answers a blank asset of the asked type.</summary>
    public static class Resources
    {
        /// <summary>
        /// Unity returns null when no asset of that type is at the path; this never does.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720, where Unity gives the device's screen size in pixels.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    /// <summary>Touches come from FrameLoop.Touch; each one is down for one frame.</summary>
    public static class Input
    {
        private static Vector3? _pending;
        private static bool _down;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Any button but 0 is never down here, and button 0 only through FrameLoop.Touch, while
        /// Unity reports each mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;

        internal static void Press(Vector3 position) => _pending = position;

        internal static void BeginFrame()
        {
            _down = _pending.HasValue;
            if (_pending.HasValue) mousePosition = _pending.Value;
            _pending = null;
        }

        internal static void EndFrame() => _down = false;

        internal static void Reset()
        {
            _pending = null;
            _down = false;
            mousePosition = Vector3.zero;
        }
    }
}
