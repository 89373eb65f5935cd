using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GameStateTests
{
	const string Start1 = @"
		click Play
		click /MenuController/LevelSelectMenu/Levels/1/level
		click startButton
		wait 1";
	const string Crash = "\ntouch /Map/PlayerCar/BodyTrigger /Map/Obstacle\n";
	const string Park = "\ntouch /Map/PlayerCar/ParkingCollider /Map/ParkingLot/Cube\n";

	// How the next run was reached is sent once, from the state left: a crash or a win (END), or the pause menu.
	[Fact]
	public void RetrySkipAndNextSendHowTheRunEnded()
	{
		string output = HostRun.Run(Start1 + Crash + @"
			click levelSelectButton
			click /MenuController/LevelSelectMenu/Levels/1/level
			click startButton" + Crash + "click retryButton" + Crash + "click skipLevelButton\nclick startButton\nwait 1" + Park
			+ "click retryButton\nwait 1" + Park + "click nextLevelButton\nclick startButton\nwait 1\npause on\nclick retryButton");

		string[] sent = Regex.Matches(output, @"event Level / (\d+ / \w+-\w+) / \d+").Select(m => m.Groups[1].Value).ToArray();
		// level select after a crash is no retry; the skip's value is the level's failures
		Assert.Equal(new[] { "1 / crash-retry", "1 / crash-skipLevel", "2 / win-retry", "2 / win-startNextLevel", "3 / pause-retry" }, sent);
		Assert.Contains("event Level / 1 / crash-skipLevel / 3", output);
		Assert.Contains("event Level / 3 / end", output);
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
			show" + Start1 + @"
			pause on
			pause off
			show");
		string[] states = Regex.Matches(output, "^state: (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.Trim()).ToArray();
		// outside a run: still stopped after the inner resume, running after the outer one;
		// in a run the pause menu stopped time before the app's pause saved it, so it stays stopped
		Assert.Equal(new[] { "MENU (time stopped)", "MENU", "PAUSE (time stopped)" }, states);
		Assert.Equal("PauseMenu", HostRun.Shown(output, "menu"));
	}
}
