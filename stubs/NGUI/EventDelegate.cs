// Stand-in for NGUI's EventDelegate: a list entry holding a callback, with one-shot entries.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    public Callback callback;
    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { callback = call; }

    public bool Execute()
    {
        if (callback == null) return false;
        callback();
        return true;
    }

    public override string ToString() { return callback == null ? "(empty)" : callback.Method.Name; }

    // Clears the list, then adds the callback.
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        if (callback == null) return null;
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    // Adds the callback unless the same callback is already there (then only oneShot is updated).
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null || callback == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && Equals(d.callback, callback)) { d.oneShot = oneShot; return d; }
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null || ev.callback == null) return;
        EventDelegate added = Add(list, ev.callback, oneShot);
        if (added != null) added.oneShot = oneShot;
    }

    // Runs every entry of a copy of the list; one-shot entries are removed after they ran.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null || list.Count == 0) return;
        EventDelegate[] copy = list.ToArray();
        foreach (EventDelegate del in copy)
        {
            if (del == null) continue;
            if (del.oneShot) list.Remove(del);
            del.Execute();
        }
    }
}
