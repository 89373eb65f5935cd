// Stand-in for the games service (GooglePlayGames, GooglePlayGames.BasicApi): one local player signs in, scores are kept per leaderboard in memory and loaded lowest (fastest time) first; written for this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public string id { get { return "local"; } }
		public string userName { get { return "Player"; } }
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			if (callback != null) callback(true);
		}
	}

	public class PlayGamesScore : IScore
	{
		public string userID { get; set; }
		public long value { get; set; }
		public int rank { get; set; }
	}

	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
		public static PlayGamesPlatform Instance { get { return instance; } }

		/// <summary>Best (lowest) score by leaderboard id, then by user id. Host and tests may read or clear it.</summary>
		public static readonly Dictionary<string, Dictionary<string, long>> scores = new Dictionary<string, Dictionary<string, long>>();

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		public ILocalUser localUser { get { return user; } }

		public static PlayGamesPlatform Activate()
		{
			return instance;
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok) {
				Dictionary<string, long> b;
				if (!scores.TryGetValue(board, out b)) scores[board] = b = new Dictionary<string, long>();
				long old;
				if (!b.TryGetValue(user.id, out old) || score < old) b[user.id] = score;
			}
			if (callback != null) callback(ok);
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			IUserProfile[] found = userIDs.Where(x => x == user.id).Select(x => (IUserProfile)user).Take(1).ToArray();
			callback(found);
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Console.WriteLine("[Games] leaderboard " + leaderboardId);
		}

		/// <summary>While set, score loads get no answer, as when the service cannot be reached. Tests may set it.</summary>
		public static bool unreachable;

		/// <summary>Answers at once; only the top scores (start TopScores) are served.</summary>
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
			LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			if (unreachable) return;
			LeaderboardScoreData data = new LeaderboardScoreData();
			data.Valid = user.authenticated;
			data.Scores = new IScore[0];
			Dictionary<string, long> b;
			if (data.Valid && scores.TryGetValue(leaderboardId, out b)) {
				List<PlayGamesScore> all = b.OrderBy(x => x.Value)
					.Select((x, i) => new PlayGamesScore() { userID = x.Key, value = x.Value, rank = i + 1 }).ToList();
				data.Scores = all.Take(rowCount).ToArray();
				data.PlayerScore = all.FirstOrDefault(x => x.userID == user.id);
			}
			callback(data);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
	public enum LeaderboardCollection { Public = 1, Social = 2 }
	public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

	public class LeaderboardScoreData
	{
		public bool Valid { get; set; }
		/// <summary>The local player's entry, null when the player has no score.</summary>
		public IScore PlayerScore { get; set; }
		public IScore[] Scores { get; set; }
	}
}
