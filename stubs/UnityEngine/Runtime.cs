// Stands in for the Unity engine (UnityEngine): input fed by the host, Application, Screen, PlayerPrefs,
// scene loading, WWW and the device helpers.
// Host setters (not Unity API): Input.SetKey(KeyCode, bool), Input.SetMouse(Vector3, int, bool),
// SceneManager.RegisterScene(string, Action).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>What the host feeds: keys and mouse buttons held (KeyCode.Mouse0..2), the pointer position.
    /// There are no touches.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Vector3 pointer;

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static Vector3 mousePosition => pointer;

        /// <summary>Host: press (true) or release (false) a key; seen from the next Engine.Step.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) held.Add(key); else held.Remove(key);
        }
        /// <summary>Host: move the pointer to a screen position and press or release a mouse button (0 left, 1 right).</summary>
        public static void SetMouse(Vector3 position, int button, bool pressed)
        {
            pointer = position;
            SetKey(KeyCode.Mouse0 + button, pressed);
        }

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(held.Except(before));
        }
        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
        }
        internal static void Clear()
        {
            held.Clear();
            before.Clear();
            down.Clear();
            pointer = Vector3.zero;
            multiTouchEnabled = true;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string made;

        /// <summary>$GAME_DATA_PATH (read on every call), else ~/.local/share/tapblast; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "tapblast");
                if (p != made) { Directory.CreateDirectory(p); made = p; }
                return p;
            }
        }
        /// <summary>As in Unity, the project's Assets folder: Assets under the working directory (not created here).</summary>
        public static string dataPath => Path.GetFullPath("Assets");
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        /// <summary>As in Unity, the kind of network the machine has (not whether a server answers): LAN when an interface is up.</summary>
        public static NetworkReachability internetReachability => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => Engine.QuitRequested = true;

        /// <summary>There is no screen: writes a 1x1 blank PNG to the file.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.GetFullPath(filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
        }
    }

    public static class Screen
    {
        public static int width { get; } = 640;
        public static int height { get; } = 1136;
        public static float dpi => 326;
        public static bool fullScreen { get; set; }
    }

    public static class Handheld
    {
        // There is no device spinner to show.
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    /// <summary>Saved to persistentDataPath/PlayerPrefs.txt on Save() (and Engine.Quit); reloaded when that path changes.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data = new Dictionary<string, object>();
        static string loadedFrom;
        static string SavePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Entries
        {
            get
            {
                string f = SavePath;
                if (f == loadedFrom) return data;
                loadedFrom = f;
                data = new Dictionary<string, object>();
                if (File.Exists(f))
                    foreach (string line in File.ReadAllLines(f))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[1]), v = Unescape(p[2]);
                        data[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return data;
            }
        }

        internal static void Reload() => loadedFrom = null;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int d) => Entries.TryGetValue(key, out var v) && v is int i ? i : d;
        public static float GetFloat(string key) => GetFloat(key, 0);
        public static float GetFloat(string key, float d) => Entries.TryGetValue(key, out var v) && v is float f ? f : d;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string d) => Entries.TryGetValue(key, out var v) && v is string s ? s : d;
        public static void SetInt(string key, int v) => Entries[key] = v;
        public static void SetFloat(string key, float v) => Entries[key] = v;
        public static void SetString(string key, string v) => Entries[key] = v ?? "";
        public static bool HasKey(string key) => Entries.ContainsKey(key);
        public static void Save()
        {
            var lines = Entries.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t"
                + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(SavePath, lines);
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }
    }

    /// <summary>A scene load: progress reaches 0.9 on the next frame; once allowSceneActivation is true, the frame after
    /// that replaces the scene and isDone turns true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal float prog;
        internal bool done;
        public bool isDone => done;
        public float progress => prog;
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>A plain HTTP GET on a background task (2 s timeout). error is null on success.</summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
        readonly Task<string> task;
        public WWW(string url) { task = Task.Run(() => http.GetStringAsync(url)); }
        public bool isDone => task.IsCompleted;
        public string text => task.IsCompletedSuccessfully ? task.Result : "";
        public string error => !task.IsCompleted || task.IsCompletedSuccessfully ? null : task.Exception?.GetBaseException().Message ?? "canceled";
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Host: the code that builds a scene's objects (stands in for the scene file).</summary>
        public static void RegisterScene(string sceneName, Action build) => scenes[sceneName] = build;

        /// <summary>Unloads every object not kept by DontDestroyOnLoad and builds the named scene (see AsyncOperation).</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { scene = sceneName };
            Engine.loads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine.UI
{
    // Only named by a using directive in the game; no UI type is used.
    internal static class Unused { }
}
