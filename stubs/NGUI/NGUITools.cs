// Stand-in for NGUI's static helpers: NGUITools (sound volume, PlaySound, FindInParents, SetActive, AddChild), NGUIMath and RealTime.
using UnityEngine;

public static class NGUITools
{
    static AudioSource mSource;

    // The last clip PlaySound actually played (volume above 0.01), and how many it played.
    public static AudioClip lastPlayedClip;
    public static int playedCount;

    // Interface sound volume, kept in PlayerPrefs under "Sound" (default 1).
    public static float soundVolume
    {
        get { return PlayerPrefs.GetFloat("Sound", 1f); }
        set { PlayerPrefs.SetFloat("Sound", value); }
    }

    public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f); }

    // Plays clip at volume * soundVolume on a shared AudioSource; null when nothing is played.
    public static AudioSource PlaySound(AudioClip clip, float volume)
    {
        volume *= soundVolume;
        if (clip == null || volume <= 0.01f) return null;
        if (!mSource)
        {
            GameObject go = new GameObject("NGUI Sound");
            Object.DontDestroyOnLoad(go);
            mSource = go.AddComponent<AudioSource>();
        }
        mSource.volume = volume;
        mSource.PlayOneShot(clip);
        lastPlayedClip = clip;
        playedCount++;
        return mSource;
    }

    // T on go or its nearest parent that has one.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        return FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(this Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.gameObject.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

public static class NGUIMath
{
    // Slows velocity down exponentially (strength per second) and returns the distance moved over deltaTime.
    public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        if (strength <= 0f) return velocity * deltaTime;
        float keep = (float)System.Math.Exp(-strength * deltaTime);
        Vector2 moved = velocity * ((1f - keep) / strength);
        velocity = velocity * keep;
        return moved;
    }
}

// Time that ignores Time.timeScale.
public static class RealTime
{
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
