// Stand-in for the Unity engine: the host's handle on the stand-in player loop (not a Unity API, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Host-side controls with no Unity counterpart: they register scenes and prefab builders,
    /// start the first scene, step frames at the fixed frame length, and clear shared static state
    /// between runs.
    /// </summary>
    public static class StandIn
    {
        public static Action<string> logged;            // every Debug.Log* line and OpenURL line
        public static readonly List<string> errors = new List<string>();  // exceptions thrown by scripts
        public static string lastOpenedURL;
        public static bool quitRequested;
        static readonly List<string> sceneOrder = new List<string>();

        public static void AddScene(string name, Action build) { if (!Engine.scenes.ContainsKey(name)) sceneOrder.Add(name); Engine.scenes[name] = build; }
        public static void AddPrefab(string path, Func<GameObject> build) { Engine.prefabBuilders[path] = build; Engine.prefabs.Remove(path); }

        public static void Start(string firstScene)
        {
            if (!Engine.scenes.ContainsKey(firstScene)) { Debug.LogError("StandIn.Start: no scene '" + firstScene + "'"); return; }
            Engine.LoadNow(firstScene, false);
        }
        public static void Frame() { Engine.Frame(); }
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / Time.FrameSeconds - 1e-4);
            for (int i = 0; i < n; i++) Engine.Frame();
        }
        // Runs frames until the condition holds or maxSeconds (unscaled) pass; answers whether it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int n = (int)Math.Ceiling(maxSeconds / Time.FrameSeconds);
            for (int i = 0; i < n; i++) { if (condition()) return true; Engine.Frame(); }
            return condition();
        }
        public static void Reset(string dataDir)
        {
            Engine.ResetAll();
            sceneOrder.Clear();
            Time.Reset();
            Application.dataDirOverride = dataDir;
            PlayerPrefs.Forget();
            Social.ResetDefault();
            errors.Clear();
            lastOpenedURL = null; quitRequested = false;
            Handheld.indicatorShown = false;
            AudioListener.volume = 1f; AudioListener.pause = false;
        }
        public static void Quit()
        {
            foreach (Component c in Engine.comps.ToArray())
                if (!c.destroyed && c is MonoBehaviour) Engine.Invoke(c, "OnApplicationQuit", null, false, false);
        }
        public static string LoadedScene { get { return Engine.loadedLevel; } }
    }
}
