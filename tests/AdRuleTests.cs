using System;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// Which levels show an interstitial: AppJobTests.BannerHiddenInRunsInterstitialAtRunEndFromLevelThree.
[Collection("engine")]
public class AdRuleTests
{
	// One full-screen ad at a time (even forced); the minimum gap counts from the close of an interstitial or an offline ad.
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
			AdUtility.MIN_INTERSTITIAL_AD_TIME = 60;   // as the ad settings fetch may set it
			Engine.Seconds(60);
			Assert.True(ads.ShowInterstitial());
			InterstitialAd first = InterstitialAd.Shown;

			Console.SetOut(log);
			Assert.False(ads.ShowInterstitial(true));
			Console.SetOut(console);
			Assert.Contains("event Other / AdUtility.ShowInterstitial / AnotherFullscreenAdActive", log.ToString());
			Assert.Same(first, InterstitialAd.Shown);

			first.Close();
			Engine.Seconds(15);   // the next one is cached on the 10-second check
			Assert.False(ads.ShowInterstitial());
			Assert.Null(InterstitialAd.Shown);
			Engine.Seconds(46);
			Assert.True(ads.ShowInterstitial());
			InterstitialAd.Shown.Close();

			Engine.Seconds(30);
			ads.oflineAdOnClose();
			Engine.Seconds(40);
			Assert.False(ads.ShowInterstitial());
			Engine.Seconds(21);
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
