// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture), UIPanel and UIRoot: they hold state, no drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = new Color(1f, 1f, 1f, 1f);

    GameObject mGo;
    Transform mTrans;
    UIPanel mPanel;

    public GameObject cachedGameObject { get { if (!mGo) mGo = gameObject; return mGo; } }
    public Transform cachedTransform { get { if (!mTrans) mTrans = transform; return mTrans; } }

    // Nearest UIPanel on this object or its parents.
    public UIPanel panel { get { if (!mPanel) mPanel = NGUITools.FindInParents<UIPanel>(gameObject); return mPanel; } set { mPanel = value; } }

    public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }

    /// <summary>
    /// Empty here; NGUI snaps the widget to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName;
    public float fillAmount = 1f;
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIPanel : MonoBehaviour
{
    float mAlpha = 1f;
    public int refreshCount;

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    // Nothing is drawn; counts the rebuild requests.
    public void Refresh() { refreshCount++; }
}

public class UIRoot : MonoBehaviour
{
    /// <summary>
    /// Always 1 here; NGUI computes it from the screen height.
    /// </summary>
    public float pixelSizeAdjustment { get { return 1f; } }
}
