/*
 * Wraps Google Play Games through Unity's Social API. Start activates the platform and signs in,
 * storing the result in isLoggedIn; other code pushes scores, opens a leaderboard, or loads the
 * top five public all-time entries. LoadScores turns the platform data into Scores, and when any
 * entries exist, LoadUsers fills in their names. The same callback runs once at the end of each
 * load.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using System.Linq;
using GooglePlayGames.BasicApi;

public class GooglePlayUtility : MonoBehaviour {

	public bool isLoggedIn=false;

	public delegate void VoidFunction();

	void Start() {
		GooglePlayGames.PlayGamesPlatform.Activate();
		Login();
	}
	
	/// <summary>
	/// endFunction runs after every authentication attempt, successful or not.
	/// </summary>
	public void Login(VoidFunction endFunction = null) {
		LogManager.Log("[GooglePlayUtility] Login()");
		Social.localUser.Authenticate((bool success) =>
		{
			LogManager.Log("Login:" + success);
			this.isLoggedIn = success;
			if (endFunction != null) {
				endFunction();
			}
		});
	}
	
	public void PushScore(long score, string leaderboardId)
	{
		Social.ReportScore(score, leaderboardId, (bool success) =>
		{
			LogManager.Log("PushScore:" + success);
		});
	}
	
	public void ShowLeaderboard (string leaderboardId)
	{
		LogManager.Log("ShowLeaderboard");
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
	}
	
	public delegate void LoadEndFunction(Scores scores, bool connectionError);

	
	public void LoadScores(string leaderboardId, LoadEndFunction loadEndFunction) {
		
		LogManager.Log("LoadScores");
		// Requests up to 5 top public all-time entries. Invalid data calls back with null scores
		// and connectionError true.
		GooglePlayGames.PlayGamesPlatform.Instance.LoadScores(leaderboardId, LeaderboardStart.TopScores, 5, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) => {
			LogManager.Log("LoadScores:" + data.Valid);
			if(!data.Valid) {
				loadEndFunction(null, true);
				return;
			}
			
			Scores scores = new Scores() { // return for event
				list = new System.Collections.Generic.List<UserScore>()
			};
			
			// If there is no player entry, this throws and leaves scores.player null.
			try {
				scores.player = new UserScore() {
					rank = data.PlayerScore.rank, 
					value = data.PlayerScore.value
				};
			} catch {}
			
			for(int i = 0; i < data.Scores.Length; i++) {
				scores.list.Add(new UserScore() {
					rank = data.Scores[i].rank, 
					userId = data.Scores[i].userID, 
					value = data.Scores[i].value
				});
			}

			if (scores.list.Count > 0) {
				LoadUsers(scores, loadEndFunction);
			} else {
				loadEndFunction(scores, false);
			}
		});
	}
	
	public void LoadUsers(Scores scores, LoadEndFunction loadEndFunction) {
		
		// The ids keep the order of scores.list, but names are matched by id below, not by
		// position.
		string[] userIds = scores.list.Select(x => x.userId).ToArray();
		LogManager.Log(userIds);
		
		
		Social.LoadUsers(userIds, delegate(IUserProfile[] users)
		{
			LogManager.Log("USERS:" + "" + users.Length);
			for(int i = 0; i < scores.list.Count; i++) {
				// A user id missing from the returned profiles leaves that name null.
				scores.list[i].username = users.Where(x => x.id == scores.list[i].userId).Select(x => x.userName).FirstOrDefault();
			}
			loadEndFunction(scores, false);
		});
	}
}

/// <summary>
/// One leaderboard entry; username is set only by LoadUsers.
/// </summary>
public class UserScore {
	public int rank { get; set; }
	public string userId { get; set; }
	public string username { get; set; }
	public long value { get; set; }
}

public class Scores {
	public System.Collections.Generic.List<UserScore> list { get; set; }
	public UserScore player { get; set; }
}
