/*
 * Watches the game controller from LateUpdate once per frame and prints a line only when something
 * it reads differs from the previous frame: the pause hint, entering or leaving a game, pause,
 * countdown text, new deaths, a rise in blasts, trail lengths, shots, walls, tutorial stage,
 * practice score, state changes with round results, and the final message. Each watcher keeps its
 * own last value in a field, so a value that stays the same prints once. The static Lines collects
 * every printed line and Rounds counts the finished rounds of the current game. Scores, Names and
 * Name format the players for these lines.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's eye on a running game (no part of the game): after each frame it prints the game
/// controller's state changes, the countdown, deaths, blasts, walls, the round results and scores,
/// the final message and the tutorial stage. It only reads.
/// </summary>
public class GameReport : MonoBehaviour
{
	public UniversalGameController game;
	/// <summary>
	/// Static, so it accumulates over every game and scene of the run; nothing in this class clears
	/// it.
	/// </summary>
	public static readonly List<string> Lines = new List<string>();
	public static int Rounds;

	/// <summary>
	/// Begins at paused and goes back to paused whenever a new game is detected, so the first state
	/// after that prints unless it is paused.
	/// </summary>
	UniversalGameController.Gamestate lastState = UniversalGameController.Gamestate.paused;
	bool wasActive, roundStarted, paused, hint;
	/// <summary>
	/// The controller's private instance field, read by reflection each frame; a change from true
	/// to false is taken as a restarted game.
	/// </summary>
	static readonly System.Reflection.FieldInfo firstRoundStarted = typeof(UniversalGameController).GetField("firstRoundStarted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
	string lastCountdown = "", lastFinal = "", lastTutorial = "", lastWalls = "", lastPractice = "";
	int lastBlasts, lastUp, lastSymbols;
	readonly HashSet<PlayerAvatarScript> dead = new HashSet<PlayerAvatarScript>();
	readonly HashSet<InkDroppletScript> shots = new HashSet<InkDroppletScript>();
	readonly Dictionary<PlayerAvatarScript, int> trails = new Dictionary<PlayerAvatarScript, int>();

	public static void Print(string line)
	{
		Lines.Add(line);
		Debug.Log(line);
	}

	void LateUpdate()
	{
		// hint mirrors IsShowing, so flipping it prints one line per change. This runs before the
		// active check, so the hint is reported even while the controller's object is off.
		if (game.teachPlayerToPauseByTouch.IsShowing() != hint)
		{
			hint = !hint;
			Print(hint ? "pause hint: shown" : "pause hint: gone");
		}
		if (!game.gameObject.activeInHierarchy)
		{
			// Only the change from active to inactive prints; clearing wasActive makes the next
			// active frame print a new game header.
			if (wasActive)
			{
				Print("game: left");
			}
			wasActive = false;
			return;
		}
		bool started = (bool)firstRoundStarted.GetValue(game);
		// A new game is the first active frame, or firstRoundStarted dropping from true to false
		// without leaving the game; both reset Rounds and lastState.
		if (!wasActive || (roundStarted && !started))
		{
			wasActive = true;
			Rounds = 0;
			lastState = UniversalGameController.Gamestate.paused;
			Print("game: " + GlobalData.GameMode + " on " + GlobalData.getChosenMapIdentifier() + " with " + Names(GlobalData.getPlayers()) + "; droplet pool " + GlobalPrefabManager.CurrentNumberOfDropplets);
		}
		roundStarted = started;
		if (GlobalData.isGamePaused() != paused)
		{
			paused = !paused;
			Print(paused ? "game: paused" : "game: resumed");
		}
		ReportCountdown();
		ReportDeaths();
		ReportBlasts();
		ReportTrails();
		ReportWalls();
		ReportTutorial();
		ReportPractice();
		if (game.gamestate != lastState)
		{
			UniversalGameController.Gamestate state = game.gamestate;
			Print("game: state " + state);
			// Only a running to scoreBoard change counts a round, so reaching scoreBoard from any
			// other state adds no round and prints no result.
			if (state == UniversalGameController.Gamestate.scoreBoard && lastState == UniversalGameController.Gamestate.running)
			{
				Rounds++;
				Print("round " + Rounds + " over: " + Scores());
			}
			// Clearing dead on respawn lets an avatar that dies again in the next round print
			// again, even if IsDead never went false in between.
			if (state == UniversalGameController.Gamestate.respawning)
			{
				dead.Clear();
			}
			if (state == UniversalGameController.Gamestate.running)
			{
				ReportSymbols();
			}
			lastState = state;
		}
		ReportFinal();
	}

	void ReportCountdown()
	{
		string text = "";
		// Searches the label's parent, including inactive children, and joins every counter that
		// isn't hidden; a counter away from the centre is prefixed with its position's name.
		foreach (StartCounterDynamic counter in game.startCountdownLabel.transform.parent.GetComponentsInChildren<StartCounterDynamic>(true))
		{
			if (!counter.IsHidden())
			{
				text += (counter.position == StartCounterDynamic.CountdownPosition.center ? "" : counter.position + " ") + counter.GetComponent<DynamicText>().text + " ";
			}
		}
		text = text.Trim();
		// An empty text prints nothing but still resets lastCountdown, so the same number showing
		// again after a gap prints again.
		if (text != lastCountdown && text != "")
		{
			Print("countdown " + text);
		}
		lastCountdown = text;
	}

	void ReportDeaths()
	{
		foreach (PlayerAvatarScript avatar in game.playerAvatars)
		{
			if (!avatar.IsDead)
			{
				dead.Remove(avatar);
			}
			else if (dead.Add(avatar))
			{
				string killer = avatar.Killer == null ? "" : " by " + Name(avatar.Killer.Player);
				Print("died: " + Name(avatar.Player) + killer);
			}
		}
	}

	void ReportBlasts()
	{
		int blasts = GlobalPrefabManager.getBlastManager().getNumberOfActiveObjects();
		// Only a rise while running prints; a fall just lowers lastBlasts, e.g. 2, then 1, then 2
		// again prints at the second 2.
		if (blasts > lastBlasts && game.gamestate == UniversalGameController.Gamestate.running)
		{
			Print("blast spawned (" + blasts + " active)");
		}
		lastBlasts = blasts;
	}

	/// <summary>In the trails modes: each trail's length as it changes, and each droplet shot.</summary>
	void ReportTrails()
	{
		if (GlobalData.GameMode != GameMode.TrailsPlay && GlobalData.GameMode != GameMode.TrailsTeamPlay && GlobalData.GameMode != GameMode.TrailsPractice)
		{
			return;
		}
		foreach (PlayerAvatarScript avatar in game.playerAvatars)
		{
			int length = avatar.playerBody.followers == null ? 0 : avatar.playerBody.followers.Count;
			int last;
			// The first time an avatar is seen, TryGetValue fails and its length is only recorded,
			// so the starting length never prints.
			if (trails.TryGetValue(avatar, out last) && last != length)
			{
				Print("trail: " + Name(avatar.Player) + " " + length);
			}
			trails[avatar] = length;
		}
		foreach (InkDroppletScript droplet in GlobalPrefabManager.getInkDroppletManager().GetActiveObjects())
		{
			// A droplet prints once per shot: it stays in shots while shotSharp and leaves when
			// its state changes, so the same droplet shot again later prints again.
			if (droplet.followingState == InkDroppletScript.FollowerState.shotSharp && droplet.getOwner() != null && shots.Add(droplet))
			{
				Print("shot by " + Name(droplet.getOwner().Player));
			}
			else if (droplet.followingState != InkDroppletScript.FollowerState.shotSharp)
			{
				shots.Remove(droplet);
			}
		}
	}

	void ReportWalls()
	{
		string walls = "";
		if (game.rainPointWallManager.gameObject.activeSelf)
		{
			walls = "walls gone: team1 " + game.rainPointWallManager.wallsGoneTeam1 + ", team2 " + game.rainPointWallManager.wallsGoneTeam2;
			int up = 0;
			foreach (RainPointWall wall in game.rainPointWallManager.GetComponentsInChildren<RainPointWall>())
			{
				// A wall counts as up only in the normal state; the count prints whenever it
				// changes.
				up += wall.CurrentState == RainPointWall.RainPointWallState.normal ? 1 : 0;
			}
			if (up != lastUp)
			{
				Print("walls up: " + up);
			}
			lastUp = up;
		}
		if (game.goalWallManager.gameObject.activeSelf)
		{
			// When both managers are active, the goal line replaces the rain line for this frame.
			walls = "goals gone: team1 " + game.goalWallManager.wallsGoneTeam1 + ", team2 " + game.goalWallManager.wallsGoneTeam2;
		}
		if (walls != lastWalls && walls != "")
		{
			Print(walls);
		}
		lastWalls = walls;
	}

	void ReportTutorial()
	{
		string text = "";
		foreach (GameObject t in new[] { game.TutorialTextAutomaticVictory, game.TutorialTextOnlyJumps, game.TutorialTextOnlyCircles, game.TutorialTextCirclesAndJumps01, game.TutorialTextCirclesAndJumps02 })
		{
			// Checks every stage in array order, so when several are active the last active one is
			// reported.
			if (GlobalData.GameMode == GameMode.Tutorial && t.activeSelf)
			{
				text = t.name;
			}
		}
		if (text != lastTutorial && text != "")
		{
			Print("tutorial stage: " + text);
		}
		lastTutorial = text;
	}

	void ReportPractice()
	{
		string text = "";
		if (game.practiceScoreLabels.Count > 0 && game.practiceScoreLabels[0].gameObject.activeSelf)
		{
			text = game.practiceScoreLabels[0].text;
		}
		// A score of "0" is skipped, so a return to zero prints nothing, and the next score above
		// zero prints even if it equals the last one printed.
		if (text != lastPractice && text != "" && text != "0")
		{
			Print("practice score " + text);
		}
		lastPractice = text;
	}

	/// <summary>The colour-blind symbols under the score board's labels, as a game starts running.</summary>
	void ReportSymbols()
	{
		int symbols = 0;
		foreach (FreeForAllScoreLabel label in game.scoreBoard.GetComponentsInChildren<FreeForAllScoreLabel>(true))
		{
			symbols += label.colorblindSymbolParent.childCount;
		}
		if (symbols != lastSymbols)
		{
			Print("score board symbols: " + symbols);
		}
		lastSymbols = symbols;
	}

	void ReportFinal()
	{
		ScoreBoardFinalMessage final = game.scoreBoard.labelParent.finalMessage;
		string text = "";
		if (final.gameObject.activeInHierarchy && final.transform.localPosition.x < 10000)
		{
			text = final.winnerName.text + " / " + final.secondLine.text;
		}
		if (text != lastFinal && text != "")
		{
			Print("final message: " + text);
		}
		lastFinal = text;
	}

	public static string Scores()
	{
		StringBuilder s = new StringBuilder();
		// In a team mode the two team scores go first, then every player with the total and this
		// round's gain.
		if (GlobalData.CurrentModeIsTeamMode())
		{
			s.Append("team1 " + GlobalData.Team1.Score + ", team2 " + GlobalData.Team2.Score + "; ");
		}
		foreach (PlayerData p in GlobalData.getPlayers())
		{
			s.Append(Name(p) + " " + p.Score + " (+" + p.ScoreGainedThisRound + ") ");
		}
		return s.ToString().TrimEnd();
	}

	static string Names(List<PlayerData> players)
	{
		List<string> names = new List<string>();
		foreach (PlayerData p in players)
		{
			names.Add(Name(p));
		}
		return string.Join(", ", names);
	}

	public static string Name(PlayerData p)
	{
		// Numbers from 100 up are named by their offset, e.g. PlayerNumber 102 prints as "evil2".
		if (p.PlayerNumber >= 100)
		{
			return "evil" + (p.PlayerNumber - 100);
		}
		// In a team mode the colour name gets the team number in brackets, e.g. team 1 adds "[1]".
		return p.Color.getName() + (GlobalData.CurrentModeIsTeamMode() ? "[" + p.Team.TeamNumber + "]" : "");
	}
}
