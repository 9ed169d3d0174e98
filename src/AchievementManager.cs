/*
 * Keeps the game's list of achievements in one persistent manager and routes game events to the
 * matching unfinished ones. The static methods all go through Instance, so the first call finds or
 * builds the manager and runs Init, which loads each achievement's saved state and hooks its
 * completion callback. After that, reports only change an achievement's Current value. The setter
 * of that value saves progress, marks completion and calls back into OnAchievementComplete to show
 * a message. Reward pays diamonds once per completed achievement.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AchievementManager : MonoBehaviour {

    public List<AchievementModel> Achievements;
	
	protected static AchievementManager m_Instance = null;
	
	public static bool mIsDirty = true;
	
	public static AchievementManager Instance
	{
		// The lookup runs only while mIsDirty is true, which is on the first access. Later calls
		// return the cached value without searching again. The search order is: an existing
		// manager in the scene, then an instance of the Resources prefab, then a bare new
		// GameObject. Init runs only on the instance found or created during that pass.
		get
		{
			// We don't have an instance of the class, so look in the scene to find it.
			if (mIsDirty) 
			{
				mIsDirty = false;
				if (m_Instance == null)
				{
					if (Application.isPlaying) {
						m_Instance = GameObject.FindObjectOfType<AchievementManager>() ;
						if (m_Instance == null) {
							var prefabAchievementMgr = Resources.Load("Achievement/AchievementManager") as GameObject;
							if (prefabAchievementMgr == null) {
								m_Instance = new GameObject( "AnchievementManager" ).AddComponent<AchievementManager>();
							} else {
								prefabAchievementMgr = GameObject.Instantiate(prefabAchievementMgr) as GameObject;
								m_Instance = prefabAchievementMgr.GetComponent<AchievementManager>();
								// The prefab may not carry the component, so it is added to the
								// instantiated copy.
								if (m_Instance == null) {
									m_Instance = prefabAchievementMgr.AddComponent<AchievementManager>();
								}
							}
						}
					}
					m_Instance.Init();
				}
			}
			return m_Instance;
		}
	}
	
	/// <summary>
	/// A manager created by the getter runs Awake inside AddComponent, before m_Instance is
	/// assigned, so it sees null here and persists. A later duplicate destroys its whole
	/// GameObject.
	/// </summary>
	void Awake() {
        if (m_Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }
	
	// Use this for initialization
	void Init () {
        // Achievements must already be filled from serialized data. OnComplete is set before Init,
        // and Init writes the saved values straight into fields instead of going through setters,
        // so loading never fires a completion.
        Achievements.ForEach(a => {
			a.OnComplete = OnAchievementComplete;
            a.Init();
        });
	}

    /// <summary>
    /// 奖励
    /// </summary>
    public static bool Reward(AchievementModel achievement)
    {
        // Returns false when the achievement is not completed or is already rewarded, so repeated
        // calls pay only once. The IsRewarded setter saves the flag.
        if (achievement.IsCompleted && !achievement.IsRewarded)
        {
			GameController.PlusOrMinusPlayerDiamond(achievement.Reward);
            achievement.IsRewarded = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 成就报告
    /// </summary>
    public static void Report(AchievementType type, int countChange, string specifyName = "")
    {
        // SpecifyName must match exactly. The default "" matches only achievements with an empty
        // name. Completed achievements are skipped, so they stop counting. Example: Target 10 and
        // Current 8, then Report with 3 gives 11, which completes it.
        var missions = Instance.Achievements.FindAll(a => a.Type == type && a.SpecifyName.Equals(specifyName) && !a.IsCompleted);
        missions.ForEach(mm => mm.Current += countChange);
    }

	/// <summary>
	/// 成就报告
	/// </summary>
	public static void ReportToValue(AchievementType type, int value, string specifyName = "")
	{
		// Sets an absolute value rather than adding to it. PlayerInfo.PurchasedGuns uses this for
		// GunsCount.
		var missions = Instance.Achievements.FindAll(a => a.Type == type && a.SpecifyName.Equals(specifyName) && !a.IsCompleted);
		missions.ForEach(mm => mm.Current = value);
	}

    /// <summary>
    /// 简单报告
    /// </summary>
    public static void SimpleReportEnemyKills(int countChange, bool isHeadShot,  string specifyName = "")
    {
        // && binds tighter than ||, so the name is checked only for the two Specify types, and the
        // headshot type counts only when isHeadShot is true. One kill can advance several
        // achievements at once.
        var missions = Instance.Achievements.FindAll(a => 
            !a.IsCompleted && (a.Type == AchievementType.KillAnyZombiesCountInAllGame 
            || a.Type == AchievementType.KillAnyZombiesCountInOneGame
                || a.Type == AchievementType.KillSpecifyZombiesCountInAllGame && a.SpecifyName.Equals(specifyName)
                || a.Type == AchievementType.KillSpecifyZombiesCountInOneGame && a.SpecifyName.Equals(specifyName)
                || isHeadShot && a.Type == AchievementType.HeadShotKillAnyZombiesCountInInAllGame));
        if (missions != null && missions.Count > 0)
            missions.ForEach(mm => mm.Current += countChange);
    }

    /// <summary>
    /// 简单报告
    /// </summary>
    public static void SimpleReportSurvivorSaves(int countChange, string specifyName = "")
    {
        var missions = Instance.Achievements.FindAll(a =>
            !a.IsCompleted && (a.Type == AchievementType.ProtectAnySurvivorsCountInAllGame
                || a.Type == AchievementType.ProtectSpecifySurvivorsCountInAllGame && a.SpecifyName.Equals(specifyName)));
        if (missions != null && missions.Count > 0)
            missions.ForEach(mm => mm.Current += countChange);
    }

	/// <summary>
	/// 重置单局任务的计数
	/// </summary>
    public static void ResetInOneGameMission()
    {
        // Only unfinished in-one-game kill achievements are reset. Completed ones keep their
        // state. Each reset to 0 goes through the Current setter and is saved.
        var allInOneGameMission = Instance.Achievements.FindAll(a =>
           !a.IsCompleted && (a.Type == AchievementType.KillAnyZombiesCountInOneGame
            || a.Type == AchievementType.KillSpecifyZombiesCountInOneGame));
        allInOneGameMission.ForEach(b => b.Current = 0);
    }

    /// <summary>
    /// 达成成就
    /// </summary>
    private void OnAchievementComplete(AchievementModel model)
    {
        // Description is a localization key whose format takes {0} as the target and {1} as the
        // localized specify name.
        UIMessage.ShowDropDownMessage(string.Format(Localization.Get(model.Description), model.Target, Localization.Get(model.SpecifyName))+ " " + Localization.Get("lb-complete"), null, true);
    }

}

/// <summary>
/// 任务类型
/// </summary>
public enum AchievementType
{
    /// <summary>
    /// 达到多少级
    /// </summary>
    ReachLevelDistinct,

    /// <summary>
    /// 完成多少任务
    /// </summary>
    AccomplishedMission,

    /// <summary>
    /// 击杀指定MissionBoss
    /// </summary>
    DefeatLeaderMission,

    /// <summary>
    /// 击杀指定Boss
    /// </summary>
    DefeatBossMission,

    /// <summary>
    /// 击杀任意
    /// </summary>
    KillAnyZombiesCountInOneGame,

    /// <summary>
    /// 击杀指定
    /// </summary>
    KillSpecifyZombiesCountInOneGame,

    /// <summary>
    /// 击杀任意
    /// </summary>
    KillAnyZombiesCountInAllGame,

    /// <summary>
    /// 爆头击杀任意
    /// </summary>
    HeadShotKillAnyZombiesCountInInAllGame,

    /// <summary>
    /// 击杀指定
    /// </summary>
    KillSpecifyZombiesCountInAllGame,

    /// <summary>
    /// 拯救任意
    /// </summary>
    ProtectAnySurvivorsCountInAllGame,

    /// <summary>
    /// 拯救指定
    /// </summary>
    ProtectSpecifySurvivorsCountInAllGame,

	/// <summary>
	/// 枪支数
	/// </summary>
	GunsCount,    

	/// <summary>
	/// 枪支达到满级
	/// </summary>
	GunXReachesTheTopLevel,
}
