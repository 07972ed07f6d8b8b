/*
 * Runs the menus end to end: each test writes an input script of semicolon-separated steps, each a
 * frame number and a key press, pad value, mouse move or touch. Play starts Host.dll under dotnet
 * with that script, a frame count, a data folder and optional flags, and returns every line the
 * host printed. Printed, through After, then checks that the given fragments appear in that order
 * once the frame prefixes are cut off. Two Play calls given the same data folder share what the
 * first one saved, while a call without a folder gets a new temp folder.
 */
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
	const string Enter = "90 press Return;";

	// From the loading screen through Play and the one-time tutorial offer to the mode screen (about frame 200).
	const string ToModes = Enter + "130 press Return; 170 press DownArrow; 175 press Return;";
	// On to Arena's map select (about frame 245) and its player select (about frame 300).
	const string ToMaps = ToModes + "220 press Return;";
	const string ToPlayers = ToMaps + "270 press DownArrow; 275 press Return;";

	[Fact]
	public void BootReachesTheFirstScreenOnBothRoutes()
	{
		Printed(Play(Enter, 130), "Scene loaded: 0 IntroScene", "Scene loaded: 1 LoadingScene", "Scene loaded: 2 PreloadingScene", "screen: FirstScreen");
		// With --no-loading-screen and no input at all, 60 frames are enough to reach the first
		// screen; only the scenes from 1 on are checked here.
		Printed(Play("", 60, noLoadingScreen: true), "Scene loaded: 1 LoadingScene", "Scene loaded: 2 PreloadingScene", "screen: FirstScreen");
	}

	[Fact]
	public void LoadingScreenPlaysMusicLoadsTheMainSceneAndLeavesOnReturn()
	{
		Printed(Play(Enter, 130), "Music: MainMenu0", "loading message: shown", "Scene loaded: 2 PreloadingScene",
			"loading screen: takes input", "start button: shown", "loading screen: disappearing", "screen: FirstScreen");
		// Without the Return at frame 90, 130 frames never reach the first screen, so leaving the
		// loading screen waits for that press.
		Assert.DoesNotContain(Play("", 130), l => l.Contains("screen: FirstScreen"));
	}

	[Fact]
	public void KeyboardMovesFocusPressesAndGoesBack()
	{
		var log = Play(Enter + "130 press DownArrow; 140 press DownArrow; 150 press UpArrow; 160 press Return; 220 press Escape; 260 press Return;"
			+ "300 press Escape; 340 press DownArrow; 345 press DownArrow; 360 press Return; 420 press Escape;"
			+ "460 press DownArrow; 465 press DownArrow; 470 press DownArrow; 480 press Return", 700);
		Printed(log, "screen: FirstScreen", "focus: Practice", "focus: Options", "focus: Practice", "screen: ModeSelectionTrainingScreen",
			"screen: FirstScreen", "screen: TutorialSpecialOfferScreen", "screen: FirstScreen", "screen: MainOptions", "screen: FirstScreen", "focus: Quit");
		// Split leaves an empty string after the final newline, hence the filter; this is the raw
		// line with its prefix, which must end in "] Quit" after Return on Quit at frame 480.
		Assert.EndsWith("] Quit", log.Last(l => l != ""));
	}

	[Fact]
	public void GamepadStickMovesFocusAcceptAndBack()
	{
		// Each pad step is undone by a later step that sets the same control of pad 0 back to 0,
		// so the game sees one press and release, or a stick held from frame 130 to 160, in which
		// the focus moves twice.
		Printed(Play("90 pad 0 34 1; 91 pad 0 34 0; 130 pad 0 17 -1; 160 pad 0 17 0; 180 pad 0 34 1; 181 pad 0 34 0; 250 pad 0 35 1; 251 pad 0 35 0", 300),
			"loading screen: disappearing", "screen: FirstScreen", "focus: Practice", "focus: Options", "screen: MainOptions", "screen: FirstScreen");
	}

	[Fact]
	public void MouseClickAndTouchPressButtonsAndTheRingJoinsAPlayer()
	{
		// The pointer picks buttons by height: 470 is Options, 340 on the options screen is Back,
		// 518 is Practice and 690 on the training screen is the tutorial. The last touch lands on
		// the player ring and joins one player.
		Printed(Play(Enter + "130 mouse 960 470; 140 press Mouse0; 200 touch 0 Began 960 340; 201 touch 0 Ended 960 340;"
			+ "260 mouse 960 518; 270 press Mouse0; 330 mouse 960 690; 340 press Mouse0; 400 touch 1 Began 50 50; 410 touch 1 Ended 50 50", 420),
			"focus: Options", "control: mouse", "screen: MainOptions", "control: touch", "screen: FirstScreen", "control: mouse",
			"screen: ModeSelectionTrainingScreen", "game mode: Tutorial", "screen: PlayerSelectScreen", "control: touch", "players: 1 + 0");
	}

	[Fact]
	public void EachModeButtonSetsTheGameMode()
	{
		// The mode screen remembers the last pressed mode, so each Down goes one mode further.
		var s = ToModes + "220 press DownArrow; 225 press Return; 270 press Escape;";
		for (int i = 0; i < 4; i++) {
			// Round i presses Down, Return and Escape 90 frames apart from frame 310, for example
			// 400, 405 and 450 when i is 1; the four rounds reach the four modes after Trails,
			// from Arena team to Goal.
			s += (310 + 90 * i) + " press DownArrow; " + (315 + 90 * i) + " press Return; " + (360 + 90 * i) + " press Escape;";
		}
		// Five Ups climb from Goal back to Arena. Two Escapes then return to the first screen, the
		// training screen's modes are taken one Down at a time, and three Ups from Rain practice
		// end on the tutorial.
		s += "670 press UpArrow; 675 press UpArrow; 680 press UpArrow; 685 press UpArrow; 690 press UpArrow; 695 press Return; 740 press Escape; 780 press Escape;"
			+ "830 press DownArrow; 835 press Return; 880 press DownArrow; 885 press Return; 930 press Escape; 970 press DownArrow; 975 press Return; 1020 press Escape;"
			+ "1060 press DownArrow; 1065 press Return; 1110 press Escape; 1150 press UpArrow; 1155 press UpArrow; 1160 press UpArrow; 1170 press Return";
		Printed(Play(s, 1230), "game mode: TrailsPlay", "game mode: ArenaTeamPlay", "game mode: TrailsTeamPlay", "game mode: RainPlay", "game mode: GoalPlay",
			"game mode: ArenaPlay", "screen: FirstScreen", "screen: ModeSelectionTrainingScreen", "game mode: ArenaPractice", "game mode: TrailsPractice",
			"game mode: RainPractice", "game mode: Tutorial", "screen: PlayerSelectScreen");
	}

	[Fact]
	public void MapsStepAndWrapAPaidMapBlocksNextAndRandomSkipsIt()
	{
		var log = Play(ToMaps + "270 press RightArrow; 280 press LeftArrow; 290 press LeftArrow; 300 press DownArrow; 310 press Return;"
			+ "350 press UpArrow; 360 press RightArrow; 370 press DownArrow; 380 press Return; 430 touch 0 Began 50 50; 431 touch 0 Ended 50 50;"
			+ "440 touch 1 Began 1870 50; 441 touch 1 Ended 1870 50; 460 press Return", 520, platform: "Android");
		// After map07, Next is focused and pressed at frame 310, then the Right at 360 wraps map07
		// to map01.
		var blocked = After(log, "map: map07");
		// The first map or player-select line after map07 must be the step to map01, so the Return
		// on Next while map07 was chosen opened nothing.
		Assert.Equal("map: map01", blocked.Skip(1).First(l => l.StartsWith("map: ") || l.StartsWith("screen: PlayerSelectScreen")));
		var game = After(blocked, "game: ArenaPlay on map");
		// map01 is the entry named Random map in the map-select test, so the game's map is drawn
		// at random and must not be the map that blocked Next.
		Assert.DoesNotContain("map07", game[0]);
		Printed(log, "map: map01", "map: map02", "map: map01", "map: map07", "focus: Next", "map: map01", "screen: PlayerSelectScreen", "players: 2 + 0");
	}

	[Fact]
	public void RuleRowsPresetsAndCustomPresetsThatOutliveARestart()
	{
		// Both runs in this test use this folder, so the second run starts with the preset edited
		// in the first.
		string data = Directory.CreateTempSubdirectory("menu").FullName;
		const string toArenaRules = ToMaps + "270 press DownArrow; 275 press DownArrow; 280 press Return;";
		var log = Play(toArenaRules + "330 press DownArrow; 335 press RightArrow; 350 press UpArrow; 355 press RightArrow;"
			+ "370 press RightArrow; 375 press RightArrow; 380 press RightArrow; 385 press RightArrow; 390 press RightArrow;"
			+ "400 press DownArrow; 405 press DownArrow; 410 press RightArrow; 415 press DownArrow; 420 press DownArrow; 425 press RightArrow; 440 press Escape", 480, data);
		Printed(log, "screen: ArenaOptions", "arena rules: quartered standard standard standard standard",
			"arena rules: quartered randomZone alwaysOne standard standard", "arena rules: standard standard standard standard standard",
			"arena rules: standard center standard standard standard", "arena rules: standard center standard big standard", "screen: MapSelectScreen");
		// In the new process, one Right and then five more on the preset row land on the same
		// preset as six Rights did before, and it comes back with the center and big rows edited
		// in the first run.
		Printed(Play(toArenaRules + "355 press RightArrow; 370 press RightArrow; 375 press RightArrow; 380 press RightArrow; 385 press RightArrow; 390 press RightArrow", 400, data),
			"screen: ArenaOptions", "arena rules: quartered randomZone alwaysOne standard standard", "arena rules: standard center standard big standard");
	}

	[Fact]
	public void MainOptionsChangeAndComeBackAfterARestart()
	{
		string data = Directory.CreateTempSubdirectory("menu").FullName;
		const string toOptions = Enter + "130 press DownArrow; 135 press DownArrow; 140 press Return;";
		// One Left takes music from 1 to 0.9 and two Lefts take sound to 0.8; German also changes
		// the first screen's Play text to Spielen.
		Printed(Play(toOptions + "190 press RightArrow; 200 press DownArrow; 205 press LeftArrow; 210 press DownArrow; 215 press LeftArrow; 216 press LeftArrow;"
			+ "220 press DownArrow; 225 press RightArrow; 230 press DownArrow; 235 press RightArrow; 250 press Escape", 300, data),
			"text: Play", "screen: MainOptions", "language: German", "text: Spielen", "music volume: 0.9", "sound volume: 0.8", "border: 8", "colour-blind: True", "screen: FirstScreen");
		// Ten presses of Space on the first screen turn on one-switch mode; the scan then reaches the
		// options, whose scanning speed and input delay rows each take one press.
		var s = Enter;
		for (int i = 0; i < 10; i++) {
			s += (130 + 20 * i) + " press Space;";
		}
		// The Space presses after frame 310 are timed to when the scan sits on the wanted item, so
		// moving them by a few frames can select another item.
		Printed(Play(s + "380 press Space; 600 press Space; 620 press Space; 705 press Space; 720 press Space; 760 press Escape", 800, data),
			"activating one switch mode", "focus: Options", "screen: MainOptions", "focus: ScanningSpeed", "one-switch: 1.25 s scan, 0 s delay",
			"focus: InputDelay", "one-switch: 1.25 s scan, 0.05 s delay");
		var restarted = Play("", 80, data);
		// Each line is searched for on its own, so the order in which a restart prints the saved
		// settings is not tested.
		foreach (var line in new[] { "language: German", "music volume: 0.9", "sound volume: 0.8", "border: 8", "colour-blind: True", "one-switch: 1.25 s scan, 0.05 s delay" }) {
			Printed(restarted, line);
		}
	}

	[Fact]
	public void ArrowsStepOptionAndRuleRowsByMouseAndTouchAndTheValuesAreKept()
	{
		string data = Directory.CreateTempSubdirectory("menu").FullName;
		// Rows sit 222 px right of the centre, their arrows 100 px either side. Mouse: Options; music's
		// right arrow, sound's left arrow, border's middle; Back; by keys to Arena's rules, then the
		// preset's left arrow (the fifth custom preset) and sphere quantity's right arrow.
		var log = Play(Enter + "130 mouse 960 470; 140 press Mouse0; 200 mouse 1282 640; 210 press Mouse0; 220 mouse 1082 590; 230 press Mouse0;"
			+ "240 mouse 1182 540; 250 press Mouse0; 260 mouse 960 340; 270 press Mouse0; 330 press DownArrow; 335 press Return; 380 press DownArrow; 385 press Return;"
			+ "430 press Return; 480 press DownArrow; 485 press DownArrow; 490 press Return; 560 mouse 1082 690; 570 press Mouse0; 580 mouse 1282 640; 590 press Mouse0; 600 press Escape", 640, data);
		// In the options, music's row lies at y 640, sound's at 590 and border's at 540; 960 + 222
		// = 1182 is the middle, and 1082 and 1282 are the arrows. Right on music wraps 1 to 0.
		Printed(log, "screen: MainOptions", "music volume: 0", "sound volume: 0.9", "focus: BorderWidth", "screen: FirstScreen", "screen: ArenaOptions",
			"arena rules: quartered standard standard standard standard", "screen: MapSelectScreen");
		// Between focusing the border row and going back, no border value may print, so a click in
		// the row's middle only moves the focus.
		Assert.DoesNotContain(After(log, "focus: BorderWidth").TakeWhile(l => !l.Contains("screen: FirstScreen")), l => l.StartsWith("border: "));
		// Android, touches: the values came back; the custom preset brings back its row, whose left arrow steps it back.
		Printed(Play(ToMaps + "270 press DownArrow; 275 press DownArrow; 280 press Return; 340 touch 0 Began 1082 690; 341 touch 0 Ended 1082 690;"
			+ "360 touch 0 Began 1082 640; 361 touch 0 Ended 1082 640", 380, data, platform: "Android"),
			"music volume: 0", "sound volume: 0.9", "screen: ArenaOptions", "control: touch", "arena rules: quartered standard standard standard standard",
			"arena rules: standard standard standard standard standard");
	}

	[Fact]
	public void KeysPadMouseAndTouchJoinAndLeaveAndStartWritesThePlayers()
	{
		// In this free-for-all mode, a second press of a joined key takes that player out again: A
		// joins, the Return at 340 is refused for too few players, A leaves and joins again, then
		// a pad button, the right mouse button and a touch each add one.
		var log = Play(ToModes + "220 press DownArrow; 225 press Return; 270 press DownArrow; 275 press Return; 330 press A; 340 press Return; 360 press A;"
			+ "380 press A; 390 press joystick 1 button 3; 400 press Mouse1; 410 touch 0 Began 50 50; 411 touch 0 Ended 50 50; 430 press Return", 480);
		Printed(log, "game mode: TrailsPlay", "screen: PlayerSelectScreen", "players: 1 + 0", "requirement: At least two players must join", "players: 0 + 0",
			"players: 1 + 0", "players: 2 + 0", "players: 3 + 0", "players: 4 + 0", "players in game: ");
		var players = log.Last(l => l.Contains("players in game: "));
		// Every joined input is listed with team1, since this mode has no teams.
		foreach (var input in new[] { "(A, team1)", "(Pad 1 Button 3, team1)", "(Mouse Button 1, team1)", "(Touch, team1)" }) {
			Assert.Contains(input, players);
		}
	}

	[Fact]
	public void StartShowsTheDescriptionSetsUpTheLevelAndBeginsTheGame()
	{
		// The level is set up before the description screen shows, and the game's music and state
		// follow the second Return.
		Printed(Play(ToPlayers + "330 press A; 340 press B; 360 press Return; 460 press Return", 540),
			"players in game: ", "game: ArenaPlay on map", "screen: DescriptionLoadingScreen", "Music: Game", "game: state");
	}

	[Fact]
	public void FocusSkipsAnInactiveItem()
	{
		// In practice the map screen's rules button is off, so Down goes from Next straight to Back.
		Printed(Play(Enter + "130 press DownArrow; 135 press Return; 180 press DownArrow; 185 press Return; 230 press DownArrow; 240 press DownArrow", 260),
			"game mode: ArenaPractice", "screen: MapSelectScreen", "focus: Next", "focus: Back");
	}

	[Fact]
	public void ARowWrapsAround()
	{
		Printed(Play(Enter + "130 press DownArrow; 135 press DownArrow; 140 press Return; 190 press DownArrow; 200 press RightArrow; 210 press LeftArrow", 220),
			"music volume: 1", "screen: MainOptions", "music volume: 0", "music volume: 1");
	}

	[Fact]
	public void APresetOverridesItsRows()
	{
		Printed(Play(ToMaps + "270 press DownArrow; 275 press DownArrow; 280 press Return; 330 press DownArrow; 335 press RightArrow; 336 press RightArrow; 350 press UpArrow; 355 press RightArrow", 370),
			"arena rules: More standard standard standard standard", "arena rules: quartered randomZone alwaysOne standard standard");
	}

	[Fact]
	public void TeamModesNeedAPlayerInEachTeam()
	{
		// Four Downs from Arena reach Rain; in this team mode a second press of A moves its player
		// to team 2 rather than out.
		var log = Play(ToModes + "220 press DownArrow; 225 press DownArrow; 230 press DownArrow; 235 press DownArrow; 240 press Return; 290 press DownArrow; 295 press Return;"
			+ "350 press A; 370 press Return; 400 press A; 420 press Return; 440 press B; 460 press Return", 520);
		Printed(log, "game mode: RainPlay", "players: 1 + 0", "requirement: Team 2 needs a player", "players: 0 + 1", "requirement: Team 1 needs a player",
			"players: 1 + 1", "screen: DescriptionLoadingScreen");
		var players = log.Last(l => l.Contains("players in game: "));
		Assert.Contains("(B, team1)", players);
		Assert.Contains("(A, team2)", players);
		// No description screen may appear while only one team has a player, that is between the
		// first refusal and "players: 1 + 1".
		Assert.DoesNotContain(After(log, "players: 1 + 0").TakeWhile(l => l != "players: 1 + 1"), l => l.Contains("screen: DescriptionLoadingScreen"));
	}

	[Fact]
	public void MapSelectShowsTheMapNameTheRulesAndThePracticeRecords()
	{
		// Arena's map select in Play: right, left, left, then a rule row changed on its rules page.
		Printed(Play(ToMaps + "270 press RightArrow; 280 press LeftArrow; 290 press LeftArrow; 300 press DownArrow; 305 press DownArrow; 310 press Return;"
			+ "360 press DownArrow; 365 press RightArrow; 380 press Escape", 430),
			"map name: Random map", "rules shown: Standard rules", "map name: Map 2", "map name: Random map", "map name: Map 7", "screen: ArenaOptions", "rules shown: Modified rules");
		// Practice Arena on map 2 with one player, played to its end (7 points); Quit on the pause screen, then back to map select.
		string none = string.Join(" ", Enumerable.Repeat("-", 12));
		// This run has its own new data folder, so map 2 starts with no record. Four Downs on the
		// pause screen reach Quit.
		Printed(Play(Enter + "130 press DownArrow; 135 press Return; 180 press DownArrow; 185 press Return; 230 press RightArrow; 240 press DownArrow; 245 press Return;"
			+ "300 press A; 320 press Return; 420 press Return; 3150 press Escape; 3200 press DownArrow; 3210 press DownArrow; 3220 press DownArrow; 3230 press DownArrow;"
			+ "3250 press Return; 3310 press Return; 3360 press RightArrow", 3400),
			"best scores: " + none, "final message: 7 points", "map name: Map 2", "best scores: 7 " + string.Join(" ", Enumerable.Repeat("-", 11)), "map name: Map 3", "best scores: " + none);
	}

	[Fact]
	public void ModeDescriptionsFollowTheFocusShowTeamModesBlockedWithAdsAndAPressChooses()
	{
		// Trails, Arena team (blocked while ad-supported), back to Trails, then a touch on the panel beside the buttons.
		Printed(Play(ToModes + "220 press DownArrow; 260 press DownArrow; 300 press UpArrow; 340 touch 0 Began 600 540; 341 touch 0 Ended 600 540", 380, platform: "Android"),
			"mode description: Everyone against everyone", "mode description: Everyone against everyone, with trails",
			"mode description: Team modes come with the ad-free version / Remove ads", "mode description: Everyone against everyone, with trails",
			"game mode: TrailsPlay", "screen: MapSelectScreen");
	}

	static List<string> Play(string script, int frames = 300, string data = null, bool noLoadingScreen = false, string platform = null)
	{
		// A fresh temp folder means defaults for every setting and no saved presets or records.
		data ??= Directory.CreateTempSubdirectory("menu").FullName;
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		foreach (var a in new[] { "--frames", frames.ToString(), "--data", data, "--input", script }) {
			start.ArgumentList.Add(a);
		}
		if (noLoadingScreen) {
			start.ArgumentList.Add("--no-loading-screen");
		}
		if (platform != null) {
			start.ArgumentList.Add("--platform");
			start.ArgumentList.Add(platform);
		}
		using var p = Process.Start(start);
		// The output is read to its end before WaitForExit, so a full output pipe cannot keep the
		// host from exiting. Lines keep their frame prefix here; After removes it.
		var lines = p.StandardOutput.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
		p.WaitForExit();
		return lines;
	}

	/// <summary>The printed lines without their frame numbers, from the first that contains from.</summary>
	static List<string> After(List<string> log, string from)
	{
		// The cut is at the first "] " only, and a line without one is kept whole.
		var plain = log.Select(l => l.Contains("] ") ? l.Substring(l.IndexOf("] ") + 2) : l).ToList();
		int i = plain.FindIndex(l => l.Contains(from));
		Assert.True(i >= 0, "never printed: " + from + "\n" + string.Join("\n", plain));
		// The result starts at the matched line itself, not after it.
		return plain.Skip(i).ToList();
	}

	static void Printed(List<string> log, params string[] inOrder)
	{
		// inOrder needs at least one fragment. Each search starts at the line the last one
		// matched, so a fragment found in that same line matches again.
		var rest = After(log, inOrder[0]);
		foreach (var line in inOrder.Skip(1)) {
			rest = After(rest, line);
		}
	}
}
