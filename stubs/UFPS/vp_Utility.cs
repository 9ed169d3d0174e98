// Stand-in for UFPS's vp_Layer (layer helper) and vp_TimeUtility (time scale helper).
using UnityEngine;

public static class vp_Layer
{
    public static void Set(GameObject obj, int layer, bool recursive = false)
    {
        if (obj == null) return;
        obj.layer = layer;
        if (!recursive) return;
        Transform t = obj.transform;
        for (int i = 0; i < t.childCount; i++) Set(t.GetChild(i).gameObject, layer, true);
    }
}

public static class vp_TimeUtility
{
    public static float TimeScale { get { return Time.timeScale; } set { Time.timeScale = value; } }

    // Moves Time.timeScale toward target by fadeSpeed (callers call it every frame).
    public static void FadeTimeScale(float target, float fadeSpeed)
    {
        float s = Time.timeScale;
        if (s == target) return;
        Time.timeScale = s < target ? Mathf.Min(s + fadeSpeed, target) : Mathf.Max(s - fadeSpeed, target);
    }
}
