using Xunit;

// Job 4: play a level through the host: a win, a crash and a timeout.
public class PlayJobTests
{
	// The 1-star time is 6000 s. At 30 fps that is 180000 frames (~40 s here); the engine runs at
	// most 50 fixed steps a frame, so a device at 0.1 fps passes it in 600 frames (~3 s).
	// Automatic graphics is off, or such a device gets its quality lowered mid-run.
	internal const string Timeout = @"
		click Settings
		toggle /MenuController/SettingsMenu/autoGraphicsConfigToggle off
		click /MenuController/SettingsMenu/mainMenuButton
		click Play
		click /MenuController/LevelSelectMenu/Levels/1/level
		click startButton
		fps 0.1
		wait 6001";

	// Kept across a restart: AppJobTests.SaveDataIsKeptAcrossARestartAndEncrypted.
	[Fact]
	public void ParkingRightEndsTheLevelAsAWinWithPrizeStarsAndBestTime()
	{
		string output = HostRun.Run(HostRun.StartLevel1 + "\nshow" + HostRun.Park + "\nshow\nwait 1\nshow");
		string[] shows = HostRun.Shows(output);

		Assert.Equal("none", HostRun.Shown(shows[0], "menu"));
		Assert.Equal("RUNNING", HostRun.Shown(shows[0], "state"));
		Assert.Equal("main", HostRun.Shown(shows[0], "camera"));
		Assert.Contains("DrivingControls/Button_Camera \"Camera\"", shows[0]);

		Assert.Contains("[Analytics] event Level / 1 / win_starcount / 3", output);
		Assert.Equal("LevelEndMenu", HostRun.Shown(shows[1], "menu"));
		Assert.True(int.Parse(HostRun.Value(shows[1], "/MenuController/LevelEndMenu/StarPanel")) < 3, "no star animation");
		Assert.Equal("3", HostRun.Value(shows[2], "/MenuController/LevelEndMenu/StarPanel"));
		Assert.Equal("42", HostRun.Shown(output, "coins"));
		Assert.Equal("Best : 1.10", HostRun.Value(output, "/MenuController/LevelEndMenu/TimeText_best"));
		Assert.Equal("RANK : 1", HostRun.Value(output, "/MenuController/LevelEndMenu/BestScoresPanel/Success/playerRankText"));
	}

	[Theory]
	[InlineData(HostRun.StartLevel1 + HostRun.Crash, "Crashed !!!")]
	[InlineData(Timeout, "Timeout !!!")]
	public void ACrashOrTheOneStarTimeEndsTheLevelAsGameOver(string script, string reason)
	{
		string output = HostRun.Run(script + "\nshow");
		Assert.Equal("GameOverMenu", HostRun.Shown(output, "menu"));
		Assert.Equal(reason, HostRun.Value(output, "/MenuController/GameOverMenu/reasonText"));
		Assert.Equal("END (time stopped)", HostRun.Shown(output, "state"));
		Assert.Equal("30", HostRun.Shown(output, "coins"));
		Assert.Contains("[Analytics] event Level / 1 / crash", output);
	}
}
