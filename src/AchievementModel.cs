/*
 * Holds one achievement's inspector settings and its saved progress, stored in the "Achievements"
 * section under a key built from type plus specify name. Init loads the saved Current, IsCompleted
 * and IsRewarded values without firing anything. After that, the Current setter drives completion:
 * reaching Target marks the achievement completed once, calls OnComplete, and reports it to the
 * social controller when an achievement ID is set. Two achievements with the same type and name
 * would share keys.
 */
using UnityEngine;
using System;

[Serializable]
public class AchievementModel {

    public string androidAchievementId = string.Empty;

    public string achievementIcon = string.Empty;

    public AchievementType type;
	
	public string AchievementId{
		get{
			// The achievement ID is taken only from the Android ID.
			return AndroidAchievementId;
		}
	}

	public string AndroidAchievementId {
		get {
			return androidAchievementId;
		}
		set {
			androidAchievementId = value;
		}
	}

	public string AchievementIcon {
		get {
			return achievementIcon;
		}
		set {
			achievementIcon = value;
		}
	}



	public AchievementType Type { get { return type; } set { type = value; } }

    public int target;

    public int Target { get { return target; } set { target = value; } }

    public int reward;

    public int Reward { get { return reward; } set { reward = value; } }

    public string description;

    public string specifyName = string.Empty;

    public string SpecifyName { get { return specifyName; } set { specifyName = value; } }

    /// <summary>
    /// Stays -1 until Init loads the saved value, which defaults to 0.
    /// </summary>
    private int current = -1;

    public int Current {
        get { 
            return current; 
        }
        set {
            // An unchanged value skips everything, including the save.
            if (current != value)
            {
                current = value;
                // With Target 5, setting 5 or more completes the achievement once. A later value
                // below 5 clears the flag again, but without calling OnComplete.
                if (current >= Target)
                {
                    if (!IsCompleted)
                    {
                        IsCompleted = true;
                        if (OnComplete != null) OnComplete(this);

						if(!string.IsNullOrEmpty(AchievementId))
						Singleton<SocialController>.Instance.ReportAchievementCompleted(AchievementId);
                    }
                }
                else {
                    IsCompleted = false;
                }
				// Saved after the completion handling, on every change.
				xDataPrefs.Set("Achievements",Key + "Current",current);
            }
        } 
    }

    public float Progress {
        get {
            // Can exceed 1 because reports keep adding. Example: Current 11 with Target 10 gives
            // 1.1.
            return (float)Current / Target;
        }
    }
   
    public Action<AchievementModel> OnComplete;

    private UnityEngine.SocialPlatforms.IAchievement achievement;

    public UnityEngine.SocialPlatforms.IAchievement Achievement { get { return achievement; } set { achievement = value; } }

    private bool isRewarded = false;

    private bool isCompleted = false;

    public bool IsCompleted {
        get {
            return isCompleted;
        }
        // Changed only through Current. Each change is saved immediately.
        private set {
            if (isCompleted != value)
            {
                isCompleted = value;
				xDataPrefs.Set("Achievements",Key + "IsCompleted",isCompleted);
            }
        }
    }

    public bool IsRewarded {
        get {
            return isRewarded;
        }
        set {
            if (isRewarded != value) {
                isRewarded = value;
				xDataPrefs.Set("Achievements",Key + "IsRewarded",isRewarded);
            }
        }
    }

	/// <summary>
	/// For example, KillSpecifyZombiesCountInAllGame plus the name. With an empty name the key is
	/// the type name alone.
	/// </summary>
	private string Key { get{ return Type.ToString () + SpecifyName; } }

    public void Init()
    {
        // Outside play mode the serialized field values are left as they are.
        if (Application.isPlaying)
        {
			isRewarded = xDataPrefs.Get<bool>("Achievements",Key + "IsRewarded",false);
			isCompleted = xDataPrefs.Get<bool>("Achievements",Key + "IsCompleted",false);
			current = xDataPrefs.Get<int>("Achievements",Key + "Current",0);
        }
    }

    public string Description { get {return description; } set {description = value;} }
}
