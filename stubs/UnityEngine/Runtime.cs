// Stand-in for the game engine's runtime services: simulated time, input set by the player program,
// scene loading, the log, PlayerPrefs kept in one file, Resources read from disk, screen and camera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static partial class Time
    {
        static float scale = 1f;
        internal static bool inFixed;
        static float frameDelta;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        internal static void BeginFrame()
        {
            frameCount++;
            frameDelta = Engine.FrameTime * scale;
            time += frameDelta;
            // realtimeSinceStartup advances once per frame by the simulated frame time, ignoring
            // timeScale, rather than by wall-clock time as in Unity.
            realtimeSinceStartup += Engine.FrameTime;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static bool held, wasHeld, nextHeld;
        static Vector3 nextPosition;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked in this stub, so other buttons always give false here and in
        /// GetMouseButtonUp, unlike Unity, which reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }

        /// <summary>The player presses or releases the touch at a screen point, from the next frame on.</summary>
        public static void SetTouch(bool down, Vector3 screenPosition) { nextHeld = down; nextPosition = screenPosition; }
        public static void PressKey(KeyCode key) { nextKeys.Add(key); }
        internal static void BeginFrame()
        {
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextPosition;
            keysDown.Clear();
            foreach (KeyCode k in nextKeys) keysDown.Add(k);
            nextKeys.Clear();
        }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static partial class Application
    {
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string loadedLevelName { get { return Engine.loadedScene; } }
        public static int loadedLevel { get { return Engine.loadedSceneIndex; } }
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.SceneName(index) ?? index.ToString()); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation { sceneName = name };
            Engine.pendingAsync = op;
            return op;
        }
        /// <summary>
        /// Only prints the URL to the log in this stub; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("url", url); }
        public static void Quit() { Engine.Print("app", "quit"); Engine.Quit(); }
        public static NetworkReachability internetReachability
        {
            get
            {
                return System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                    n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up &&
                    n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        bool allow = true;
        /// <summary>
        /// The flag is stored but isDone never reads it, so setting it false does not hold the load
        /// back, unlike Unity, where the scene waits to activate until it is true again.
        /// </summary>
        public bool allowSceneActivation { get { return allow; } set { allow = value; } }
        public bool isDone { get { return Engine.loadedScene == sceneName && Engine.pendingAsync != this; } }
    }

    public interface ILogger { bool logEnabled { get; set; } }

    public static partial class Debug
    {
        class Logger : ILogger { public bool logEnabled { get; set; } = true; }
        public static ILogger logger { get; } = new Logger();
        public static void Log(object message) { if (logger.logEnabled) Engine.Print("log", message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { if (logger.logEnabled) Engine.Print("error", message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Kept in one file: GAME_PLAYERPREFS names it, else ~/.config/bubble-shooter/playerprefs.txt.</summary>
    public static partial class PlayerPrefs
    {
        static Dictionary<string, string> values;
        public static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_PLAYERPREFS");
                if (!string.IsNullOrEmpty(p)) return p;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "bubble-shooter", "playerprefs.txt");
            }
        }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else b.Append(s[i]);
            }
            return b.ToString();
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }
        /// <summary>Forgets what was read, so the next access reads the file again (a new start).</summary>
        public static void Reload() { values = null; }
    }

    public partial class TextAsset : ScriptableAsset
    {
        public string text { get; internal set; }
        public TextAsset(string text) { this.text = text; }
    }

    public partial class Sprite : ScriptableAsset
    {
        /// <summary>A blank placeholder sprite: there is no art here, only its name.</summary>
        public static Sprite Placeholder(string name) { return new Sprite { objectName = name }; }
    }

    public static partial class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            if (cache.TryGetValue(key, out Object o)) return o;
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            string stem = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir).OrderBy(x => x))
            {
                if (Path.GetFileNameWithoutExtension(f) != stem) continue;
                string ext = Path.GetExtension(f).ToLowerInvariant();
                bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
                if (image && (type == typeof(Sprite) || type == typeof(Object))) o = Sprite.Placeholder(stem);
                else if (!image && (type == typeof(TextAsset) || type == typeof(Object))) o = new TextAsset(File.ReadAllText(f)) { objectName = stem };
                if (o != null) break;
            }
            if (o != null) cache[key] = o;
            return o;
        }
    }

    public static partial class Screen
    {
        /// <summary>
        /// Settable here and fixed to a portrait size by default; in Unity Screen.width and height
        /// are read-only and give the real display size.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public partial class Camera : Behaviour
    {
        public float orthographicSize = 8.2f;
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public static partial class Random
    {
        static System.Random rng = new System.Random(SeedFromEnvironment());
        static int SeedFromEnvironment()
        {
            string s = Environment.GetEnvironmentVariable("GAME_SEED");
            return int.TryParse(s, out int v) ? v : Environment.TickCount;
        }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// NextDouble never reaches 1, so max itself is never returned, unlike Unity's float Range,
        /// which includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts import this namespace but call nothing in it.</summary>
    public static partial class SceneManager { }
}
