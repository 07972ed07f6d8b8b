using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The menu jobs, each played from the start by the host with an input script. Every run is its
/// own process (the game keeps state in statics, as it would across one start of the program);
/// runs that share a data folder see what the earlier one saved.
/// </summary>
public class MenuTests
{
	// Leaves the loading screen (Return once the main scene has loaded), so the first screen shows.
	const string Enter = "60 press Return;";

	static List<string> Play(string script, int frames = 300, string data = null, bool noLoadingScreen = false)
	{
		data ??= Directory.CreateTempSubdirectory("menu").FullName;
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		foreach (var a in new[] { "--frames", frames.ToString(), "--data", data, "--input", script }) {
			start.ArgumentList.Add(a);
		}
		if (noLoadingScreen) {
			start.ArgumentList.Add("--no-loading-screen");
		}
		using var p = Process.Start(start);
		var lines = p.StandardOutput.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
		p.WaitForExit();
		return lines;
	}

	/// <summary>The printed lines without their frame numbers, from the first that contains from.</summary>
	static List<string> After(List<string> log, string from)
	{
		var plain = log.Select(l => l.Contains("] ") ? l.Substring(l.IndexOf("] ") + 2) : l).ToList();
		int i = plain.FindIndex(l => l.Contains(from));
		Assert.True(i >= 0, "never printed: " + from + "\n" + string.Join("\n", plain));
		return plain.Skip(i).ToList();
	}

	static void Printed(List<string> log, params string[] inOrder)
	{
		var rest = After(log, inOrder[0]);
		foreach (var line in inOrder.Skip(1)) {
			rest = After(rest, line);
		}
	}
}
