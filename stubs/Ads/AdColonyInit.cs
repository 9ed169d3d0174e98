// Stand-in for the AdColony rewarded-video service (AdColonyInit, global namespace), written for
// this project: a plain local stand-in, not the vendor's code. The video counts as watched unless
// a test sets videoNotWatched.
using System;
using UnityEngine;

public static class AdColonyInit
{
    /// <summary>Test switch: the reward video is reported as not watched.</summary>
    public static bool videoNotWatched;
    /// <summary>How many reward videos were shown, and how many were watched.</summary>
    public static int shownCount, watchedCount;

    public static void ShowV4VC(int amount, Action<bool> onResult)
    {
        shownCount++;
        bool watched = !videoNotWatched;
        if (watched) watchedCount++;
        Debug.Log(string.Format("[Ads] reward video ({0}): {1}", amount, watched ? "watched" : "not watched"));
        if (onResult != null) onResult(watched);
    }
}
