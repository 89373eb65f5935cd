using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Runs the host program, as `dotnet run --project host` does, with commands typed on its input,
/// and gives back what it printed.
/// </summary>
internal static class HostRun
{
	/// <summary>A prefs file of its own for one test: a fresh save.</summary>
	internal static string NewPrefs()
	{
		return Path.Combine(Path.GetTempPath(), "parking-test-" + Guid.NewGuid().ToString("N") + ".prefs");
	}

	internal static string Run(string commands, string prefs = null, string options = "", string lang = "en_US.UTF-8", string webRequestHost = null)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" --prefs \"" + (prefs ?? NewPrefs()) + "\" " + options);
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		start.WorkingDirectory = Path.GetTempPath();
		start.Environment["LANG"] = lang;
		start.Environment["WEBREQUEST_HOST"] = webRequestHost;
		using (Process p = Process.Start(start))
		{
			p.StandardInput.Write(commands.Replace("\t", "").Trim() + "\nquit\n");
			p.StandardInput.Close();
			System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(120000), "host did not end");
			return output + err.Result;
		}
	}

	/// <summary>The output of the last `show` in it.</summary>
	internal static string LastShow(string output)
	{
		return output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
	}

	/// <summary>The output of each `show`, in order.</summary>
	internal static string[] Shows(string output)
	{
		return output.Split("> show").Skip(1).Select(s => "> show" + s).ToArray();
	}

	/// <summary>The value after "name: " in each `show`, in order.</summary>
	internal static string[] All(string output, string name)
	{
		return Regex.Matches(output, "^" + name + ": (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.Trim()).ToArray();
	}

	/// <summary>The value of a text or star line ("  text   PATH : VALUE") in the last `show`.</summary>
	internal static string Value(string output, string path)
	{
		Match m = Regex.Match(LastShow(output), "^  \\w+ +" + Regex.Escape(path) + " : (.*)$", RegexOptions.Multiline);
		Assert.True(m.Success, path + " not shown");
		return m.Groups[1].Value.Trim();
	}

	/// <summary>The value after "name: " in the last `show` (coins, state, menu, ...).</summary>
	internal static string Shown(string output, string name)
	{
		Match m = Regex.Match(LastShow(output), "^" + Regex.Escape(name) + ": (.*)$", RegexOptions.Multiline);
		Assert.True(m.Success, name + " not shown");
		return m.Groups[1].Value.Trim();
	}

	// Commands that bring a fresh save to level 1's run.
	internal const string StartLevel1 = @"
		click Play
		click /MenuController/LevelSelectMenu/Levels/1/level
		click startButton
		wait 1";

	internal const string Park = @"
		touch /Map/PlayerCar/ParkingCollider /Map/ParkingLot/Cube
		speed 0";

	internal const string Crash = @"
		touch /Map/PlayerCar/BodyTrigger /Map/Obstacle";

	// Developer mode (--developer): the developer menu's switch opens every level.
	internal const string Unlock = @"
		click DeveloperButton
		toggle /MenuController/DeveloperMenu/levelLockDisabledToggle on
		click backButton";
}

/// <summary>
/// A new game in this process, as the host starts one (for rules no player's command reaches in
/// reasonable time). The engine runs one game a process: the game's static timers and queues are
/// emptied first, else its start fails on timers already running.
/// </summary>
internal static class FreshGame
{
	internal static MenuController Start(System.Action onSave = null)
	{
		UnityEngine.Engine.FrameTime = 1f / 30f;
		UnityEngine.PlayerPrefs.FilePath = null;
		UnityEngine.Engine.Reset();
		ClearStatics();
		if (onSave != null) onSave();
		Prefabs.RegisterAll();
		Scene.Build(null);
		UnityEngine.Engine.Frames(5);
		return GameSession.menuController;
	}

	/// <summary>
	/// Starts a new game and runs the host's commands on it one at a time; the code between two
	/// commands sees the scene as the last command left it. Gives back what was printed.
	/// </summary>
	internal static string Run(IEnumerable<string> commands, bool developer = false)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		GameDebug.developerMode = developer;
		try
		{
			Start();
			System.Reflection.MethodInfo command = typeof(Program).GetMethod("Command", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			foreach (string c in commands)
				if (c.Trim().Length > 0) command.Invoke(null, new object[] { c.Trim() });
		}
		finally
		{
			Console.SetOut(console);
			GameDebug.developerMode = false;
			ClearStatics();
		}
		return printed.ToString();
	}

	/// <summary>The game's timers, scheduled calls and side-mirror switch, which live as long as the process.</summary>
	internal static void ClearStatics()
	{
		foreach (var f in new[] { (typeof(InvokeRealTime), "items"), (typeof(DorteTor.Timer), "timer_begin"),
			(typeof(DorteTor.Timer), "timer_values"), (typeof(DorteTor.Timer), "pauseTimeStack"), (typeof(DorteTor.TimeAnalytics), "timeAnalytics") })
		{
			object o = f.Item1.GetField(f.Item2, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			o.GetType().GetMethod("Clear").Invoke(o, null);
		}
		typeof(CamManager).GetField("sideMirrorEnabled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
	}

	/// <summary>Clicks a button under /MenuController (as the host's click does) and runs 4 frames.</summary>
	internal static void Click(string path)
	{
		GameSession.menuController.transform.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		UnityEngine.Engine.Frames(4);
	}
}
