// Stand-in for the Unity engine (Time, Debug, Application, Resources, PlayerPrefs and other statics): written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity statics. Each frame advances Time by a fixed 1/30 s, so realtimeSinceStartup
    /// counts frames rather than wall-clock time as in Unity.
    /// </summary>
    public static class Time
    {
        public const float FrameSeconds = 1f / 30f;
        static float scale = 1f;
        public static float deltaTime { get; private set; } = FrameSeconds;
        public static float unscaledDeltaTime { get; private set; } = FrameSeconds;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameSeconds; deltaTime = FrameSeconds * scale;
            time += deltaTime; unscaledTime += FrameSeconds; realtimeSinceStartup += FrameSeconds;
        }
        internal static void Reset()
        {
            scale = 1f; deltaTime = FrameSeconds; unscaledDeltaTime = FrameSeconds;
            time = 0f; unscaledTime = 0f; realtimeSinceStartup = 0f; frameCount = 0; fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// The context object is ignored here; Unity uses it to link the message to that object.
        /// </summary>
        static void Write(string prefix, object message, Object context)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            Console.Out.WriteLine(line);
            Action<string> h = StandIn.logged;
            if (h != null) h(line);
        }
        public static void Log(object message) { Write("", message, null); }
        public static void LogWarning(object message) { Write("Warning: ", message, null); }
        public static void LogError(object message) { Write("Error: ", message, null); }
        public static void LogError(object message, Object context) { Write("Error: ", message, context); }
    }

    public static class Application
    {
        internal static string dataDirOverride;
        /// <summary>
        /// Fixed values: isPlaying is always true and isEditor is always false.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static string loadedLevelName { get { return Engine.loadedLevel; } }
        public static string persistentDataPath
        {
            // Unlike Unity's platform folder, the path comes from the host override, then the
            // GAME_DATA_DIR variable, then a relative save folder, and the folder is created on
            // each read.
            get
            {
                string d = dataDirOverride;
                if (string.IsNullOrEmpty(d)) d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(d)) d = "save";
                d = Path.GetFullPath(d);
                Directory.CreateDirectory(d);
                return d;
            }
        }
        public static void OpenURL(string url)
        {
            // Records and prints the URL; no browser is opened, unlike Unity.
            StandIn.lastOpenedURL = url;
            Console.Out.WriteLine("OpenURL: " + url);
            Action<string> h = StandIn.logged;
            if (h != null) h("OpenURL: " + url);
        }
        public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.QueueLoad(name, true); }
    }

    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Tries registered prefab builders first, then text files in a Resources folder beside
            // the program, instead of assets built into the player.
            GameObject g = Engine.LoadPrefab(path);
            if (g != null) return g;
            string baseDir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string ext in new[] { ".txt", ".json", ".bytes", ".xml", ".csv" })
            {
                string f = Path.Combine(baseDir, path + ext);
                if (File.Exists(f))
                    return new TextAsset { objName = Path.GetFileNameWithoutExtension(path), data = File.ReadAllBytes(f) };
            }
            return null;
        }
        public static Object Load(string path, Type type)
        {
            Object o = Load(path);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName { get { return "StandIn"; } }
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1 }

    public static class Handheld
    {
        public static bool indicatorShown;
        public static AndroidActivityIndicatorStyle indicatorStyle = AndroidActivityIndicatorStyle.DontShow;
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { indicatorStyle = style; }
        public static void StartActivityIndicator() { indicatorShown = true; }
        public static void StopActivityIndicator() { indicatorShown = false; }
    }

    /// <summary>
    /// Holds only ints and floats in a JSON file under persistentDataPath, which is rewritten on
    /// every set; Unity also stores strings.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        internal static void Forget() { values = null; }
        static Dictionary<string, object> V
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(File_))
                    {
                        using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(File_)))
                            foreach (System.Text.Json.JsonProperty p in doc.RootElement.EnumerateObject())
                            {
                                string t = p.Value.GetProperty("t").GetString();
                                System.Text.Json.JsonElement v = p.Value.GetProperty("v");
                                if (t == "i") values[p.Name] = v.GetInt32();
                                else if (t == "f") values[p.Name] = v.GetSingle();
                                else values[p.Name] = v.GetString();
                            }
                    }
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + File_ + ": " + e.Message); }
                return values;
            }
        }
        public static void Save()
        {
            Dictionary<string, object> v = V;
            using (MemoryStream ms = new MemoryStream())
            {
                using (System.Text.Json.Utf8JsonWriter w = new System.Text.Json.Utf8JsonWriter(ms, new System.Text.Json.JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> kv in v)
                    {
                        w.WriteStartObject(kv.Key);
                        if (kv.Value is int) { w.WriteString("t", "i"); w.WriteNumber("v", (int)kv.Value); }
                        else if (kv.Value is float) { w.WriteString("t", "f"); w.WriteNumber("v", (float)kv.Value); }
                        else { w.WriteString("t", "s"); w.WriteString("v", (string)kv.Value); }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                string tmp = File_ + ".tmp";
                File.WriteAllBytes(tmp, ms.ToArray());
                File.Move(tmp, File_, true);
            }
        }
        static void Set(string key, object value) { V[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue) { object o; return V.TryGetValue(key, out o) && o is int ? (int)o : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { object o; return V.TryGetValue(key, out o) && o is float ? (float)o : defaultValue; }
    }

    // ---------------------------------------------------------------- attributes (markers only)
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        /// <summary>
        /// Accepts one required type only; Unity also has two- and three-type constructors.
        /// </summary>
        public RequireComponent(Type t) { m_Type0 = t; }
    }
}
