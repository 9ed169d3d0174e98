// Stand-in for UFPS's vp_Timer: delayed callbacks ticked each frame (scaled time) by a hidden, persistent object.
using System.Collections.Generic;
using UnityEngine;

public class vp_Timer : MonoBehaviour
{
    public delegate void Callback();

    // Follows one scheduled call; scheduling again with the same handle replaces the pending call.
    public class Handle
    {
        internal Entry entry;
        public Handle() { }
        public bool Active { get { return entry != null && !entry.done; } }
        public void Cancel() { if (entry != null) entry.done = true; entry = null; }
    }

    internal class Entry
    {
        public float due;
        public Callback callback;
        public bool done;
    }

    static vp_Timer s_Runner;
    static readonly List<Entry> s_Entries = new List<Entry>();
    static float s_Now;

    static void EnsureRunner()
    {
        if (s_Runner) return;
        s_Entries.Clear();  // a new world: calls of the old one are dropped
        GameObject go = new GameObject("vp_Timer");
        Object.DontDestroyOnLoad(go);
        s_Runner = go.AddComponent<vp_Timer>();
    }

    // Calls callback after delay seconds of game time (at the earliest on the next frame).
    public static void In(float delay, Callback callback, Handle handle = null)
    {
        if (callback == null) return;
        EnsureRunner();
        Entry e = new Entry { due = s_Now + Mathf.Max(0f, delay), callback = callback };
        if (handle != null) { handle.Cancel(); handle.entry = e; }
        s_Entries.Add(e);
    }

    void Update()
    {
        if (s_Runner != this) return;
        s_Now += Time.deltaTime;
        s_Entries.RemoveAll(e => e.done);
        foreach (Entry e in s_Entries.ToArray())
        {
            if (e.done || e.due > s_Now) continue;
            e.done = true;
            s_Entries.Remove(e);
            e.callback();
        }
    }
}
