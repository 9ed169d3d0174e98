// What the scenes' editor would hold: helpers that make GameObjects with the widgets and inspector
// values of the scenes and prefabs.
using System.Collections.Generic;
using UnityEngine;

static class Kit
{
    public static GameObject Go(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    public static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    public static UILabel Label(string name, GameObject parent, string text = "")
    {
        var label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    public static UISprite Sprite(string name, GameObject parent, string spriteName = "")
    {
        var sprite = Add<UISprite>(name, parent);
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>A button with its caption; onClick is its inspector wiring.</summary>
    public static GameObject Button(string name, GameObject parent, EventDelegate.Callback onClick = null, string caption = null)
    {
        var button = Add<UIButton>(name, parent);
        Label("Label", button.gameObject, caption ?? name);
        if (onClick != null)
        {
            EventDelegate.Add(button.onClick, onClick);
        }
        return button.gameObject;
    }

    /// <summary>A screen or pop-up: a panel, and state components added by the caller.</summary>
    public static GameObject Panel(string name, GameObject parent)
    {
        return Add<UIPanel>(name, parent).gameObject;
    }

    public static UIToggle Toggle(string name, GameObject parent, EventDelegate.Callback onChange = null, int group = 0)
    {
        var toggle = Add<UIToggle>(name, parent);
        toggle.group = group;
        Label("Label", toggle.gameObject, name);
        if (onChange != null)
        {
            EventDelegate.Add(toggle.onChange, onChange);
        }
        return toggle;
    }

    public static T Tween<T>(GameObject go, float duration) where T : UITweener
    {
        var tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.enabled = false;
        return tween;
    }

    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>The sound asset of that name: screens that name the same music share one clip.</summary>
    public static AudioClip Clip(string name)
    {
        AudioClip clip;
        if (!clips.TryGetValue(name, out clip))
        {
            clips[name] = clip = AudioClip.Create(name);
        }
        return clip;
    }

    public static void Music(GameObject screen, string clip)
    {
        screen.AddComponent<PlayBGMOnEnable>().BGM = Clip(clip);
    }
}
