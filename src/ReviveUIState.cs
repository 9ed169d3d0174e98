/*
 * Runs the revive prompt. It shows the stock of the "Xhp07" item, plays the revive-now button
 * tween and starts a one-shot timer. On the first visit (HasRevived unset), the timer stops the
 * tween halfway and reveals FirstRevive. On later visits, the timer switches to GameOverUIState
 * once the full tween duration passes. A successful revive by either button closes the timer,
 * switches to GamingUIState and calls GamingManager.Revive. HasRevived is kept in xDataPrefs, so
 * it lasts across sessions.
 */
using UnityEngine;

public class ReviveUIState : UIState
{
    public GameObject ReviveNowButton;
    public GameObject ReviveFreeButton;
    public UILabel revivieNowCountLabel;
    public GameObject FirstRevive;

    public UITweener reviveNowTweener;

    /// <summary>
    /// A new timer is created on each begin, and the click handlers pause, restart or close it, so
    /// they rely on begin having run first.
    /// </summary>
    private ICT revivieTimer;
    private bool HasRevived
    {
        get { return xDataPrefs.Get<bool>("HasRevived", false); }
        set { xDataPrefs.Set("HasRevived", value); }
    }

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(ReviveNowButton).onClick = OnReviveNowButtonClick;
        UIEventListener.Get(ReviveFreeButton).onClick = OnReviveFreeButtonClick;
    }
    public override void begin()
    {
        base.begin();

        // If no tweener is assigned in the inspector, the one on the button itself is used.
        if (reviveNowTweener == null)
        {
            reviveNowTweener = ReviveNowButton.GetComponent<UITweener>();
        }
        revivieNowCountLabel.text = string.Format("x{0}", GameController.GamingItems["Xhp07"].ItemsStock);

        reviveNowTweener.delay = 0f;
        reviveNowTweener.ResetToBeginning();
        reviveNowTweener.Play(true);
        FirstRevive.SetActive(false);
        // On the first-time path the ad button is hidden and no game-over timer is set, so the
        // screen waits for a click. For example, with a 2-second tween, FirstRevive appears after
        // 1 second.
        if (!HasRevived)
        {
            
            ReviveFreeButton.transform.localScale = Vector3.zero;
            revivieTimer = InitCoroutine.Timer(reviveNowTweener.duration / 2, () =>
            {
                reviveNowTweener.enabled = false;
                FirstRevive.SetActive(true);
            }, ICTType.Once);
        }
        else
        {
            // For returning players, the ad button is shown only on Android.
            ReviveFreeButton.transform.localScale = !Platforms.Is(Platform.Android) ? Vector3.zero : Vector3.one;
            revivieTimer = InitCoroutine.Timer(reviveNowTweener.duration, () =>
            {
                _machine.changeState<GameOverUIState>();
            }, ICTType.Once);
        }
        revivieTimer.Start();
    }
    public override void end()
    {
        base.end();
    }

    protected override void BeginAnimation()
    {
        UIPanelSwitcher.AlphaShow(_gameObject, 0f);
    }

    protected override void EndAnimation()
    {
        UIPanelSwitcher.AlphaHide(_gameObject);
    }

    void OnReviveNowButtonClick(GameObject g)
    {
        if (GameController.GamingItems == null)
        {
            return;
        }
        var revivieItem = GameController.GamingItems["Xhp07"];
        // Use() runs before the HasRevived check, so it is tried even on the free first revive. If
        // it fails and HasRevived is already true, nothing switches and the timer keeps counting
        // toward game over.
        if (revivieItem.Use() || !HasRevived)
        {
            revivieTimer.Close();
            revivieNowCountLabel.text = string.Format("x{0}", revivieItem.ItemsStock);
            _machine.changeState<GamingUIState>();
            GamingManager.Revive();
        }
        HasRevived = true;
    }

    void OnReviveFreeButtonClick(GameObject go)
    {
        // Pausing stops game over from firing while the ad plays. If the ad fails, the timer
        // resumes and a drop-down message is shown.
        revivieTimer.Pause();
        AdColonyInit.ShowV4VC(1, result =>
        {
            if (!result)
            {
                revivieTimer.Start();
                UIMessage.ShowDropDownMessage("Xhp07FreeFailed", null, false);
                return;
            }
            else
            {
                revivieTimer.Close();
                _machine.changeState<GamingUIState>();
                GamingManager.Revive();
            }
        });
    }
}
