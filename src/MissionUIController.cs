/*
 * Fills a fixed set of mission rows for the map being played and drives their skip and complete
 * flows. On enable each row gets its model from MissionManager and is refreshed, and rows whose
 * missions are already completed are queued in completedMissions. Completion animations play one
 * at a time: Show starts the first queued row, and each finished animation, reported through
 * OnComplete, starts the next. The finished row then receives its replacement mission through an
 * out-then-in tween.
 */
using UnityEngine;
using System.Collections.Generic;
public class MissionUIController : MonoBehaviour
{
    public List<MissionUIItem> Items;
    List<MissionUIItem> completedMissions = new List<MissionUIItem>();
    public UISprite mapImage;
    public bool showOnEnable = true;
    void Awake()
    {
        foreach (var item in Items)
        {
            item.OnSkip = OnSkip;
            item.OnCompleteMission = OnComplete;
        }
    }

    void OnEnable()
    {
        mapImage.spriteName = GameController.CurrentPlayingMap.ToString();

        var models = MissionManager.Instance[GameController.CurrentPlayingMap];
        completedMissions.Clear();
        // Loops to MapMissionsCount, not Items.Count, so Items and the map's model list must each
        // hold at least that many entries.
        for (int i = 0; i < MissionManager.Instance.MapMissionsCount; i++)
        {
            Items[i].Model = models[i];
            Items[i].Refresh();
            if (Items[i].Model.IsCompleted)
            {
                completedMissions.Add(Items[i]);
            }
        }

        if (showOnEnable)
        {
            Show();
        }
    }
    void OnSkip(MissionModel mm, MissionUIItem item)
    {
        bool success;
        var newModel = MissionManager.Skip(mm, out success);
        if (success)
        {
            item.Model = newModel;
            item.PlayOutAnimation(
                () =>
                {
                    item.PlayInAnimation();
                });
        }
        else
        {
            UIMessage.ShowNotEnoughCoins(
                (con) =>
                {
                    if (con == UIMessage.ConformEnum.OK)
                    {
                        UIController.Instance.StateMachine.changeState<IAPUIState>(false);
                    }
                });
        }
    }

    void OnComplete(MissionModel mm, MissionUIItem item)
    {
        // The finished row is removed before the next is picked, so with rows A and B queued, A's
        // completion starts B's animation.
        completedMissions.Remove(item);
        if (completedMissions.Count > 0)
        {
            completedMissions[0].PlayCompleteAnimation();
        }

        item.Model = MissionManager.Complete(mm);
        item.PlayOutAnimation(
            () =>
            {
                item.PlayInAnimation();
            },
            1f);
    }
    public void Show()
    {
        if (completedMissions.Count > 0)
        {
            completedMissions[0].PlayCompleteAnimation();
        }
    }

}
