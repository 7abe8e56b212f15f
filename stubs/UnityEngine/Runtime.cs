// Stand-in for the engine's runtime services the scripts call: simulated time, host-fed input and
// screen, logging, Application, PlayerPrefs (a file in persistentDataPath), WWW (a real HTTP GET),
// Resources (what the host registered), layers, system and quality settings, yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Host.FrameTime * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realtimeSinceStartup += Host.FrameTime;
        }
        internal static void Reset() { time = 0; deltaTime = 0; realtimeSinceStartup = 0; frameCount = 0; timeScale = 1f; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input as the host feeds it for the coming frame; Down and Up come from the change
    /// since the last frame.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], wasHeld = new bool[3], down = new bool[3], up = new bool[3];
        static readonly bool[] nextHeld = new bool[3];
        static Vector3 nextMouse;
        static Touch[] current = new Touch[0], next = new Touch[0];
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        /// <summary>Host side: the pointer and which mouse buttons are held in the next frame.</summary>
        public static void HostSetMouse(Vector2 position, bool left, bool right = false)
        {
            nextMouse = position;
            nextHeld[0] = left;
            nextHeld[1] = right;
        }
        /// <summary>Host side: the touches of the next frame, each with its phase.</summary>
        public static void HostSetTouches(params Touch[] touches) { next = touches ?? new Touch[0]; }
        public static void HostSetKeys(IEnumerable<KeyCode> held) { nextKeys = new HashSet<KeyCode>(held); }

        internal static void BeginFrame()
        {
            mousePosition = nextMouse;
            for (int i = 0; i < 3; i++)
            {
                held[i] = nextHeld[i];
                down[i] = held[i] && !wasHeld[i];
                up[i] = !held[i] && wasHeld[i];
            }
            current = next;
            keys = new HashSet<KeyCode>(nextKeys);
        }
        internal static void EndFrame()
        {
            Array.Copy(held, wasHeld, 3);
            // a touch that ended or was cancelled is gone the next frame
            next = current.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }
        internal static void Reset()
        {
            Array.Clear(held, 0, 3); Array.Clear(wasHeld, 0, 3); Array.Clear(nextHeld, 0, 3);
            current = new Touch[0]; next = new Touch[0]; keys.Clear(); nextKeys.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Width and height change at once and the fullscreen flag is ignored; in Unity the switch
        /// happens when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Plain logs are printed when this is on; warnings and errors always are.</summary>
        public static bool printLogs = true;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type != LogType.Log || printLogs)
                Console.WriteLine((type == LogType.Log ? "[log] " : type == LogType.Warning ? "[warning] " : "[error] ") + text);
            Application.RaiseLog(text, type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception e)
        {
            string at = (e.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim();
            Write(LogType.Exception, e.GetType().Name + ": " + e.Message + (string.IsNullOrEmpty(at) ? string.Empty : " (" + at + ")"));
        }
        /// <summary>
        /// The Draw calls do nothing in this stub; Unity draws these lines in the editor's Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// The stack trace handed to listeners is always empty here, whereas Unity passes the
        /// captured stack trace.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) { logMessageReceived?.Invoke(text, string.Empty, type); }

        static string dataFolder = Path.Combine(Path.GetTempPath(), "configurator-data");
        /// <summary>
        /// The setter is stub-only, since Unity's persistentDataPath is read-only. Setting it drops
        /// the cached PlayerPrefs so they are read again from the new folder.
        /// </summary>
        public static string persistentDataPath
        {
            get { return dataFolder; }
            set { dataFolder = value; PlayerPrefs.Reload(); }
        }
        /// <summary>
        /// Unity reports dataPath, internetReachability and loadedLevel for the running player and
        /// lets none of them be set. Here the first two are plain settable values, and reachability
        /// starts as a local network connection.
        /// </summary>
        public static string dataPath { get; set; } = Path.Combine(Path.GetTempPath(), "configurator-app");
        public static int targetFrameRate { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int loadedLevel { get { return Host.LoadedLevel; } }

        public static void LoadLevel(int index) { Host.RequestLevel(index); }
        /// <summary>
        /// OpenURL and Quit only write a log line here; Unity opens the URL with the system handler
        /// and quits the player.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Debug.Log("Quit"); }

        /// <summary>Writes the screen, one plain colour with no renderer, as a PNG at the end of the frame.</summary>
        public static void CaptureScreenshot(string filename)
        {
            Host.endOfFrame.Add(() =>
            {
                var tex = new Texture2D(Screen.width, Screen.height);
                tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
                string full = Path.GetFullPath(filename);
                Directory.CreateDirectory(Path.GetDirectoryName(full));
                File.WriteAllBytes(full, tex.EncodeToPNG());
                Debug.Log("Screenshot: " + full);
            });
        }
    }

    /// <summary>Kept in persistentDataPath/PlayerPrefs.txt, one "key=type:value" a line, written on
    /// every change.</summary>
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
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                    }
                return values;
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
        static void Set(string key, string value) { Values[key] = value; Save(); }
        static string Get(string key, string prefix)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.StartsWith(prefix) ? v.Substring(prefix.Length) : null;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
    }

    public class YieldInstruction { }
    /// <summary>
    /// The stub only stores the delay; the wait itself rests on whatever runs the coroutines.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }

    /// <summary>A real HTTP GET, started at once; the frame loop waits for it to end before the next
    /// frame, so a coroutine sees it done one frame later.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task task;
        byte[] data;
        string failure;

        public WWW(string url)
        {
            this.url = url;
            task = Fetch();
            lock (Host.downloads) Host.downloads.Add(task);
        }

        async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    else data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                }
            }
            catch (Exception e) { failure = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host"; }
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// Dispose does nothing here and a started request keeps running, while Unity's WWW aborts
        /// an unfinished download when disposed.
        /// </summary>
        public void Dispose() { }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        /// <summary>Host side: makes an object loadable by path; a GameObject becomes a prefab asset.</summary>
        public static void HostRegister(string path, Object asset)
        {
            if (asset is GameObject go) Host.MakeAsset(go);
            registry[path] = asset;
        }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            Object o;
            return registry.TryGetValue(path, out o) && o != null && type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>
        /// Nothing is unloaded here and the returned operation is already done. In Unity the unload
        /// runs over time and isDone turns true once it ends.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Names come only from this fixed list, not from project tag and layer settings, so any
        /// name not in it gives -1. For example, "Water" gives 4 and "NotRender" gives 8.
        /// </summary>
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "NotRender" };
        public static int NameToLayer(string layerName) { return names.IndexOf(layerName); }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get
            {
                try
                {
                    string line = File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
                    return (int)(long.Parse(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]) / 1024);
                }
                catch (Exception) { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
            }
        }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// The level names and the starting level 3 are fixed here instead of coming from project
        /// quality settings. Out-of-range indices are clamped: SetQualityLevel(9) gives 5 and
        /// DecreaseLevel at 0 stays 0.
        /// </summary>
        public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = 3;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void IncreaseLevel() { SetQualityLevel(level + 1); }
        public static void DecreaseLevel() { SetQualityLevel(level - 1); }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum KeyCode
    {
        None = 0, Space = 32, A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, Q = 113, R = 114, S = 115, W = 119, X = 120, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, RightShift = 303, LeftShift = 304, Escape = 27, Return = 13
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
