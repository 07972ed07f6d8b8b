using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The game jobs, each played from the start by the host with an input script, then the rules
/// they rest on, read from what the game printed. Every run is its own process (the game keeps
/// state in statics); a run that two tests read is played once.
/// </summary>
public class GameTests
{
	// Loading screen, Play, past the tutorial offer, to the mode screen (focus on Arena, frame 201).
	const string ToModes = "90 press Return;130 press Return;170 press DownArrow;175 press Return;";
	// Map select's Next, players on A and L, Start, then Start on the description screen.
	const string Start = "270 press DownArrow;275 press Return;330 press A;340 press L;360 press Return;460 press Return;";
	// The same in a team mode: A joins team 1, L joins and moves on to team 2.
	const string StartTeams = "270 press DownArrow;275 press Return;330 press A;340 press L;345 press L;360 press Return;460 press Return;";
	// Practice Arena on map 2 with one player on A; the tutorial with one player on A, dodging twice in the jump stage
	// and circling the left rail twice in each of the two rail stages with two droplet columns.
	const string Practice = "90 press Return;130 press DownArrow;135 press Return;180 press DownArrow;185 press Return;230 press RightArrow;240 press DownArrow;245 press Return;300 press A;320 press Return;420 press Return;";
	const string Tutorial = "90 press Return;130 press Return;175 press Return;230 press A;260 press Return;360 press Return;1400 press A;1434 press A;2204 press A;2355 press A;3091 press A;3242 press A;";
	// The tutorial with players on A and K, then on A, K and L: all dodge twice, then each circles the left rail once in
	// each of those rail stages, from its first droplet's column to its second droplet (K first, and alone on the middle row).
	const string Tutorial2 = "90 press Return;130 press Return;175 press Return;230 press A;240 press K;260 press Return;360 press Return;1437 press A;1437 press K;1471 press A;1471 press K;2060 press K;2094 press A;2625 press K;2659 press A;";
	const string Tutorial3 = "90 press Return;130 press Return;175 press Return;230 press A;240 press K;250 press L;260 press Return;360 press Return;1492 press A;1492 press K;1492 press L;1526 press A;1526 press K;1526 press L;2166 press K;2305 press L;2340 press A;2916 press K;3055 press L;3090 press A;";

	static readonly ConcurrentDictionary<string, Lazy<List<string>>> runs = new ConcurrentDictionary<string, Lazy<List<string>>>();

	/// <summary>The lines the game printed (host's "Log: " lines, without frame and prefix) in a run from the start.</summary>
	public static List<string> Play(string script, int frames, string data = null)
	{
		return runs.GetOrAdd(script + frames + data, _ => new Lazy<List<string>>(() => Host(script, frames, data))).Value;
	}

	static List<string> Host(string script, int frames, string data)
	{
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		foreach (string a in new[] { "--frames", frames.ToString(), "--data", data ?? Directory.CreateTempSubdirectory("game").FullName, "--input", script })
		{
			start.ArgumentList.Add(a);
		}
		using (Process p = Process.Start(start))
		{
			List<string> lines = p.StandardOutput.ReadToEnd().Split('\n').Where(l => l.Contains("] Log: ")).Select(l => l.Substring(l.IndexOf("] Log: ") + 7).TrimEnd('\r')).ToList();
			p.WaitForExit();
			return lines;
		}
	}

	/// <summary>Asserts the lines appear in this order (each by a part) and returns the rest after the last.</summary>
	public static List<string> Printed(List<string> log, params string[] inOrder)
	{
		foreach (string line in inOrder)
		{
			int i = log.FindIndex(l => l.Contains(line));
			Assert.True(i >= 0, "never printed: " + line + "\n" + string.Join("\n", log.Where(l => !l.StartsWith("blast"))));
			log = log.Skip(i + 1).ToList();
		}
		return log;
	}

