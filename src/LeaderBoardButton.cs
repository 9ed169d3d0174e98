/*
 * Opens the leaderboard UI on click, signing in again if needed.
 */
using UnityEngine;

public class LeaderBoardButton : MonoBehaviour {

	void OnClick(){
		Singleton<SocialController>.Instance.ShowLeaderBoardUI ();
	}
}
