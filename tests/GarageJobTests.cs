/*
 * Plays the garage through the host in runs that share one prefs file, so each run starts from
 * what the earlier runs saved. The first test previews a paint, buys one, is refused a second buy
 * once the coins are spent, and types a plate. Two more runs then check the saved colour and the
 * saved or cleared plate. The second test earns coins on a developer-unlocked level, buys two
 * parts, and checks the fitted models and the coins left.
 */
using Xunit;

// Job 8: the garage, played through the host.
public class GarageJobTests
{
	/// <summary>
	/// Button1 opens the colour panel that the following ColorPanel clicks choose from.
	/// </summary>
	const string Colour = "click /MenuController/GarageMenu/UpgradeButtons/Button1\n";
	/// <summary>
	/// Prints the car body's mesh colour, which shows a preview as well as a bought paint.
	/// </summary>
	const string Body = "tree /Map/PlayerCar/Chassis/Body 0\n";
	const string Plate = "tree /Map/PlayerCar/Chassis/Bumper_F/Plate/Text 0\n";

	[Fact]
	public void PaintCostsThirtyAndThePlateIsSaved()
	{
		string prefs = HostRun.NewPrefs();
		string output = HostRun.Run(@"click Garage
			" + Colour + @"click /MenuController/GarageMenu/ColorPanel/Blue/color
			show
			" + Body + @"click mainMenuButton
			" + Body + @"click Garage
			" + Colour + @"click /MenuController/GarageMenu/ColorPanel/Red/color
			click buyButton
			click /MenuController/GarageMenu/ColorPanel/Green/color
			click buyButton
			type /MenuController/GarageMenu/plateInput AB 123
			" + Plate + @"click mainMenuButton
			show", prefs);
		// The first show is taken during the blue preview, before anything is bought: the price
		// and the coins are both 30.
		string offer = HostRun.Shows(output)[0];
		Assert.Equal("30", HostRun.Value(offer, "/MenuController/GarageMenu/BuyPanel/buyInfoMoney"));
		Assert.Equal("30", HostRun.Shown(offer, "coins"));
		Assert.Contains("Body [MeshRenderer] colour=0,0,1", output); // the preview
		Assert.Contains("Body [MeshRenderer] colour=1,1,1", output); // undone on leaving
		Assert.Contains("refused: /MenuController/GarageMenu/BuyPanel/buyButton is not interactable", output);
		Assert.Contains("Text [Text] : \"AB 123\"", output);
		Assert.Equal("0", HostRun.Shown(output, "coins"));

		// A new process on the same save: the red paint and the plate are loaded before the garage
		// opens. Typing plateInput with no text clears the plate, which the last tree before quit
		// must show as empty.
		output = HostRun.Run(Body + Plate + "click Garage\nshow\ntype /MenuController/GarageMenu/plateInput\n" + Plate, prefs);
		Assert.Contains("Body [MeshRenderer] colour=1,0,0", output);
		Assert.Contains("Text [Text] : \"AB 123\"", output);
		Assert.Contains("/GarageMenu/plateInput = \"AB 123\"", output);
		Assert.EndsWith("Text [Text] : \"\"", output.Substring(0, output.LastIndexOf("> quit")).TrimEnd());

		// A third run confirms that the cleared plate was saved.
		output = HostRun.Run("click Garage\nshow\n" + Plate, prefs);
		Assert.Contains("/GarageMenu/plateInput = \"\"", output);
		Assert.Contains("Text [Text] : \"\"", output);
	}

	[Fact]
	public void PartsAreBoughtAndFittedPerCategory()
	{
		string prefs = HostRun.NewPrefs();
		// level 41 pays 110 coins
		string output = HostRun.Run(HostRun.Unlock + @"
			click Play
			click nextPageButton
			click nextPageButton
			click nextPageButton
			click /MenuController/LevelSelectMenu/Levels/5/level
			click startButton" + HostRun.Park + @"
			click exitButton
			click mainMenuButton
			click Garage
			click /MenuController/GarageMenu/UpgradeButtons/Button2
			click /MenuController/GarageMenu/PartUpgradePanel/Part2
			click buyButton
			click /MenuController/GarageMenu/UpgradeButtons/Button3
			click /MenuController/GarageMenu/PartUpgradePanel/Part2
			click buyButton
			click mainMenuButton
			show", prefs, "--developer");
		// A fresh save holds 30 coins and the level adds 110, so 140 minus the 75 left means the
		// two parts cost 65.
		Assert.Equal("75", HostRun.Shown(output, "coins"));

		// Button2's Part2 reads as owned and disabled. BumperFront_1 is the fitted front bumper,
		// while the back bumper stays on _0.
		output = HostRun.Run("click Garage\nclick /MenuController/GarageMenu/UpgradeButtons/Button2\nshow\ntree /Map/PlayerCar/Chassis 2", prefs);
		Assert.Contains("/PartUpgradePanel/Part2 \"Front Bumper 1*\" (disabled)", output);
		Assert.Contains("BumperFront_0 (inactive)", output);
		Assert.Contains("BumperFront_1 [MeshRenderer]", output);
		Assert.Contains("BumperBack_0 [MeshRenderer]", output);
		Assert.Contains("BumperBack_1 (inactive)", output);
		Assert.Equal("75", HostRun.Shown(output, "coins"));
	}
}
