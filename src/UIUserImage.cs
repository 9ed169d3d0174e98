/*
 * Shows the player avatar as a Facebook texture, a Game Center texture or a default sprite, chosen
 * by PlayerDetails.ImageIdx and skipping sources that have no texture. Each instance registers in
 * a static list on Awake and leaves it on destroy, so a click or RefreshAll updates every live
 * avatar.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIUserImage : MonoBehaviour
{
    public static List<UIUserImage> UIUserImages = new List<UIUserImage>();
    UITexture FBImage;
    UITexture GCImage;
    UISprite DefImage;

    /// <summary>
    /// Returns null for every index.
    /// </summary>
    public static Texture Image
    {
        get
        {
            switch (PlayerDetails.ImageIdx)
            {
                case 0: return null;
                case 1:return null;
                case 2:return null;
            }
            return null;
        }
    }

    void Awake()
    {

        FBImage = transform.FindChild("Facebook").GetComponent<UITexture>();
        GCImage = transform.FindChild("GameCenter").GetComponent<UITexture>();
        DefImage = transform.FindChild("Default").GetComponent<UISprite>();
        UIUserImages.Add(this);
    }

    void OnDestroy()
    {
        UIUserImages.Remove(this);
    }

    void OnClick()
    {
        // Cycles the index 0, 1, 2 and back to 0, then refreshes every instance as a click so each
        // one skips sources it lacks.
        PlayerDetails.ImageIdx++;
        if (PlayerDetails.ImageIdx > 2) PlayerDetails.ImageIdx = 0;
        ClickAll();
    }

    void OnEnable()
    {
        Refresh(false);
    }

    void Refresh(bool isClick)
    {
        // A texture is enabled only when it has a main texture assigned.
        FBImage.enabled = FBImage.mainTexture;
        GCImage.enabled = GCImage.mainTexture;
        ShowImage(isClick);
    }

    /// <summary>
    /// When an unavailable source is reached on a click, the index is advanced again through
    /// OnClick. Otherwise the switch falls through to the next case. For example, at index 0 with
    /// no Facebook texture but a Game Center one, Game Center is shown and the saved index stays 0.
    /// </summary>
    void ShowImage(bool isClick)
    {
        switch (PlayerDetails.ImageIdx)
        {
            case 0:
                if (!FBImage.enabled)
                {
                    if (isClick)
                    {
                        OnClick();
                        return;
                    }
                    goto case 1;
                }
                GCImage.enabled = false;
                DefImage.enabled = false;
                break;
            case 1:
                if (!GCImage.enabled)
                {
                    if (isClick)
                    {
                        OnClick();
                        return;
                    }
                    goto case 2;
                }
                FBImage.enabled = false;
                DefImage.enabled = false;
                break;
            case 2:
                FBImage.enabled = false;
                GCImage.enabled = false;
                // Index 2 always shows the default sprite, which ends the fall-through.
                DefImage.enabled = true;
                break;
        }
    }

    static void ClickAll()
    {
        foreach (var item in UIUserImages)
        {
            item.Refresh(true);
        }
    }

    public static void RefreshAll()
    {
        foreach (var item in UIUserImages)
        {
            item.Refresh(false);
        }
    }
}
