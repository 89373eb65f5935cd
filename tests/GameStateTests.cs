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

/// <summary>
/// A new game in this process, as the host starts one (for rules no player's command reaches in
/// reasonable time). The engine runs one game a process: the game's static timers and queues are
/// emptied first, else its start fails on timers already running.
/// </summary>
internal static class FreshGame
{
	internal static MenuController Start(System.Action onSave = null)
	{
		UnityEngine.Engine.FrameTime = 1f / 30f;
		UnityEngine.PlayerPrefs.FilePath = null;
		UnityEngine.Engine.Reset();
		foreach (var f in new[] { (typeof(InvokeRealTime), "items"), (typeof(DorteTor.Timer), "timer_begin"),
			(typeof(DorteTor.Timer), "timer_values"), (typeof(DorteTor.Timer), "pauseTimeStack"), (typeof(DorteTor.TimeAnalytics), "timeAnalytics") })
		{
			object o = f.Item1.GetField(f.Item2, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			o.GetType().GetMethod("Clear").Invoke(o, null);
		}
		if (onSave != null) onSave();
		Prefabs.RegisterAll();
		Scene.Build(null);
		UnityEngine.Engine.Frames(5);
		return GameSession.menuController;
	}

	/// <summary>Clicks a button under /MenuController (as the host's click does) and runs 4 frames.</summary>
	internal static void Click(string path)
	{
		GameSession.menuController.transform.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		UnityEngine.Engine.Frames(4);
	}
}
