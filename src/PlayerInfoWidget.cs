/*
 * Header widget that mirrors the player's cash, diamonds, experience and level from
 * GameController. Update copies the values every frame into change-detecting properties. A change
 * to cash or diamonds plays a sound and tweens the counters, and an experience change reruns
 * RefreshExp. OnEnable writes the backing fields directly, so the first display appears without
 * sound or tween. When the real level differs from the displayed one, RefreshExp walks the bar one
 * level at a time, calling itself again after each fill or drain until the two match.
 */
using UnityEngine;
public class PlayerInfoWidget : MonoBehaviour
{
    public GameObject Cash;
    public GameObject Diamond;
    public GameObject Exp;
    public GameObject ExpLabel;
    public UILabel LevelLabel;

    public AudioClip cashChangeAudio;
    public AudioClip diamondChangeAudio;

    private uint currentCash;
    uint CurrentCash
    {
        get { return currentCash; }
        set
        {
            if (currentCash != value)
            {
                currentCash = value;
                NGUITools.PlaySound(cashChangeAudio);
                Refresh(true);
            }
        }
    }
    private uint curenmtDiamond;
    uint CurenmtDiamond
    {
        get { return curenmtDiamond; }
        set
        {
            if (curenmtDiamond != value)
            {
                curenmtDiamond = value;
                NGUITools.PlaySound(diamondChangeAudio);
                Refresh(true);
            }
        }
    }
    private uint currentExp;
    uint CurrentExp
    {
        get { return currentExp; }
        set
        {
            if (currentExp != value)
            {
                currentExp = value;
                RefreshExp(true);
            }
        }
    }

    uint currentLevel;
    uint CurrentLevel
    {
        get { return currentLevel; }
        set { currentLevel = value; LevelLabel.text = currentLevel.ToString(); }
    }
    void Awake()
    {

    }
    void OnEnable()
    {
        // Backing fields are set directly to skip the setters' sound and refresh; CurrentLevel
        // goes through its setter only to update LevelLabel.
        currentCash = GameController.PlayerCash;
        curenmtDiamond = GameController.PlayerDiamond;
        CurrentLevel = GameController.PlayerLevel;
        currentExp = GameController.PlayerExp;
        Refresh(false);
        RefreshExp(false);
    }
    void Refresh(bool tween)
    {
        // Used as a count-per-second speed: at 10, a change of 25 coins takes 2.5 s, which
        // TweenLong caps at 2 s; 0 applies the value at once.
        long speedPerSecond = tween ? 10 : 0;
        if (Cash.activeInHierarchy)
            TweenLong.Begin(Cash, speedPerSecond, CurrentCash);
        if (Diamond.activeInHierarchy)
            TweenLong.Begin(Diamond, speedPerSecond, CurenmtDiamond);
    }
    void RefreshExp(bool tween)
    {
        if (Exp.activeInHierarchy)
        {
            uint levelStartExp = GameController.LevelExp(CurrentLevel);
            uint nextLevelExp = GameController.LevelExp(CurrentLevel + 1);

            float progress = 0;
            uint showExp = 0;
            if (CurrentLevel == GameController.PlayerLevel)
            {
                // Fraction of the current level's span: with levels starting at 100 and 200 and
                // 150 exp, progress is 0.5.
                progress = (float)(CurrentExp - levelStartExp) / (nextLevelExp - levelStartExp);
                showExp = CurrentExp;
            }
            else if (CurrentLevel < GameController.PlayerLevel)
            {
                progress = 1;
                showExp = nextLevelExp;
            }
            else
            {
                progress = 0;
                showExp = levelStartExp;
            }
            float duration = tween ? 1 : 0;
            var tp = TweenProgress.Begin(Exp, duration, progress);
            TweenLong.Begin(ExpLabel, duration, showExp, "{0}/" + nextLevelExp);
            // Displayed level below the real one: the bar is shown full, then the level steps up,
            // the bar restarts at 0 and RefreshExp runs again; without tweening this recursion
            // finishes immediately.
            if (CurrentLevel < GameController.PlayerLevel)
            {
                if (tween)
                    EventDelegate.Add(tp.onFinished,
                        () =>
                        {
                            CurrentLevel += 1;
                            tp.value = 0;
                            RefreshExp(tween);
                        }, true);
                else
                {
                    CurrentLevel += 1;
                    tp.value = 0;
                    RefreshExp(tween);
                }
            }
            else if (CurrentLevel > GameController.PlayerLevel)
            {
                if (tween)
                    EventDelegate.Add(tp.onFinished,
                        () =>
                        {
                            CurrentLevel -= 1;
                            tp.value = 1;
                            RefreshExp(tween);
                        }, true);
                else
                {
                    CurrentLevel -= 1;
                    tp.value = 1;
                    RefreshExp(tween);
                }
            }
            else
            {
                // Levels match, so any pending step handler is cleared and a finished tween does
                // not change the level again.
                tp.onFinished.Clear();
            }
        }
    }
    void Update()
    {
        CurrentCash = GameController.PlayerCash;
        CurenmtDiamond = GameController.PlayerDiamond;
        CurrentExp = GameController.PlayerExp;
    }
    public void OnDiamondButtonClick()
    {
        UIController.Instance.StateMachine.changeState<IAPUIState>(false);
    }
}
