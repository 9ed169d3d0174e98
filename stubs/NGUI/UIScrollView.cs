// Stand-in for NGUI's UIScrollView, UIGrid and UIDragObject: layout state only, no drawing.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    UIPanel mPanel;
    // Last drag amount set (0..1 on each axis).
    public Vector2 dragAmount;
    public int updateCount;

    // The UIPanel on this object (added if missing, as NGUI's scroll view requires one).
    public UIPanel panel
    {
        get
        {
            if (!mPanel) mPanel = GetComponent<UIPanel>();
            if (!mPanel) mPanel = gameObject.AddComponent<UIPanel>();
            return mPanel;
        }
    }

    public void UpdatePosition() { updateCount++; }
    public void ResetPosition() { dragAmount = Vector2.zero; }
    public void SetDragAmount(float x, float y, bool updateScrollbars) { dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y)); }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Cells per line before wrapping; 0 = one line.
    public int maxPerLine;
    // Sort children by name (else sibling order).
    public bool sorted;
    public bool hideInactive = true;

    // Lays out the (active) children in a grid at cellWidth/cellHeight spacing.
    public void Reposition()
    {
        Transform t = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0, y = 0;
        foreach (Transform c in list)
        {
            Vector3 p = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, c.localPosition.z)
                : new Vector3(cellWidth * y, -cellHeight * x, c.localPosition.z);
            c.localPosition = p;
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
        }
    }
}

public class UIDragObject : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }
}