	/// <summary>A press of each key every period frames from a frame on: the players playing.</summary>
	public static string Presses(int from, int to, params (string key, int period)[] keys)
	{
		return string.Concat(keys.SelectMany(k => Enumerable.Range(0, (to - from) / k.period).Select(i => (from + i * k.period) + " press " + k.key + ";")));
	}

	/// <summary>The mode screen's n-th mode (Arena, Trails, Arena team, Trails team, Rain, Goal).</summary>
	static string Mode(int n)
	{
		return ToModes + string.Concat(Enumerable.Range(0, n).Select(i => (203 + 2 * i) + " press DownArrow;")) + "220 press Return;";
	}

	/// <summary>From map select to the mode's rules: Right a number of times on each row below the preset; back; players on A and L (L on team 2 if teams).</summary>
	static string Rules(bool teams, params int[] rights)
	{
		string s = "270 press DownArrow;275 press DownArrow;280 press Return;";
		for (int row = 0, f = 330; row < rights.Length; row++, f += 6)
		{
			s += f + " press DownArrow;" + string.Concat(Enumerable.Range(0, rights[row]).Select(i => (f + 2 + 2 * i) + " press RightArrow;"));
		}
		return s + "370 press Escape;420 press DownArrow;425 press Return;480 press A;490 press L;" + (teams ? "495 press L;" : "") + "510 press Return;610 press Return;";
	}

	static string Arena => Mode(0) + Start;

	[Fact]
	public void ArenaFreeForAllIsPlayedToAWinner()
	{
		Printed(Play(Arena, 25000), "game: ArenaPlay", "state running", "died: ", "round 1 over", "final message: Dark red / ");
	}

	[Fact]
	public void ASurvivorScoresOneForEachDeathButNotADyingOne()
	{
		List<string> log = Play(Arena, 25000);
		Assert.Equal("died: Dark red by Vermilion", log.First(l => l.StartsWith("died: ")));
		Assert.Equal("round 1 over: Vermilion 1 (+1) Dark red 0 (+0)", log.First(l => l.StartsWith("round 1 over")));
		// Round 2: Vermilion dies too, while Dark red is still fading out: no point for Dark red.
		Printed(log, "round 1 over", "died: Dark red by Vermilion", "died: Vermilion by Dark red", "round 2 over: Vermilion 2 (+1) Dark red 0 (+0)");
	}

	[Fact]
	public void AFreeForAllGameEndsOnlyWithEnoughPointsAndALeadOfTwo()
	{
		// Three points to win with two players: 3:3 and 3:4 play on, 3:5 ends it.
		List<string> rounds = Play(Arena, 25000).Where(l => l.StartsWith("round ") || l.StartsWith("final")).ToList();
		Assert.EndsWith("Vermilion 3 (+0) Dark red 3 (+1)", rounds[rounds.Count - 4]);
		Assert.EndsWith("Vermilion 3 (+0) Dark red 4 (+1)", rounds[rounds.Count - 3]);
		Assert.EndsWith("Vermilion 3 (+0) Dark red 5 (+1)", rounds[rounds.Count - 2]);
		Assert.StartsWith("final message: Dark red", rounds.Last());
	}

	[Fact]
	public void TrailsDropletsFollowAndTheButtonShootsTheFrontOne()
	{
		Printed(Play(Mode(1) + Start + Presses(1000, 9000, ("A", 97), ("L", 131)), 9000), "game: TrailsPlay", "state running", "trail: ", "shot by ", "died: ", "round 1 over");
	}

	[Fact]
	public void TeamRoundsEndWhenOneTeamIsOutAndCountForTheTeam()
	{
		Printed(Play(Mode(2) + StartTeams, 10500), "game: ArenaTeamPlay", "died: ", "round 1 over: team1 ", "round 2 over: team1 ");
		Printed(Play(Mode(3) + StartTeams + Presses(1000, 12000, ("A", 97), ("L", 131)), 12000), "game: TrailsTeamPlay", "trail: ", "died: ", "round 1 over: team1 ");
	}

