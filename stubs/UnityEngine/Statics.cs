// Stand-in for the Unity engine (Time, Debug, Application, Resources, PlayerPrefs and other statics): written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 30f;
        static float scale = 1f;
        public static float deltaTime { get; private set; } = FrameSeconds;
        public static float unscaledDeltaTime { get; private set; } = FrameSeconds;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time; } }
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
        static void Write(string prefix, object message, Object context)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            Console.Out.WriteLine(line);
            Action<string> h = StandIn.logged;
            if (h != null) h(line);
        }
        public static void Log(object message) { Write("", message, null); }
        public static void Log(object message, Object context) { Write("", message, context); }
        public static void LogWarning(object message) { Write("Warning: ", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message, context); }
        public static void LogError(object message) { Write("Error: ", message, null); }
        public static void LogError(object message, Object context) { Write("Error: ", message, context); }
        public static void LogException(Exception e) { Write("Error: ", e.GetType().Name + ": " + e.Message, null); }
        public static void LogException(Exception e, Object context) { LogException(e); }
        public static void Break() { }
        public static bool isDebugBuild { get { return true; } }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        internal static string dataDirOverride;
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        public static string loadedLevelName { get { return Engine.loadedLevel; } }
        public static bool isLoadingLevel { get { return Engine.loads.Count > 0; } }
        public static string persistentDataPath
        {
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
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static void OpenURL(string url)
        {
            StandIn.lastOpenedURL = url;
            Console.Out.WriteLine("OpenURL: " + url);
            Action<string> h = StandIn.logged;
            if (h != null) h("OpenURL: " + url);
        }
        public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
        public static void LoadLevel(int index) { LoadLevel(StandIn.SceneName(index)); }
        public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, false); }
        public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(StandIn.SceneName(index)); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.QueueLoad(name, true); }
        public static void Quit() { StandIn.Quit(); StandIn.quitRequested = true; }
    }

    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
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
        public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
        public static string deviceModel { get { return "StandIn Device"; } }
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
        public static int systemMemorySize { get { return 2048; } }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get { return 160f; } }
        public static bool sleepTimeout;
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public static class Handheld
    {
        public static bool indicatorShown;
        public static AndroidActivityIndicatorStyle indicatorStyle = AndroidActivityIndicatorStyle.DontShow;
        public static int vibrations;
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { indicatorStyle = style; }
        public static void StartActivityIndicator() { indicatorShown = true; }
        public static void StopActivityIndicator() { indicatorShown = false; }
        public static void Vibrate() { vibrations++; }
    }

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
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object o; return V.TryGetValue(key, out o) && o is int ? (int)o : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object o; return V.TryGetValue(key, out o) && o is float ? (float)o : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object o; return V.TryGetValue(key, out o) && o is string ? (string)o : defaultValue; }
        public static bool HasKey(string key) { return V.ContainsKey(key); }
        public static void DeleteKey(string key) { if (V.Remove(key)) Save(); }
        public static void DeleteAll() { V.Clear(); Save(); }
    }

    // ---------------------------------------------------------------- attributes (markers only)
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
    }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } }
}
