using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 11-16 played through the host.
public class AppJobTests
{
	const string Mirrors = "tree /DORVANEX_ParkingInterface/ParkingInterface/DORVANEX_Canvas/Mirrors";

	static string Clicks(string button, int n)
	{
		return string.Concat(Enumerable.Repeat("\nclick " + button, n)) + "\nshow";
	}

	[Fact]
	public void MainMenuLinksOpenThePagesAndQuit()
	{
		string output = HostRun.Run("click Facebook\nclick Twitter\nclick Quit");
		Assert.Contains("[Application] OpenURL https://www.facebook.com/", output);
		Assert.Contains("[Application] OpenURL https://www.twitter.com/", output);
		Assert.Contains("[Application] Quit", output);
	}

	[Fact]
	public void CameraButtonCyclesModeSwitchesMirrorsAndChoiceIsSaved()
	{
		string prefs = HostRun.NewPrefs();
		string output = HostRun.Run(HostRun.StartLevel1 + "\nshow" + Clicks("Button_Camera", 2) + "\n" + Mirrors
			+ "\nclick Button_Camera_Mode1\n" + Mirrors + Clicks("Button_Camera", 3) + Clicks("Button_Camera", 2), prefs);
		Assert.Equal(new[] { "main", "HoodCamera", "main", "HoodCamera" }, HostRun.All(output, "camera"));
		Assert.Contains("DrivingControls/Text_CameraNo : 3", output);
		int off = output.IndexOf("MirrorLeftImage (inactive)"), on = output.IndexOf("MirrorLeftImage [RawImage]");
		Assert.True(off >= 0 && on > off, "the mode button did not switch the side mirrors on");

		Assert.Equal("HoodCamera", HostRun.Shown(HostRun.Run(HostRun.StartLevel1 + "\nshow", prefs), "camera"));
	}

	// Levels 1 and 2 never show an interstitial, at a crash or a win; level 3 does at each (the menu
	// waits behind the ad; the next one is cached on the 10-second check).
	[Fact]
	public void BannerHiddenInRunsInterstitialAtRunEndFromLevelThree()
	{
		const string next = "\nclick nextLevelButton\nclick startButton\nwait 1";
		string output = HostRun.Run(HostRun.StartLevel1 + "\nshow" + HostRun.Crash + "\nshow\nclick retryButton\nwait 1" + HostRun.Park
			+ "\nshow" + next + HostRun.Park + "\nshow" + next + HostRun.Crash + "\nshow\nclosead\nshow\nclick retryButton\nwait 10"
			+ HostRun.Park + "\nshow\nclosead\nclick mainMenuButton\nshow");
		string hidden = "interstitial not shown, banner hidden", up = "interstitial not shown, banner up", ad = "interstitial up, banner up";
		Assert.Equal(new[] { hidden, up, up, up, ad, up, ad, hidden }, HostRun.All(output, "ads"));
		Assert.Equal(new[] { "1", "1", "1", "2", "3", "3", "3" }, HostRun.All(output, "level"));
		Assert.Equal(new[] { "none", "GameOverMenu", "LevelEndMenu", "LevelEndMenu", "GameOverMenu", "GameOverMenu", "LevelEndMenu", "MainMenu" },
			HostRun.All(output, "menu"));
	}

	[Fact]
	public void AdSettingsFetchFailsAndIsTriedThreeTimes()
	{
		string output = HostRun.Run("wait 100", options: "--developer");
		Assert.Equal(3, Regex.Matches(output, @"\[AdUtility\] error : ").Count);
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
		Assert.Contains("Body [MeshRenderer] colour=1,0,0", output);
		Assert.Contains("plateInput = \"34 ZZ 99\"", output);
		Assert.Contains("soundButton \"Sound\" [Off]", output);
		Assert.Contains("stars  /MenuController/LevelSelectMenu/Levels/1/level : 3", output);
		Assert.Matches("Levels/2/level \"2\"\r?\n", output);
		Assert.Equal("12", HostRun.Shown(output, "coins"));

		string file = File.ReadAllText(prefs);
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
