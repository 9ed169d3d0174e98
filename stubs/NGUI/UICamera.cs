// Stand-in for NGUI's UICamera: the event sender. Notify delivers a message to a GameObject as a touch would.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    static readonly List<UICamera> list = new List<UICamera>();

    // The camera sending the current event.
    public static UICamera current;
    // The touch of the current event.
    public static MouseOrTouch currentTouch;
    public static GameObject selectedObject;

    protected virtual void Awake() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDestroy() { list.Remove(this); }

    // The first live UICamera (preferring one on an active object).
    public static UICamera eventHandler
    {
        get
        {
            list.RemoveAll(c => !c);
            foreach (UICamera c in list) if (c.gameObject.activeInHierarchy) return c;
            return list.Count > 0 ? list[0] : null;
        }
    }

    // Sends funcName (with obj as argument; null for messages without one) to go's components, like a touch:
    // only when go is active in the hierarchy and has no disabled UIButton (NGUI turns its collider off).
    // current and currentTouch are set during the call. "OnSelect" also updates selectedObject.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (!go || !go.activeInHierarchy) return;
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) return;
        UICamera beforeCam = current;
        MouseOrTouch beforeTouch = currentTouch;
        current = eventHandler;
        currentTouch = new MouseOrTouch();
        currentTouch.current = go;
        currentTouch.pressed = go;
        if (obj is Vector2) { currentTouch.delta = (Vector2)obj; currentTouch.totalDelta = (Vector2)obj; }
        if (funcName == "OnSelect" && obj is bool) selectedObject = (bool)obj ? go : (selectedObject == go ? null : selectedObject);
        try
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
        finally { current = beforeCam; currentTouch = beforeTouch; }
    }
}
