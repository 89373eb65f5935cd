using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class AdRuleTests
{
	// Levels 1 and 2 never show an interstitial, at a crash or a win; level 3 does.
	[Fact]
	public void LevelsOneAndTwoSkipTheInterstitial()
	{
		const string crash = "\ntouch /Map/PlayerCar/BodyTrigger /Map/Obstacle\n";
		string output = HostRun.Run(@"
			click Play
			click /MenuController/LevelSelectMenu/Levels/1/level
			click startButton" + crash + "show\nclick retryButton" + crash + "click retryButton" + crash + @"
			click skipLevelButton
			click startButton" + crash + @"show
			click retryButton
			touch /Map/PlayerCar/ParkingCollider /Map/ParkingLot/Cube
			show
			click nextLevelButton
			click startButton" + crash + @"show
			closead
			show");
		string[] ads = Regex.Matches(output, "^(menu|ads): (.*)$", RegexOptions.Multiline).Select(m => m.Groups[2].Value.Trim()).ToArray();
		Assert.Equal(new[] {
			"GameOverMenu", "interstitial not shown, banner up",   // level 1 crash
			"GameOverMenu", "interstitial not shown, banner up",   // level 2 crash
			"LevelEndMenu", "interstitial not shown, banner up",   // level 2 win
			"GameOverMenu", "interstitial up, banner up",          // level 3 crash: the menu waits behind the ad
			"GameOverMenu", "interstitial not shown, banner up" }, ads);
	}

	// One full-screen ad at a time (even forced); the minimum gap counts from the close of an offline ad.
	[Fact]
	public void AnInterstitialWaitsForTheOneOnScreenAndForTheGap()
	{
		FreshGame.Start();   // main menu; AdUtility has cached an interstitial
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		try
		{
			AdUtility ads = GameSession.adUtility;
			ads.fullScreenAdOnClose = () => { };
			Assert.True(ads.ShowInterstitial());
			InterstitialAd first = InterstitialAd.Shown;

			Console.SetOut(log);
			Assert.False(ads.ShowInterstitial(true));
			Console.SetOut(console);
			Assert.Contains("event Other / AdUtility.ShowInterstitial / AnotherFullscreenAdActive", log.ToString());
			Assert.Same(first, InterstitialAd.Shown);

			first.Close();
			Engine.Seconds(10);   // the next one is cached on the 10-second check
			Assert.True(ads.ShowInterstitial());   // an interstitial's close does not start the gap
			InterstitialAd.Shown.Close();

			AdUtility.MIN_INTERSTITIAL_AD_TIME = 60;   // as the ad settings fetch may set it
			ads.oflineAdOnClose();
			Engine.Seconds(10);
			Assert.False(ads.ShowInterstitial());
			Assert.Null(InterstitialAd.Shown);
			Engine.Seconds(51);
			Assert.True(ads.ShowInterstitial());
			InterstitialAd.Shown.Close();
		}
		finally
		{
			Console.SetOut(console);
			AdUtility.MIN_INTERSTITIAL_AD_TIME = AdUtility.MIN_INTERSTITIAL_AD_TIME_DEFAULT;
		}
	}
}
