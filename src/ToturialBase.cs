/*
 * Runs a tutorial overlay through a StateKit machine that starts in the hide state and is ticked
 * every frame. Show activates the object and fades its alpha in over 0.5 seconds. Hide plays the
 * same tween in reverse, and when it ends at alpha 0, the object is deactivated and the time scale
 * is reset to 1.
 */
using UnityEngine;
using Prime31.StateKit;

public class ToturialBase : MonoBehaviour
{
    public bool EndToturial;

    TweenAlpha tweener;
    public bool Reset { get; set; }
    /// <summary>
    /// Created on first access, so the finished callback is added only once. Setting from to 0
    /// after Begin makes the fade run from 0 to 1.
    /// </summary>
    public TweenAlpha Tweener
    {
        get
        {
            if (tweener == null)
            {
                tweener = TweenAlpha.Begin(_gameObject, 0.5f, 1f);
                tweener.from = 0f;
                EventDelegate.Add(tweener.onFinished, OnTweenFinished);
            }
            return tweener;
        }
    }
    public SKStateMachine<ToturialBase> Machine { get; private set; }
    GameObject _gameObject;
    void Awake()
    {
        _gameObject = gameObject;
        Machine = new SKStateMachine<ToturialBase>(this, new ToturialHideState());
        Machine.addState(new ToturialShowState());
    }

    void Update()
    {
        Machine.update(Time.deltaTime);
    }

    public void Show()
    {
        _gameObject.SetActive(true);
        Tweener.PlayForward();
    }

    public void Hide()
    {
        Tweener.PlayReverse();
    }

    void OnTweenFinished()
    {
        if (Tweener.value == 0f)
        {
            _gameObject.SetActive(false);
            vp_TimeUtility.TimeScale = 1f;
        }
    }

    public void OnHideClicked()
    {
        Machine.changeState<ToturialHideState>();
    }
}
