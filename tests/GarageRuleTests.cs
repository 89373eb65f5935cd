using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class GarageRuleTests
{
	const string FrontBumpers = "\ntree /Map/PlayerCar/Chassis/Bumper_F 1\n";
	const string Bumpers = "click /MenuController/GarageMenu/UpgradeButtons/Button2\nclick /MenuController/GarageMenu/PartUpgradePanel/";

	// Parts cost 100 coins a step (part 2: 200). A part tried on is fitted until the player leaves
	// it unbought (another category, or the garage); a bought one stays.
	[Fact]
	public void AnUnboughtPartIsUndoneOnLeavingABoughtOneStays()
	{
		string prefs = HostRun.NewPrefs();
		PlayerPrefs.FilePath = prefs;   // a save with 130 coins
		PlayerData.changeMoney(100);
		PlayerPrefs.FilePath = null;
		Engine.Reset();

		string output = HostRun.Run("click Garage\n" + Bumpers + "Part3" + FrontBumpers + @"show
			click /MenuController/GarageMenu/UpgradeButtons/Button1" + FrontBumpers + Bumpers + "Part3\nclick mainMenuButton" + FrontBumpers
			+ "click Garage\n" + Bumpers + "Part2\nclick buyButton\nclick mainMenuButton\nclick Garage" + FrontBumpers + "show", prefs);

		// the fitted front bumper after each step: tried on, left for Color, left for the main menu, bought
		string[] fitted = output.Split("> tree").Skip(1)
			.Select(t => Regex.Match(t, @"^\s+(BumperFront_\d) \[", RegexOptions.Multiline).Groups[1].Value).ToArray();
		Assert.Equal(new[] { "BumperFront_2", "BumperFront_0", "BumperFront_0", "BumperFront_1" }, fitted);
		Assert.Contains("button /MenuController/GarageMenu/BuyPanel/buyButton \"Buy\" (disabled)", output);
		Assert.Equal("30", HostRun.Shown(output, "coins"));
	}
}
