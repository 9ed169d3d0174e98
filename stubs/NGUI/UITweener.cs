// Stand-in for NGUI's tweens: UITweener (the base that advances a factor each frame) and TweenAlpha, TweenPosition, TweenVolume.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    // The tweener whose onFinished is running.
    public static UITweener current;

    static readonly List<UITweener> running = new List<UITweener>();

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    // True: advances with unscaled time (RealTime), as NGUI's interface tweens do.
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mSign = 1f;      // +1 forward, -1 reverse
    bool mStarted;
    float mWait;

    // True while some Once tweener is enabled on an active object and has not reached its end
    // (the host runs frames until this is false).
    public static bool anyPlaying
    {
        get
        {
            running.RemoveAll(t => !t);
            foreach (UITweener t in running)
                if (t.enabled && t.style == Style.Once && t.gameObject.activeInHierarchy) return true;
            return false;
        }
    }

    void Track() { if (!running.Contains(this)) running.Add(this); }

    protected virtual void Update()
    {
        Track();
        float dt = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (!mStarted) { mStarted = true; mWait = delay; }
        if (mWait > 0f) { mWait -= dt; return; }

        mFactor += duration > 0f ? mSign * dt / duration : mSign;

        if (style == Style.Loop) { if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor); }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mSign = -1f; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mSign = 1f; }
        }

        if (style == Style.Once && (duration <= 0f || (mSign > 0f ? mFactor >= 1f : mFactor <= 0f)))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            Finish();
        }
        else Sample(mFactor, false);
    }

    // Runs onFinished with current = this. Callbacks added while it runs stay for next time.
    void Finish()
    {
        UITweener before = current;
        current = this;
        List<EventDelegate> list = onFinished;
        onFinished = new List<EventDelegate>();
        try { EventDelegate.Execute(list); }
        finally
        {
            List<EventDelegate> added = onFinished;
            foreach (EventDelegate d in added) EventDelegate.Add(list, d, d.oneShot);
            onFinished = list;
            current = before;
        }
    }

    /// <summary>
    /// The factor is applied linearly here, whereas NGUI's UITweener first shapes it through its
    /// method and animationCurve.
    /// </summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>
    /// NGUI's Play also runs Update at once, but this stub leaves the first step to the next
    /// frame's Update.
    /// </summary>
    public virtual void Play(bool forward)
    {
        mSign = forward ? 1f : -1f;
        if (!enabled) { enabled = true; mStarted = false; }
        Track();
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mSign < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    // Adds T to go or reuses it, and sets it to play forward from the start over duration seconds.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mSign = 1f;
        comp.style = Style.Once;
        comp.enabled = true;
        comp.Track();
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float mValue = 1f;
    bool mCached;
    UIWidget mWidget;
    UIPanel mPanel;

    void Cache()
    {
        if (mCached && (mWidget || mPanel)) return;
        mCached = true;
        mWidget = GetComponent<UIWidget>();
        if (!mWidget) mPanel = GetComponent<UIPanel>();
        if (mWidget) mValue = mWidget.alpha; else if (mPanel) mValue = mPanel.alpha;
    }

    // The alpha of the UIWidget (else the UIPanel) on this object.
    public float value
    {
        get { Cache(); if (mWidget) return mWidget.alpha; if (mPanel) return mPanel.alpha; return mValue; }
        set { Cache(); mValue = value; if (mWidget) mWidget.alpha = value; else if (mPanel) mPanel.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenVolume : UITweener
{
    public float from = 1f;
    public float to = 1f;

    AudioSource mSource;
    float mValue = 1f;

    public AudioSource audioSource { get { if (!mSource) mSource = GetComponent<AudioSource>(); return mSource; } }

    // The volume of the AudioSource on this object.
    public float value
    {
        get { return audioSource ? audioSource.volume : mValue; }
        set { mValue = value; if (audioSource) audioSource.volume = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
    {
        TweenVolume comp = UITweener.Begin<TweenVolume>(go, duration);
        comp.from = comp.value;
        comp.to = targetVolume;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}
