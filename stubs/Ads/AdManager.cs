// Stand-in for the game's banner-ad service (AdManager, global namespace), written for this
// project: a plain local stand-in, not the vendor's code. It shows its banner when it starts and only
// keeps whether the banner is shown.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;
    public bool shown;

    void Awake() { instance = this; }
    void Start() { show(); }

    public void show() { shown = true; Debug.Log("[Ads] banner shown"); }
    public void hide() { shown = false; Debug.Log("[Ads] banner hidden"); }
}
