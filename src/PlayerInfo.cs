/*
 * Holds the player's best score, total zombie kills and purchased gun count in one persistent
 * component. Other code reaches these values through static properties on
 * Singleton<PlayerInfo>.Instance. Each setter saves to the "PlayerInfo" section and reports to a
 * leaderboard, and the getters return 0 when no instance exists. Awake keeps only the instance the
 * singleton returns and loads the saved values there.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour {

	private int bestScores;
	private int zombiesKilledInTotal;
	/// <summary>
	/// The default of 2 matches the fallback used when loading.
	/// </summary>
	private int purchasedGuns = 2;

	void Awake () {
		var instance = Singleton<PlayerInfo>.Instance;
		if(instance != this) {
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
		Init();
	}

	private void Init() {
		bestScores = xDataPrefs.Get<int>("PlayerInfo", "BestScores",0);
		zombiesKilledInTotal = xDataPrefs.Get<int>("PlayerInfo", "ZombiesKilledInTotal",0);
		purchasedGuns = xDataPrefs.Get<int>("PlayerInfo", "PurchasedGuns",2);
	}

    // === Properties === 

    public static int BestScores {
		get{
			if (Singleton<PlayerInfo>.Instance != null) {
				return Singleton<PlayerInfo>.Instance.bestScores;
			} else {
				return 0;
			}
		}
		set{
			// The best score only rises. Example: with 120 stored, setting 100 does nothing, with
			// no save and no report.
			if (Singleton<PlayerInfo>.Instance != null && Singleton<PlayerInfo>.Instance.bestScores<value) {
				Singleton<PlayerInfo>.Instance.bestScores = value;
				xDataPrefs.Set("PlayerInfo", "BestScores",Singleton<PlayerInfo>.Instance.bestScores);
				//排位赛记录
				Singleton<SocialController>.Instance.ReportLeaderBoardScores("YOUR_BEST_SCORE_LEADERBOARD_ID", Singleton<PlayerInfo>.Instance.bestScores);
				//排位赛记录
				FacebookInitialize.Utils.ReportScore(Singleton<PlayerInfo>.Instance.bestScores, null);
			}
		}
	}

	public static int ZombiesKilledInTotal {
		get{
			if (Singleton<PlayerInfo>.Instance != null) {
				return Singleton<PlayerInfo>.Instance.zombiesKilledInTotal;
			} else {
				return 0;
			}
		}
		set{
			// Any value replaces the total, and each change is reported to the leaderboard.
			if (Singleton<PlayerInfo>.Instance != null) {
				Singleton<PlayerInfo>.Instance.zombiesKilledInTotal = value;
				xDataPrefs.Set("PlayerInfo", "ZombiesKilledInTotal",Singleton<PlayerInfo>.Instance.zombiesKilledInTotal);
                //---------------------------------------------------------------这里记录了击杀僵尸总数
                Singleton<SocialController>.Instance.ReportLeaderBoardScores("YOUR_TOTAL_KILL_LEADERBOARD_ID", Singleton<PlayerInfo>.Instance.zombiesKilledInTotal);
            }
		}
	}

	public static int PurchasedGuns {
		get{
			if (Singleton<PlayerInfo>.Instance != null) {
				return Singleton<PlayerInfo>.Instance.purchasedGuns;
			} else {
				return 0;
			}
		}	
		set{
			if (Singleton<PlayerInfo>.Instance != null) {
				Singleton<PlayerInfo>.Instance.purchasedGuns = value;
				xDataPrefs.Set("PlayerInfo", "PurchasedGuns",Singleton<PlayerInfo>.Instance.purchasedGuns);
				// Sets the GunsCount achievements to the new count rather than adding to them.
				AchievementManager.ReportToValue(AchievementType.GunsCount, value);
                Singleton<SocialController>.Instance.ReportLeaderBoardScores("YOUR_GUNS_COUNT_LEADERBOARD_ID", Singleton<PlayerInfo>.Instance.purchasedGuns);
            }		
		}
	}

}
