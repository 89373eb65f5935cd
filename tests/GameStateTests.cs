using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GameStateTests
{
	// How the next run was reached is sent once, from the state left: a crash or a win (END), or the
	// pause menu. (A skip: MenuJobTests.GameOverShowsTheReasonAndSkipLevelAfterThreeFailures.)
	[Fact]
	public void RetryAndNextSendHowTheRunEnded()
	{
		string output = HostRun.Run(HostRun.StartLevel1 + HostRun.Crash + @"
			click levelSelectButton
			click /MenuController/LevelSelectMenu/Levels/1/level
			click startButton" + HostRun.Crash + "\nclick retryButton\nwait 1" + HostRun.Park + "\nclick retryButton\nwait 1"
			+ HostRun.Park + "\nclick nextLevelButton\nclick startButton\nwait 1\npause on\nclick retryButton");

		string[] sent = Regex.Matches(output, @"event Level / (\d+ / \w+-\w+) / \d+").Select(m => m.Groups[1].Value).ToArray();
		// level select after a crash is no retry
		Assert.Equal(new[] { "1 / crash-retry", "1 / win-retry", "1 / win-startNextLevel", "2 / pause-retry" }, sent);
		Assert.Contains("event Level / 2 / end", output);
	}

	// Each pause saves the time scale and stops time; each resume (a frame later) restores the last saved one.
	[Fact]
	public void NestedPausesRestoreTimeInReverseOrder()
	{
		string output = HostRun.Run(@"
			pause on
			focus off
			focus on
			show
			pause off
			show" + HostRun.StartLevel1 + @"
			pause on
			pause off
			show");
		// outside a run: still stopped after the inner resume, running after the outer one, and no
		// pause menu; in a run the pause menu stopped time before the app's pause saved it, so it stays stopped
		Assert.Equal(new[] { "MENU (time stopped)", "MENU", "PAUSE (time stopped)" }, HostRun.All(output, "state"));
		Assert.Equal(new[] { "MainMenu", "MainMenu", "PauseMenu" }, HostRun.All(output, "menu"));
	}
}
