using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Q = GameSettings.GraphicsQuality;

[Collection("engine")]
public class FpsMonitorTests
{
	// With automatic graphics, a run under 15 frames a second (judged after 5 s) lowers one step at a
	// time, each on an average of its own: quality, then on Normal the shadows, then Low, which changes
	// the textures, so the run waits behind a warning until the level restarts. Low is the floor.
	[Fact]
	public void ASlowRunLowersStepByStepDownToLow()
	{
		FreshGame.Start();   // High, shadows on, automatic graphics on
		FreshGame.Click("MainMenu/FooterMenu/Play");
		FreshGame.Click("LevelSelectMenu/Levels/1/level");
		FreshGame.Click("LevelStartMenu/startButton");
		Engine.FrameTime = 0.1f;
		try
		{
			List<string> steps = new List<string>();
			List<int> frames = new List<int>();
			for (int i = 0; i < 300 && GameSettings.graphicQuality != Q.Low; i++)
			{
				Engine.Frame();
				string s = GameSettings.graphicQuality + (GameSettings.shadowsEnabled ? " shadows " : " ") + GameSession.gameState;
				if (steps.Count == 0 || steps[steps.Count - 1] != s) { steps.Add(s); frames.Add(i); }
			}
			Assert.Equal(new[] { "High shadows RUNNING", "Normal shadows RUNNING", "Normal RUNNING", "Low PAUSE" }, steps);
			for (int k = 2; k < frames.Count; k++) Assert.True(frames[k] - frames[k - 1] >= 50, steps[k]);   // 5 s apart
			Engine.Frames(2);
			WarningMenu warning = GameSession.menuController.warningMenu;
			Assert.Equal("Graphics quality: Low", warning.infoText.text);

			FreshGame.Click("WarningMenu/OKButton");
			Engine.Seconds(12);
			Assert.Equal(GameSession.GameState.RUNNING, GameSession.gameState);
			Assert.Equal(Q.Low, GameSettings.graphicQuality);
			Assert.False(warning.gameObject.activeSelf);
		}
		finally { Engine.FrameTime = 1f / 30f; }
	}

	// Not judged: with automatic graphics off, or while the side mirrors are on.
	[Theory]
	[InlineData("click Settings\ntoggle /MenuController/SettingsMenu/autoGraphicsConfigToggle off\nclick mainMenuButton", "")]
	[InlineData("", "click Button_Camera\nclick Button_Camera\nclick Button_Camera_Mode1")]
	public void ASlowRunKeepsTheQuality(string before, string inRun)
	{
		string output = HostRun.Run(before + @"
			click Play
			click /MenuController/LevelSelectMenu/Levels/1/level
			click startButton
			" + inRun + @"
			fps 10
			wait 12
			focus off
			click settingsButton
			show");
		Assert.DoesNotContain("WarningMenu", output);
		Assert.Contains("graphicQualitySelectedText : High", output);
		Assert.Contains("shadowsEnabledSelectedText : Enabled", output);
	}
}
