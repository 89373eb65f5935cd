/*
 * Tests that drive the game through HostRun with scripts of commands such as wait, click, show,
 * tree and type, then read its console output back with HostRun.All and HostRun.Shown. They cover
 * the main-menu links and quit, camera cycling and its saved choice, which run endings show an
 * interstitial, the interstitial gap fetched from a local server, analytics events, saved data and
 * Turkish text. A test that checks what was saved passes the same HostRun.NewPrefs file to two Run
 * calls, so the second run starts from the first run's data. Serve stands in for the ad-settings
 * server, and each test that starts one kills it in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 11-16 played through the host.
public class AppJobTests
{
	const string Mirrors = "tree /DORVANEX_ParkingInterface/ParkingInterface/DORVANEX_Canvas/Mirrors";

	/// <summary>
	/// Each batch ends with a show, so later assertions have a printout after it; for example
	/// Clicks("Button_Camera", 2) gives "\nclick Button_Camera\nclick Button_Camera\nshow".
	/// </summary>
	static string Clicks(string button, int n)
	{
		return string.Concat(Enumerable.Repeat("\nclick " + button, n)) + "\nshow";
	}

	[Fact]
	public void MainMenuLinksOpenThePagesAndQuit()
	{
		string output = HostRun.Run("wait 2\nclick Facebook\nclick Twitter\nclick Quit\nshow");
		Assert.Contains("[Application] OpenURL https://www.facebook.com/", output);
		Assert.Contains("[Application] OpenURL https://www.twitter.com/", output);
		Assert.Contains("[Application] Quit", output);
		// the app ends after that frame: OnApplicationQuit sends the time analytics once, no command runs after it
		Assert.Single(Regex.Matches(output, "event TimeAnalytics / PlayerData.CameraName"));
		Assert.DoesNotContain("> show", output);
	}

	[Fact]
	public void CameraButtonCyclesModeSwitchesMirrorsAndChoiceIsSaved()
	{
		string prefs = HostRun.NewPrefs();
		// The four shows in this script come at the start and after 2, 3 and 2 more camera clicks.
		string output = HostRun.Run(HostRun.StartLevel1 + "\nshow" + Clicks("Button_Camera", 2) + "\n" + Mirrors
			+ "\nclick Button_Camera_Mode1\n" + Mirrors + Clicks("Button_Camera", 3) + Clicks("Button_Camera", 2), prefs);
		// The presses total 0, 2, 5 and 7, and the asserted order gives main, HoodCamera, main,
		// HoodCamera, so five presses bring the camera back to main.
		Assert.Equal(new[] { "main", "HoodCamera", "main", "HoodCamera" }, HostRun.All(output, "camera"));
		Assert.Contains("DrivingControls/Text_CameraNo : 3", output);
		// The first Mirrors tree is printed before the mode button and the second after it, so an
		// inactive left mirror that appears before the active one shows that the button switched
		// it on.
		int off = output.IndexOf("MirrorLeftImage (inactive)"), on = output.IndexOf("MirrorLeftImage [RawImage]");
		Assert.True(off >= 0 && on > off, "the mode button did not switch the side mirrors on");

		// A fresh run on the same prefs file starts with HoodCamera, the last camera chosen in the
		// previous run.
		Assert.Equal("HoodCamera", HostRun.Shown(HostRun.Run(HostRun.StartLevel1 + "\nshow", prefs), "camera"));
	}

	// Levels 1 and 2 never show an interstitial, at a crash or a win; level 3 does at each (the menu
	// opens when the ad closes; the next one is cached on the 10-second check).
	[Fact]
	public void BannerHiddenInRunsInterstitialAtRunEndFromLevelThree()
	{
		const string next = "\nclick nextLevelButton\nclick startButton\nwait 1";
		// The cars crash on level 1, retry and park, park again on level 2, crash on level 3,
		// close that ad, retry, wait 10 s, park and close that ad too.
		string output = HostRun.Run(HostRun.StartLevel1 + "\nshow" + HostRun.Crash + "\nshow\nclick retryButton\nwait 1" + HostRun.Park
			+ "\nshow" + next + HostRun.Park + "\nshow" + next + HostRun.Crash + "\nshow\nclosead\nshow\nclick retryButton\nwait 10"
			+ HostRun.Park + "\nshow\nclosead\nclick mainMenuButton\nshow");
		string hidden = "interstitial not shown, banner hidden", up = "interstitial not shown, banner up", ad = "interstitial up, banner up";
		// The eight shows come at the level-1 start, the level-1 crash, the level-1 and level-2
		// parks, the level-3 crash, after its ad closes, the level-3 park and the main menu; only
		// the two level-3 run endings have an interstitial up.
		Assert.Equal(new[] { hidden, up, up, up, ad, up, ad, hidden }, HostRun.All(output, "ads"));
		Assert.Equal(new[] { "1", "1", "1", "2", "3", "3", "3" }, HostRun.All(output, "level"));
		// While an interstitial is up the menu reads none, and GameOverMenu appears only at the
		// show after closead.
		Assert.Equal(new[] { "none", "GameOverMenu", "LevelEndMenu", "LevelEndMenu", "none", "GameOverMenu", "none", "MainMenu" },
			HostRun.All(output, "menu"));
		Assert.DoesNotContain("[Error]", output);   // the crash's ad, the session's first, closes cleanly
	}

	/// <summary>
	/// Unlocks the levels, starts level 3 from the level-select menu, crashes and shows, so the run
	/// ends where interstitials are allowed.
	/// </summary>
	const string CrashLevel3 = HostRun.Unlock + @"
		click Play
		click /MenuController/LevelSelectMenu/Levels/3/level
		click startButton
		wait 1" + HostRun.Crash + "\nshow";

	/// <summary>The ad-settings server's replacement: Python's static file server on a free port of this machine, serving folder.</summary>
	static Process Serve(string folder, out string address)
	{
		// Port 0 lets the system pick a free port, and stopping the listener frees that port for
		// the Python server.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		ProcessStartInfo start = new ProcessStartInfo("python3", "-m http.server " + port + " --bind localhost --directory \"" + folder + "\"");
		start.RedirectStandardOutput = start.RedirectStandardError = true;
		Process server = Process.Start(start);
		// Written as name=localhost:port for the webRequestHost argument of HostRun.Run.
		address = "adsettings.example=localhost:" + port;
		// Polls up to 100 times at 100 ms, about 10 s, until a connection succeeds; the process is
		// returned even if none does.
		for (int i = 0; i < 100; i++)
		{
			try { using (new TcpClient("localhost", port)) return server; }
			catch (SocketException) { Thread.Sleep(100); }
		}
		return server;
	}

	// The served "60 2": no interstitial at a run's end in the first 60 s after the start, one after.
	[Fact]
	public void AdSettingsFromTheServerSetTheGapBetweenInterstitials()
	{
		string address;
		using (Process server = Serve(Path.Combine(AppContext.BaseDirectory, "adsettings"), out address))
		try
		{
			// The first crash comes under 60 s after the start and shows no ad; after wait 60 the
			// second crash is past the served gap and shows one.
			string output = HostRun.Run(CrashLevel3 + "\nclick retryButton\nwait 60" + HostRun.Crash + "\nshow", options: "--developer", webRequestHost: address);
			Assert.DoesNotContain("[AdUtility] error", output);
			Assert.Equal(new[] { "interstitial not shown, banner up", "interstitial up, banner up" }, HostRun.All(output, "ads"));
		}
		finally { server.Kill(); }
	}

	// A gap under 30 s is wrong data: the defaults stay, with no retry. An error status (404) or no answer: three tries.
	[Fact]
	public void AdSettingsWrongDataOrNoAnswerKeepTheDefaults()
	{
		string folder = Path.Combine(Path.GetTempPath(), "adsettings-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(folder, "game"));
		// A gap of 10 is under the 30 s floor, so the data is rejected once, and the level-3 crash
		// still gets its ad under the defaults.
		File.WriteAllText(Path.Combine(folder, "game", "settings.txt"), "10 2");
		string address;
		using (Process server = Serve(folder, out address))
		try
		{
			string output = HostRun.Run(CrashLevel3, options: "--developer", webRequestHost: address);
			Assert.Single(Regex.Matches(output, @"\[AdUtility\] wrong data"));
			Assert.DoesNotContain("[AdUtility] error", output);
			Assert.Equal("interstitial up, banner up", HostRun.Shown(output, "ads"));

			// With the file deleted the server answers 404, and the three error lines show three
			// tries.
			File.Delete(Path.Combine(folder, "game", "settings.txt"));
			output = HostRun.Run("wait 61", options: "--developer", webRequestHost: address);
			Assert.Equal(3, Regex.Matches(output, @"\[AdUtility\] error : HTTP 404").Count);
			Assert.DoesNotContain("wrong data", output);
		}
		finally { server.Kill(); Directory.Delete(folder, true); }

		// Without webRequestHost no server answers, and the result is again exactly three errors.
		Assert.Equal(3, Regex.Matches(HostRun.Run("wait 100", options: "--developer"), @"\[AdUtility\] error : ").Count);
	}

	[Fact]
	public void ClicksLevelsAndTimePerSettingAreSent()
	{
		string output = HostRun.Run("wait 4\nclick Settings\nclick soundButton\nwait 6\nclick mainMenuButton"
			+ HostRun.StartLevel1 + HostRun.Crash + "\nclick retryButton");
		Assert.Contains("[Analytics] event Buttons / /SettingsMenu/soundButton /  / 0", output);
		Assert.Contains("[Analytics] event Level / 1 / start / 0", output);
		Assert.Contains("[Analytics] event Level / 1 / crash / 1", output);
		Assert.Contains("[Analytics] event Level / 1 / crash-retry / 1", output);
		// The unmuted time of 4 matches the wait 4 before soundButton was clicked.
		Assert.Contains("[Analytics] event TimeAnalytics / GameSettings.sound_mute / False / 4", output);
		Assert.Contains("[Analytics] event TimeAnalytics / GameSettings.sound_mute / True / 8", output);
	}

	[Fact]
	public void SaveDataIsKeptAcrossARestartAndEncrypted()
	{
		string prefs = HostRun.NewPrefs();
		HostRun.Run(@"click Garage
			click Button1
			click /MenuController/GarageMenu/ColorPanel/Red/color
			click buyButton
			type /MenuController/GarageMenu/plateInput 34 ZZ 99
			click mainMenuButton
			click Settings
			click soundButton
			click mainMenuButton" + HostRun.StartLevel1 + HostRun.Park, prefs);

		string output = HostRun.Run(@"click Garage
			tree /Map/PlayerCar/Chassis 1
			show
			click mainMenuButton
			click Settings
			show
			click mainMenuButton
			click Play
			show", prefs);
		// The second run reads back the red body bought in the garage, the plate typed in, sound
		// off and three stars on level 1.
		Assert.Contains("Body [MeshRenderer] colour=1,0,0", output);
		Assert.Contains("plateInput = \"34 ZZ 99\"", output);
		Assert.Contains("soundButton \"Sound\" [Off]", output);
		Assert.Contains("stars  /MenuController/LevelSelectMenu/Levels/1/level : 3", output);
		// The level-2 label must end its line, with nothing printed after it.
		Assert.Matches("Levels/2/level \"2\"\r?\n", output);
		Assert.Equal("12", HostRun.Shown(output, "coins"));

		string file = File.ReadAllText(prefs);
		// The saved file must not contain the plate, the key names or the colour in plain text.
		foreach (string plain in new[] { "34 ZZ 99", "PlayerData.Money", "GameSettings.sound_mute", "FF0000" })
			Assert.DoesNotContain(plain, file);
	}

	[Fact]
	public void TurkishSystemLanguageGivesTurkishMenusAndMessages()
	{
		string output = HostRun.Run("show" + HostRun.StartLevel1 + HostRun.Crash + "\nshow", lang: "tr_TR.UTF-8");
		Assert.Contains("/MainMenu/FooterMenu/Play \"Oyna\"", output);
		Assert.Contains("GameOverMenu/reasonText : Kaza Yaptın !!!", output);
		Assert.Contains("GameOverMenu/retryButton \"Tekrar Dene\"", output);
	}
}
