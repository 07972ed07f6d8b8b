using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: registers the game's scenes, loads scene 0, runs frames with the input script and
/// collects every printed line ("[frame] text"). Used by Program and by the tests.
/// </summary>
public static class GameHost
{
	public class Options
	{
		public int Frames = 600;
		public string Input = "";
		public bool NoLoadingScreen;
		public string DataPath;
		public int ScreenWidth = 1920, ScreenHeight = 1080;
		public int Seed = 1;
		public RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public bool Echo = true;
		/// A Steam client is there (SteamManager.Initialized); the main scene wipes the settings on start.
		public bool Steam, DeleteSettingsOnStart;
		/// The main scene's DemoMode is set as a demo build's scene sets it (--demo).
		public bool Demo;
	}

	/// The options of the run in progress (scene builders read them).
	public static Options Current { get; private set; } = new Options();

	static List<string> log = new List<string>();

	/// Runs the game for up to frames frames (fewer on Application.Quit) and returns the printed lines.
	public static List<string> Run(int frames, string input = "", bool noLoadingScreen = false)
	{
		return Run(new Options { Frames = frames, Input = input, NoLoadingScreen = noLoadingScreen, Echo = false });
	}

	public static List<string> Run(Options options)
	{
		Current = options;
		log = new List<string>();
		Engine.Reset();
		Engine.Output = Print;
		if (options.DataPath != null) Application.persistentDataPath = options.DataPath;
		Application.platform = options.Platform;
		// The settings file store when GAME_SETTINGS_FILE names its file, else Unity's PlayerPrefs.
		PlayerPrefsWrapper.SetPlayerPrefsSimulator(Environment.GetEnvironmentVariable("GAME_SETTINGS_FILE") != null ? new PlayerPrefsSimulatorFileWindows() : new PlayerPrefsSimulatorNoChange());
		SteamManager.Initialized = options.Steam;
		Screen.width = options.ScreenWidth;
		Screen.height = options.ScreenHeight;
		UnityEngine.Random.InitState(options.Seed);
		// Seeded again once the main scene has loaded (after its Awake), so the menus' and games' draws
		// start from the seed whatever the scene's startup drew (the menu avatar's random start point).
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name == "PreloadingScene") UnityEngine.Random.InitState(options.Seed);
		};
		var script = new InputScript(options.Input);
		Scenes.RegisterAll(options.NoLoadingScreen);
		Engine.LoadScene(0);
		int frame = 0;
		while (frame < options.Frames && !Engine.QuitRequested)
		{
			frame++;
			script.Apply(frame);
			Engine.Step();
		}
		PlayerPrefs.Save();
		PrintScores();
		Print(Engine.QuitRequested ? "Quit" : "Stopped after " + frame + " frames");
		return log;
	}

	/// The short summary at the end: each player's score, and the two teams' in a team mode.
	static void PrintScores()
	{
		var players = GlobalData.getPlayers();
		if (players.Count == 0) return;
		Print("Scores: " + string.Join(", ", players.ConvertAll(p => p.Color.getName() + " " + p.Score)));
		if (GlobalData.CurrentModeIsTeamMode() && GlobalData.Team1 != null && GlobalData.Team2 != null)
			Print("Team scores: " + GlobalData.Team1.Score + " : " + GlobalData.Team2.Score);
	}

	/// Prints a line with the current frame number and keeps it in the run's log.
	public static void Print(string line)
	{
		string s = "[" + Time.frameCount + "] " + line;
		log.Add(s);
		if (Current.Echo) Console.WriteLine(s);
	}
}
