/*
 * Plays developer features through the host, either as a separate process or in this one.
 * HostRun.Run starts the host with its own prefs file, types the commands and returns everything
 * printed, which the tests then search. FreshGame.Run instead runs the commands in this process
 * and pulls them one at a time from a generator, so code placed between two commands can read the
 * cameras' fields. The last test builds the scene itself so it can set a field before any frame
 * runs.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 17-19 played through the host.
[Collection("engine")]
public class DeveloperJobTests
{
	/// <summary>
	/// Prefix for the developer menu's inputs and toggles, used by the toggle and type commands.
	/// </summary>
	const string D = "/MenuController/DeveloperMenu/";

	[Fact]
	public void SlowRunLowersGraphicsQualityForTheNextRun()
	{
		// The first run parks at the default 30 fps and the second at 20. During a third run the
		// settings menu must show Normal, and Assert.Single checks that only one lowering was
		// logged.
		string output = HostRun.Run(HostRun.StartLevel1 + "\nwait 7" + HostRun.Park + "\nclick retryButton\nfps 20\nwait 7"
			+ HostRun.Park + "\nclick retryButton\nwait 1\npause on\nclick settingsButton\nshow");
		Assert.Contains("[Analytics] event Average_FPS / High Auto Shadow / 1 / 30", output);
		Assert.Contains("[Analytics] event Average_FPS / High Auto Shadow / 1 / 20", output);
		Assert.Single(Regex.Matches(output, "FPS_Monitor.AutoLowerGraphics"));
		Assert.Contains("graphicQualitySelectedText : Normal", output);
	}

	[Fact]
	public void DeveloperSwitchesLogAndPerformanceTest()
	{
		// With noPause and noLevelEnd switched on, pausing and then parking level 5 must leave the
		// run going. After the 60 s performance test, typing a filter into logFilterInput narrows
		// the log.
		string output = HostRun.Run("click DeveloperButton\ntoggle " + D + "levelLockDisabledToggle on\ntoggle " + D
			+ "noLevelEndToggle on\ntoggle " + D + "noPauseToggle on\ntoggle " + D + "showFPSToggle on\nclick backButton"
			+ "\nclick Play\nclick /MenuController/LevelSelectMenu/Levels/5/level\nclick startButton\nfps 20\nwait 1\npause on"
			+ HostRun.Park + "\nshow\nclick DeveloperButton\nclick performanceTestButton\nwait 60\ntype " + D
			+ "logFilterInput Prefabs/_Parking/\nshow", options: "--developer");
		// The first show, taken before the developer menu is opened again.
		string run = HostRun.Shows(output)[0];
		Assert.Contains("menu: none", run);
		Assert.Contains("state: RUNNING", run);
		Assert.Contains("level: 5", run);
		Assert.Contains("fps: 20", run);
		// Captures the rest of the LogScroll text line from the last show.
		string log = Regex.Match(HostRun.LastShow(output), "LogScroll/Text : (.*)").Groups[1].Value;
		Assert.Contains("FPS)  Prefabs/_Parking/Obstacle", log);
		Assert.DoesNotContain("[GameSession]", log);
	}

	/// <summary>
	/// FreshGame.Run asks for each command only after it has run the one before. So the code after
	/// the loop sees the cameras as the 25 typed into mirrorDistanceInput left them, and the last
	/// read sees the result of typing "twenty".
	/// </summary>
	static IEnumerable<string> Mirrors(List<float> far)
	{
		foreach (string c in (HostRun.StartLevel1 + "\nclick Button_Camera\nclick Button_Camera\nclick Button_Camera_Mode1"
			+ "\nclick DeveloperButton\ntoggle " + D + "mirrorLeftActiveToggle off\nclick backButton"
			+ "\nclick Button_Camera_Mode1\nclick Button_Camera_Mode1\nclick DeveloperButton\ntype " + D + "mirrorDistanceInput 25").Split('\n'))
			yield return c;
		CamManager cams = GameSession.camManager;
		// -1 records that no left mirror camera exists once mirrorLeftActiveToggle is off.
		far.Add(cams.currentMirrorLeftCamera == null ? -1 : cams.currentMirrorLeftCamera.farClipPlane);
		far.Add(cams.currentMirrorRightCamera.farClipPlane);
		far.Add(cams.currentMirrorCamera.farClipPlane);
		yield return "type " + D + "mirrorDistanceInput twenty";
		far.Add(cams.currentMirrorCamera.farClipPlane);
	}

	[Fact]
	public void MirrorTogglesAndDistanceApplyToTheMirrorCameras()
	{
		List<float> far = new List<float>();
		FreshGame.Run(Mirrors(far), true);
		// No left camera, right and centre mirrors at 25, and the centre mirror at 0 after the
		// non-numeric input.
		Assert.Equal(new[] { -1f, 25f, 25f, 0f }, far);
	}

	[Fact]
	public void MinimalModePlaysOneMapWithoutMenus()
	{
		// --minimal with a map path opens that map directly, so no menu line may be printed.
		string output = HostRun.Run("wait 1\nshow\nclick Button_Camera" + HostRun.Park + HostRun.Crash + "\nshow",
			options: "--minimal _Parking/Levels/Level_1");
		Assert.DoesNotContain("[Host] menu:", output);
		Assert.Equal("_Parking/Levels/Level_1", HostRun.Shown(output, "map"));
		Assert.Equal("RUNNING_MINIMAL", HostRun.Shown(output, "state"));
		// Parsed with the invariant culture so the decimal point is read the same under any
		// locale.
		Assert.True(float.Parse(HostRun.Shown(output, "timer"), System.Globalization.CultureInfo.InvariantCulture) > 1f);
		Assert.Equal("orbit", HostRun.Shown(output, "camera"));
	}

	// Without the map reload the scene's own cars are played: the first one found.
	[Fact]
	public void MinimalModeWithoutReloadPlaysTheFirstCar()
	{
		// Built in this process rather than by the host, so minimalMode_reloadMap can be cleared
		// before the first frames start the game. The two cars are created in the order Car1, then
		// Car2.
		UnityEngine.Engine.Reset();
		FreshGame.ClearStatics();
		Prefabs.RegisterAll();
		Scene.Build("_Parking/Levels/Level_1");
		UnityEngine.GameObject.Find("/GameSession").GetComponent<GameSessionScript>().minimalMode_reloadMap = false;
		foreach (string name in new[] { "Car1", "Car2" })
			UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefabs/_Parking/Car")).name = name;
		UnityEngine.Engine.Frames(5);
		FreshGame.ClearStatics();   // the timers the settings started
		Assert.Equal(GameSession.GameState.RUNNING_MINIMAL, GameSession.gameState);
		Assert.Equal("Car1", GameSession.playerCar.gameObject.name);
		Assert.Null(UnityEngine.GameObject.Find("/Car2"));
	}
}
