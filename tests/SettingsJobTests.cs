/*
 * Plays the settings and app-rate menus through the host and reads the results from its log. tree
 * dumps the directional light's shadow mode and show prints the menu widgets. The settings test
 * runs twice on one prefs file from NewPrefs, so the second run starts from what the first saved.
 * The rate tests run with every level unlocked under --developer.
 */
using Xunit;

// Job 9 (settings) and job 10 (the app-rate prompt), played through the host.
public class SettingsJobTests
{
	const string Light = "tree /Map/DirectionalLight 0\n";
	const string Menu = "/MenuController/SettingsMenu/";

	[Fact]
	public void SettingsApplyToLightsAndAreSaved()
	{
		string prefs = HostRun.NewPrefs();
		// Automatic graphics is turned off, then the light is dumped after each slider move.
		// Quality 0 gives shadows=None, quality 3 gives Hard, and the shadows slider at 0 gives
		// None again.
		string output = HostRun.Run(@"click Settings
			click soundButton
			toggle " + Menu + @"autoGraphicsConfigToggle off
			slide " + Menu + @"graphicQualitySlider 0
			show
			" + Light + "slide " + Menu + "graphicQualitySlider 3\n" + Light + "slide " + Menu + "shadowsEnabledSlider 0\n" + Light, prefs);
		Assert.Equal("Low", HostRun.Value(output, Menu + "graphicQualitySelectedText"));
		Assert.Equal("Disabled", HostRun.Value(output, Menu + "shadowsEnabledSelectedText"));
		Assert.Contains(Menu + "shadowsEnabledSlider = 0 (disabled)", output);
		Assert.Matches("shadows=None(.|\n)*shadows=Hard(.|\n)*shadows=None", output);

		// The second run on the same prefs has no shadows before the menu opens, and Ultra, sound
		// off and automatic graphics off are restored. Turning automatic graphics on sets High,
		// disables the quality slider and brings hard shadows back.
		output = HostRun.Run(Light + "click Settings\nshow\ntoggle " + Menu + "autoGraphicsConfigToggle on\nshow\n" + Light, prefs);
		string[] shows = HostRun.Shows(output);
		Assert.Contains("shadows=None", output.Substring(0, output.IndexOf("> click Settings")));
		Assert.Equal("Ultra", HostRun.Value(shows[0], Menu + "graphicQualitySelectedText"));
		Assert.Equal("Disabled", HostRun.Value(shows[0], Menu + "shadowsEnabledSelectedText"));
		Assert.Contains(Menu + "soundButton \"Sound\" [Off]", shows[0]);
		Assert.Matches("autoGraphicsConfigToggle .* off\n", shows[0]);   // its image: PartsJobTests
		Assert.Equal("High", HostRun.Value(shows[1], Menu + "graphicQualitySelectedText"));
		Assert.Contains(Menu + "graphicQualitySlider = 2 (disabled)", shows[1]);
		Assert.EndsWith("shadows=Hard", output.Substring(0, output.LastIndexOf("> quit")).TrimEnd());
	}

	// Level 6 won in 1 s (3 stars) with every level open by the developer switch: the prompt
	// shows; 4-5 stars rated open the store page, fewer or closing do not.
	[Theory]
	[InlineData("Star4", "rateButton", true)]
	[InlineData("Star3", "rateButton", false)]
	[InlineData("Star5", "exitButton", false)]
	public void AppRatePromptAfterALevelSixWin(string star, string button, bool store)
	{
		// The rate button is clicked before any star and refused. Once a star is picked, the
		// prompt sits over the level end menu, and the chosen button closes it.
		string output = HostRun.Run(HostRun.Unlock + @"
			click Play
			click /MenuController/LevelSelectMenu/Levels/6/level
			click startButton" + HostRun.Park + @"
			click rateButton
			click /MenuController/AppRateMenu/Stars/" + star + @"
			show
			click " + button + "\nshow", null, "--developer");
		string[] shows = HostRun.Shows(output);
		Assert.Contains("refused: /MenuController/AppRateMenu/rateButton is not interactable", output);
		Assert.Equal("LevelEndMenu + AppRateMenu", HostRun.Shown(shows[0], "menu"));
		Assert.Contains("/AppRateMenu/Stars/" + star + " (star lit)", shows[0]);
		Assert.Equal("LevelEndMenu", HostRun.Shown(shows[1], "menu"));
		Assert.Equal(store, output.Contains("[Application] OpenURL https://play.google.com/store/apps/details?id="));
	}

	// Not due: a 1-star win (over the level's 18 s 2-star time) or a level below the sixth.
	[Theory]
	[InlineData("6", "wait 19")]
	[InlineData("5", "wait 1")]
	public void NoAppRatePromptWhenNotDue(string level, string wait)
	{
		// After parking and closead, the level end menu must show, and no rate prompt may appear
		// anywhere in the log.
		string output = HostRun.Run(HostRun.Unlock + @"
			click Play
			click /MenuController/LevelSelectMenu/Levels/" + level + @"/level
			click startButton
			" + wait + HostRun.Park + "\nclosead", null, "--developer");
		Assert.Contains("[Host] menu: LevelEndMenu", output);
		Assert.DoesNotContain("AppRateMenu", output);
	}
}
