// Stand-in for Unity's runtime services: Time (simulated), Debug (to standard error), Random,
// Application, Screen, SystemInfo, Input (set by the host each frame) and PlayerPrefs (a key file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { deltaTime = dt * timeScale; time += deltaTime; frameCount++; }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every message logged, for the host and tests to read.</summary>
        public static readonly List<string> Messages = new List<string>();
        static void Write(string kind, object message)
        {
            var line = kind + message;
            lock (Messages) { Messages.Add(line); if (Messages.Count > 5000) Messages.RemoveRange(0, 1000); }
            Console.Error.WriteLine(line);
        }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogException(Exception e) => Write("Exception: ", e);
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        /// <summary>
        /// Does nothing here; in the Unity editor it pauses play mode.
        /// </summary>
        public static void Break() { }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        /// <summary>
        /// NextDouble stays below 1, so max itself never comes back, unlike Unity, whose float
        /// Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static float value => (float)rng.NextDouble();
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Korean = 24, English = 10, Japanese = 22, Chinese = 6, Unknown = 43 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "DorteRiaData");
        public static string dataPath => AppContext.BaseDirectory;
        public static string version { get; set; } = "1.0.0";
        public static string bundleIdentifier { get; set; } = "com.dorteria.game";
        public static string identifier => bundleIdentifier;
        public static int targetFrameRate { get; set; } = 60;
        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Every URL the game asked to open, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested { get; private set; }
        /// <summary>
        /// Only records and logs the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only sets a flag for the host to read, where Unity ends the player.
        /// </summary>
        public static void Quit() { QuitRequested = true; }
        internal static void Reset() { QuitRequested = false; OpenedUrls.Clear(); }
        /// <summary>
        /// Loads nothing and ignores the name, unlike Unity, which starts loading that scene.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name) => new AsyncOperation();
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        /// <summary>
        /// Calls back at once with an empty identifier yet returns false, while Unity does not
        /// invoke the callback when it returns false.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback) { callback?.Invoke("", false, "not supported"); return false; }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
        public static float dpi { get; set; } = 326;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }


    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "local-device-0001";
        public static string deviceModel { get; set; } = "Stand-in Device";
        public static string operatingSystem { get; set; } = "Android OS 10";
    }

    public enum KeyCode { None = 0, Backspace = 8, Escape = 27, Space = 32, Return = 13, A = 97, Menu = 319, Mouse0 = 323 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>The host sets the pointer, touches and keys for each frame; they clear at its end.</summary>
    public static class Input
    {
        static readonly HashSet<int> buttonsDown = new HashSet<int>(), buttonsHeld = new HashSet<int>(), buttonsUp = new HashSet<int>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int i) => touches[i];
        public static bool GetMouseButtonDown(int b) => buttonsDown.Contains(b);
        public static bool GetMouseButton(int b) => buttonsHeld.Contains(b);
        public static bool GetMouseButtonUp(int b) => buttonsUp.Contains(b);
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        /// <summary>
        /// Always false here, as GetAxis above is always 0, where Unity reads the device.
        /// </summary>
        public static bool GetKeyUp(KeyCode k) => false;
        /// <summary>
        /// True only in a frame in which the host called PressKey, since EndFrame clears keysDown,
        /// while Unity keeps GetKey true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode k) => keysDown.Contains(k);
        public static float GetAxis(string axis) => 0;

        /// <summary>Host: the pointer at screen pixel (x, y) in the given phase this frame.</summary>
        public static void SetPointer(float x, float y, TouchPhase phase)
        {
            var prev = mousePosition;
            mousePosition = new Vector3(x, y, 0);
            touches.Clear();
            if (phase == TouchPhase.Began) { buttonsDown.Add(0); buttonsHeld.Add(0); }
            else if (phase == TouchPhase.Ended) { buttonsUp.Add(0); buttonsHeld.Remove(0); }
            else buttonsHeld.Add(0);
            touches.Add(new Touch { fingerId = 0, position = new Vector2(x, y), deltaPosition = new Vector2(x - prev.x, y - prev.y), phase = phase, tapCount = 1 });
        }
        public static void PressKey(KeyCode k) => keysDown.Add(k);
        internal static void Reset()
        {
            buttonsDown.Clear(); buttonsHeld.Clear(); buttonsUp.Clear(); keysDown.Clear(); touches.Clear();
            mousePosition = Vector3.zero;
        }
        internal static void EndFrame()
        {
            buttonsDown.Clear(); buttonsUp.Clear(); keysDown.Clear();
            if (touches.Count > 0 && (touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled)) touches.Clear();
            else if (touches.Count > 0) { var t = touches[0]; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touches[0] = t; }
        }
    }

    /// <summary>Keys and values kept as JSON in one file of the data folder; read again when the folder changes.</summary>
    internal sealed class KeyFile<T>
    {
        readonly string fileName;
        Dictionary<string, T> values;
        string loadedFrom;
        public KeyFile(string fileName) { this.fileName = fileName; }
        string FilePath => Path.Combine(Application.persistentDataPath, fileName);
        public Dictionary<string, T> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, T>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, T>()
                        : new Dictionary<string, T>();
                }
                return values;
            }
        }
        public void Set(string key, T value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(Values));
        }
    }

    /// <summary>PlayerPrefs keep their keys in a file in the data folder.</summary>
    public static class PlayerPrefs
    {
        static readonly KeyFile<string> file = new KeyFile<string>("PlayerPrefs.json");
        public static bool HasKey(string key) => file.Values.ContainsKey(key);
        public static int GetInt(string key, int def = 0) => file.Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : def;
        public static string GetString(string key, string def = "") => file.Values.TryGetValue(key, out var v) ? v : def;
        /// <summary>
        /// Each set writes the whole file at once, where Unity keeps changes in memory until they
        /// are saved or the player quits.
        /// </summary>
        public static void SetInt(string key, int v) => file.Set(key, v.ToString());
        public static void SetString(string key, string v) => file.Set(key, v ?? "");
    }
}
