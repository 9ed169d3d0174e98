/*
 * One mission row: shows a model's localized description, progress, reward amount and reward-type
 * icon, and reports OnSkip or OnCompleteMission back to its owner. Skipping goes through a
 * confirmation dialog, and an OK answer invokes OnSkip. When the first tweener under
 * CompleteGameObject finishes, the row reports OnCompleteMission. PlayOutAnimation and
 * PlayInAnimation play the shared tweener forward and in reverse, and the in step redraws from the
 * current Model.
 */
using UnityEngine;
public class MissionUIItem : MonoBehaviour
{
    public UILabel DescriptionLabel;
    public UISprite IconSprite;
    private MissionModel model;
    public MissionModel Model
    {
        get { return model; }
        set { model = value; }
    }
    public System.Action<MissionModel, MissionUIItem> OnSkip;
    public System.Action<MissionModel, MissionUIItem> OnCompleteMission;
    public UITweener tweener;
    public GameObject SkipButton;
    public GameObject CompleteGameObject;
    private UITweener[] completeTweener;
    public UILabel RewardLabel;
    public UIWidget coinsIcon;
    public UIWidget diamondsIcon;
    public UIWidget expIcon;
    void Awake()
    {
        UIEventListener.Get(SkipButton).onClick = OnSkipButtonClicked;
        // Passing true also collects tweeners on inactive objects, which matters because Refresh
        // deactivates CompleteGameObject.
        completeTweener = CompleteGameObject.GetComponentsInChildren<UITweener>(true);
        // Only the first tweener's onFinished is hooked, and Set replaces any earlier delegates on
        // it, so the completion event fires once per play of that tweener.
        if (completeTweener.Length > 0) { EventDelegate.Set(completeTweener[0].onFinished, OnCompleteAnimationFinished); }
    }
    public void Refresh()
    {

        string actionName = string.IsNullOrEmpty(Model.SpecifyName) ? Model.SpecifyName : Localization.Get(Model.SpecifyName);
        // Description is a localized format string: {0} receives progress as "current/target", for
        // example "3/10", and {1} receives the action name.
        DescriptionLabel.text = string.Format(Localization.Get(Model.Description), Model.Current + "/" + Model.CurrentTarget, actionName);
        SkipButton.SetActive(!Model.IsCompleted);
        CompleteGameObject.SetActive(false);
        RewardLabel.text = Model.CurrentReward.ToString();
        //icons
        switch (Model.RewardType)
        {
            case MissionRewaryType.Coins:
                coinsIcon.cachedGameObject.SetActive(true);
                diamondsIcon.cachedGameObject.SetActive(false);
                expIcon.cachedGameObject.SetActive(false);
                break;
            case MissionRewaryType.Diamond:
                coinsIcon.cachedGameObject.SetActive(false);
                diamondsIcon.cachedGameObject.SetActive(true);
                expIcon.cachedGameObject.SetActive(false);
                break;
            case MissionRewaryType.Exp:
                coinsIcon.cachedGameObject.SetActive(false);
                diamondsIcon.cachedGameObject.SetActive(false);
                expIcon.cachedGameObject.SetActive(true);
                break;
        }
    }
    public void OnSkipButtonClicked(GameObject o)
    {
        // The localized prompt gets the skip price as {0}, and the answer comes back to
        // OnConformSkip.
        UIMessage.ShowConform(string.Format(Localization.Get("lb-skipmissionsconfrom"), Model.CurrentSkipPrice), OnConformSkip);
    }
    void OnConformSkip(UIMessage.ConformEnum result)
    {
        if (result == UIMessage.ConformEnum.OK)
        {
            OnSkip.Invoke(Model, this);
        }
    }
    public void PlayOutAnimation(System.Action onComplete)
    {
        PlayOutAnimation(onComplete, 0f);
    }
    public void PlayOutAnimation(System.Action onComplete, float delay)
    {
        tweener.delay = delay;
        if (onComplete != null)
            EventDelegate.Add(tweener.onFinished, () => { if (onComplete != null) { onComplete.Invoke(); } }, true);
        tweener.PlayForward();
    }
    public void PlayInAnimation()
    {
        // Redraws before reversing, so the row comes back showing the model that was set while it
        // was out.
        Refresh();
        tweener.delay = 0f;
        tweener.PlayReverse();
    }
    public void PlayCompleteAnimation()
    {
        CompleteGameObject.SetActive(true);
        foreach (var item in completeTweener)
        {
            item.ResetToBeginning();
            item.duration = 0.6f;
            item.PlayForward();
        }
    }
    void OnCompleteAnimationFinished()
    {
        if (OnCompleteMission != null)
            OnCompleteMission.Invoke(Model, this);
    }
}
