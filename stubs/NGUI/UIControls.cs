// Stand-in for NGUI's input widgets: UIToggle, UIButton, UIEventListener and UIInput (state and messages, no drawing).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> all = new List<UIToggle>();

    // The toggle whose onChange is running.
    public static UIToggle current;

    // Toggles of the same non-zero group are exclusive: turning one on turns the others off.
    public int group;
    public bool startsActive;
    // When false, a click cannot turn off the active toggle of a group.
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;
    bool mStarted;

    public bool value
    {
        get { return mIsActive; }
        set { if (!mStarted) startsActive = value; Set(value); }
    }

    protected virtual void Awake() { if (!all.Contains(this)) all.Add(this); }

    protected virtual void Start()
    {
        if (mStarted) return;
        mStarted = true;
        if (mIsActive != startsActive) Set(startsActive);
    }

    protected virtual void OnDestroy() { all.Remove(this); }

    // A click flips the value (an enabled toggle only).
    protected virtual void OnClick()
    {
        if (!enabled) return;
        if (mIsActive && group != 0 && !optionCanBeNone) return;
        value = !mIsActive;
    }

    void Set(bool state)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
        {
            if (!all.Contains(this)) all.Add(this);
            foreach (UIToggle t in all.ToArray())
                if (t != this && t && t.group == group && t.mIsActive) t.Set(false);
        }
        mIsActive = state;
        UIToggle before = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = before; }
    }
}

public class UIButton : MonoBehaviour
{
    // The button whose onClick is running.
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool mDisabled;

    // A disabled button ignores clicks (UICamera.Notify does not reach its object either).
    public bool isEnabled { get { return enabled && !mDisabled; } set { mDisabled = !value; } }

    protected virtual void OnClick()
    {
        if (!isEnabled) return;
        UIButton before = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = before; }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    // The listener on go, added if missing.
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UIInput : MonoBehaviour
{
    // The input whose onChange is running.
    public static UIInput current;
    // The input that has the focus.
    public static UIInput selection;

    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == mValue) { UpdateLabel(); return; }
            mValue = v;
            UpdateLabel();
            UIInput before = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = before; }
        }
    }

    void UpdateLabel()
    {
        if (label == null) label = GetComponentInChildren<UILabel>();
        if (label != null) label.text = mValue;
    }

    // Focus message: records the selection.
    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected) selection = this;
        else if (selection == this) selection = null;
    }
}
