/*
 * Drives a sprite's fill between from and to as a UITweener, and Begin starts a new tween from
 * whatever fill the sprite shows now.
 */
using UnityEngine;

/// <summary>
/// Tweens a progress value 0..1, shown as the fill of the sprite on the same object.
/// </summary>
public class TweenProgress : UITweener
{
    public float from;
    public float to = 1f;
    UISprite sprite;

    public float value
    {
        get { return Sprite.fillAmount; }
        set { Sprite.fillAmount = value; }
    }

    UISprite Sprite
    {
        get
        {
            // The sprite is looked up on first use and then cached.
            if (sprite == null)
            {
                sprite = GetComponent<UISprite>();
            }
            return sprite;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // With from 0.2 and to 1, factor 0.5 gives a fill of 0.6.
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenProgress Begin(GameObject go, float duration, float value)
    {
        TweenProgress comp = UITweener.Begin<TweenProgress>(go, duration);
        // Starting from the current fill lets the bar move on without jumping back.
        comp.from = comp.value;
        comp.to = value;
        return comp;
    }
}
