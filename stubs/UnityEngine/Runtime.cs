// Stand-in for Unity's runtime services: Time (advanced by the host's frame call), Application
// (a desktop platform, data folders under a folder the host sets, Quit ends the host's run),
// PlayerPrefs kept in a file there, Debug to the console, Resources.Load from a table the host fills,
// ScriptableObject, TextAsset, Screen and QualitySettings as plain values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static int frameCountValue;
        internal static float levelLoadTime;
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return time; } }
        /// <summary>
        /// smoothDeltaTime is the raw deltaTime here, with no smoothing over recent frames as Unity
        /// does.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>Real time as the frames count it: each frame advances it by its fixed step, whatever the time scale.</summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get { return frameCountValue; } }
        public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
        /// <summary>
        /// maximumDeltaTime is only stored: Advance never clamps deltaTime to it, unlike Unity,
        /// which caps each frame's deltaTime at this value.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        internal static void Reset()
        {
            frameCountValue = 0;
            levelLoadTime = 0f;
            scale = 1f;
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
        }

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * scale;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
        PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
    }

    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Polish = 30, Portuguese = 31, Russian = 33, Spanish = 34, Chinese = 6, Japanese = 22, Unknown = 43 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string root = Path.Combine(Path.GetTempPath(), "unity-standin");

        /// <summary>The folder the host runs in: dataPath is &lt;root&gt;/Data, persistentDataPath &lt;root&gt;/Persistent.</summary>
        public static string RootFolder
        {
            get { return root; }
            set { root = value; PlayerPrefs.Reload(); }
        }

        /// <summary>
        /// platform is always LinuxPlayer here, whatever machine runs the host, unlike Unity, which
        /// reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isFocused { get { return true; } }
        public static string dataPath { get { return Dir("Data"); } }
        public static string persistentDataPath { get { return Dir("Persistent"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Dir("Temp"); } }
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = string.Empty;
        public static string identifier { get; set; } = string.Empty;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// systemLanguage is fixed at English and internetReachability at NotReachable, unlike
        /// Unity, which reads both from the device.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static event Action quitting;

        static string Dir(string name)
        {
            var path = Path.Combine(root, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Debug.Log("Application.Quit");
            Engine.SendApplicationQuit();
            quitting?.Invoke();
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
        public static void Quit(int exitCode) { Quit(); }
        /// <summary>
        /// OpenURL only logs the address and opens nothing, unlike Unity, which hands it to the
        /// system.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Reload() { values = null; }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + (value ?? string.Empty)); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v[0] == 'i' && int.TryParse(v.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v[0] == 'f' && float.TryParse(v.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v[0] == 's' ? v.Substring(1) : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        /// <summary>
        /// Every set, DeleteKey and DeleteAll writes the whole file at once, unlike Unity, which
        /// may hold changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, string typed) { Values[key] = typed; Save(); }
        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(pair.Key + "\t" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where log lines go; the host may replace it. Defaults to the console.</summary>
        public static Action<LogType, string> Sink = (type, message) =>
            Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);

        /// <summary>
        /// isDebugBuild is always false here, whereas Unity gives true in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Sink(LogType.Log, Text(message)); }
        /// <summary>
        /// The context argument is dropped here and in the other overloads that take one, unlike
        /// Unity, which links the message to that object in the editor console.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Sink(LogType.Warning, Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Sink(LogType.Error, Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Sink(LogType.Exception, exception.ToString()); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) Sink(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Sink(LogType.Assert, Text(message)); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> table = new Dictionary<string, Object>();

        /// <summary>Puts an asset where Resources.Load finds it (the host fills the table).</summary>
        public static void Add(string path, Object asset) { table[path] = asset; }
        internal static void Clear() { table.Clear(); }

        public static Object Load(string path) { return table.TryGetValue(path, out var o) && !Object.IsNull(o) ? o : null; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = Load(path);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var pair in table)
                if ((pair.Key == path || pair.Key.StartsWith(path.TrimEnd('/') + "/")) && pair.Value is T t) list.Add(t);
            return list.ToArray();
        }
        /// <summary>
        /// UnloadUnusedAssets frees nothing and returns an operation that is already complete,
        /// unlike Unity, which releases unreferenced assets over time.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { Engine.RegisterAsset(this); }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(so);
            Created(so);
            return so;
        }
        internal static void Created(ScriptableObject so)
        {
            foreach (var name in new[] { "Awake", "OnEnable" })
            {
                var m = FindMethod(so.GetType(), name);
                if (m == null) continue;
                try { m.Invoke(so, null); }
                catch (System.Reflection.TargetInvocationException e) { Engine.Report(e.InnerException ?? e); }
            }
        }
        static System.Reflection.MethodInfo FindMethod(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var m = t.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { content = text ?? string.Empty; }
        public string text { get { return content; } }
        /// <summary>
        /// bytes re-encodes the text as UTF-8, unlike Unity, which returns the asset file's raw
        /// bytes.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
        public override string ToString() { return content; }
    }

    [Serializable]
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static class Screen
    {
        static readonly Resolution native = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        static Resolution current = native;
        /// <summary>A new run starts on the native resolution, fullscreen.</summary>
        internal static void Reset() { current = native; fullScreen = true; }
        public static int width { get { return current.width; } }
        public static int height { get { return current.height; } }
        /// <summary>
        /// dpi is fixed at 96 and resolutions at three 60 Hz sizes, unlike Unity, which reads them
        /// from the display.
        /// </summary>
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution { get { return current; } }
        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                };
            }
        }
        /// <summary>
        /// The new size takes effect at once, unlike Unity, which applies it when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            current = new Resolution { width = width, height = height, refreshRate = current.refreshRate };
            fullScreen = fullscreen;
        }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
            current.refreshRate = preferredRefreshRate;
        }
    }

    public static class QualitySettings
    {
        public static string[] names { get; } = { "Low", "Medium", "High" };
        static int level = 2;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
    }
}