	[Fact]
	public void ATeamGameEndsWithEnoughPointsAndALeadOfTwo()
	{
		// Three points to win: 1:2 plays on (too few), 1:3 ends it.
		Printed(Play(Mode(2) + StartTeams, 10500), "round 3 over: team1 1, team2 2;", "state running", "round 4 over: team1 1, team2 3;", "final message: Team Red");
	}

	[Fact]
	public void RainEndsWhenATeamsPointWallsAreGone()
	{
		// The walls fade in during the countdown. Team 2's fifth wall falls: team 1 (red here) wins the one round, its player scores.
		Printed(Play(Mode(4) + StartTeams, 8000), "game: RainPlay", "countdown left 3 right 3", "walls up: 10", "state running", "walls gone: team1 1", "walls gone: team1 3, team2 5",
			"round 1 over: team1 0, team2 0; Light green[team1] 1 (+0) Vermilion[team2] 0 (+0)", "final message: Team Red");
	}

	// Options: colour-blind mode on.
	const string ColourBlindOn = "90 press Return;130 press DownArrow;135 press DownArrow;140 press Return;200 press DownArrow;205 press DownArrow;210 press DownArrow;215 press DownArrow;220 press RightArrow;250 press Escape;";

	[Fact]
	public void RainsTeamsPlayTwoColoursAndTheWinnerIsNamed()
	{
		// L presses, and team 2 wins: it plays the blue that team 1 (red) gave up, the black in colour-blind mode (set in the options first).
		string rain = Mode(4) + StartTeams + Presses(1000, 7500, ("L", 150));
		Printed(Play(rain, 7500), "game: RainPlay", "round 1 over", "final message: Team Blue");
		string data = Directory.CreateTempSubdirectory("rain").FullName;
		Play(ColourBlindOn, 300, data);
		Printed(Play(rain, 7500, data), "game: RainPlay", "round 1 over", "final message: Team Black");
	}

	[Fact]
	public void GoldenGoalDecidesOnTheFirstHit()
	{
		// Goal rules: spheres "Masses", golden goal on. One goal down decides the game.
		Printed(Play(Mode(5) + Rules(true, 2, 0, 1), 4000), "game: GoalPlay", "state running", "goals gone: team1 0, team2 1", "round 1 over", "final message: Team Blue");
	}

	[Fact]
	public void GoalsDestroyWallsUntilASideHasNone()
	{
		// Spheres "Masses". The second game (the restart after the countdown) starts without the first winner's point.
		Printed(Play(Mode(5) + Rules(true, 2), 12000), "game: GoalPlay", "goals gone: team1 1", "goals gone: team1 3, team2 0", "round 1 over: team1 0, team2 0; Light green[team1] 0 (+0) Vermilion[team2] 1 (+0)",
			"final message: Team Red", "game: GoalPlay", "goals gone: team1 1, team2 3", "round 1 over: team1 0, team2 0; Light green[team1] 1 (+0) Vermilion[team2] 0 (+0)");
	}

	[Fact]
	public void PracticeScoresAndTheBestScoreIsKept()
	{
		string data = Directory.CreateTempSubdirectory("practice").FullName;
		Printed(Play(Practice, 3500, data), "game: ArenaPractice on map02", "practice score 1", "died: Vermilion by evil", "final message: 7 points / New record!");
		// The same game again: the record is kept, and 7 is one short of beating it.
		Printed(Play(Practice + " ", 3500, data), "final message: 7 points / Only one more for the record!");
	}

	[Fact]
	public void TheTutorialStagesAdvanceToTheFinalText()
	{
		Printed(Play(Tutorial, 4100), "tutorial stage: TutorialAutomaticVictory", "tutorial stage: TutorialOnlyJumps", "tutorial stage: TutorialOnlyCircles",
			"tutorial stage: TutorialCirclesAndJumps01", "tutorial stage: TutorialCirclesAndJumps02", "final message: Well done!");
	}

