/*
 * Checks GameSettings' setters and init against what they store in PlayerPrefsExtended and
 * QualitySettings. The constructor fixes a baseline (auto graphics off, Normal quality, no reload
 * pending) and then resets the engine. Each test therefore starts with those static values but an
 * empty save. Tests that call init put a save in place first, or leave none to check the defaults.
 */
using UnityEngine;
using Xunit;
using Q = GameSettings.GraphicsQuality;

[Collection("engine")]
public class GameSettingsTests
{
	public GameSettingsTests()
	{
		GameSettings.autoGraphicsConfig = false;
		GameSettings.graphicQuality = Q.Normal;
		// Set by reflection so a reload left pending by another test cannot decide the reload
		// assertions.
		typeof(GameSettings).GetProperty("reloadLevelRequired").SetValue(null, false);
		Engine.Reset(); // drops what the setters above stored
	}

	// init starts two analytics timers; a timer can not be started twice.
	static void Init()
	{
		GameSettings.init();
		DorteTor.TimeAnalytics.stopTimer("GameSettings.sound_mute", GameSettings.sound_mute.ToString());
		GameSettings.stopGraphicsTimeAnalytics();
	}

	[Fact]
	public void QualityIsStoredAndSwitchesShadowsByItsShadowDistance()
	{
		GameSettings.graphicQuality = Q.High;
		Assert.True(GameSettings.shadowsEnabled);
		Assert.Equal(30, PlayerPrefsExtended.GetInt("GameSettings.GraphicQuality"));
		GameSettings.graphicQuality = Q.Low;
		Assert.False(GameSettings.shadowsEnabled);
	}

	[Fact]
	public void ShadowsSetTheQualitysDistanceOrZero()
	{
		GameSettings.shadowsEnabled = false;
		Assert.Equal(0f, QualitySettings.shadowDistance);
		// The default true makes this fail if the key was never written, not only if it holds
		// true.
		Assert.False(PlayerPrefsExtended.GetBool("GameSettings.ShadowsEnabled", true));
		GameSettings.shadowsEnabled = true;
		Assert.Equal(20f, QualitySettings.shadowDistance);
	}

	[Fact]
	public void ReloadRequiredOnlyWhenTextureQualityChanges()
	{
		GameSettings.graphicQuality = Q.Ultra;
		// Starting from the constructor's Normal, Ultra leaves no reload pending, while the next
		// step to Low sets one.
		Assert.False(GameSettings.reloadLevelRequired);
		GameSettings.graphicQuality = Q.Low;
		Assert.True(GameSettings.reloadLevelRequired);
	}

	[Fact]
	public void AutoGraphicsOnSelectsHighQuality()
	{
		GameSettings.graphicQuality = Q.Low;
		GameSettings.autoGraphicsConfig = true;
		Assert.Equal("High Auto Shadow", GameSettings.getGraphicsConfigString());
		Assert.True(PlayerPrefsExtended.GetBool("GameSettings.AutoGraphicsConfig"));
	}

	[Fact]
	public void FirstStartIsHighWithShadowsAndAuto()
	{
		Init();
		Assert.Equal("High Auto Shadow", GameSettings.getGraphicsConfigString());
	}

	[Fact]
	public void InitKeepsSavedQualityAndShadowsUnderAuto()
	{
		PlayerPrefsExtended.SetInt("GameSettings.GraphicQuality", (int)Q.Normal);
		PlayerPrefsExtended.SetBool("GameSettings.ShadowsEnabled", false);
		PlayerPrefsExtended.SetBool("GameSettings.AutoGraphicsConfig", true);
		Init();
		Assert.Equal("Normal Auto", GameSettings.getGraphicsConfigString());
		Assert.Equal(0f, QualitySettings.shadowDistance);
	}

	[Fact]
	public void InitReadsBrokenSavedQualityAsHigh()
	{
		// Written under the encrypted key name, which holds a value that is not a number, so
		// init's read must fall back to High.
		PlayerPrefs.SetString(CryptoUtility.EncryptAES("GameSettings.GraphicQuality"), "garbage!");
		Init();
		Assert.Equal(Q.High, GameSettings.graphicQuality);
	}

	[Fact]
	public void InitReadsSavedQualityOutsideTheOptionsAsHigh()
	{
		// 25 is not one of the GraphicsQuality options, so init falls back to High with auto and
		// shadows on.
		PlayerPrefsExtended.SetInt("GameSettings.GraphicQuality", 25);
		Init();
		Assert.Equal("High Auto Shadow", GameSettings.getGraphicsConfigString());
	}
}
