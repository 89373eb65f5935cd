// Stand-in for the engine's social platform API (UnityEngine.SocialPlatforms, UnityEngine.Social): the user and score interfaces and Social, answered by the games service stand-in; written for this project's callers.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; }
		int rank { get; }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	/// <summary>The only platform here is the games service stand-in.</summary>
	public static class Social
	{
		public static ILocalUser localUser { get { return GooglePlayGames.PlayGamesPlatform.Instance.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score, board, callback);
		}

		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			GooglePlayGames.PlayGamesPlatform.Instance.LoadUsers(userIDs, callback);
		}
	}
}
