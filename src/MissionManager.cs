/*
 * Keeps one list of missions for all maps and, for each map, three saved slot indexes into that
 * map's missions, which the indexer resolves. Completing a mission pays its reward and skipping
 * one charges its price; both then move its slot to the map's next mission not shown, using a
 * saved cursor. Kill reports raise every matching shown mission. Friends' gift missions and the
 * daily map's last day are kept in xDataPrefs too.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the missions of every map and which of them each map shows now; a map's list starts over
/// when it runs out.
/// </summary>
public class MissionManager : MonoBehaviour
{
    public List<MissionModel> Missions;

    public static MissionManager Instance { get; private set; }

    /// <summary>
    /// These are the slots per map. A save without slot entries shows the map's missions 0, 1 and
    /// 2, because Slot defaults to the slot number.
    /// </summary>
    public int MapMissionsCount { get { return 3; } }

    static List<FacebookMissionModel> facebookMissions;

    void Awake()
    {
        // The start scene is loaded again after each game: only the first manager stays.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    List<MissionModel> MissionsOf(GameMap map)
    {
        // FindAll keeps the order of Missions, which the saved indexes refer to.
        return Missions.FindAll(m => m.Map == map);
    }

    /// <summary>Index in the map's list of the mission shown in a slot.</summary>
    int Slot(GameMap map, int slot)
    {
        return xDataPrefs.Get<int>("Missions", map + "Slot" + slot, slot);
    }

    public IList<MissionModel> this[GameMap map]
    {
        get
        {
            var all = MissionsOf(map);
            var shown = new List<MissionModel>();
            for (int i = 0; i < MapMissionsCount; i++)
            {
                // The map needs at least one mission. Example: 5 missions and a saved index of 7
                // show mission 7 % 5 = 2. With fewer than 3 missions, one mission shows in two
                // slots.
                shown.Add(all[Slot(map, i) % all.Count]);
            }
            return shown;
        }
    }

    /// <summary>Puts the map's next mission not shown in the slot of m and returns it.</summary>
    MissionModel Next(MissionModel m)
    {
        var all = MissionsOf(m.Map);
        var shown = this[m.Map];
        int slot = shown.IndexOf(m);
        // Example: 5 missions showing 0, 1 and 2 with no cursor saved: next starts at 3, which is
        // not shown, so the slot of m gets 3 and the cursor 4. The map must have more missions
        // than slots for an unshown one to exist.
        int next = xDataPrefs.Get<int>("Missions", m.Map + "Next", MapMissionsCount) % all.Count;
        while (shown.Contains(all[next]))
        {
            next = (next + 1) % all.Count;
        }
        xDataPrefs.Set("Missions", m.Map + "Next", next + 1);
        xDataPrefs.Set("Missions", m.Map + "Slot" + slot, next);
        // The incoming mission starts its progress from zero.
        all[next].Current = 0;
        xDataPrefs.SaveAll();
        return all[next];
    }

    public static MissionModel Skip(MissionModel m, out bool success)
    {
        // The skip price is taken as a negative cash change; when that answers false, m stays in
        // its slot.
        success = GameController.PlusOrMinusPlayerCash(-m.CurrentSkipPrice);
        return success ? Instance.Next(m) : m;
    }

    public static MissionModel Complete(MissionModel m)
    {
        switch (m.RewardType)
        {
            case MissionRewaryType.Coins:
                GameController.PlusOrMinusPlayerCash(m.CurrentReward);
                break;
            case MissionRewaryType.Diamond:
                GameController.PlusOrMinusPlayerDiamond(m.CurrentReward);
                break;
            case MissionRewaryType.Exp:
                GameController.PlusPlayerExp(m.CurrentReward);
                break;
        }
        // Any other reward type pays nothing, yet the mission still counts and is replaced.
        AchievementManager.Report(AchievementType.AccomplishedMission, 1);
        return Instance.Next(m);
    }

    public static void SimpleReportEnemyKills(GameMap map, int count, bool isHeadShot, string specifyName)
    {
        foreach (var m in Instance[map])
        {
            // && binds before ||, so a kill counts for any-kill missions, for named missions whose
            // name matches, and for head-shot missions only on a head shot. Completed missions
            // take no more.
            if (!m.IsCompleted && (m.Type == MissionType.KillAnyZombies
                || m.Type == MissionType.KillSpecifyZombies && m.SpecifyName == specifyName
                || m.Type == MissionType.HeadShotKillZombies && isHeadShot))
            {
                m.Current += count;
            }
        }
        xDataPrefs.SaveAll();
        AchievementManager.SimpleReportEnemyKills(count, isHeadShot, specifyName);
    }

    static List<FacebookMissionModel> FacebookMissions
    {
        get
        {
            if (facebookMissions == null)
            {
                facebookMissions = new List<FacebookMissionModel>();
                // Loaded once, from entries 0 to Total-1 as saved by NewFacebookMission.
                int count = xDataPrefs.Get<int>("FacebookMissions", "Total", 0);
                for (int i = 0; i < count; i++)
                {
                    facebookMissions.Add(new FacebookMissionModel
                    {
                        Map = (GameMap)xDataPrefs.Get<int>("FacebookMissions", i + "Map", 0),
                        SpecifyName = xDataPrefs.Get<string>("FacebookMissions", i + "Id", ""),
                        FacebookName = xDataPrefs.Get<string>("FacebookMissions", i + "Name", "")
                    });
                }
            }
            return facebookMissions;
        }
    }

    /// <summary>A mission from a friend's gift, on a map picked at random; the friend's id is its SpecifyName.</summary>
    public static void NewFacebookMission(string fromId, string fromName)
    {
        var mission = new FacebookMissionModel { Map = GameController.RandomGameMap(), SpecifyName = fromId, FacebookName = fromName };
        int i = FacebookMissions.Count;
        FacebookMissions.Add(mission);
        xDataPrefs.Set("FacebookMissions", i + "Map", (int)mission.Map);
        xDataPrefs.Set("FacebookMissions", i + "Id", fromId);
        xDataPrefs.Set("FacebookMissions", i + "Name", fromName);
        // The entry's fields are written before Total grows to take it in.
        xDataPrefs.Set("FacebookMissions", "Total", i + 1);
        xDataPrefs.SaveAll();
    }

    public static List<FacebookMissionModel> GetGameMapFacebookMissions(GameMap map)
    {
        return FacebookMissions.FindAll(m => m.Map == map);
    }
}

/// <summary>
/// The daily map can be played once a day.
/// </summary>
public static class DailyUtility
{
    public static void FinishTodayDaily()
    {
        xDataPrefs.Set("Daily", "LastDay", System.DateTime.Now.Date);
        xDataPrefs.SaveAll();
    }

    public static bool DailyAvliable()
    {
        // Available when the saved day is before today; a save that never finished the daily map
        // reads MinValue and is available.
        return xDataPrefs.Get<System.DateTime>("Daily", "LastDay", System.DateTime.MinValue) < System.DateTime.Now.Date;
    }
}
