/*
 * Describes a mission: its map, type, reward type, specify name and a completion flag that is
 * read-only in the base class. FacebookMissionModel adds a share count and a settable IsCompleted.
 * It declares that property with new, which hides the base one: code holding a BaseMissionModel
 * uses the base getter, which reads the same field.
 */
using UnityEngine;
using System;

public class BaseMissionModel{

    public GameMap map;

    public MissionType type;

    public MissionRewaryType rewardType;

    protected bool isCompleted = false;
    public string specifyName = string.Empty;

    public Action<BaseMissionModel> OnComplete;

    public virtual bool IsCompleted { get { return isCompleted; }  }

    public GameMap Map { get { return map; } set { map = value; } }

    public MissionType Type { get { return type; } set { type = value; } }

    public MissionRewaryType RewardType { get { return rewardType; } set { rewardType = value; } }

    public string SpecifyName { get { return specifyName; } set { specifyName = value; } }
}

/// <summary>
/// 脸谱
/// </summary>
public class FacebookMissionModel : BaseMissionModel
{
    private int count = 0;
    /// <summary>
    /// 脸谱分享的数量
    /// </summary>
    public int Count { get { return count; } set { count = value; } }

    private bool isReported = false;
    /// <summary>
    /// A fixed value that only this class can read.
    /// </summary>
    private readonly int Reward = 200;
    private string facebookName = string.Empty;
    public new bool IsCompleted { get { return isCompleted; } 
        // Setting true calls OnComplete. Every set, true or false, lowers Count by one, so Count
        // can drop below zero.
        set { 
            isCompleted = value;
            if (value)
            {
                if (OnComplete != null)
                    OnComplete(this);
            }
            Count--;
        }
    }

    public bool IsReported { get { return isReported; } set { isReported = value; } }

    public string FacebookName { get { return facebookName; } set { facebookName = value; } }
}
