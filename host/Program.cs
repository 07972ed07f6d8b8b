/*
 * Parses the command line into a GameHost.Options and passes it to GameHost.Run, returning 0 after
 * the run or 2 on the first unknown option. Each option that takes a value reads the next argument
 * by advancing the loop index, so an option given last without its value throws instead of
 * returning 2.
 */
using System;
using System.IO;

public static class Program
{
	/// dotnet run --project host -- [--frames N] [--input "SCRIPT" | --input-file FILE] [--no-loading-screen]
	///                                [--data DIR] [--screen WxH] [--seed N] [--platform Android]
	///                                [--settings-file FILE] [--delete-settings] [--steam] [--demo]
	public static int Main(string[] args)
	{
		var o = new GameHost.Options();
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--frames": o.Frames = int.Parse(args[++i]); break;
				// --input and --input-file may repeat and mix: each appends its text on a new
				// line, so every script joins one script and each event keeps its own frame
				// number.
				case "--input": o.Input += "\n" + args[++i]; break;
				case "--input-file": o.Input += "\n" + File.ReadAllText(args[++i]); break;
				case "--no-loading-screen": o.NoLoadingScreen = true; break;
				case "--data": o.DataPath = args[++i]; break;
				case "--seed": o.Seed = int.Parse(args[++i]); break;
				case "--platform": o.Platform = (UnityEngine.RuntimePlatform)Enum.Parse(typeof(UnityEngine.RuntimePlatform), args[++i]); break;
				case "--screen":
					string[] wh = args[++i].Split('x');
					o.ScreenWidth = int.Parse(wh[0]);
					o.ScreenHeight = int.Parse(wh[1]);
					break;
				case "--settings-file": Environment.SetEnvironmentVariable("GAME_SETTINGS_FILE", args[++i]); break;
				case "--delete-settings": o.DeleteSettingsOnStart = true; break;
				case "--steam": o.Steam = true; break;
				case "--demo": o.Demo = true; break;
				default:
					Console.Error.WriteLine("unknown option " + args[i]);
					return 2;
			}
		}
		GameHost.Run(o);
		return 0;
	}
}
