/*
 * Runs the host with "show" and checks its output: the loading menu is logged, then the main menu,
 * 30 coins and the parking map are reported.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsTheMainMenuWithThirtyCoins()
	{
		string output = HostRun.Run("show");
		Assert.Contains("[Host] menu: LoadingMenu", output);
		Assert.Equal("MainMenu", HostRun.Shown(output, "menu"));
		Assert.Equal("30", HostRun.Shown(output, "coins"));
		Assert.Equal("_Parking/Menu/MainMenu_1", HostRun.Shown(output, "map"));
	}
}
