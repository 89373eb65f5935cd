/*
 * Plays the menus through the host. HostRun.Run feeds a script of commands such as click, wait,
 * show, focus and touch, and returns the log. The tests read the menu, state, timer and widget
 * values from the show blocks in that log. Win1 and Lose1 are level-1 runs ending parked or
 * crashed, used as prefixes so a test carries on from the level end or game over menu.
 * MenuRuleTests instead hands FreshGame a command sequence that edits the scene before its first
 * command.
 */
using Xunit;
using static HostRun;

// Jobs 2 (level select), 3 (level start menu), 5 (level end menu), 6 (game over menu) and 7 (pause),
// played through the host.
public class MenuJobTests
{
	// The car rolls onto the lot and stops: the level end menu opens in the frame of `speed 0`, so the
	// next click comes right after it opens (input is handled after the new menu's Start).
	const string Win1 = HostRun.StartLevel1 + "\nspeed 2" + HostRun.Park;
	const string Lose1 = HostRun.StartLevel1 + HostRun.Crash;

	[Fact]
	public void LevelSelectPagesLocksAndStars()
	{
		// Level 2 is refused while locked, then the page is reopened after a level-1 win. Pages
		// hold 12 levels, since slot 1 of page 2 shows 13. So five next clicks reach page 6, where
		// slot 8 is level 68, slot 9 is absent and the next button is disabled.
		string output = HostRun.Run(@"click Play
			click /MenuController/LevelSelectMenu/Levels/2/level
			click /MenuController/LevelSelectMenu/Levels/1/level
			click startButton" + HostRun.Park + @"
			click levelSelectButton
			show
			click nextPageButton
			show
			click nextPageButton
			click nextPageButton
			click nextPageButton
			click nextPageButton
			show");
		string[] shows = Shows(output);
		Assert.Contains("refused: /MenuController/LevelSelectMenu/Levels/2/level is not interactable", output);
		Assert.Equal("3", Value(shows[0], "/MenuController/LevelSelectMenu/Levels/1/level"));
		Assert.Contains("/LevelSelectMenu/Levels/2/level \"2\"\n", shows[0]);
		Assert.Contains("/LevelSelectMenu/Levels/3/level \"3\" (disabled)", shows[0]);
		Assert.Contains("/LevelSelectMenu/Levels/1/level \"13\" (disabled)", shows[1]);
		Assert.Contains("/LevelSelectMenu/previousPageButton \"<\"\n", shows[1]);
		Assert.Contains("/LevelSelectMenu/Levels/8/level \"68\" (disabled)", shows[2]);
		Assert.DoesNotContain("/Levels/9/level", shows[2]);
		Assert.Contains("/LevelSelectMenu/nextPageButton \">\" (disabled)", shows[2]);
	}

	[Fact]
	public void LevelStartMenuShowsTheLevelAndMovesBetweenLevels()
	{
		// After the win, level 1's start menu shows its best time, stars and rank, with previous
		// disabled as it is the first level. Level 2 has no result, so those widgets are missing.
		// Its next button is disabled while level 3 is locked.
		string output = HostRun.Run(Win1 + @"
			click levelSelectButton
			click /MenuController/LevelSelectMenu/Levels/1/level
			wait 1
			show
			click nextLevelButton
			show
			click previousLevelButton
			click changeLevelButton
			show
			click /MenuController/LevelSelectMenu/Levels/1/level
			click mainMenuButton
			show");
		string[] shows = Shows(output);
		Assert.Equal("LevelStartMenu", HostRun.Shown(shows[0], "menu"));
		Assert.Equal("Level : 1", Value(shows[0], "/MenuController/LevelStartMenu/levelNameText"));
		Assert.Equal("Best : 1.27", Value(shows[0], "/MenuController/LevelStartMenu/bestTimeText"));
		Assert.Equal("3", Value(shows[0], "/MenuController/LevelStartMenu/StarPanel"));
		Assert.Equal("RANK : 1", Value(shows[0], "/MenuController/LevelStartMenu/BestScoresPanel/Success/playerRankText"));
		Assert.Contains("/LevelStartMenu/previousLevelButton \"<\" (disabled)", shows[0]);
		Assert.Equal("Level : 2", Value(shows[1], "/MenuController/LevelStartMenu/levelNameText"));
		Assert.DoesNotContain("bestTimeText", shows[1]);
		Assert.DoesNotContain("StarPanel", shows[1]);
		Assert.Contains("/LevelStartMenu/nextLevelButton \">\" (disabled)", shows[1]);
		Assert.Equal("LevelSelectMenu", HostRun.Shown(shows[2], "menu"));
		Assert.Equal("MainMenu", HostRun.Shown(shows[3], "menu"));
	}

	// The buttons of the level end, game over and pause menus; the level end menu shows no rate
	// prompt on level 1.
	[Theory]
	[InlineData(Win1, "nextLevelButton", "LevelStartMenu", "levelNameText : Level : 2")]
	[InlineData(Win1, "retryButton", "none", "timer: 0.")]
	[InlineData(Win1, "levelSelectButton", "LevelSelectMenu", "Title : Select Level")]
	[InlineData(Win1, "mainMenuButton", "MainMenu", "state: MENU")]
	[InlineData(Lose1, "retryButton", "none", "timer: 0.")]
	[InlineData(Lose1, "levelSelectButton", "LevelSelectMenu", "Title : Select Level")]
	[InlineData(Lose1, "mainMenuButton", "MainMenu", "state: MENU")]
	[InlineData(HostRun.StartLevel1 + "\nfocus off", "retryButton", "none", "timer: 0.")]
	[InlineData(HostRun.StartLevel1 + "\nfocus off", "exitToMainMenuButton", "MainMenu", "state: MENU")]
	public void EndAndPauseMenuButtonsLeadOn(string script, string button, string menu, string line)
	{
		// Each row adds one click and a show, then checks the menu then open and a line of the
		// last show. Retry returns to the run with no menu and the timer back at 0.
		string output = HostRun.Run(script + "\nclick " + button + "\nshow");
		Assert.Equal(menu, HostRun.Shown(output, "menu"));
		Assert.Contains(line, HostRun.LastShow(output));
		// No row may open the rate prompt, which is not shown on level 1.
		Assert.DoesNotContain("AppRateMenu", output);
	}

	[Fact]
	public void GameOverShowsTheReasonAndSkipLevelAfterThreeFailures()
	{
		// Lose1 and two retried crashes make three failures on level 1, and only then does the
		// skip button appear. Skipping opens level 2's start menu and leaves level 2 open in the
		// select menu.
		string output = HostRun.Run(Lose1 + @"
			show
			click retryButton
			wait 1" + HostRun.Crash + @"
			click retryButton
			wait 1" + HostRun.Crash + @"
			show
			click skipLevelButton
			show
			click changeLevelButton
			show");
		string[] shows = Shows(output);
		Assert.Equal("Crashed !!!", Value(shows[0], "/MenuController/GameOverMenu/reasonText"));
		Assert.Equal("1", Value(shows[0], "/MenuController/GameOverMenu/levelNoText"));
		Assert.DoesNotContain("skipLevelButton", shows[0]);
		Assert.Contains("/GameOverMenu/skipLevelButton", shows[1]);
		Assert.Equal("Level : 2", Value(shows[2], "/MenuController/LevelStartMenu/levelNameText"));
		Assert.Contains("/LevelSelectMenu/Levels/2/level \"2\"\n", shows[3]);
		// the skip is sent with the level's failures
		Assert.Contains("event Level / 1 / crash-skipLevel / 3", output);
	}

	[Fact]
	public void LosingFocusInARunPausesIt()
	{
		// a pause outside a run: GameStateTests.NestedPausesRestoreTimeInReverseOrder
		string output = HostRun.Run(HostRun.StartLevel1 + @"
			focus off
			show
			wait 1
			focus on
			wait 1
			show
			click settingsButton
			show
			click /MenuController/SettingsMenu/mainMenuButton
			show
			click continueButton
			wait 1
			show");
		string[] shows = Shows(output);
		Assert.Equal("PauseMenu", HostRun.Shown(shows[0], "menu"));
		Assert.Equal("PAUSE (time stopped)", HostRun.Shown(shows[0], "state"));
		Assert.Equal("1", Value(shows[0], "/MenuController/PauseMenu/levelNoText"));
		string timer = HostRun.Shown(shows[0], "timer");
		Assert.Equal("PauseMenu", HostRun.Shown(shows[1], "menu"));
		Assert.Equal(timer, HostRun.Shown(shows[1], "timer"));
		Assert.Equal("SettingsMenu", HostRun.Shown(shows[2], "menu"));
		Assert.Equal("PauseMenu", HostRun.Shown(shows[3], "menu"));
		Assert.Equal("RUNNING", HostRun.Shown(shows[4], "state"));
		// InvariantCulture parses the dot-separated timer text whatever the machine's culture.
		Assert.True(float.Parse(HostRun.Shown(shows[4], "timer"), System.Globalization.CultureInfo.InvariantCulture) > float.Parse(timer, System.Globalization.CultureInfo.InvariantCulture) + 0.5f);
	}
}

[Collection("engine")]
public class MenuRuleTests
{
	// The coins panel is optional (MenuController.editor_start): the menus lead back to the main menu without it.
	[Fact]
	public void MainMenuOpensWithoutTheCoinsPanel()
	{
		// The panel is removed and the setup rerun before the first command is yielded, so the
		// whole script runs without it.
		string output = FreshGame.Run(WithoutCoinsPanel());
		Assert.DoesNotContain("[Error]", output);
		Assert.Matches("(?m)^menu: MainMenu$", output);
	}

	static System.Collections.Generic.IEnumerable<string> WithoutCoinsPanel()
	{
		// DestroyImmediate takes effect at once, before editor_start runs again on the next line.
		UnityEngine.Object.DestroyImmediate(GameSession.menuController.transform.Find("CoinsPanel").gameObject);
		GameSession.menuController.editor_start();
		foreach (string c in new[] { "click Garage", "click mainMenuButton", "show" }) yield return c;
	}
}
