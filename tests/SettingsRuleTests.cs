using UnityEngine;
using Xunit;
using Q = GameSettings.GraphicsQuality;

[Collection("engine")]
public class SettingsRuleTests
{
	// A change is applied two frames later behind the loading screen; a second change of the same
	// control meanwhile is dropped, and the control then shows the applied value.
	[Fact]
	public void ASecondChangeWhileOneIsPendingIsDropped()
	{
		FreshGame.Start();   // High, shadows on, automatic graphics on
		FreshGame.Click("MainMenu/FooterMenu/Settings");
		SettingsMenu menu = GameSession.menuController.settingsMenu;

		menu.autoGraphicsConfigToggle.isOn = false;
		menu.autoGraphicsConfigToggle.isOn = true;
		Engine.Frames(4);
		Assert.False(GameSettings.autoGraphicsConfig);
		Assert.False(menu.autoGraphicsConfigToggle.isOn);

		menu.graphicQualitySlider.value = 1;
		menu.graphicQualitySlider.value = 3;
		Engine.Frames(4);
		Assert.Equal(Q.Normal, GameSettings.graphicQuality);
		Assert.Equal(1, menu.graphicQualitySlider.value);
		Assert.Equal("Normal", menu.graphicQualitySelectedText.text);

		menu.shadowsEnabledSlider.value = 0;
		menu.shadowsEnabledSlider.value = 1;
		Engine.Frames(4);
		Assert.False(GameSettings.shadowsEnabled);
		Assert.Equal(0, menu.shadowsEnabledSlider.value);
		Assert.Equal("Disabled", menu.shadowsEnabledSelectedText.text);

		Assert.True(menu.gameObject.activeSelf);
		Assert.False(GameSession.menuController.loadingMenu.activeSelf);
	}
}
