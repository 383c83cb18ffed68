// Stand-in of Unity's runtime services: Debug (to standard error), Time (a fixed step per frame),
// Application (persistent data in the folder the setting UNITY_PERSISTENT_DATA_PATH chooses),
// PlayerPrefs (kept in a file there), Resources (text, prefab descriptions, blank art), Input (the
// keys the host presses), Screen, SystemInfo and QualitySettings of a plain device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object m) { Console.Error.WriteLine(m); }
        public static void Log(object m, Object context) { Log(m); }
        public static void LogWarning(object m) { Console.Error.WriteLine("Warning: " + m); }
        public static void LogWarning(object m, Object context) { LogWarning(m); }
        public static void LogError(object m) { Console.Error.WriteLine("Error: " + m); }
        public static void LogException(Exception e) { Engine.LogException(e); }
    }

    public static class Time
    {
        public static float time { get { return Engine.Time; } }
        public static float deltaTime { get { return Engine.FrameStep; } }
    }

    public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum SystemLanguage { Chinese, English, German, Japanese, Korean, Spanish, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-player-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// The language is always English here, where Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        /// <summary>
        /// The platform is always Android here, where Unity reports the one the player actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// A fixed version string here, where Unity returns the version set for the built app.
        /// </summary>
        public static string version { get { return "1.0.4"; } }
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// No browser opens here: the address is only recorded in OpenedUrls and logged, where
        /// Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>Ends the player: the host stops and exits with code 0.</summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) data[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return data;
            }
        }
        /// <summary>Drops the in-memory copy, as a new run of the program would.</summary>
        public static void Reload() { data = null; }
        public static void Save() { File.WriteAllLines(FilePath, Data.Select(kv => kv.Key + "\t" + Uri.EscapeDataString(kv.Value))); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static int GetInt(string k) { return GetInt(k, 0); }
        public static int GetInt(string k, int d) { return Data.TryGetValue(k, out var v) && int.TryParse(v, out var i) ? i : d; }
        public static float GetFloat(string k) { return GetFloat(k, 0f); }
        public static float GetFloat(string k, float d) { return Data.TryGetValue(k, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : d; }
        public static string GetString(string k) { return GetString(k, ""); }
        public static string GetString(string k, string d) { return Data.TryGetValue(k, out var v) ? v : d; }
        // Unity writes prefs to disk on its own when the program ends; here each change is kept at once.
        public static void SetInt(string k, int v) { Data[k] = v.ToString(CultureInfo.InvariantCulture); Save(); }
        public static void SetFloat(string k, float v) { Data[k] = v.ToString("R", CultureInfo.InvariantCulture); Save(); }
        public static void SetString(string k, string v) { Data[k] = v ?? ""; Save(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] text_ext = { ".txt", ".csv", ".bytes", ".json", ".xml" };
        /// <summary>The Resources folder: beside the game's assembly, or the setting UNITY_RESOURCES.</summary>
        public static string Folder
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
                return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "Resources") : p;
            }
        }
        internal static void ClearCache() { cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out var hit)) return hit;
            Object o = null;
            string file = Path.Combine(Folder, path);
            if ((type == typeof(GameObject) || type == typeof(Object)) && File.Exists(file + ".prefab"))
            {
                var made = Description.Build(File.ReadAllText(file + ".prefab"), path, true);
                o = made[0];
            }
            else if (type == typeof(GameObject) && path.StartsWith("AirplaneNew/"))
            {
                // A 3D plane model is art: a blank one, its body (child 0, named after the model)
                // painted with a body and a logo material, then its animation (child 1).
                var model = Path.GetFileName(path).Replace(" ", "%20");
                var desc = model + "\n  " + model + ": MeshRenderer\n    .sharedMaterials = [body, logo]\n  animation: Animation";
                o = Description.Build(desc, path, true)[0];
            }
            else if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var ext = text_ext.FirstOrDefault(e => File.Exists(file + e));
                if (ext != null) o = new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
            }
            if (o == null && type != typeof(GameObject) && type != typeof(TextAsset) && type != typeof(Object) && !type.IsAbstract)
                o = Placeholder(type, Path.GetFileName(path));
            return cache[key] = o;
        }
        /// <summary>
        /// Always an empty array here, where Unity returns every asset of the type under the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        /// <summary>
        /// Frees nothing and returns an operation already done, where Unity unloads unreferenced
        /// assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

        /// <summary>Art is a blank placeholder of the asked type, named as asked.</summary>
        internal static Object Placeholder(Type t, string name)
        {
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() { data = new byte[0]; }
        public TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }

    // Art and media: blank placeholders.
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { public Texture2D() { } public Texture2D(int w, int h) { width = w; height = h; } }
    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D();
        public Rect rect { get { return new Rect(0, 0, 1, 1); } }
        /// <summary>
        /// The rect and pivot are ignored and rect always reads as a 1 by 1 square, where Unity
        /// keeps the given rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t }; }
    }
    public class Font : Object { }
    /// <summary>
    /// Any name gives a new shader here, where Unity returns null for a shader it can't find.
    /// </summary>
    public class Shader : Object { public static Shader Find(string n) { return new Shader { name = n }; } }
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        /// <summary>
        /// Copies only color, main texture and shader, not values set with SetTexture, SetColor or
        /// SetFloat, where Unity copies every property.
        /// </summary>
        public Material(Material m) { color = m.color; mainTexture = m.mainTexture; shader = m.shader; }
        public Material(Shader s) { shader = s; }
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public void SetColor(string n, Color c) { props[n] = c; if (n == "_Color") color = c; }
        public void SetFloat(string n, float f) { props[n] = f; }
    }
    public class Mesh : Object { public Vector3[] vertices = new Vector3[0]; public Bounds bounds; }
    public class AudioClip : Object { public float length; }
    public class RuntimeAnimatorController : Object { }

    public enum KeyCode { None = 0, Escape = 27, Return = 13, Space = 32, Menu = 319 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId; public Vector2 position, deltaPosition; public TouchPhase phase; public int tapCount;
    }

    /// <summary>One finger at most, laid on an object by the host, and keys pressed for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static int down_frame = -1;
        static Touch? finger;
        public static void PressKey(KeyCode k) { down.Add(k); down_frame = Engine.FrameCount; }
        public static bool GetKeyDown(KeyCode k) { return down_frame == Engine.FrameCount && down.Contains(k); }
        /// <summary>
        /// Always zero here, where Unity reports the mouse's pixel position.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return finger.HasValue ? 1 : 0; } }
        public static Touch[] touches { get { return finger.HasValue ? new[] { finger.Value } : new Touch[0]; } }
        public static Touch GetTouch(int i)
        {
            if (i != 0 || !finger.HasValue) throw new ArgumentException("Index out of bounds.");
            return finger.Value;
        }
        public static bool multiTouchEnabled { get; set; }

        /// <summary>A one-finger touch that begins on an object (the event system takes it), moves
        /// by the given pixels over a few frames, stays for the given seconds, then ends: a frame
        /// runs for each phase, as Unity reports them.</summary>
        public static void TouchObject(GameObject on, Vector2 move, float seconds)
        {
            var es = EventSystems.EventSystem.current;
            es.PointerDown(on);
            Vector2 pos = on.transform.position;
            Frame(TouchPhase.Began, pos, Vector2.zero);
            const int steps = 5;
            if (move != Vector2.zero)
                for (int i = 0; i < steps; i++) { pos += move / steps; Frame(TouchPhase.Moved, pos, move / steps); }
            for (int n = (int)Math.Ceiling(seconds / Engine.FrameStep); n > 0; n--) Frame(TouchPhase.Stationary, pos, Vector2.zero);
            Frame(TouchPhase.Ended, pos, Vector2.zero);
            finger = null;
            es.PointerDown(null);
        }
        static void Frame(TouchPhase phase, Vector2 pos, Vector2 delta)
        {
            finger = new Touch { phase = phase, position = pos, deltaPosition = delta, tapCount = 1 };
            if (!Engine.QuitRequested) Engine.Step();
        }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 160f; } }
    }
    public static class SystemInfo
    {
        public static int systemMemorySize { get { return 4096; } }
    }
    public static class QualitySettings
    {
        static int level = 2;
        public static int GetQualityLevel() { return level; }
    }
    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string n) { int i = Array.IndexOf(names, n); return i; }
    }
}
