/*
 * Static helpers switch NGUI panels by fading their alpha or sliding them vertically, each tween
 * lasting half a second. Hide calls tween every active panel in an array and deactivate the whole
 * array when the tweens finish. Show calls activate the target and tween it in. While tweens run,
 * the UICamera handling the current event is disabled to block input, and the finish handler
 * re-enables it. Single-object overloads wrap their object in an array.
 */
using System;
using System.Linq;
using UnityEngine;

public class UIPanelSwitcher
{
    public const float duration = 0.5f;
    /// <summary>
    /// Panels slide in from 768 units above and slide out to 768 below.
    /// </summary>
    private const float VERTICLE = 768f;
    private const float HORZION = 1136f;

    public static void AlphaSwitch(GameObject[] froms, GameObject to, Action onComplete = null)
    {
        // The show starts only after the hide finishes, and then waits one more duration. With
        // active panels the switch takes about 1.5 seconds. With none active, the show starts at
        // once but still waits its 0.5 second delay.
        AlphaHide(froms, 0, () =>
        {
            AlphaShow(to, duration, onComplete);
        });
    }
    public static void AlphaSwitch(GameObject from, GameObject to, Action onComplete = null)
    {
        AlphaSwitch(new GameObject[] { from }, to, onComplete);
    }
    public static void AlphaHide(GameObject from, Action onComplete = null)
    {
        AlphaHide(new GameObject[] { from }, 0, onComplete);
    }
    public static void AlphaShow(GameObject to, float delay = 0, Action onComplete = null)
    {
        // The camera is captured now, so the same one is re-enabled later. When it is null, input
        // is not blocked.
        UICamera cam = UICamera.current;
        if (cam != null)
        {
            cam.enabled = false;
        }
        to.SetActive(true);
        UITweener tween = TweenAlpha.Begin(to, duration, 1);
        tween.delay = delay;
        EventDelegate.Add(tween.onFinished, () =>
        {
            if (cam != null)
            {
                cam.enabled = true;
            }
            // The target must carry a UIPanel component, which is refreshed after the fade.
            to.GetComponent<UIPanel>().Refresh();
            if (onComplete != null)
            {
                onComplete();
            }
        }, true);
    }
    public static void AlphaHide(GameObject[] froms, float delay, Action onComplete = null)
    {
        UICamera cam = UICamera.current;
        // Each active panel gets its own tween, but only the first tweened panel gets the
        // callback, so onComplete runs once however many panels fade. Inactive panels are
        // skipped, and if none is active onComplete runs at once.
        bool callbackAdded = false;
        for (int i = froms.Length - 1; i >= 0; i--)
        {
            if (!froms[i].activeInHierarchy)
            {
                continue;
            }
            if (cam != null)
            {
                cam.enabled = false;
            }

            UITweener tween = TweenAlpha.Begin(froms[i], duration, 0);
            tween.delay = delay;
            if (callbackAdded)
            {
                continue;
            }
            callbackAdded = true;
            EventDelegate.Add(tween.onFinished, () =>
            {
                if (cam != null)
                {
                    cam.enabled = true;
                }
                // Every panel in the array is deactivated here, including the ones skipped as
                // inactive. All tweens share one duration and delay, so they end together.
                foreach (GameObject go in froms)
                {
                    go.SetActive(false);
                }
                if (onComplete != null)
                {
                    onComplete();
                }
            }, true);
        }
        if (!callbackAdded && onComplete != null)
        {
            onComplete();
        }
    }

    public static void DropSwitch(GameObject[] froms, GameObject to, Action onComplete = null)
    {
        // Hide and show start together with no delay, and onComplete is tied only to the show's
        // tween.
        DropHide(froms, 0, null);
        DropShow(to, 0, onComplete);
    }
    public static void DropSwitch(GameObject from, GameObject to, Action onComplete = null)
    {
        DropSwitch(new GameObject[] { from }, to, onComplete);
    }
    public static void DropHide(GameObject from, Action onComplete = null)
    {
        DropHide(new GameObject[] { from }, 0, onComplete);
    }
    public static void DropShow(GameObject to, float delay = 0, Action onComplete = null)
    {
        UICamera cam = UICamera.current;
        if (cam != null)
        {
            cam.enabled = false;
        }
        to.SetActive(true);
        // The target is placed one screen height above before it slides to the origin, so its
        // earlier position is discarded.
        to.transform.localPosition = new Vector3(0, VERTICLE, 0);
        UITweener tween = TweenPosition.Begin(to, duration, Vector3.zero);
        tween.delay = delay;
        EventDelegate.Add(tween.onFinished, () =>
        {
            // Unlike AlphaShow, onComplete runs before the camera is re-enabled, and no panel
            // refresh follows.
            if (onComplete != null)
            {
                onComplete();
            }
            if (cam != null)
            {
                cam.enabled = true;
            }
        }, true);
    }

    public static void DropHide(GameObject[] froms, float delay, Action onComplete = null)
    {
        UICamera cam = UICamera.current;
        // Only the first tweened panel gets the completion callback, so onComplete runs once
        // however many panels slide out. If none is active, it runs at once and the camera is
        // never disabled.
        bool callbackAdded = false;
        for (int i = froms.Length - 1; i >= 0; i--)
        {
            if (!froms[i].activeInHierarchy)
            {
                continue;
            }
            if (cam != null)
            {
                cam.enabled = false;
            }
            // Each panel slides down one screen height from its current position. It stays there
            // after deactivation until DropShow resets it.
            UITweener tween = TweenPosition.Begin(froms[i], duration, new Vector3(0, -VERTICLE, 0));
            tween.delay = delay;
            if (!callbackAdded)
            {
                callbackAdded = true;
                EventDelegate.Add(tween.onFinished, () =>
                {
                    // Here onComplete runs before the camera is re-enabled and before the panels
                    // are deactivated, the reverse of the order in AlphaHide.
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    if (cam != null)
                    {
                        cam.enabled = true;
                    }
                    foreach (GameObject go in froms)
                    {
                        go.SetActive(false);
                    }
                }, true);
            }
        }
        if (!callbackAdded && onComplete != null)
        {
            onComplete();
        }
    }
}
