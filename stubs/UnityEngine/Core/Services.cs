// Stand-in for the Unity engine (UnityEngine.Time, Debug, Input, Application, PlayerPrefs, Resources, Screen, Cursor,
// JsonUtility): values kept in memory; keys come from the program's start; PlayerPrefs persist to a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_FixedTime;
        static float s_Time, s_Unscaled, s_Delta, s_UnscaledDelta, s_LevelLoad;
        public static float time => inFixedTimeStep ? s_FixedTime : s_Time;
        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : s_Delta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => s_FixedTime;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        public static float unscaledTime => s_Unscaled;
        /// <summary>
        /// The value here is the unscaled time summed by Advance, so it stays fixed within a frame,
        /// unlike Unity, where it reads the real clock and grows between two calls in one frame.
        /// </summary>
        public static float realtimeSinceStartup => s_Unscaled;
        /// <summary>
        /// Unity smooths this value over recent frames, but this stub gives the plain scaled delta
        /// of the last Advance.
        /// </summary>
        public static float smoothDeltaTime => s_Delta;
        public static float timeSinceLevelLoad => s_Time - s_LevelLoad;
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount => frameCount;
        public static bool inFixedTimeStep { get; internal set; }

        internal static void Advance(float dt)
        {
            s_UnscaledDelta = dt;
            s_Unscaled += dt;
            s_Delta = Math.Min(dt, maximumDeltaTime) * timeScale;
            s_Time += s_Delta;
        }
        internal static void LevelLoaded() => s_LevelLoad = s_Time;
        internal static void ResetAll() { s_FixedTime = s_Time = s_Unscaled = s_Delta = s_UnscaledDelta = s_LevelLoad = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, which gives true only in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            Console.Error.WriteLine(type == LogType.Log ? text : $"{type}: {text}");
            Application.Raise(text, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        // Lines and pauses are drawn and honoured by the Unity editor only; a player build has none.
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Semicolon = 59, Equals = 61,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton7 = 337
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly List<KeyCode> s_Queued = new List<KeyCode>(), s_Release = new List<KeyCode>();
        static readonly Dictionary<KeyCode, bool> s_HoldChanges = new Dictionary<KeyCode, bool>();

        internal static void Press(KeyCode key) => s_Queued.Add(key);
        internal static void Hold(KeyCode key, bool held) => s_HoldChanges[key] = held;
        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (var k in s_Release) if (s_Held.Remove(k)) s_Up.Add(k);
            s_Release.Clear();
            foreach (var kv in s_HoldChanges)
            {
                if (kv.Value && s_Held.Add(kv.Key)) s_Down.Add(kv.Key);
                if (!kv.Value && s_Held.Remove(kv.Key)) s_Up.Add(kv.Key);
            }
            s_HoldChanges.Clear();
            foreach (var k in s_Queued) { if (s_Held.Add(k)) s_Down.Add(k); s_Release.Add(k); }
            s_Queued.Clear();
        }
        internal static void ResetAll() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Queued.Clear(); s_Release.Clear(); s_HoldChanges.Clear(); }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// Fixed at false in this stub, unlike Unity, which reports whether a mouse is attached.
        /// </summary>
        public static bool mousePresent => false;
        public static Vector3 mousePosition { get; set; }
        public static string[] GetJoystickNames() => Array.Empty<string>();
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
                // Any axis name other than Horizontal or Vertical gives 0 in this stub, unlike
                // Unity, which throws an ArgumentException for an axis that is not set up.
                default: return 0f;
            }
        }
        /// <summary>
        /// Unity eases GetAxis toward the raw value using the input manager's sensitivity and
        /// gravity, but here it jumps straight to -1, 0 or 1, and holding both opposite keys gives
        /// 0.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, PS4 = 25, XboxOne = 27, Switch = 32, GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38, WindowsServer = 46, OSXServer = 47 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Unity passes the call's stack trace as the second argument, but this stub always passes
        /// an empty string.
        /// </summary>
        internal static void Raise(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
        public static bool isPlaying => true;
        public static bool IsPlaying(Object obj) => true;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => Directory.CreateDirectory(Engine.PersistentDataPath).FullName;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string version => "1.0";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static event Action quitting;
        public static void Quit() { Engine.QuitRequested = true; quitting?.Invoke(); }
        /// <summary>
        /// This stub only logs the address, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values => s_Values ??= File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
        /// <summary>
        /// Each set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or a normal quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) ? Convert.ToSingle(v) : defaultValue;
    }

    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static class Resources
    {
        public static Object Load(string path) => Engine.s_Resources.TryGetValue(path, out var o) && o ? o : null;
        public static Object Load(string path, Type type) => Load(path) is Object o && type.IsInstanceOfType(o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static T[] LoadAll<T>(string path) where T : Object => Engine.s_Resources.Where(kv => kv.Key == path || kv.Key.StartsWith(path.TrimEnd('/') + "/")).Select(kv => kv.Value).OfType<T>().ToArray();
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { asset = Load(path, type) };
            r.Finish();
            return r;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.Objects.OfType<T>().ToArray();
        /// <summary>
        /// This stub unloads nothing, whereas Unity frees the assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public struct RefreshRate { public uint numerator, denominator; public double value => denominator == 0 ? 0 : (double)numerator / denominator; }
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public RefreshRate refreshRateRatio { get => new RefreshRate { numerator = (uint)refreshRate, denominator = 1 }; set => refreshRate = (int)Math.Round(value.value); }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution[] resolutions { get; } = { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        /// <summary>
        /// The preferred refresh rate is dropped in this stub, unlike Unity, which asks the display
        /// for it.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) => SetResolution(w, h, fullscreen);
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class JsonUtility
    {
        class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                 .Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings { ContractResolver = new UnityFields(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace };
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
    }

    // Nothing is drawn, so there is no picture to save.
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => Environment.StackTrace;
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string s, out Color color)
        {
            color = default;
            // Unity also accepts colour names such as "red", but this stub takes only strings that
            // start with '#' and returns false for any name.
            if (string.IsNullOrEmpty(s) || s[0] != '#') return false;
            string h = s.Substring(1);
            if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(c => new string(c, 2)));
            if ((h.Length != 6 && h.Length != 8) || !uint.TryParse(h, System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
            if (h.Length == 6) v = (v << 8) | 0xFF;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
        }
    }
}

namespace Unity.Profiling
{
    public struct ProfilerMarker
    {
        public readonly string name;
        public ProfilerMarker(string name) { this.name = name; }
        internal static readonly System.Collections.Generic.Dictionary<string, int> open = new System.Collections.Generic.Dictionary<string, int>();
        public void Begin() => open[name] = open.GetValueOrDefault(name) + 1;
        public void End() => open[name] = System.Math.Max(0, open.GetValueOrDefault(name) - 1);
    }
}

namespace UnityEngine.Profiling { internal static class ProfilingNamespace { } }
