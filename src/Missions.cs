/// <summary>What a mission counts.</summary>
public enum MissionType { KillAnyZombies, KillSpecifyZombies, HeadShotKillZombies }

public enum MissionRewaryType { Coins, Diamond, Exp }

/// <summary>
/// A mission of a map, set in the scene: its progress is saved as "Missions"/ID+"Current".
/// </summary>
[System.Serializable]
public class MissionModel : BaseMissionModel
{
    public string id;
    public string description;
    public int target;
    public int reward;
    public int skipPrice;

    /// <summary>-1 until the saved value is read.</summary>
    int current = -1;

    public string Description { get { return description; } }

    public int Current
    {
        get
        {
            if (current == -1)
            {
                current = xDataPrefs.Get<int>("Missions", id + "Current", 0);
            }
            return current;
        }
        set
        {
            current = value;
            xDataPrefs.Set("Missions", id + "Current", current);
        }
    }

    public int CurrentTarget { get { return target; } }

    public int CurrentReward { get { return reward; } }

    public int CurrentSkipPrice { get { return skipPrice; } }

    public override bool IsCompleted { get { return Current >= CurrentTarget; } }
}
