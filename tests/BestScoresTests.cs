using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class BestScoresTests
{
	static readonly Dictionary<string, Dictionary<string, long>> Boards = PlayGamesPlatform.scores;
	MenuController menus;
	BestScoresPanel panel;

	// A fresh game on its main menu, level 2 open; the games service signed in or not.
	void StartGame(bool signedIn)
	{
		Boards.Clear();
		menus = FreshGame.Start(() => LevelInfo.increasePlayerLevelStat("skip", 0));
		SignIn(signedIn);
		panel = menus.levelStartMenu.bestScoresPanel;
		FreshGame.Click("MainMenu/FooterMenu/Play");
	}

	static void SignIn(bool signedIn)
	{
		typeof(PlayGamesLocalUser).GetProperty("authenticated").SetValue(Social.localUser, signedIn);
		GameSession.googlePlayUtility.isLoggedIn = signedIn;
	}

	// The state groups of the panel that are shown.
	string Shown()
	{
		return (panel.loadingObjects.activeSelf ? "Loading" : "") + (panel.successObjects.activeSelf ? "Success" : "")
			+ (panel.failLoginObjects.activeSelf ? "FailLogin" : "") + (panel.failNetworkObjects.activeSelf ? "FailNetwork" : "");
	}

	// The service cannot be reached: no load gets an answer.
	[Fact]
	public void LoadsWithoutAnAnswerTimeOutAndTheQueueMovesOn()
	{
		StartGame(true);
		PlayGamesPlatform.unreachable = true;
		try
		{
			FreshGame.Click("LevelSelectMenu/Levels/1/level");
			FreshGame.Click("LevelStartMenu/nextLevelButton");   // level 2 waits for level 1's load
			Engine.Seconds(3.5f);
			Assert.Equal("Loading", Shown());
			Engine.Seconds(0.5f);   // level 1's load is dropped without a failure: it is no longer shown
			Assert.Equal("Loading", Shown());
			Engine.Seconds(3.7f);   // level 2's load started then
			Assert.Equal("Loading", Shown());
			Engine.Seconds(0.3f);
			Assert.Equal("FailNetwork", Shown());

			// a direct load (the level end's) gives up after its wait and the timeout
			panel.loadNow(1, 0.2f);
			Engine.Seconds(4.1f);
			Assert.Equal("Loading", Shown());
			Engine.Seconds(0.2f);
			Assert.Equal("FailNetwork", Shown());
		}
		finally { PlayGamesPlatform.unreachable = false; }
	}

	// A score whose player's profile does not load is shown without a name.
	[Fact]
	public void AScoreWhosePlayersProfileDoesNotLoadIsShownWithoutAName()
	{
		StartGame(true);
		Boards["LEADERBOARD_ID_LEVEL_1"] = new Dictionary<string, long> { { "local", 3270 }, { "gone", 5000 } };
		try
		{
			FreshGame.Click("LevelSelectMenu/Levels/1/level");
			Engine.Seconds(0.1f);
			Assert.Equal("Success", Shown());
			Assert.Equal("1) 3.27\n2) 5.00\n", panel.bestScoresValueText.text);
			Assert.Equal("Player\n\n", panel.bestScoresNameText.text);
		}
		finally { Boards.Clear(); }
	}

	// Not signed in, a load is refused: the sign-in group stays (no timeout replaces it) until its button signs in and loads.
	[Fact]
	public void NotSignedInShowsSignInUntilThePlayerSignsIn()
	{
		StartGame(false);
		Boards["LEADERBOARD_ID_LEVEL_1"] = new Dictionary<string, long> { { "local", 3270 } };
		try
		{
			FreshGame.Click("LevelSelectMenu/Levels/1/level");
			Assert.Equal("FailLogin", Shown());
			Engine.Seconds(5);
			Assert.Equal("FailLogin", Shown());

			FreshGame.Click("LevelStartMenu/BestScoresPanel/FailLogin/loginPlayGamesButton");
			Assert.Equal("Success", Shown());
			Assert.Equal("1) 3.27\n", panel.bestScoresValueText.text);
			Assert.True(GameSession.googlePlayUtility.isLoggedIn);
		}
		finally { Boards.Clear(); SignIn(true); }
	}
}
