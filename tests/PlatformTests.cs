using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	[Fact]
	public void TurnerReversedFromDisappearToAppearContinuesFromItsAngle()
	{
		Engine.Reset();
		SimpleTurnerGeneral turner = null;
		Engine.Build(() => turner = new GameObject("turner").AddComponent<SimpleTurnerGeneral>());
		turner.visibleAngles = new Vector3(0, 0, 90);
		turner.setAppearedImmediately();
		Engine.Step();
		turner.sheduleDisappear();
		Engine.Step();
		Engine.Step();
		float before = turner.transform.localEulerAngles.z;
		turner.sheduleAppear();
		Engine.Step();
		Assert.InRange(turner.transform.localEulerAngles.z, before, before + 5f);
	}

	[Fact]
	public void ChooserGivesTheExactPointClampsAtBothEndsAndInterpolatesBetween()
	{
		DensityAndAliasingChooser rail = DensityAndAliasingChooser.getRailChooser();
		DensityAndAliasingData exact = rail.getBestDensityAndAliasingDataFor(25f);
		Assert.Equal((24, 0.5f), (exact.VertexDensity, exact.AliasingWidth));
		DensityAndAliasingData below = DensityAndAliasingChooser.GetGoalChooser().getBestDensityAndAliasingDataFor(1f);
		DensityAndAliasingData above = DensityAndAliasingChooser.GetGoalChooser().getBestDensityAndAliasingDataFor(100f);
		Assert.Equal((8, 0.22f, 15, 0.035f), (below.VertexDensity, below.AliasingWidth, above.VertexDensity, above.AliasingWidth));
		DensityAndAliasingData between = rail.getBestDensityAndAliasingDataFor(30f);
		Assert.Equal((30, 0.5f), (between.VertexDensity, between.AliasingWidth));
		rail.getBestDensityAndAliasingDataFor(25f);
		Assert.Same(between, rail.getBestDensityAndAliasingDataFor(30f));
		DensityAndAliasingData avatar = DensityAndAliasingChooser.getPlayerAvatarChooser().getBestDensityAndAliasingDataFor(0.5f);
		Assert.Equal(6, avatar.VertexDensity);
		Assert.Equal(2.473f, avatar.AliasingWidth, 3);
	}

	[Fact]
	public void SettingsFileSkipsALineWithoutThreePartsAndDropsEverythingOnAValueThatDoesNotParse()
	{
		string file = Path.GetTempFileName();
		Environment.SetEnvironmentVariable("GAME_SETTINGS_FILE", file);
		try
		{
			File.WriteAllText(file, "\nmusicVolumeSaveKey;;;7;;;Int\nsoundVolumeSaveKey;;;3\n");
			PlayerPrefsSimulator store = new PlayerPrefsSimulatorFileWindows();
			Assert.Equal((7, false), (store.GetInt("musicVolumeSaveKey", 10), store.HasKey("soundVolumeSaveKey")));
			File.AppendAllText(file, "soundVolumeSaveKey;;;three;;;Int\n");
			Assert.False(((PlayerPrefsSimulator)new PlayerPrefsSimulatorFileWindows()).HasKey("musicVolumeSaveKey"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_SETTINGS_FILE", null);
			File.Delete(file);
		}
	}

	[Fact]
	public void PracticeAndNoDodgeAchievementsUnlockFromTheirThresholdsOn()
	{
		Engine.Reset();
		SteamStatsAndAchievements stats = null;
		Engine.Build(() => {
			SteamManager.Initialized = true;
			stats = new GameObject("Steam").AddComponent<SteamStatsAndAchievements>();
			GameObject parts = new GameObject("inactive");
			parts.SetActive(false);
			stats.universalGameController = parts.AddComponent<UniversalGameController>();
			stats.circleAvatar = parts.AddComponent<CircleAvatar>();
		});
		Steamworks.SteamUserStats.ResetAllStats(true);
		stats.SetMaximumArenaPracticeSingleScoreThisGame(29);
		stats.SetMaximumBlizzardPracticeSingleScoreWithoutDodgingThisGame(19);
		Steps(5);
		Assert.Equal("True False False", Achieved("ArenaPracticeScore1", "ArenaPracticeScore2", "DoNotDodge"));
		stats.SetMaximumArenaPracticeSingleScoreThisGame(30);
		stats.SetMaximumBlizzardPracticeSingleScoreWithoutDodgingThisGame(20);
		Steps(2);
		Assert.Equal("True False True", Achieved("ArenaPracticeScore2", "ArenaPracticeScore3", "DoNotDodge"));
		SteamManager.Initialized = false;
	}

	static void Steps(int frames)
	{
		for (int i = 0; i < frames; i++)
			Engine.Step();
	}

	static string Achieved(params string[] names)
	{
		return string.Join(" ", Array.ConvertAll(names, n => {
			Steamworks.SteamUserStats.GetAchievement("ACHIEVEMENT_" + n, out bool achieved);
			return achieved.ToString();
		}));
	}

	[Fact]
	public void MenuAvatarSpeedsUpOnAClickAndATouchDecaysAndQuickTapsEarnMach10()
	{
		// First screen: a click on the circling avatar, a click beside it, a touch on it once slow again, then three quick taps.
		const string script = "99 mouse 1218 506; 100 press Mouse0; 300 mouse 1500 900; 301 press Mouse0; 600 touch 0 Began 1214 485; 601 touch 0 Ended 1214 485; "
			+ "900 touch 1 Began 1214 597; 901 touch 1 Ended 1214 597; 901 touch 2 Began 1214 597; 902 touch 2 Ended 1214 597; 902 touch 3 Began 1219 557; 903 touch 3 Ended 1219 557";
		List<string> log = Start(Directory.CreateTempSubdirectory("platform").FullName, script, 910, false, "--no-loading-screen", "--steam");
		Printed(log, "screen: FirstScreen", "[100] menu avatar: speed 1030", "sound: TouchedMainMenuAvatar", "[600] menu avatar: speed 1033", "sound: TouchedMainMenuAvatar",
			"[900] menu avatar: speed 1060", "[901] menu avatar: speed 2060", "[902] menu avatar: speed 3031", "achieved: ACHIEVEMENT_Superspeed");
		Assert.Equal(5, log.Count(l => l.Contains("menu avatar:")));
	}

	// Runs the program in its own process (the game keeps its state in statics) and returns its lines.
	// With settings, the game's settings go to settings.txt in the data folder.
	static List<string> Start(string data, string script, int frames, bool settings, params string[] options)
	{
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--frames", frames.ToString(), "--data", data, "--input", script }.Concat(options))
			start.ArgumentList.Add(a);
		if (settings) {
			start.ArgumentList.Add("--settings-file");
			start.ArgumentList.Add(Path.Combine(data, "settings.txt"));
		}
		using Process p = Process.Start(start);
		List<string> lines = p.StandardOutput.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
		p.WaitForExit();
		return lines;
	}

	// A new data folder whose settings file has one-switch mode on, and these settings too.
	static string OneSwitchOn(string more = "")
	{
		string data = Directory.CreateTempSubdirectory("platform").FullName;
		File.WriteAllText(Path.Combine(data, "settings.txt"), "IsOneSwitchModeActivatedKey;;;1;;;Int\n" + more);
		return data;
	}

	// Asserts that the lines hold each of these, in this order.
	static void Printed(List<string> log, params string[] inOrder)
	{
		int at = 0;
		foreach (string line in inOrder) {
			int i = log.FindIndex(at, l => l.Contains(line));
			Assert.True(i >= 0, "not printed after line " + at + ": " + line + "\n" + string.Join("\n", log));
			at = i + 1;
		}
	}

	static string Presses(int from, int count)
	{
		return string.Concat(Enumerable.Range(0, count).Select(i => (from + i * 10) + " down Space; " + (from + i * 10 + 4) + " up Space; "));
	}

	[Fact]
	public void MenuOptionsAreInTheSettingsFileAfterATransitionComeBackOnTheNextStartAndAreWipedOnStart()
	{
		string data = Directory.CreateTempSubdirectory("platform").FullName;
		// Main menu: Down twice to Options, Return; Down to music volume, Right wraps 10 to 0, Right again is 1; Escape back.
		Printed(Start(data, "40 press DownArrow; 50 press DownArrow; 60 press Return; 120 press DownArrow; 130 press RightArrow; 140 press RightArrow; 200 press Escape", 300, true, "--no-loading-screen"),
			"music volume: 0.1", "screen: FirstScreen");
		Assert.Contains("musicVolumeSaveKey;;;1;;;Int", File.ReadAllText(Path.Combine(data, "settings.txt")));
		Printed(Start(data, "", 30, true, "--no-loading-screen"), "music volume: 0.1", "settings file: NextIngameMusicIndexKey;;;4;;;Int, musicVolumeSaveKey;;;1;;;Int");
		Printed(Start(data, "", 30, true, "--no-loading-screen", "--delete-settings"), "music volume: 0.1", "settings file: empty");
	}

	[Fact]
	public void OneSwitchModeTurnsOnAtTheTenthReleaseScansAcceptsIsSavedAndTurnsOffAfterAFourSecondHold()
	{
		string data = Directory.CreateTempSubdirectory("platform").FullName;
		List<string> log = Start(data, Presses(60, 10) + "220 press Space", 240, true, "--no-loading-screen");
		Printed(log, "[104] one-switch hint: Press space to turn on one-switch mode  -  5", "[144] one-switch hint: Press space to turn on one-switch mode  -  1",
			"[154] Log: activating one switch mode", "one-switch: 1 s scan", "one-switch mode: on", "IsOneSwitchModeActivatedKey;;;1;;;Int",
			"[215] focus: Options", "[221] focus: Language");
		Assert.Equal(5, log.Count(l => l.Contains("Press space to turn on")));
		Printed(Start(data, "40 down Space; 300 up Space", 300, true, "--no-loading-screen"),
			"[5] one-switch mode: on", "[100] one-switch hint: Hold space to turn it off  -  3", "[280] Log: disabling one switch mode", "IsOneSwitchModeActivatedKey;;;0;;;Int");
	}

	[Fact]
	public void AHoldUnderFourSecondsKeepsOneSwitchModeAndIsNotAcceptedAsAPress()
	{
		string data = OneSwitchOn();
		List<string> log = Start(data, "40 down Space; 274 up Space", 300, true, "--no-loading-screen");
		Printed(log, "[5] one-switch mode: on", "[220] one-switch hint: Hold space to turn it off  -  1", "[274] one-switch hint: Hold space to turn it off");
		Assert.DoesNotContain(log, l => l.Contains("disabling") || l.Contains("focus: Arena") || l.Contains("focus: Tutorial"));
	}

	[Fact]
	public void InOneSwitchModeAHoldOfOneAndAHalfSecondsPausesAGameAndQuittingBringsBackTheMenuMusic()
	{
		string data = OneSwitchOn();
		// Space on Practice, Arena, Next; A joins; Space on Start and on the description screen; hold from frame 1000; Space on Quit.
		List<string> log = Start(data, "100 press Space; 230 press Space; 350 press Space; 380 press A; 420 press Space; 560 press Space; 1000 down Space; 1100 up Space; 1380 press Space", 1410, true, "--no-loading-screen");
		Printed(log, "Log: game: ArenaPractice", "Log: Music: Game1", "Log: game: state running", "[1090] focus: Resume", "music out: Game1 at 0.2", "screen: GamePauseScreen",
			"focus: Quit", "Log: Music: MainMenu0", "Log: game: left");
	}

	[Fact]
	public void OneSwitchScanComesRoundFromQuitAndReachesTheSpacePlayer()
	{
		string data = OneSwitchOn("OneSwitchScanningSpeed;;;0;;;Int\n");
		// Space on Play after the scan came round, on Play of the offer, Arena and Next; on the Space item; A joins; Space on Start and on the description screen.
		List<string> log = Start(data, "160 press Space; 230 press Space; 270 press Space; 340 press Space; 440 press Space; 450 press A; 485 press Space; 600 press Space", 640, true, "--no-loading-screen");
		Printed(log, "focus: Quit", "focus: Play", "screen: TutorialSpecialOfferScreen", "screen: PlayerSelectScreen", "focus: Back", "focus: OneSwitchSpace",
			"players: 1 + 0", "players: 2 + 0", "focus: Start", "players in game: ", "Log: game: state");
		Assert.Contains(log, l => l.Contains("players in game: ") && l.Contains("(Space, team1)") && l.Contains("(A, team1)"));
	}

	// Main menu to map select: Play, past the tutorial offer (Down, Play), Arena.
	const string ToMapSelect = "40 press Return; 90 press DownArrow; 100 press Return; 160 press Return; ";

	[Fact]
	public void RailsGetTheTablesDensityAndAntiAliasingWidthForTheScreenScale()
	{
		string data = Directory.CreateTempSubdirectory("platform").FullName;
		var lines = new List<string>();
		foreach (int height in new[] { 1080, 720 }) {
			string line = Start(data, ToMapSelect, 170, false, "--no-loading-screen", "--screen", height * 16 / 9 + "x" + height).First(l => l.Contains("rail graphics:"));
			float units = float.Parse(line.Split(" units")[0].Split(' ').Last(), System.Globalization.CultureInfo.InvariantCulture);
			// The map presenter shows each map at half the screen height, against a 1400 px reference.
			DensityAndAliasingData d = DensityAndAliasingChooser.getRailChooser().getBestDensityAndAliasingDataFor(units * height * 0.5f / 1400f);
			// Points the chooser added earlier in this process are rounded to four decimals, so the width may differ a little.
			Assert.Contains("density " + d.VertexDensity + ", aa ", line);
			Assert.Equal(d.AliasingWidth, float.Parse(line.Split(", aa ")[1], System.Globalization.CultureInfo.InvariantCulture), 2);
			lines.Add(line.Split(": ")[1]);
		}
		Assert.NotEqual(lines[0], lines[1]);
	}

	[Fact]
	public void SoundEffectsFollowTheSoundVolumeMusicSwitchesStopsAtZeroAndTheNextSongIsRemembered()
	{
		string data = Directory.CreateTempSubdirectory("platform").FullName;
		// Loading screen; Options: sound volume down one, music volume 10 -> 0 -> 1; back; Arena play with A and L; Return on the description.
		const string script = "100 press Return; 160 press DownArrow; 170 press DownArrow; 180 press Return; 240 press DownArrow; 250 press DownArrow; 260 press LeftArrow; "
			+ "280 press UpArrow; 290 press RightArrow; 300 press RightArrow; 360 press Escape; 420 press Return; 470 press DownArrow; 480 press Return; 540 press Return; "
			+ "600 press DownArrow; 610 press Return; 660 press A; 670 press L; 700 press Return; 820 press Return";
		Printed(Start(data, script, 830, false), "[2] Log: Music: MainMenu0", "sound: ButtonActivated at 0.4", "sound volume: 0.9", "sound: SpinnerButtonActivated at 0.45",
			"Log: Music: stopped", "Log: Music: MainMenu0", "music out: MainMenu0 at 0.05", "Log: Music: Game1", "next in-game song: 1");
		Printed(Start(data, script, 830, false), "music out: MainMenu0 at 0.05", "Log: Music: Game2", "next in-game song: 2");
	}

	// From the main menu: Arena play on the second map with A and L, started from the description screen.
	const string ArenaGame = ToMapSelect + "220 press DownArrow; 230 press Return; 280 press A; 290 press L; 320 press Return; 440 press Return; ";

	[Fact]
	public void CollisionSoundOptionIsSavedAndAvatarsHittingWallsStaySilent()
	{
		Engine.Reset();
		PlayerPrefsWrapper.SetPlayerPrefsSimulator(new PlayerPrefsSimulatorNoChange());
		CollisionSoundDataController option = new GameObject("CollisionSound").AddComponent<CollisionSoundDataController>();
		Assert.Equal(1, option.getInitialSelection());
		option.reactToSelection(null, 0);
		Assert.Equal(0, option.getInitialSelection());
		// Nothing passes the option on: AudioManager's collision flag is never set, so wall hits play no sound.
		List<string> log = Start(Directory.CreateTempSubdirectory("platform").FullName, ArenaGame, 900, false, "--no-loading-screen");
		Printed(log, "Log: game: state running", "wall touched by:");
		Assert.Contains(log, l => l.Contains("sound: AvatarStartsDodge") || l.Contains("sound: DroppletSpawning"));
		Assert.DoesNotContain(log, l => l.Contains("sound: AvatarHit"));
	}

	[Fact]
	public void AnAchievementEarnedInAGameIsSetStoredAndReadBackAsAchieved()
	{
		// Map select's Modifier page: the fifth preset (a modification, and short rounds); then an Arena game to its winner.
		const string script = ToMapSelect + "220 press DownArrow; 230 press DownArrow; 240 press Return; 300 press RightArrow; 310 press RightArrow; 320 press RightArrow; "
			+ "330 press RightArrow; 340 press RightArrow; 360 press Escape; 440 press DownArrow; 450 press Return; 500 press A; 510 press L; 530 press Return; 650 press Return";
		Printed(Start(Directory.CreateTempSubdirectory("platform").FullName, script, 4500, false, "--no-loading-screen", "--steam"),
			"achieved: ", "Log: Received stats and achievements from Steam", "arena rules: More standard Masses tiny standard", "Log: game: ArenaPlay",
			"achieved: ACHIEVEMENT_Modification", "Log: StoreStats - success", "Log: Achievement 'ACHIEVEMENT_Modification' unlocked!");
	}

	[Fact]
	public void OnTheScoreBoardATouchOrAClickOnTheRemoveAdsButtonAsksTheStoreAndTheGameGoesOn()
	{
		// Android: two pad players (keys join no player there) play Arena; on the first score board a touch on the
		// button, a touch beside it and a click on it.
		const string script = "90 press Return; 130 press Return; 170 press DownArrow; 175 press Return; 220 press Return; 270 press DownArrow; 275 press Return; "
			+ "330 press joystick 1 button 0; 340 press joystick 2 button 0; 360 press Return; 460 press Return; 2250 touch 0 Began 960 100; 2251 touch 0 Ended 960 100; "
			+ "2300 touch 1 Began 1300 100; 2301 touch 1 Ended 1300 100; 2350 mouse 960 100; 2351 press Mouse0";
		List<string> log = Start(Directory.CreateTempSubdirectory("platform").FullName, script, 2700, false, "--platform", "Android");
		Printed(log, "Log: round 1 over", "[2250] Log: In-app purchase: remove ads not bought", "[2351] Log: In-app purchase: remove ads not bought", "Log: countdown 3", "Log: game: state running");
		Assert.Equal(2, log.Count(l => l.Contains("In-app purchase")));
	}

	[Fact]
	public void DemoStartHasNoQuitPressesTouchButtonsUntilItsKeyAndBlocksDeathsUntilItsKey()
	{
		static int Frame(string l) => int.Parse(l.Substring(1, l.IndexOf(']') - 1));
		// Player select with nobody pressing: touch players come and go until LeftWindows at 350.
		List<string> select = Start(Directory.CreateTempSubdirectory("platform").FullName, ToMapSelect + "220 press DownArrow; 230 press Return; 350 press LeftWindows", 500, false, "--no-loading-screen", "--demo");
		Printed(select, "first screen buttons: Play Practice Options", "screen: PlayerSelectScreen", "players: 1 + 0", "players: 2 + 0", "players: 1 + 0");
		Assert.DoesNotContain(select, l => l.Contains("Quit") || l.Contains("players: ") && Frame(l) > 351);
		// A and L play Arena (without --demo Dark red dies at frame 2026); deaths only after LeftAlt at 2100.
		List<string> game = Start(Directory.CreateTempSubdirectory("platform").FullName, "100 press LeftWindows; " + ArenaGame + "2100 press LeftAlt", 2400, false, "--no-loading-screen", "--demo");
		Printed(game, "players in game: Vermilion (A, team1), Dark red (L, team1)", "Log: game: state running", "Log: died: ");
		Assert.True(Frame(game.First(l => l.Contains("Log: died: "))) > 2100);
	}
}
