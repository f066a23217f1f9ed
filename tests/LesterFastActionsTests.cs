/*
 * Runs the LesterFastActions script inside the stub host. Each test copies the built DLL and an
 * ini into a new temporary game folder, feeds typed commands to Host.Run and asserts on the
 * console text it captures. Host.Run first clears vehicles, the waypoint and the player, so every
 * Play call starts from an empty world with $0.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class LesterFastActionsTests
{
	const string Settings = "[Settings]\nFindBoatCost=1234\nFindBoatMaxDistance=50\n";

	// Lays out a game folder with the script and the given settings, and runs the host on it.
	static string Play(string ini, string commands)
	{
		string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		Directory.CreateDirectory(Path.Combine(folder, "scripts"));
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LesterFastActions.dll"), Path.Combine(folder, "scripts", "LesterFastActions.dll"));
		File.WriteAllText(Path.Combine(folder, "scripts", "LesterFastActions.ini"), ini);
		var output = new StringWriter();
		Console.SetOut(output);
		// Host.Run looks for the scripts folder relative to the current directory, so the
		// directory must point at the new folder first.
		Environment.CurrentDirectory = folder;
		GTA.Host.Run(new StringReader(commands));
		Environment.CurrentDirectory = Path.GetTempPath();
		Directory.Delete(folder, true);
		return output.ToString();
	}

	/// <summary>
	/// Escaping makes characters such as $ match as written.
	/// </summary>
	static int Count(string output, string text) { return Regex.Matches(output, Regex.Escape(text)).Count; }

	[Fact]
	public void SettingsReachTheMenuAndWhatIsCharged()
	{
		// No vehicle is entered, so the player stays at 0,0,0. The Dinghy at 60 lies beyond the
		// distance of 50 and nothing is charged, while the one at 40 is found and 2000 - 1234
		// leaves 766.
		string output = Play(Settings, "money 2000\nspawn Dinghy 60 0 0\nNumPad9\nDown\nReturn\nspawn Dinghy 40 0 0\nReturn\nDown");
		Assert.Contains("Find a boat near you position for $1234", output);
		Assert.Contains("Subtitle: Lester: Sorry there are ~r~not boats~w~ near you position.", output);
		Assert.Contains("Money: $766", output);
		Assert.Contains("Find a plane near you position for $10000", output);
		Assert.Contains("Notification: Cannot Load LesterFastActions configuration file.", Play("[Settings]\nFindPlaneCost=ten", ""));
	}

	[Fact]
	public void NumPad9OpensAndClosesTheMenuAndUpWrapsRound()
	{
		// The title is printed on three frames: the opening NumPad9, Up and Return. Up from the
		// first item wraps to the last, and the Return after the closing NumPad9 meets no visible
		// menu.
		string output = Play(Settings, "NumPad9\nUp\nReturn\nNumPad9\nReturn");
		Assert.Equal(3, Count(output, "Lester Services"));
		Assert.Contains("> Find Near Helicopter", output);
		Assert.Equal(1, Count(output, "Subtitle: Lester: You need ~g~$8000~w~ to find a helicopter."));
	}

	[Fact]
	public void ClearWantedLevelPaysTheBaseCostTimesTheLevel()
	{
		// At wanted level 2 the charge is 2 × 5000 = 10000, which leaves 10000. Level 3 then needs
		// 15000, which is more than is left.
		string output = Play(Settings, "money 20000\nwanted 2\nNumPad9\nReturn\nReturn\nwanted 3\nReturn");
		Assert.Contains("Money: $10000\nWanted level: 0\nNotification: Lester: You paid $10000 to clear your crimes.", output);
		Assert.Contains("Notification: Lester: You dont have wanted level.", output);
		Assert.Contains("Subtitle: Lester: You need ~g~$15000~w~ to remove your wanted level (3)", output);
	}

	[Theory]
	[InlineData("Down", "Dinghy", "Buzzard", 5000, "boat")]
	[InlineData("Down\nDown", "Dodo", "Dinghy", 10000, "plane")]
	[InlineData("Up", "Buzzard", "Dodo", 8000, "helicopter")]
	public void FindsAVehicleOfItsKindWithinTheDistance(string move, string model, string other, int cost, string kind)
	{
		// The player sits in the first vehicle at 0,0,0, so only the spawn at 40,30 counts, at a
		// distance of 50. The same model at 20000 and the other kind at 1,1 are never taken.
		string output = Play("", "money " + (cost - 1) + "\nspawn " + model + " 0 0 0\nenter\nspawn " + model + " 20000 0 0\nspawn " + other + " 1 1 0\nNumPad9\n" + move
			+ "\nReturn\nmoney " + cost + "\nReturn\nspawn " + model + " 40 30 0\nReturn");
		Assert.Contains("Subtitle: Lester: You need ~g~$" + cost + "~w~ to find a " + kind + ".", output);
		Assert.Contains("Subtitle: Lester: Sorry there are ~r~not " + kind + "s~w~ near you position.", output);
		Assert.Contains("Money: $0\nNotification: Lester: You paid $" + cost + " to find a " + kind + ".\nWaypoint: 40, 30\n", output);
		Assert.Contains("found a ~g~" + model + "~w~", output);
	}
}
