using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ParkingLotTests
{
	const string Car = "/Map/PlayerCar/ParkingCollider /Map/ParkingLot/";

	// The lot's parts take one colour: green when only the centre is touched, yellow when a line is
	// touched too (or alone), white when the car has left; the run ends only on green with the car stopped.
	[Fact]
	public void OnlyTheCentreAloneIsParkedAndGreen()
	{
		string output = HostRun.Run(HostRun.StartLevel1 + @"
			speed 2
			touch " + Car + @"Cube
			tree /Map/ParkingLot 1
			touch " + Car + @"N2
			speed 0
			wait 1
			tree /Map/ParkingLot 1
			show
			touch " + Car + @"Cube exit
			touch " + Car + @"N2 exit
			wait 1
			tree /Map/ParkingLot 1
			show
			touch " + Car + @"N1
			touch " + Car + @"Cube
			tree /Map/ParkingLot 1
			show
			touch " + Car + @"N1 exit
			tree /Map/ParkingLot 1
			show");

		// the inner line N2's colour after each step; all nine parts share it
		string[] trees = output.Split("> tree").Skip(1).ToArray();
		string[] colours = trees.Select(t => Regex.Match(t, @"N2 .*colour=(\S+)").Groups[1].Value).ToArray();
		Assert.All(trees, t => Assert.Single(Regex.Matches(t, @"colour=(\S+)").Select(m => m.Groups[1].Value).Distinct()));
		Assert.Equal(new[] { "0,1,0", "1,0.92,0.02", "1,1,1", "1,0.92,0.02", "0,1,0" }, colours);

		// moving on the centre, stopped on the centre and a line, gone, on the centre and an outer line: still running
		Assert.Equal(new[] { "RUNNING", "RUNNING", "RUNNING", "END (time stopped)" }, HostRun.All(output, "state"));
		Assert.Equal("LevelEndMenu", HostRun.Shown(output, "menu"));
	}
}
