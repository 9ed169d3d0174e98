using UnityEngine;
using System;


/// <summary>
/// Persistent Google Play Games sign-in, leaderboard and achievement wrapper. Duplicate instances
/// destroy themselves.
/// </summary>
public class SocialController : MonoBehaviour {


	void Awake(){
		// Only keep one instance alive
		SocialController instance = Singleton<SocialController>.Instance;
		if (instance != this) {
			Destroy (gameObject);
			return;
		}

		DontDestroyOnLoad (gameObject);
		// Setup the Social API
		Init ();
	}

	void Start(){
		AuthenticateUser ();
	}

	/// <summary>
	/// On resume the Authenticated(Action) call only runs its action when already signed in, with
	/// no new sign-in, so a signed-out user is not prompted again on every resume.
	/// </summary>
	void OnApplicationPause(bool isPause){
		if (!isPause) {

			Authenticated(AuthenticateUser);
		}
	}


	/// <summary>
	/// Authenticates the user.
	/// </summary>
	void AuthenticateUser() {
		AuthenticateUser (null);
	}

	/// <summary>
	/// onComplete runs only after a successful sign-in; failures just log.
	/// </summary>
	void AuthenticateUser(Action onComplete) {
		if(Social.localUser != null){
			// Authenticate and register a ProcessAuthentication callback
			// This call needs to be made before we can proceed to other calls in the Social API
			Social.localUser.Authenticate((bool success) => {
				if (!success) {
					Debug.LogError("Failed to authenticate");
				} else {
					if (onComplete != null) onComplete();
				}
			});
		}
	}

	/// <summary>
	/// Initialise the Social API to use Google Play
	/// </summary>
	void Init() {
		// Select the Google Play Games platform as our social platform
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;  // Enable debug
		GooglePlayGames.PlayGamesPlatform.Activate();
	}

	
	/// <summary>
	/// Reports the leaderboard scores.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="value">Value.</param>
	public void ReportLeaderBoardScores(string id, long value){
		// Scores and achievements are dropped silently when not signed in; they are never queued
		// or retried.
		Authenticated (() => {
			// Report the score progress to the leaderboard
			Social.ReportScore (value, id, (bool success) => {
				Debug.Log (success ? "Reported score successfully" : "Failed to report score");
			});
			
		});
	}

	/// <summary>
	/// Unlocks the achievement.
	/// </summary>
	public void ReportAchievementCompleted(string id){
		Authenticated (() => {
			// Unlock the specified achievement
			Social.ReportProgress (id, 100d, (bool result) => {
				if(result){
					Debug.Log("Report Achievement Success");
				}else{
					Debug.LogError("Report Achievement Failed");
				}
			});	
		});
	}


	/// <summary>
	/// Shows the leaderboards UI.
	/// </summary>
	public void ShowLeaderBoardUI(){
		// User-initiated screens pass true so a signed-out user is asked to sign in and then sees
		// the UI.
		Authenticated (Social.ShowLeaderboardUI, true);
	}

	/// <summary>
	/// Shows the achievements UI.
	/// </summary>
	public void ShowAchievementUI(){
		Authenticated (Social.ShowAchievementsUI, true);
	}

	bool Authenticated(Action action){
		return Authenticated (action, false);
	}

	/// <summary>
	/// Returns the sign-in state at call time; with reSignIn the action may run later, after the
	/// asynchronous sign-in succeeds.
	/// </summary>
	bool Authenticated(Action action, bool reSignIn){
		Action newAction = () => {
			if(action != null) action();
		};
		if (Social.localUser.authenticated) {
			newAction();
		} else if(reSignIn){
			AuthenticateUser(newAction);
		}
		return Social.localUser.authenticated;
	}
}
