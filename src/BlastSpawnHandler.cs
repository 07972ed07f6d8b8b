/*
 * Decides when and where blast objects appear in each game mode, taking inactive blasts from a
 * PrefabManager and placing them inside the level bounds. newGame turns the game mode and its
 * frequency setting into a set of flags. newRound clears the per-round counters. FixedUpdateCustom
 * is then called each step and takes one of three paths: celebration blasts after the match,
 * random blasts drawn with a per-step probability, or a queue of pending blasts fed by points and
 * by time without points. Goal, rain and always-one modes also spawn through public callbacks, and
 * the static Instance is set once customStart runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlastSpawnHandler : MonoBehaviour
{
	/// <summary>
	/// Source of blasts for spawnBlast and droppletExplosionInRainMode, which reuse its inactive
	/// objects; newRound deactivates them all. Only newGame sets it, so newGame must run before
	/// newRound or any spawn.
	/// </summary>
	private PrefabManager<BlastScript> blastManager;
	/// <summary>
	/// Area that spawned blasts are placed in, inset by blastDistanceToWall on every side.
	/// </summary>
	private Bounds levelBounds;
	public UniversalGameController gameController;
	/// <summary>
	/// Queued blasts come out one every five calls: the counter must exceed 3, so four calls raise
	/// it and the fifth spawns.
	/// </summary>
	private const int timeStepsBetweenSpawns = 3;

	/// <summary>
	/// newGame overwrites this for each mode, and uses float.MaxValue where random blasts are off.
	/// </summary>
	public float AverageSecondsBetweenBlasts = 14f;
	/// <summary>
	/// Once more than AverageSecondsBetweenBlasts pass without a random blast, this value replaces
	/// the average, but only if it is the smaller one.
	/// </summary>
	public float AverageSecondsBetweenBlastsAfterAverageValuePassed = 5f;
	public float secondsBeforeRandomBlastPossible = 5f;
	/// <summary>
	/// Seconds taken off the random-blast average for each dead player, e.g. two dead players at
	/// 0.4 turn 18 into 17.2.
	/// </summary>
	public float RandomAdjustmentPerDeadPlayer = 0.4f;
	public float endAnimationAverageSecondsBetweenBlast = 1f;
	public float endAnimationMaximumSecondsBetweenBlast = 1f;


	/// <summary>
	/// Minimum distance in world units between a random spawn position and the level bounds.
	/// </summary>
	private const int blastDistanceToWall = 50;
	/// <summary>
	/// Steps per second assumed when an average interval is turned into a per-step probability.
	/// </summary>
	private float PhysikFramesPerSecond = 50f;
	private int timeStepsSinceLastSpawn;
	/// <summary>
	/// Pending blasts; the queue path spawns while this is above zero, and spawnBlast lowers it by
	/// one.
	/// </summary>
	private int numberOfBlastsToSpawn;
	private int points;
	private float timeOfNoPoints;
	/// <summary>
	/// In practice modes this is indexed by the current player count, so it needs an entry at that
	/// index; the entry is the number of points that queues one blast.
	/// </summary>
	public List<int> pointsUntilSpawnDuringTraining = new List<int>();
	private int numberOfBlastsToSpawnInitially;
	private bool spawnBlastAfterTimeOfNoPoints;
	private float spawnBlastAfterXSecondsIfNoPoints;
	private bool rainMode;
	private bool goalMode;
	private bool blastLeftInGoalMode;
	private bool randomBlasts;
	private bool alwaysOne;
	private bool tutorialMode;
	private bool blastsActive = true;
	/// <summary>
	/// Both the celebration path and the random path check this cap before spawning.
	/// </summary>
	private const int maximumNumberOfBlastsAllowedAtOnce = 120;

	private static BlastSpawnHandler instance;
	public static BlastSpawnHandler Instance
	{
		get { return instance; }
	}
	
	private float timeSinceLastEndAnimationBlast;
	private float timeSinceLastRandomBlast;
	private bool endAnimation;

	public void customStart ()
	{
		// Instance stays null until this runs.
		instance = this;
	}

	public void newGame(PrefabManager<BlastScript> blastManager, Bounds levelBounds)
	{
		// Each branch sets every mode flag. RandomAdjustmentPerDeadPlayer and
		// secondsBeforeRandomBlastPossible are set only by the frequency branches and otherwise
		// keep earlier values.
		if (GlobalData.GameMode == GameMode.ArenaTeamPlay || GlobalData.GameMode == GameMode.ArenaPlay)
		{
			numberOfBlastsToSpawnInitially = 0;
			spawnBlastAfterTimeOfNoPoints = true;
			spawnBlastAfterXSecondsIfNoPoints = 10f;
			goalMode = false;
			rainMode = false;
			tutorialMode = false;
			randomBlasts = true;
			bool activateBlasts = true;
			bool alwaysOneBlast = false;
			float newAverageSecondsBetweenBlasts;
			// Standard, More and Masses give 18, 9 and 4 seconds. None turns blasts off. alwaysOne
			// disables random blasts and keeps a single blast alive. Any other setting falls back
			// to 30 seconds with no dead-player adjustment.
			if (ArenaBlastFrequencyDataController.BlastFrequency == BlastFrequencyModification.standard)
			{
				newAverageSecondsBetweenBlasts = 18f;
				RandomAdjustmentPerDeadPlayer = 0.4f;
				secondsBeforeRandomBlastPossible = 5f;
			}
			else if (ArenaBlastFrequencyDataController.BlastFrequency == BlastFrequencyModification.None)
			{
				newAverageSecondsBetweenBlasts = float.MaxValue;
				activateBlasts = false;
			}
			else if (ArenaBlastFrequencyDataController.BlastFrequency == BlastFrequencyModification.More)
			{
				newAverageSecondsBetweenBlasts = 9f;
				RandomAdjustmentPerDeadPlayer = 0.2f;
				secondsBeforeRandomBlastPossible = 2.5f;
			}
			else if (ArenaBlastFrequencyDataController.BlastFrequency == BlastFrequencyModification.Masses)
			{
				newAverageSecondsBetweenBlasts = 4f;
				RandomAdjustmentPerDeadPlayer = 0.1f;
				secondsBeforeRandomBlastPossible = 1f;
			}
			else if (ArenaBlastFrequencyDataController.BlastFrequency == BlastFrequencyModification.alwaysOne)
			{
				alwaysOneBlast = true;//only one blast at a time
				newAverageSecondsBetweenBlasts = 15f;
				randomBlasts = false;
			}
			else
			{
				newAverageSecondsBetweenBlasts = 30f;
				RandomAdjustmentPerDeadPlayer = 0f;
				secondsBeforeRandomBlastPossible = 5f;
			}
			AverageSecondsBetweenBlasts = newAverageSecondsBetweenBlasts;
			blastsActive = activateBlasts;
			alwaysOne = alwaysOneBlast;
		}
		else if (GlobalData.GameMode == GameMode.ArenaPractice)
		{
			numberOfBlastsToSpawnInitially = 0;
			spawnBlastAfterTimeOfNoPoints = false;
			spawnBlastAfterXSecondsIfNoPoints = 10f;
			goalMode = false;
			rainMode = false;
			tutorialMode = false;
			randomBlasts = false;
			bool activateBlasts = true;
			bool alwaysOneBlast = false;
			// There are no random or timed blasts here, so blasts come only from points through
			// addPoint and pointsUntilSpawnDuringTraining.
			float newAverageSecondsBetweenBlasts = float.MaxValue;

			AverageSecondsBetweenBlasts = newAverageSecondsBetweenBlasts;
			blastsActive = activateBlasts;
			alwaysOne = alwaysOneBlast;
		}
		else if (GlobalData.GameMode == GameMode.TrailsPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
		{
			numberOfBlastsToSpawnInitially = 0;
			spawnBlastAfterTimeOfNoPoints = true;
			spawnBlastAfterXSecondsIfNoPoints = 10f;
			goalMode = false;
			rainMode = false;
			tutorialMode = false;
			randomBlasts = true;
			bool activateBlasts = true;
			bool alwaysOneBlast = false;
			float newAverageSecondsBetweenBlasts;
			// Uses the same scheme as the arena branch with 15, 7.5 and 3 seconds.
			if (TrailsBlastFrequencyDataController.BlastFrequency == BlastFrequencyModification.standard)
			{
				newAverageSecondsBetweenBlasts = 15f;
				RandomAdjustmentPerDeadPlayer = 0.4f;
				secondsBeforeRandomBlastPossible = 5f;
			}
			else if (TrailsBlastFrequencyDataController.BlastFrequency == BlastFrequencyModification.None)
			{
				newAverageSecondsBetweenBlasts = float.MaxValue;
				activateBlasts = false;
			}
			else if (TrailsBlastFrequencyDataController.BlastFrequency == BlastFrequencyModification.More)
			{
				newAverageSecondsBetweenBlasts = 7.5f;
				RandomAdjustmentPerDeadPlayer = 0.2f;
				secondsBeforeRandomBlastPossible = 2.5f;
			}
			else if (TrailsBlastFrequencyDataController.BlastFrequency == BlastFrequencyModification.Masses)
			{
				newAverageSecondsBetweenBlasts = 3f;
				RandomAdjustmentPerDeadPlayer = 0.1f;
				secondsBeforeRandomBlastPossible = 1f;
			}
			else if (TrailsBlastFrequencyDataController.BlastFrequency == BlastFrequencyModification.alwaysOne)
			{
				alwaysOneBlast = true;//only one blast at a time
				newAverageSecondsBetweenBlasts = 15f;
				randomBlasts = false;
			}
			else
			{
				newAverageSecondsBetweenBlasts = 30f;
				RandomAdjustmentPerDeadPlayer = 0f;
				secondsBeforeRandomBlastPossible = 5f;
			}
			AverageSecondsBetweenBlasts = newAverageSecondsBetweenBlasts;
			blastsActive = activateBlasts;
			alwaysOne = alwaysOneBlast;
		}
		else if (GlobalData.GameMode == GameMode.TrailsPractice)
		{
			numberOfBlastsToSpawnInitially = 0;
			spawnBlastAfterTimeOfNoPoints = false;
			spawnBlastAfterXSecondsIfNoPoints = 10f;
			goalMode = false;
			rainMode = false;
			tutorialMode = false;
			randomBlasts = false;
			bool activateBlasts = true;
			bool alwaysOneBlast = false;
			float newAverageSecondsBetweenBlasts = float.MaxValue;
			AverageSecondsBetweenBlasts = newAverageSecondsBetweenBlasts;
			blastsActive = activateBlasts;
			alwaysOne = alwaysOneBlast;
		}
		else if(GlobalData.GameMode == GameMode.RainPlay)
		{
			numberOfBlastsToSpawnInitially = 0;
			spawnBlastAfterTimeOfNoPoints = false;
			spawnBlastAfterXSecondsIfNoPoints = 15f;
			goalMode = false;
			rainMode = true;
			tutorialMode = false;
			randomBlasts = false;
			// Scheduled spawning is off, and blasts appear only through
			// droppletExplosionInRainMode.
			AverageSecondsBetweenBlasts = float.MaxValue;
			blastsActive = false;
			alwaysOne = false;
		}
		else if (GlobalData.GameMode == GameMode.RainPractice)
		{
			numberOfBlastsToSpawnInitially = 0;
			spawnBlastAfterTimeOfNoPoints = false;
			spawnBlastAfterXSecondsIfNoPoints = 15f;
			goalMode = false;
			rainMode = true;
			tutorialMode = false;
			randomBlasts = false;
			AverageSecondsBetweenBlasts = float.MaxValue;
			blastsActive = false;
			alwaysOne = false;
		}
		else if (GlobalData.GameMode == GameMode.GoalPlay)
		{
			numberOfBlastsToSpawnInitially = 0;
			spawnBlastAfterTimeOfNoPoints = false;
			spawnBlastAfterXSecondsIfNoPoints = 1f;
			// Goal blasts are queued one at a time by spawnedDroppletInGoalMode and placed at the
			// centre; only the None setting turns them off.
			goalMode = true;
			rainMode = false;
			tutorialMode = false;
			randomBlasts = false;
			bool activateBlasts = true;
			bool alwaysOneBlast = false;
			float newAverageSecondsBetweenBlasts = float.MaxValue;
			if (GoalZentralBlastDataController.BlastFrequency == BlastFrequencyModification.None)
			{
				newAverageSecondsBetweenBlasts = float.MaxValue;
				activateBlasts = false;
			}
			AverageSecondsBetweenBlasts = newAverageSecondsBetweenBlasts;
			blastsActive = activateBlasts;
			alwaysOne = alwaysOneBlast;
		}
		else if (GlobalData.GameMode == GameMode.Tutorial)
		{
			numberOfBlastsToSpawnInitially = 0;
			spawnBlastAfterTimeOfNoPoints = false;
			spawnBlastAfterXSecondsIfNoPoints = 1f;
			goalMode = false;
			rainMode = false;
			tutorialMode = true;
			randomBlasts = false;
			bool activateBlasts = false;
			bool alwaysOneBlast = false;
			float newAverageSecondsBetweenBlasts = float.MaxValue;
			AverageSecondsBetweenBlasts = newAverageSecondsBetweenBlasts;
			blastsActive = activateBlasts;
			alwaysOne = alwaysOneBlast;
		}
		else
		{//goalmode current
			// Any other mode is set up like GoalPlay, but blasts are always active.
			numberOfBlastsToSpawnInitially = 0;
			spawnBlastAfterTimeOfNoPoints = false;
			spawnBlastAfterXSecondsIfNoPoints = 1f;
			goalMode = true;
			rainMode = false;
			tutorialMode = false;
			randomBlasts = false;
			bool activateBlasts = true;
			bool alwaysOneBlast = false;
			
			float newAverageSecondsBetweenBlasts = float.MaxValue;
			
			AverageSecondsBetweenBlasts = newAverageSecondsBetweenBlasts;
			blastsActive = activateBlasts;
			alwaysOne = alwaysOneBlast;
		}
		this.blastManager = blastManager;
		this.levelBounds = levelBounds;
		// Clears any queue left from the last game; setting endAnimation to false ends the
		// celebration.
		numberOfBlastsToSpawn = 0;
		endAnimation = false;

	}

	public void newRound()
	{
		// Removes the previous round's blasts before the counters restart.
		blastManager.deactivateAllObjects();
		timeStepsSinceLastSpawn = 0;
		points = 0;
		timeOfNoPoints = 0f;
		numberOfBlastsToSpawn = numberOfBlastsToSpawnInitially;
		blastLeftInGoalMode = false;
		timeSinceLastRandomBlast = 0;


		// In always-one mode the round opens with one blast; BlastFinishedExplodingInGame supplies
		// each later one.
		if (alwaysOne)
		{
			spawnBlast();
		}
	}

	public void addPoint()
	{
		points++;
		// Scoring restarts the no-points timer used by the queue path.
		timeOfNoPoints = 0f;
		int pointsUntilSpawn;
		switch (GlobalData.GameMode)
		{
		case GameMode.ArenaPractice:
			pointsUntilSpawn = pointsUntilSpawnDuringTraining [GlobalData.getCurrentNumberOfPlayers ()];
			break;
		case GameMode.TrailsPractice:
			pointsUntilSpawn = pointsUntilSpawnDuringTraining [GlobalData.getCurrentNumberOfPlayers ()];
			break;
		default:
			// Outside practice modes, points never queue a blast.
			pointsUntilSpawn = int.MaxValue;
			break;
		}
		// Example: with an entry of 3, every third point queues one blast and resets the tally.
		// Always-one mode ignores points.
		if (points >= pointsUntilSpawn && !alwaysOne)
		{
			numberOfBlastsToSpawn++;
			points = 0;
		}
	}
	
	public void FixedUpdateCustom()
	{
		// The celebration path comes first and ignores game state and blastsActive.
		if (endAnimation)
		{
			timeSinceLastEndAnimationBlast += Time.deltaTime;
			if (GlobalPrefabManager.getBlastManager().getNumberOfActiveObjects() < maximumNumberOfBlastsAllowedAtOnce)
			{
				// Forces a blast once the maximum gap is exceeded, whatever the random draw gives.
				if (timeSinceLastEndAnimationBlast > endAnimationMaximumSecondsBetweenBlast)
				{
					spawnBlast ();
					timeSinceLastEndAnimationBlast = 0f;
				}
				else
				{
					// probability here has to be so high, that is might be smaller than 1
					float amountOfStepsOfPhysicsPerSecond = 1 / 0.02f;

					// At 50 steps per second and a 1 second average this gives 1/50 per step, or
					// about one blast per second.
					float probability = 1.0f / (endAnimationAverageSecondsBetweenBlast*amountOfStepsOfPhysicsPerSecond);
					if (Random.value < probability)
					{
						spawnBlast ();
						timeSinceLastEndAnimationBlast = 0f;
					}
				}
			}
		}
		else if ((randomBlasts) && blastsActive)
		{
			// Random blasts run during play and on both scoreboard states.
			if (gameController.gamestate == UniversalGameController.Gamestate.running || gameController.gamestate == UniversalGameController.Gamestate.scoreBoard || gameController.gamestate == UniversalGameController.Gamestate.scoreboardWaitingForCountdown)
			{
				if (GlobalPrefabManager.getBlastManager().getNumberOfActiveObjects() < maximumNumberOfBlastsAllowedAtOnce)
				{
					// No random blast comes before the round clock passes the start delay, e.g. 5
					// seconds in standard arena.
					if (UniversalGameController.roundTimePassed > secondsBeforeRandomBlastPossible)
					{
						timeSinceLastRandomBlast += Time.deltaTime;
						// Example: an average of 18 with three dead players at 0.4 gives 16.8
						// seconds.
						float timeToUseForRandomBlast = AverageSecondsBetweenBlasts - (gameController.getNumberOfDeadPlayers () * RandomAdjustmentPerDeadPlayer);
						if (timeSinceLastRandomBlast > AverageSecondsBetweenBlasts && AverageSecondsBetweenBlastsAfterAverageValuePassed < AverageSecondsBetweenBlasts)
						{
							timeToUseForRandomBlast = AverageSecondsBetweenBlastsAfterAverageValuePassed;
						}

						// probability here has to be so high, that is might be smaller than 1
						float probability = 1.0f / (timeToUseForRandomBlast*PhysikFramesPerSecond);
						// The per-step probability is 1/(seconds × 50), e.g. 1/900 for 18 seconds,
						// so blasts arrive that many seconds apart on average.
						if (Random.value < probability)
						{
							spawnBlast ();
							timeSinceLastRandomBlast = 0f;
						}
					}
				}
			}
		}
		else if ((ModeNeverUsesBlasts() == false) && (blastsActive))
		{
			// This path is reached only when the random path is not taken, so modes with random
			// blasts active never use the queue.
			if (numberOfBlastsToSpawn > 0)
			{
				if (timeStepsSinceLastSpawn > timeStepsBetweenSpawns)
				{
					spawnBlast();
				}
				else
				{
					timeStepsSinceLastSpawn++;
				}
			}
			
			// Each time more than the threshold passes without a point, one blast is queued and
			// the timer restarts.
			if (spawnBlastAfterTimeOfNoPoints && !alwaysOne)
			{
				if (timeOfNoPoints > spawnBlastAfterXSecondsIfNoPoints)
				{
					numberOfBlastsToSpawn++;
					timeOfNoPoints = 0f;
				}
				else
				{
					timeOfNoPoints += Time.deltaTime;
				}
			}
		}
	}
	
	private bool ModeNeverUsesBlasts()
	{
		// True in rain and tutorial modes.
		return rainMode || tutorialMode;
	}

	public void SpawnRandomBlastsForEndAnimation(ScoreBoardFinalMessage.FinalAnimationType animationType)
	{
		// Only these final animations start the celebration. It runs until the next newGame.
		if (animationType == ScoreBoardFinalMessage.FinalAnimationType.TeamEnd ||
			animationType == ScoreBoardFinalMessage.FinalAnimationType.VersusEnd)
		{
			endAnimation = true;
			// The large start value makes the first FixedUpdateCustom exceed the maximum gap and
			// spawn at once.
			timeSinceLastEndAnimationBlast = 50000f;
		}
	}
	
	private void spawnBlast()
	{
		BlastScript blastToReuse = blastManager.getInactiveObjectScript();
		float blastXPos;
		// Y lies between the bounds inset by 50 units.
		float blastYPos = Random.Range(levelBounds.min.y + blastDistanceToWall, levelBounds.max.y - blastDistanceToWall);
		
		// In rain and tutorial modes outside the celebration, blasts sit on the centre line x = 0.
		if (ModeNeverUsesBlasts() && !endAnimation)
		{
			blastXPos = 0f;
		}
		else
		{
			blastXPos = Random.Range(levelBounds.min.x + blastDistanceToWall, levelBounds.max.x - blastDistanceToWall);
		}
		
		// Goal mode puts the blast at the centre and marks it as waiting.
		// spawnedDroppletInGoalMode then queues no other blast until activatedBlastInGoalMode
		// clears the mark.
		if (goalMode && !endAnimation)
		{
			blastXPos = 0f;
			blastYPos = 0f;
			blastLeftInGoalMode = true;
		}
		
		// Keeps the reused object's own z.
		blastToReuse.transform.position = new Vector3 (blastXPos, blastYPos, blastToReuse.transform.position.z);
		timeStepsSinceLastSpawn = 0;
		// The count drops here even when the random, celebration or always-one paths made the
		// spawn.
		numberOfBlastsToSpawn--;

		// Celebration blasts explode at once in a random color; other blasts are passed to
		// AudioManager.BlastSpawning.
		if (endAnimation)
		{
			blastToReuse.ExplodeWithRandomColor ();
		}
		else
		{
			AudioManager.Instance.BlastSpawning (blastToReuse);
		}
	}
	
	public void spawnedDroppletInGoalMode()
	{
		// Queues exactly one blast, and only if none waits at the centre and none is pending.
		if (blastLeftInGoalMode == false && numberOfBlastsToSpawn == 0)
		{
			numberOfBlastsToSpawn = 1;
		}
	}
	
	public void activatedBlastInGoalMode()
	{
		blastLeftInGoalMode = false;
	}
	
	public void droppletExplosionInRainMode(Collision collision, TeamInGame team)
	{
		// The blast is placed at the first contact, so the collision needs at least one contact,
		// and it then explodes for the given team.
		Vector3 collisionPoint = collision.contacts[0].point;
		BlastScript blastToReuse = blastManager.getInactiveObjectScript ();
		blastToReuse.transform.position = new Vector3 (collisionPoint.x, collisionPoint.y, blastToReuse.transform.position.z);
		blastToReuse.startExplosionInRainMode (team);
	}

	internal void BlastFinishedExplodingInGame()
	{
		// In always-one mode each finished blast is replaced at once.
		if (alwaysOne)
			spawnBlast ();
	}
}
