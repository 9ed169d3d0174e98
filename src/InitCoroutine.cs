using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hangs on the Initialize object: invokes every ICT timer each frame until it closes, and fetches
/// remote images.
/// </summary>
public class InitCoroutine : MonoBehaviour
{
    static InitCoroutine instance;
    static List<ICT> timers = new List<ICT>();

    void Awake()
    {
        instance = this;
        timers.Clear();
    }

    void Update()
    {
        foreach (var timer in timers.ToArray())
        {
            if (timer.IsClosed)
            {
                timers.Remove(timer);
            }
            else
            {
                timer.Invoke();
            }
        }
    }

    /// <summary>The caller starts the returned timer itself.</summary>
    public static ICT Timer(float interval, Action action, ICTType type, bool ignoreTimeScale = false)
    {
        var timer = new ICT(interval, action, type, ignoreTimeScale);
        timers.Add(timer);
        return timer;
    }

    public static void FetchAndShowRemoteImage(string url, Action<Texture2D> onLoaded)
    {
        instance.StartCoroutine(Fetch(url, onLoaded));
    }

    static IEnumerator Fetch(string url, Action<Texture2D> onLoaded)
    {
        var www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && onLoaded != null)
        {
            onLoaded(www.texture);
        }
    }
}