	[Fact]
	public void TheTutorialRunsToItsEndWithTwoAndWithThreePlayers()
	{
		foreach (var (script, frames) in new[] { (Tutorial2, 3400), (Tutorial3, 3800) })
		{
			Printed(Play(script, frames), "tutorial stage: TutorialOnlyCircles", "tutorial stage: TutorialCirclesAndJumps01", "tutorial stage: TutorialCirclesAndJumps02",
				"final message: Well done!");
		}
	}

	[Fact]
	public void EachRoundStartsWithACountdownAndEndsOnTheScoreBoard()
	{
		Printed(Play(Arena, 25000), "state scoreboardWaitingForCountdown", "countdown 3", "state respawning", "countdown 2", "countdown 1", "state running",
			"round 1 over", "state scoreboardWaitingForCountdown", "countdown 3", "final message: Dark red / wins!");
	}

	const string Pauses = "1000 press Escape;1100 press Return;1600 press Escape;1650 press DownArrow;1660 press Return;2400 press Escape;2450 press DownArrow;2455 press DownArrow;2460 press Return;3200 press Escape;3250 press DownArrow;3252 press DownArrow;3254 press DownArrow;3256 press DownArrow;3260 press Return;";

	[Fact]
	public void PauseResumesWithACountdownRestartsAndQuits()
	{
		Printed(Play(Arena + Pauses, 3400), "state running", "game: paused", "countdown 3", "state restartingAfterPauseWithCountdown", "countdown 1", "game: resumed", "state running",
			"game: paused", "game: ArenaPlay on map02", "state running", "game: paused", "game: ArenaPlay on map04", "state running", "game: paused", "game: left");
	}

	[Fact]
	public void InColourBlindModeEachScoreLabelKeepsOneSymbolOverRestarts()
	{
		string data = Directory.CreateTempSubdirectory("symbols").FullName;
		Play(ColourBlindOn, 300, data);
		List<string> log = Play(Arena + Pauses, 2800, data);
		Printed(log, "score board symbols: 2", "game: ArenaPlay on map04", "state running");
		Assert.Single(log, l => l.StartsWith("score board symbols"));
	}

	[Fact]
	public void PausingDuringTheStartCountdownRestartsIt()
	{
		Printed(Play(Arena + "560 press Escape;600 press Return;", 900), "countdown 3", "game: paused", "game: resumed", "countdown 3", "countdown 2", "countdown 1", "state running");
	}

	[Fact]
	public void ATouchPlayersPauseHintStaysUntilAPauseByTouchAndThenNeverShowsAgain()
	{
		// Arena on map 3, whose centre rail lies under the pause buttons: A and a touch on the ring join; a touch on the centre pauses, one on Resume resumes.
		string touch = Mode(0) + "254 press RightArrow;258 press RightArrow;270 press DownArrow;275 press Return;330 press A;400 touch 3 Began 1870 1030;402 touch 3 Ended 1870 1030;"
			+ "420 press Return;520 press Return;600 touch 0 Began 960 540;602 touch 0 Ended 960 540;700 touch 1 Began 960 640;702 touch 1 Ended 960 640;";
		string data = Directory.CreateTempSubdirectory("touch").FullName;
		Printed(Play(touch, 800, data), "game: ArenaPlay on map03 with Vermilion, Dark red", "pause hint: shown", "game: paused", "game: resumed", "pause hint: gone", "countdown 3");
		List<string> again = Play(touch + " ", 800, data);
		Printed(again, "game: ArenaPlay on map03", "countdown 3");
		Assert.DoesNotContain("pause hint: shown", again);
	}

	[Fact]
	public void RandomBlastsFollowTheBlastFrequencyOption()
	{
		// Arena rules, blast frequency: standard, None (Right once), Masses (three times).
		int[] counts = new[] { 0, 1, 3 }.Select(r => Play(Mode(0) + Rules(false, 0, 0, r), 6000).Count(l => l.StartsWith("blast spawned"))).ToArray();
		Assert.Equal(0, counts[1]);
		Assert.True(counts[2] > counts[0] && counts[0] > 0, string.Join(" ", counts));
	}
}
