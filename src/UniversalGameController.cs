/*
 * Runs one match inside Unity, from per-mode setup through countdown, play, scoring and the
 * scoreboard. setupGame turns the chosen GlobalData game mode into boolean rule flags and pulls
 * avatars, ink droplets and blasts from pooled managers. newRound resets the per-round counters
 * and puts avatars into circling start formations. FixedUpdate moves the 3-second start countdown
 * forward, ticks avatars and spawners, awards survival points and calls endRoundAndShowScoreboard
 * when the mode's end condition is met. endRoundAndShowScoreboard scores the round, stores
 * practice highscores, checks win rules and achievements and passes the result to the scoreboard.
 * Callbacks from avatars, droplets and walls feed the shared counters, and customStart must run
 * before setupGame, which must run before startGame.
 */
using System;
using System.Collections.Generic;
using rails;
using UnityEngine;

public class UniversalGameController : MonoBehaviour
{
    /// <summary>
    /// Seconds of actual play in the current round. FixedUpdate adds to it only while gamestate is
    /// running, and setupGame, newRound and StartActualGameAfterCountdownHasFinished reset it to 0.
    /// It is static, so other code can read it without the instance.
    /// </summary>
    public static float roundTimePassed = 0;
    /// <summary>
    /// respawning is the pre-round countdown phase, while scoreBoard follows a finished round.
    /// scoreboardWaitingForCountdown waits timeUntilNewRound seconds before FixedUpdate calls
    /// newRound. restartingAfterPauseWithCountdown is the resume countdown that Update drives.
    /// </summary>
    public enum Gamestate
    {
        running,
        paused,
        scoreBoard,
        scoreboardWaitingForCountdown,
        respawning,
        restartingAfterPauseWithCountdown,
        restartingAfterPauseNoCountdown
    }

    /// <summary>
    /// WaitingForPlayerSpawning is entered when the spawn handler reports that all scheduled
    /// spheres have spawned. WaitingForNextStageTransition is entered when the last removable
    /// tutorial droplet is deactivated. FixedUpdate leaves each of these states after its own
    /// delay.
    /// </summary>
    private enum TutorialAdvancementState
    {
        Idle,
        WaitingForPlayerSpawning,
        WaitingForNextStageTransition
    }

    /// <summary>
    /// Starts as paused and setupGame puts it back to paused. FixedUpdate, Update, the pause
    /// callbacks and RoundIsDecided all branch on it.
    /// </summary>
    public Gamestate gamestate = Gamestate.paused;

    /// <summary>
    /// The declaration order is not the play order. GotoNextTutorialStage advances
    /// automaticVictoryOnlyMoveForward, then onlyJumps, onlyCircles, circlesAndJumps01 and finally
    /// circlesAndJumps02, which ends the tutorial with the victory message.
    /// </summary>
    public enum TutorialControlsPhase
    {
        notStarted,
        automaticVictoryOnlyMoveForward,
        onlyCircles,
        circlesAndJumps01,
        circlesAndJumps02,
        onlyJumps
    }

    /// <summary>
    /// This value survives across setupGame calls, so each tutorial stage starts in the phase the
    /// previous stage advanced to. It returns to the first phase only when a restart has been
    /// scheduled.
    /// </summary>
    private TutorialControlsPhase tutorialControlsPhase = TutorialControlsPhase.notStarted;
    /// <summary>
    /// The phase 1 and phase 2 top and bottom transforms mark the ends of a vertical line.
    /// SpawnAllPlayersOnPlayfieldSide spaces the players evenly along it and starts them moving in
    /// +x.
    /// </summary>
    public Transform tutorialPhase2TopStartPosition;
    public Transform tutorialPhase2BottomStartPosition;
    public Transform tutorialPhase1TopStartPosition;
    public Transform tutorialPhase1BottomStartPosition;
    /// <summary>
    /// Used by the fallback placement branch for any phase not handled above. That branch indexes
    /// entries 0 through 8, so the list needs at least nine transforms.
    /// </summary>
    public List<Transform> tutorialPhase3StartPositions = new List<Transform>();
    /// <summary>
    /// The circle-phase lists are indexed by avatar number, so each list needs at least as many
    /// entries as there are avatars. Whether the even or uneven list is used depends on the parity
    /// of the avatar count.
    /// </summary>
    public List<Transform> tutorialCirclesOnlyStartPositionsEven = new List<Transform>();
    public List<Transform> tutorialCirclesOnlyStartPositionsUneven = new List<Transform>();
    public List<Transform> tutorialCircles02StartPositionsEven = new List<Transform>();
    public List<Transform> tutorialCircles02StartPositionsUneven = new List<Transform>();
    // === timing variables ===
    private float tutorial_timeOfLastSphereSpawn = 0;
    /// <summary>
    /// FixedUpdate waits this many seconds after the last sphere spawn before it releases the
    /// players in the tutorial.
    /// </summary>
    float tutorial_delayBetweenLastSphereAndFirstPlayerSpawned = 1f;

    /// <summary>
    /// Set when the last removable droplet disappears. After
    /// tutorial_delayBetweenLastSphereRemovedAndNextRoundTransition (0.9 s), FixedUpdate calls
    /// GotoNextTutorialStage.
    /// </summary>
    private float tutorial_timeOfLastPlayerSphereRemoval = 0;
    float tutorial_delayBetweenLastSphereRemovedAndNextRoundTransition = 0.9f;
    /// <summary>
    /// Passed to the final hint text fader when the last tutorial phase is won.
    /// </summary>
    public float tutorial_durationFinalHintTextFade = 0.8f;

    /// <summary>
    /// Set by SheduleTutorialRestart and consumed by the next setupGame, which resets the phase to
    /// the first one. SetTutorialControlsPhase clears it, so an explicitly chosen phase wins over a
    /// pending restart.
    /// </summary>
    private bool tutorialRestartSheduled = false;
    /// <summary>
    /// Set when GotoNextTutorialStage hands control to the menu. RoundIsDecided reads it, and
    /// setupGame clears it.
    /// </summary>
    private bool tutorialTransitionToNextRoundHasStarted = false;

    private TutorialAdvancementState tutorialAdvancementState = TutorialAdvancementState.Idle;

    /// <summary>
    /// customStart fills this list. setupGame hides every entry, then shows only the text for the
    /// current phase.
    /// </summary>
    private List<GameObject> tutorialTexts = new List<GameObject>();
    public GameObject TutorialTextAutomaticVictory;
    public GameObject TutorialTextOnlyJumps;
    public GameObject TutorialTextOnlyCircles;
    public GameObject TutorialTextCirclesAndJumps01;
    public GameObject TutorialTextCirclesAndJumps02;
    public FadeDynamicText TutorialTextCirclesAndJumps02Fader;
    /// <summary>
    /// The center leader gathers all avatars when teams share the field. The left and right leaders
    /// are used when differentSidesForTeams is set, with team 1 on the left and team 2 or the evil
    /// avatars on the right.
    /// </summary>
    public CircleLeader avatarCircleLeaderCenter;
    public CircleLeader avatarCircleLeaderLeft;
    public CircleLeader avatarCircleLeaderRight;
    /// <summary>
    /// Taken from GlobalData in setupGame. getNumberOfDeadPlayers compares its count with the
    /// active avatar count.
    /// </summary>
    private List<PlayerData> players;

    /// <summary>
    /// These two pool managers are only assigned in setupGame, yet Update and FixedUpdate
    /// dereference them every frame. setupGame must therefore have run before this component ticks.
    /// </summary>
    protected PrefabManager<InkDroppletScript> inkDroppletManager;
    protected PrefabManager<BlastScript> blastManager;

    /// <summary>
    /// avatarManager hands out one avatar per player color. evilAvatarManager supplies the black
    /// opponents that practice, rain and tutorial modes use.
    /// </summary>
    protected PlayerAvatarManager avatarManager;
    protected PlayerAvatarManager evilAvatarManager;

    /// <summary>
    /// Holds one avatar per human player and is rebuilt in setupGame. newRound shuffles it outside
    /// tutorial mode, and endRoundAndShowScoreboard sorts it in the versus modes. The field
    /// initializer may use the constant declared below because constants are compile-time values.
    /// </summary>
    public List<PlayerAvatarScript> playerAvatars = new List<PlayerAvatarScript>(avatarListInitializationLength);
    private const int avatarListInitializationLength = 24;
    /// <summary>
    /// Copied from playerAvatars at the start of each round. Avatars leave it through
    /// playerTurnedInactive, and evil avatars are never part of it. Only these avatars receive
    /// FixedUpdateCustom, and the round-end checks count them.
    /// </summary>
    protected List<PlayerAvatarScript> activeAvatars = new List<PlayerAvatarScript>(24);
    /// <summary>
    /// Avatars that have died and disappeared this round. Update still calls UpdateCustom on them,
    /// but FixedUpdate does not tick them.
    /// </summary>
    public List<PlayerAvatarScript> inactiveAvatars = new List<PlayerAvatarScript>(24);
    public List<PlayerAvatarScript> evilAvatars = new List<PlayerAvatarScript>(24);
    public RainPointWallManager rainPointWallManager;


    public InkDroppletSpawnHandler inkDroppletSpawnHandler;
    public BlastSpawnHandler blastSpawnHandler;

    /// <summary>
    /// Stays false until the first newRound. Until then, FixedUpdate does not tick avatars and the
    /// end checks do not call endRoundAndShowScoreboard.
    /// </summary>
    private bool firstRoundStarted = false;
    private Teams teamRoundWinner = Teams.none;
    /// <summary>
    /// Set by allPointWallsGoneForTeam. FixedUpdate consumes it while running by ending the round
    /// and clearing it. A second wall event before that happens turns the result into a draw.
    /// </summary>
    private bool teamRoundWinnerDeterminedThisFrameFromOutsideEvent = false;
    /// <summary>
    /// Counts deaths since the last FixedUpdate. In individual-survivor modes, every living active
    /// avatar gains this many points and then the counter resets. For example, if two avatars die
    /// in one frame, each survivor gets +2.
    /// </summary>
    private int playersDiedThisFrameAndShouldAwardPointsForOthers = 0;
    /// <summary>
    /// Makes sure updateScoreLabelsWithoutShowingScoreboard runs at most once per round, when the
    /// round first becomes decided.
    /// </summary>
    private bool versusScoreBoardUpdatedThisRound = false;

    /// <summary>
    /// Counts avatars that finished disappearing. Its running value is passed to the ink droplet
    /// spawn handler on each disappearance.
    /// </summary>
    private int playersDiedAndDisappearedThisRound = 0;
    /// <summary>
    /// Counts avatars that began dying. RoundIsDecided, PlayersLeftAlive and the last-to-die
    /// tracking all read it.
    /// </summary>
    private int playersDiedAndStartedDisappearingThisRound = 0;
    /// <summary>
    /// The death-sound counters let PlayerDiedAndAvatarStartDisappearing play the round-ending
    /// sound on the death whose number equals playerDeathSoundsUntilFinal.
    /// </summary>
    private int playerDeathSoundsPlayedThisRound = 0;
    private int playerDeathSoundsUntilFinal = 0;

    private Bounds levelBounds;
    /// <summary>
    /// timeUntilNewRound is the delay given to startCountdownForNewRound.
    /// timePassedWaitingForNewRound counts up toward it in FixedUpdate.
    /// </summary>
    private float timeUntilNewRound = 0;
    private float timePassedWaitingForNewRound = 0;

    public DynamicText startCountdownLabel;
    public DynamicTextAddon startCountdownLabelAddon;
    /// <summary>
    /// setupGameStartCounter creates the left and right counters by cloning the center label. The
    /// rain modes use them, one per side.
    /// </summary>
    private DynamicTextAddon leftCountdownLabelAddon;
    private DynamicTextAddon rightCountdownLabelAddon;
    /// <summary>
    /// setupGame refills this list in step with currentlyUsedCountdownScripts. Several loops index
    /// the scripts by the label count, so the two lists must stay the same length and in the same
    /// order.
    /// </summary>
    private List<DynamicTextAddon> currentlyUsedCountdownLabels = new List<DynamicTextAddon>();

    public StartCounterDynamic startCountdownScript;
    private List<StartCounterDynamic> startCountdownScripts;
    private StartCounterDynamic leftCountdownScript;
    private StartCounterDynamic rightCountdownScript;
    private List<StartCounterDynamic> currentlyUsedCountdownScripts = new List<StartCounterDynamic>();
    /// <summary>
    /// The start countdown steps 3, 2, 1 based on spawnTimePassed and is reset to 3 by newRound and
    /// by PauseScreenDisappearing.
    /// </summary>
    private int startCountdownValue = 0;
    /// <summary>
    /// Seconds left in the resume-after-pause countdown. It starts one above
    /// countdownPauseResumeStartValue, and Update lowers it by real time.
    /// </summary>
    private float currentCountdownPauseResume = 0f;
    public int countdownPauseResumeStartValue = 3;
    public ScoreBoard scoreBoard;
    public bool mayCountDown = false;

    public GameObject PauseGui;
    public GameObject pauseButton;

    public SteamStatsAndAchievements steamStatsAndAchievements;

    /// <summary>
    /// IsAnyModificationActive picks one of these option collections per play mode. Any option that
    /// is not at its standard setting counts as a modification.
    /// </summary>
    public OptionCirclerCollection arenaOptionCirclers;
    public OptionCirclerCollection trailsOptionCirclers;
    public OptionCirclerCollection rainOptionCirclers;
    public OptionCirclerCollection multiballOptionCirclers;


    /// <summary>
    /// The team-effort achievement needs at least this many activated ink droplets when the first
    /// avatar of the round disappears.
    /// </summary>
    private int numberOfActivatedDroppletsToAwardTeamEffort = 50;
    public List<DynamicText> practiceScoreLabels = new List<DynamicText>();
    /// <summary>
    /// practiceScoreLabelsInUse enables the practice labels. finalPracticeScoreAlreadySetThisRound
    /// freezes them once the round has ended or a wall event has fixed the score.
    /// </summary>
    private bool practiceScoreLabelsInUse = false;
    private bool finalPracticeScoreAlreadySetThisRound = false;
    /// <summary>
    /// A snapshot of GlobalData.GameMode taken in setupGame. Several methods read
    /// GlobalData.GameMode directly instead.
    /// </summary>
    private GameMode currentGameMode;
    protected bool evilAvatarsNeeded;
    protected int numberOfEvilAvatars;
    /// <summary>
    /// Three scoring styles that setupGame selects per mode. A team end goal gives each member of
    /// the winning team +1. Individual survivors gain a point for every other player's death. Team
    /// survivors score one point for the team that outlives the other.
    /// </summary>
    private bool scoredAsTeamReachingSpecificEndGoal = false;
    private bool scoredAsIndividualSurvivors = false;
    private bool scoredAsTeamSurvivors = false;
    /// <summary>
    /// Game time at round start. finalTime is measured from it when time is the highscore.
    /// </summary>
    protected float roundStartTime;
    /// <summary>
    /// Time spent in the respawning state. FixedUpdate drives the start countdown from it, and
    /// PauseScreenDisappearing resets it to restart the countdown.
    /// </summary>
    protected float spawnTimePassed;
    protected float finalTime;
    /// <summary>
    /// Practice highscore selectors. Exactly one is true in ArenaPractice, TrailsPractice,
    /// RainPractice and GoalPractice, and that one decides what is copied into every player's Score
    /// when the round ends.
    /// </summary>
    protected bool timeIsHighScore = false;
    private bool activatedDroppletsIsHighScore = false;
    private int droppletsActivatedThisRound = 0;
    private bool lengthOfTailsIsScore = false;
    private int lengthOfTailsMaxThisRound = 0;
    public List<int> startLengthsOfTrailsStartingAtZeroPlayers = new List<int>();
    private int startLengthOfTrailsTail = 0;
    private bool footballMode = true;
    /// <summary>
    /// FixedUpdate ends the round once the active avatar count is at or below this value and at
    /// least one avatar has left. ArenaPlay uses 1, so the last survivor ends the round. A negative
    /// value can never be reached, so those modes end through team or wall logic instead.
    /// </summary>
    protected int numberOfPlayersToEndRound;
    private bool differentSidesForTeams = false;
    private bool rainPointWallsPresent = false;
    public GoalWallManager goalWallManager;
    private bool goalsAreHighScore = false;
    private int goalsScoredInTraining = 0;
    /// <summary>
    /// When a finished game allows kills, the players' color scores are updated.
    /// </summary>
    private bool killsPossible = true;
    /// <summary>
    /// Set only when the count of avatars that started dying equals the avatar count, which makes
    /// it the final one of the round. newRound clears it.
    /// </summary>
    private static PlayerAvatarScript lastPlayerToDieThisRound = null;
    public static bool endTrainingAfterFirstDeath;

    /// <summary>
    /// Read-only access to the final avatar to die this round. It is null until every avatar has
    /// started dying.
    /// </summary>
    public static PlayerAvatarScript LastPlayerToDieThisRound { get { return lastPlayerToDieThisRound; } }

    /// <summary>
    /// Registered in customStart. The static Instance returns null before that call.
    /// </summary>
    private static UniversalGameController instance;

    public TeachPlayerToPauseByTouch teachPlayerToPauseByTouch;
    public NoTochscreenBackground noTouchscreenBackground;

    public static UniversalGameController Instance { get { return UniversalGameController.instance; } }

    /// <summary>
    /// One-time wiring that must happen before setupGame, because setupGame iterates the countdown
    /// scripts built by setupGameStartCounter. It also registers the static instance and
    /// initializes both spawn handlers.
    /// </summary>
    public void customStart()
    {
        tutorialTexts = new List<GameObject>();
        tutorialTexts.Add(TutorialTextAutomaticVictory);
        tutorialTexts.Add(TutorialTextOnlyJumps);
        tutorialTexts.Add(TutorialTextOnlyCircles);
        tutorialTexts.Add(TutorialTextCirclesAndJumps01);
        tutorialTexts.Add(TutorialTextCirclesAndJumps02);
        instance = this;
        inkDroppletSpawnHandler.customStart();
        blastSpawnHandler.customStart();
        setupGameStartCounter();
    }

    /// <summary>
    /// Makes two clones of the center countdown label and colors them with team colors 0 and 1.
    /// They become the left and right counters, and all three counters are collected and hidden.
    /// The current team color list therefore needs at least two entries.
    /// </summary>
    private void setupGameStartCounter()
    {
        List<ColorContainer> teamColorsContent = GlobalColors.getCurrentTeamColorsCopy();

        GameObject CounterLabel;

        {

            // The clone is reparented and given the template's local scale and position, so it
            // starts at the same size and place as the center label.
            CounterLabel = GameObject.Instantiate(startCountdownLabel.gameObject);

            CounterLabel.transform.parent = startCountdownLabel.transform.parent;
            CounterLabel.transform.localScale = startCountdownLabel.transform.localScale;
            CounterLabel.transform.localPosition = startCountdownLabel.transform.localPosition;

            leftCountdownLabelAddon = CounterLabel.GetComponent<DynamicTextAddon>();
            leftCountdownLabelAddon.setColor(teamColorsContent[0].Color);
        }
        {

            CounterLabel = GameObject.Instantiate(startCountdownLabel.gameObject);

            CounterLabel.transform.parent = startCountdownLabel.transform.parent;
            CounterLabel.transform.localScale = startCountdownLabel.transform.localScale;
            CounterLabel.transform.localPosition = startCountdownLabel.transform.localPosition;

            rightCountdownLabelAddon = CounterLabel.GetComponent<DynamicTextAddon>();
            rightCountdownLabelAddon.setColor(teamColorsContent[1].Color);
        }

        // After the center script is appended below, the list order is left, right, center.
        // setupGame resets all three for each new game.
        startCountdownScripts = new List<StartCounterDynamic>();
        {
            StartCounterDynamic skript = leftCountdownLabelAddon.gameObject.GetComponent<StartCounterDynamic>();
            skript.position = StartCounterDynamic.CountdownPosition.left;
            startCountdownScripts.Add(skript);
            leftCountdownScript = skript;
        }
        {
            StartCounterDynamic skript = rightCountdownLabelAddon.gameObject.GetComponent<StartCounterDynamic>();
            skript.position = StartCounterDynamic.CountdownPosition.right;
            startCountdownScripts.Add(skript);
            rightCountdownScript = skript;
        }
        startCountdownScripts.Add(startCountdownScript);
        startCountdownScript.position = StartCounterDynamic.CountdownPosition.center;

        for (int i = 0; i < startCountdownScripts.Count; i++)
        {
            startCountdownScripts[i].Hide();
        }
    }

    /// <summary>
    /// Returns true only with exactly 12 active avatars in a state where avatars move, and only if
    /// every avatar in playerAvatars reports IsGrinding. The check loops over playerAvatars, not
    /// activeAvatars.
    /// </summary>
    internal bool All12PlayersOrbiting()
    {
        if (activeAvatars.Count == 12 && GameIsRunningPlayersAreMoving())
        {
            foreach (PlayerAvatarScript item in playerAvatars)
            {
                if (!item.playerBody.IsGrinding())
                {
                    return false;
                }
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True for every state except paused and the resume-countdown states. Both the orbit check and
    /// GotoNextTutorialStage use it as a guard.
    /// </summary>
    private bool GameIsRunningPlayersAreMoving()
    {
        return (gamestate == Gamestate.respawning || gamestate == Gamestate.running || gamestate == Gamestate.scoreBoard || gamestate == Gamestate.scoreboardWaitingForCountdown);
    }



    /// <summary>
    /// Clears any pending restart so that the next setupGame keeps this phase instead of falling
    /// back to the first one.
    /// </summary>
    public void SetTutorialControlsPhase(TutorialControlsPhase phase)
    {
        tutorialRestartSheduled = false;
        tutorialControlsPhase = phase;
    }

    internal void SheduleTutorialRestart()
    {
        tutorialRestartSheduled = true;
    }

    /// <summary>
    /// The tutorial restarts from the automatic-victory phase.
    /// </summary>
    private TutorialControlsPhase GetFirstTutorialPhase()
    {
        return TutorialControlsPhase.automaticVictoryOnlyMoveForward;
    }

    public bool TutorialTransitionToNextRoundHasStarted()
    {
        return tutorialTransitionToNextRoundHasStarted;
    }

    /// <summary>
    /// Resets scores and tutorial flags, rebuilds the avatar lists and derives all rule flags from
    /// the game mode. It then sets up labels, countdowns, the map, the pools, the circle leaders,
    /// player avatars, evil avatars and walls. The order matters: the flags are set first because
    /// every later step branches on them.
    /// </summary>
    public void setupGame()
    {
        droppletsActivatedThisRound = 0;
        // Team scores and per-round gains start at zero for every new game, not only for team
        // modes.
        GlobalData.Team1.Score = 0f;
        GlobalData.Team2.Score = 0f;
        GlobalData.Team1.ScoreGainedThisRound = 0f;
        GlobalData.Team2.ScoreGainedThisRound = 0f;
        tutorialTransitionToNextRoundHasStarted = false;
        tutorialAdvancementState = TutorialAdvancementState.Idle;
        // A scheduled restart resets the phase here. Otherwise the tutorial continues in whatever
        // phase GotoNextTutorialStage left.
        if (tutorialRestartSheduled)
        {
            tutorialControlsPhase = GetFirstTutorialPhase();
            tutorialRestartSheduled = false;
        }
        firstRoundStarted = false;
        gamestate = Gamestate.paused;
        roundTimePassed = 0;
        // New lists replace the old ones, so anything still holding the previous lists keeps the
        // old avatars.
        playerAvatars = new List<PlayerAvatarScript>(avatarListInitializationLength);
        activeAvatars = new List<PlayerAvatarScript>(avatarListInitializationLength);
        inactiveAvatars = new List<PlayerAvatarScript>(avatarListInitializationLength);
        evilAvatars = new List<PlayerAvatarScript>(avatarListInitializationLength);
        currentGameMode = GlobalData.GameMode;
        // Each branch sets the same group of flags. A mode not listed here would keep the flags
        // from the previous setup.
        if (currentGameMode == GameMode.ArenaPlay)
        {
            evilAvatarsNeeded = false;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = false;
            goalsAreHighScore = false;
            lengthOfTailsIsScore = false;
            numberOfPlayersToEndRound = 1;
            scoredAsTeamReachingSpecificEndGoal = false;
            scoredAsIndividualSurvivors = true;
            scoredAsTeamSurvivors = false;
            practiceScoreLabelsInUse = false;
            rainPointWallsPresent = false;
            differentSidesForTeams = false;
            footballMode = false;
            killsPossible = true;
        }
        else if (currentGameMode == GameMode.ArenaTeamPlay)
        {
            evilAvatarsNeeded = false;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = false;
            goalsAreHighScore = false;
            lengthOfTailsIsScore = false;
            // The active avatar count can never fall to -1, so team-play rounds end through the
            // team-survivor branch in FixedUpdate.
            numberOfPlayersToEndRound = -1;
            scoredAsTeamReachingSpecificEndGoal = false;
            scoredAsIndividualSurvivors = false;
            scoredAsTeamSurvivors = true;
            practiceScoreLabelsInUse = false;
            rainPointWallsPresent = false;
            differentSidesForTeams = false;
            footballMode = false;
            killsPossible = true;
        }
        else if (currentGameMode == GameMode.ArenaPractice)
        {
            evilAvatarsNeeded = true;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = true;
            goalsAreHighScore = false;
            lengthOfTailsIsScore = false;
            scoredAsTeamReachingSpecificEndGoal = true;
            scoredAsIndividualSurvivors = false;
            scoredAsTeamSurvivors = false;
            practiceScoreLabelsInUse = true;
            // With endTrainingAfterFirstDeath set, the threshold is the player count minus one.
            // For example, with 3 players it is 2, so the first death ends the round. Otherwise
            // the threshold is 0, so the round ends when every player has died.
            if (endTrainingAfterFirstDeath)
            {
                numberOfPlayersToEndRound = GlobalData.getPlayers().Count - 1;
            }
            else
            {
                numberOfPlayersToEndRound = 0;
            }
            rainPointWallsPresent = false;
            differentSidesForTeams = false;
            footballMode = false;
            killsPossible = false;
        }
        else if (currentGameMode == GameMode.TrailsPlay)
        {
            evilAvatarsNeeded = false;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = false;
            goalsAreHighScore = false;
            lengthOfTailsIsScore = false;
            scoredAsTeamReachingSpecificEndGoal = false;
            scoredAsIndividualSurvivors = true;
            scoredAsTeamSurvivors = false;
            numberOfPlayersToEndRound = 1;
            practiceScoreLabelsInUse = false;
            rainPointWallsPresent = false;
            differentSidesForTeams = false;
            footballMode = false;
            killsPossible = true;
        }
        else if (currentGameMode == GameMode.TrailsTeamPlay)
        {
            evilAvatarsNeeded = false;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = false;
            goalsAreHighScore = false;
            lengthOfTailsIsScore = false;
            scoredAsTeamReachingSpecificEndGoal = false;
            scoredAsIndividualSurvivors = false;
            scoredAsTeamSurvivors = true;
            practiceScoreLabelsInUse = false;
            numberOfPlayersToEndRound = -1;
            rainPointWallsPresent = false;
            differentSidesForTeams = false;
            footballMode = false;
            killsPossible = true;
        }
        else if (currentGameMode == GameMode.TrailsPractice)
        {
            evilAvatarsNeeded = true;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = false;
            goalsAreHighScore = false;
            lengthOfTailsIsScore = true;
            scoredAsTeamReachingSpecificEndGoal = false;
            scoredAsIndividualSurvivors = false;
            scoredAsTeamSurvivors = false;
            practiceScoreLabelsInUse = true;
            if (endTrainingAfterFirstDeath)
            {
                numberOfPlayersToEndRound = GlobalData.getPlayers().Count - 1;
            }
            else
            {
                numberOfPlayersToEndRound = 0;
            }
            rainPointWallsPresent = false;
            differentSidesForTeams = false;
            footballMode = false;
            killsPossible = false;
        }
        else if (currentGameMode == GameMode.RainPlay)
        {
            evilAvatarsNeeded = false;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = false;
            goalsAreHighScore = false;
            lengthOfTailsIsScore = false;
            // RainPlay has no survivor threshold. The round ends when allPointWallsGoneForTeam
            // reports a team, and the walls sit on separate sides for each team.
            scoredAsTeamReachingSpecificEndGoal = true;
            scoredAsIndividualSurvivors = false;
            scoredAsTeamSurvivors = false;
            practiceScoreLabelsInUse = false;
            numberOfPlayersToEndRound = -1;
            rainPointWallsPresent = true;
            differentSidesForTeams = true;
            footballMode = false;
            killsPossible = false;
        }
        else if (currentGameMode == GameMode.RainPractice)
        {
            evilAvatarsNeeded = true;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = true;
            goalsAreHighScore = false;
            lengthOfTailsIsScore = false;
            scoredAsTeamReachingSpecificEndGoal = false;
            scoredAsIndividualSurvivors = false;
            scoredAsTeamSurvivors = false;
            practiceScoreLabelsInUse = true;
            numberOfPlayersToEndRound = -1;
            rainPointWallsPresent = true;
            differentSidesForTeams = true;
            footballMode = false;
            killsPossible = false;
        }
        else if (currentGameMode == GameMode.GoalPlay)
        {
            evilAvatarsNeeded = false;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = false;
            goalsAreHighScore = false;
            lengthOfTailsIsScore = false;
            scoredAsTeamReachingSpecificEndGoal = true;
            scoredAsIndividualSurvivors = false;
            scoredAsTeamSurvivors = false;
            practiceScoreLabelsInUse = false;
            numberOfPlayersToEndRound = -1;
            rainPointWallsPresent = false;
            differentSidesForTeams = false;
            footballMode = true;
            killsPossible = false;
        }
        else if (currentGameMode == GameMode.Tutorial)
        {
            evilAvatarsNeeded = true;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = false;
            goalsAreHighScore = false;
            lengthOfTailsIsScore = false;
            scoredAsTeamReachingSpecificEndGoal = false;
            scoredAsIndividualSurvivors = false;
            scoredAsTeamSurvivors = false;
            practiceScoreLabelsInUse = false;
            // The tutorial never reaches this threshold. Tutorial rounds move on through
            // tutorialAdvancementState instead.
            numberOfPlayersToEndRound = -99999;
            rainPointWallsPresent = false;
            differentSidesForTeams = false;
            footballMode = false;
            killsPossible = false;
        }
        else if (currentGameMode == GameMode.GoalPractice)
        {
            evilAvatarsNeeded = true;
            timeIsHighScore = false;
            activatedDroppletsIsHighScore = false;
            goalsAreHighScore = true;
            lengthOfTailsIsScore = false;
            scoredAsTeamReachingSpecificEndGoal = false;
            scoredAsIndividualSurvivors = false;
            scoredAsTeamSurvivors = false;
            practiceScoreLabelsInUse = true;
            numberOfPlayersToEndRound = -1;
            rainPointWallsPresent = false;
            differentSidesForTeams = false;
            footballMode = true;
            killsPossible = false;
        }
        numberOfEvilAvatars = GlobalData.getNumberOfEvilAvatars();

        // Practice modes show their labels reset to 0. All other modes hide them.
        if (practiceScoreLabelsInUse)
        {
            for (int i = 0; i < practiceScoreLabels.Count; i++)
            {
                practiceScoreLabels[i].gameObject.SetActive(true);
                practiceScoreLabels[i].SetText(0.ToString());
            }
        }
        else
        {
            for (int i = 0; i < practiceScoreLabels.Count; i++)
            {
                practiceScoreLabels[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < startCountdownScripts.Count; i++)
        {
            startCountdownScripts[i].initializeForNewGame();
        }

        currentlyUsedCountdownLabels = new List<DynamicTextAddon>();
        currentlyUsedCountdownScripts = new List<StartCounterDynamic>();
        // Rain modes count down on the two side counters, and every other mode uses the center
        // one. All three are hidden here and only shown in newRound.
        if (GlobalData.GameMode == GameMode.RainPlay || GlobalData.GameMode == GameMode.RainPractice)
        {
            currentlyUsedCountdownLabels.Add(leftCountdownLabelAddon);
            currentlyUsedCountdownLabels.Add(rightCountdownLabelAddon);
            currentlyUsedCountdownScripts.Add(leftCountdownScript);
            currentlyUsedCountdownScripts.Add(rightCountdownScript);
            leftCountdownScript.Hide();
            rightCountdownScript.Hide();
            startCountdownScript.Hide();
        }
        else
        {
            currentlyUsedCountdownLabels.Add(startCountdownLabelAddon);
            currentlyUsedCountdownScripts.Add(startCountdownScript);
            leftCountdownScript.Hide();
            rightCountdownScript.Hide();
            startCountdownScript.Hide();
        }

        // The right counter is a persistent clone, so its color is set every game. It is black
        // against the evil team in RainPractice and team 2's color in RainPlay.
        if (GlobalData.GameMode == GameMode.RainPractice)
        {
            rightCountdownLabelAddon.setColor(GlobalColors.Black.Color);
        }
        else if (GlobalData.GameMode == GameMode.RainPlay)
        {
            rightCountdownLabelAddon.setColor(GlobalColors.getCurrentTeamColorsCopy()[1].Color);
        }
        scoreBoard.newGame();

        // Circle phases load tutorial map 01, and all other phases load map 02.
        if (GlobalData.GameMode == GameMode.Tutorial)
        {
            if (tutorialControlsPhase == TutorialControlsPhase.onlyCircles || tutorialControlsPhase == TutorialControlsPhase.circlesAndJumps01 || tutorialControlsPhase == TutorialControlsPhase.circlesAndJumps02)
            {
                MapManager.Instance.getAndSetupTutorialMap01();
            }
            else
            {
                MapManager.Instance.getAndSetupTutorialMap02();
            }

            for (int i = 0; i < tutorialTexts.Count; i++)
            {
                tutorialTexts[i].SetActive(false);
            }

            // Only the text for the current phase is shown. notStarted has no case, so no text
            // appears for it.
            switch (tutorialControlsPhase)
            {
                case TutorialControlsPhase.automaticVictoryOnlyMoveForward:
                    TutorialTextAutomaticVictory.SetActive(true);
                    break;
                case TutorialControlsPhase.onlyJumps:
                    TutorialTextOnlyJumps.SetActive(true);
                    break;
                case TutorialControlsPhase.onlyCircles:
                    TutorialTextOnlyCircles.SetActive(true);
                    break;
                case TutorialControlsPhase.circlesAndJumps01:
                    TutorialTextCirclesAndJumps01.SetActive(true);
                    break;
                case TutorialControlsPhase.circlesAndJumps02:
                    TutorialTextCirclesAndJumps02.SetActive(true);
                    TutorialTextCirclesAndJumps02Fader.appearImmediatelyAndStay();
                    break;
            }
        }
        else
        {
            MapManager.Instance.getAndSetupMap(GlobalData.getChosenMapIdentifier());
        }


        // Every pool is emptied before the new game takes objects from it.
        inkDroppletManager = GlobalPrefabManager.getInkDroppletManager();
        inkDroppletManager.deactivateAllObjects();

        blastManager = GlobalPrefabManager.getBlastManager();
        blastManager.deactivateAllObjects();

        avatarManager = GlobalPrefabManager.getPlayerAvatarManager();
        avatarManager.deactivateAllAvatars();

        evilAvatarManager = GlobalPrefabManager.getEvilPlayerAvatarManager();
        evilAvatarManager.deactivateAllAvatars();

        players = GlobalData.getPlayers();

        levelBounds = GlobalData.getCurrentMapBounds();

        // Each circle leader is sized for the number of avatars it will gather. On split sides,
        // the right leader counts the evil avatars when they replace team 2.
        if (differentSidesForTeams)
        {
            avatarCircleLeaderLeft.newGame(GlobalData.Team1.getMembers().Count);
            if (evilAvatarsNeeded)
            {
                avatarCircleLeaderRight.newGame(GlobalData.getNumberOfEvilAvatars());
            }
            else
            {
                avatarCircleLeaderRight.newGame(GlobalData.Team2.getMembers().Count);
            }
        }
        else
        {
            avatarCircleLeaderCenter.newGame(GlobalData.getCurrentNumberOfPlayersAndEvilAvatars());
        }

        for (int i = 0; i < players.Count; i++)
        {
            // One pooled avatar is fetched per player color, and players[i].Avatar links back to
            // it. The RainPlay achievement check reaches avatars through that link.
            PlayerAvatarScript avatar = avatarManager.getPlayerAvatarForColor(players[i].Color);
            avatar.setGameController(this);
            avatar.SetupForNewGame();
            avatar.setPlayer(players[i]);
            players[i].Avatar = avatar;
            playerAvatars.Add(avatar);
        }

        // Takes the first numberOfEvilAvatars avatars from the evil pool's copy, so the pool must
        // hold at least that many. They form a new black team2 with ids starting at 100, and that
        // team replaces GlobalData's second team.
        if (evilAvatarsNeeded)
        {
            evilAvatars = new List<PlayerAvatarScript>(avatarListInitializationLength);
            TeamInGame evilAvatarTeam = new TeamInGame(Teams.team2, GlobalColors.Black, true);
            List<PlayerAvatarScript> evilAvatarsList = evilAvatarManager.getPlayerAvatarsCopy();
            for (int i = 0; i < numberOfEvilAvatars; i++)
            {
                evilAvatars.Add(evilAvatarsList[i]);
                evilAvatars[i].setGameController(this);
                evilAvatars[i].setPlayer(new PlayerData(null, GlobalColors.Black, i + 100, evilAvatarTeam));
            }

            GlobalData.setTeams(GlobalData.Team1, evilAvatarTeam);
        }

        // Rain walls and goal walls are only active in the modes that use them, and FixedUpdate
        // ticks them only then.
        if (rainPointWallsPresent)
        {
            rainPointWallManager.gameObject.SetActive(true);
            rainPointWallManager.initializeForNewGame(GlobalData.Team1, GlobalData.Team2, this);
        }
        else
        {
            rainPointWallManager.gameObject.SetActive(false);
        }


        inkDroppletSpawnHandler.newGame(inkDroppletManager, levelBounds);
        blastSpawnHandler.newGame(blastManager, levelBounds);



        if (footballMode)
        {
            goalWallManager.gameObject.SetActive(true);
            goalWallManager.initializeForNewGame(GlobalData.Team1, GlobalData.Team2, this);
        }
        else
        {
            goalWallManager.gameObject.SetActive(false);
        }
        startLengthOfTrailsTail = 0;

    }



    /// <summary>
    /// Opens the game on the scoreboard by calling endRoundAndShowScoreboard with duringGameStart
    /// set to true, which skips all round scoring. The tutorial droplet layout is prepared first
    /// for the current phase.
    /// </summary>
    public void startGame()
    {
        tutorialAdvancementState = TutorialAdvancementState.Idle;
        if (GlobalData.GameMode == GameMode.Tutorial)
        {
            inkDroppletSpawnHandler.prepareForTutorialControlsPhase(tutorialControlsPhase);
        }
        endRoundAndShowScoreboard(true);
    }

    /// <summary>
    /// Puts the controller into the waiting state. FixedUpdate then calls newRound once more than
    /// timeUntilCountdown seconds have passed and the pause hint is not showing.
    /// </summary>
    public void startCountdownForNewRound(float timeUntilCountdown)
    {
        timeUntilNewRound = timeUntilCountdown;
        gamestate = Gamestate.scoreboardWaitingForCountdown;
        timePassedWaitingForNewRound = 0;
    }

	/// <summary>
	/// True only in the Tutorial game mode. Tutorial players spawn on the playfield side and
	/// respawn there immediately after dying.
	/// </summary>
	public bool CurrentlyInTutorialWithRespawnFromSide()
	{
		return GlobalData.GameMode == GameMode.Tutorial;
	}

	/// <summary>
	/// Places every player avatar for the tutorial using one of three layouts chosen by phase,
	/// activates it, zeroes its round score and starts slow movement. The start positions are
	/// stored on the bodies, so PlayerDisappearedAfterDeath can send a dead avatar back to the same
	/// spot.
	/// </summary>
	private void SpawnAllPlayersOnPlayfieldSide()
	{
        tutorialAdvancementState = TutorialAdvancementState.Idle;
        int count = playerAvatars.Count;
        if (tutorialControlsPhase == TutorialControlsPhase.onlyJumps || tutorialControlsPhase == TutorialControlsPhase.automaticVictoryOnlyMoveForward)
        {
            Transform topSide;
            Transform bottomSide;
            if (tutorialControlsPhase == TutorialControlsPhase.automaticVictoryOnlyMoveForward)
            {
                topSide = tutorialPhase1TopStartPosition;
                bottomSide = tutorialPhase1BottomStartPosition;
            }
            else
            {
                topSide = tutorialPhase2TopStartPosition;
                bottomSide = tutorialPhase2BottomStartPosition;
            }
            // Players are spaced evenly between the top and bottom markers and never placed on the
            // markers themselves. For example, with a top y of 4, a bottom y of -4 and 3 players,
            // the slice is 8/4 = 2 and the players land at y = 2, 0 and -2.
            float height = topSide.position.y - bottomSide.position.y;
            float slice = height / (count + 1);
            float y = topSide.position.y;
            float x = topSide.position.x;
            for (int i = 0; i < count; i++)
            {
                playerAvatars[i].gameObject.SetActive(true);
                playerAvatars[i].Player.ScoreGainedThisRound = 0;
                y = y - slice;
                playerAvatars[i].playerBody.SetTutorialSideStartPosition(x, y, new UnityEngine.Vector3(1, 0, 0));
                playerAvatars[i].playerBody.gotoTutorialSideStartingPosition();
                playerAvatars[i].slowMovementStartAndReset(true);
            }
        }
        else if (tutorialControlsPhase == TutorialControlsPhase.onlyCircles || tutorialControlsPhase == TutorialControlsPhase.circlesAndJumps01 || tutorialControlsPhase == TutorialControlsPhase.circlesAndJumps02)
        {
            // Even and odd player counts use different position lists. Avatar i takes entry i.
            bool even = (playerAvatars.Count % 2 == 0);
            List<Transform> positions;
            if (even)
            {
                if (tutorialControlsPhase == TutorialControlsPhase.circlesAndJumps02)
                {
                    positions = tutorialCircles02StartPositionsEven;
                }
                else
                {
                    positions = tutorialCirclesOnlyStartPositionsEven;
                }
            }
            else
            {
                if (tutorialControlsPhase == TutorialControlsPhase.circlesAndJumps02)
                {
                    positions = tutorialCircles02StartPositionsUneven;
                }
                else
                {
                    positions = tutorialCirclesOnlyStartPositionsUneven;
                }
            }

            for (int i = 0; i < count; i++)
            {
                playerAvatars[i].gameObject.SetActive(true);
                playerAvatars[i].Player.ScoreGainedThisRound = 0;
                Transform startPosition = positions[i];
                // An avatar whose marker sits below its parent's origin starts moving up (0, 1).
                // One above it starts moving down (0, -1).
                int factor;
                if (positions[i].localPosition.y < 0)
                {
                    factor = 1;
                }
                else
                {
                    factor = -1;
                }
                playerAvatars[i].playerBody.SetTutorialSideStartPosition(startPosition.position.x, startPosition.position.y, new UnityEngine.Vector3(0, factor, 0));
                playerAvatars[i].playerBody.gotoTutorialSideStartingPosition();
                playerAvatars[i].slowMovementStartAndReset(true);
            }
        }
        else
        {
            // Splits the avatars into a first half (rounded up) and a second half, and gives each
            // half a symmetric subset of the nine markers. For example, 5 avatars split into 3 and
            // 2, which use markers 1, 4, 7 and then 1, 7. Only halves of 1 to 6 add positions.
            int halfCount = UnityEngine.Mathf.CeilToInt((float)playerAvatars.Count / 2f);
            int otherHalfCount = playerAvatars.Count - halfCount;

            List<Transform> startPosList = new List<Transform>();

            if (halfCount == 1)
            {
                startPosList.Add(tutorialPhase3StartPositions[4]);
            }
            else if (halfCount == 2)
            {
                startPosList.Add(tutorialPhase3StartPositions[1]);
                startPosList.Add(tutorialPhase3StartPositions[7]);
            }
            else if (halfCount == 3)
            {
                startPosList.Add(tutorialPhase3StartPositions[1]);
                startPosList.Add(tutorialPhase3StartPositions[4]);
                startPosList.Add(tutorialPhase3StartPositions[7]);
            }
            else if (halfCount == 4)
            {
                startPosList.Add(tutorialPhase3StartPositions[1]);
                startPosList.Add(tutorialPhase3StartPositions[3]);
                startPosList.Add(tutorialPhase3StartPositions[5]);
                startPosList.Add(tutorialPhase3StartPositions[7]);
            }
            else if (halfCount == 5)
            {
                startPosList.Add(tutorialPhase3StartPositions[0]);
                startPosList.Add(tutorialPhase3StartPositions[2]);
                startPosList.Add(tutorialPhase3StartPositions[4]);
                startPosList.Add(tutorialPhase3StartPositions[6]);
                startPosList.Add(tutorialPhase3StartPositions[8]);
            }
            else if (halfCount == 6)
            {
                startPosList.Add(tutorialPhase3StartPositions[0]);
                startPosList.Add(tutorialPhase3StartPositions[2]);
                startPosList.Add(tutorialPhase3StartPositions[3]);
                startPosList.Add(tutorialPhase3StartPositions[5]);
                startPosList.Add(tutorialPhase3StartPositions[6]);
                startPosList.Add(tutorialPhase3StartPositions[8]);
            }
            if (otherHalfCount == 1)
            {
                startPosList.Add(tutorialPhase3StartPositions[4]);
            }
            else if (otherHalfCount == 2)
            {
                startPosList.Add(tutorialPhase3StartPositions[1]);
                startPosList.Add(tutorialPhase3StartPositions[7]);
            }
            else if (otherHalfCount == 3)
            {
                startPosList.Add(tutorialPhase3StartPositions[1]);
                startPosList.Add(tutorialPhase3StartPositions[4]);
                startPosList.Add(tutorialPhase3StartPositions[7]);
            }
            else if (otherHalfCount == 4)
            {
                startPosList.Add(tutorialPhase3StartPositions[1]);
                startPosList.Add(tutorialPhase3StartPositions[3]);
                startPosList.Add(tutorialPhase3StartPositions[5]);
                startPosList.Add(tutorialPhase3StartPositions[7]);
            }
            else if (otherHalfCount == 5)
            {
                startPosList.Add(tutorialPhase3StartPositions[0]);
                startPosList.Add(tutorialPhase3StartPositions[2]);
                startPosList.Add(tutorialPhase3StartPositions[4]);
                startPosList.Add(tutorialPhase3StartPositions[6]);
                startPosList.Add(tutorialPhase3StartPositions[8]);
            }
            else if (otherHalfCount == 6)
            {
                startPosList.Add(tutorialPhase3StartPositions[0]);
                startPosList.Add(tutorialPhase3StartPositions[2]);
                startPosList.Add(tutorialPhase3StartPositions[3]);
                startPosList.Add(tutorialPhase3StartPositions[5]);
                startPosList.Add(tutorialPhase3StartPositions[6]);
                startPosList.Add(tutorialPhase3StartPositions[8]);
            }

            // Once i reaches halfCount the factor becomes -1 and stays there. The second half is
            // mirrored across y = 0 and moves in the opposite vertical direction to the first
            // half.
            int factor = 1;
            for (int i = 0; i < count; i++)
            {
                playerAvatars[i].gameObject.SetActive(true);
                playerAvatars[i].Player.ScoreGainedThisRound = 0;
                if (i >= halfCount)
                {
                    factor = -1;
                }
                playerAvatars[i].playerBody.SetTutorialSideStartPosition(startPosList[i].position.x, startPosList[i].position.y * factor, new UnityEngine.Vector3(0, -factor, 0));
                playerAvatars[i].playerBody.gotoTutorialSideStartingPosition();
                playerAvatars[i].slowMovementStartAndReset(true);
            }
        }
	}

    /// <summary>
    /// Resets every per-round counter and label, shuffles the players and starts the 3-second
    /// countdown display. Non-tutorial avatars are handed to the circle leaders, evil avatars are
    /// activated, the spawn handlers are reset, and the state is set to respawning. FixedUpdate
    /// then moves the countdown forward from spawnTimePassed.
    /// </summary>
    public void newRound()
    {
        finalPracticeScoreAlreadySetThisRound = false;
        if (practiceScoreLabelsInUse)
        {
            for (int i = 0; i < practiceScoreLabels.Count; i++)
            {
                practiceScoreLabels[i].SetText(0.ToString());
            }
        }
        tutorialAdvancementState = TutorialAdvancementState.Idle;
        lastPlayerToDieThisRound = null;
        firstRoundStarted = true;
        mayCountDown = true;
        teamRoundWinner = Teams.none;
        GlobalData.Team1.AllPlayersRevived();
        GlobalData.Team2.AllPlayersRevived();
        GlobalData.Team1.ScoreGainedThisRound = 0;
        GlobalData.Team2.ScoreGainedThisRound = 0;
        teamRoundWinnerDeterminedThisFrameFromOutsideEvent = false;
        playersDiedThisFrameAndShouldAwardPointsForOthers = 0;
        versusScoreBoardUpdatedThisRound = false;
        playersDiedAndDisappearedThisRound = 0;
        playersDiedAndStartedDisappearingThisRound = 0;
        playerDeathSoundsPlayedThisRound = 0;
        // In arena and trails practice, the last death ends the round, so the round-ending sound
        // waits for the death that equals the avatar count. Other modes use one fewer.
        if (GlobalData.GameMode == GameMode.ArenaPractice || GlobalData.GameMode == GameMode.TrailsPractice)
        {
            playerDeathSoundsUntilFinal = playerAvatars.Count;
        }
        else
        {
            playerDeathSoundsUntilFinal = playerAvatars.Count - 1;
        }

        // Shuffling changes which avatar gets which formation slot and the order used elsewhere,
        // such as when reading playerAvatars[0].
        if (!GlobalData.GameModeIsTutorialMode())
        {
            playerAvatars = playerAvatars.ShuffleList();
        }

        roundStartTime = UnityEngine.Time.time;
        spawnTimePassed = 0;
        roundTimePassed = 0;
        // The countdown starts at 3 and is shown on the active counters, except in the tutorial,
        // which hides its counters.
        startCountdownValue = 3;
        for (int i = 0; i < currentlyUsedCountdownLabels.Count; i++)
        {
            if (GlobalData.GameMode != GameMode.Tutorial)
            {
                currentlyUsedCountdownScripts[i].Show();
                currentlyUsedCountdownLabels[i].setText(startCountdownValue.ToString(), false);
            }
        }
        if(!GlobalData.GameModeIsTutorialMode())
        {
            AudioManager.Instance.GameStartCountdownUpdated(startCountdownValue, true, false);
        }

        // Each circle leader gets a random direction. On split sides the two leaders turn in
        // opposite directions.
        if (avatarCircleLeaderCenter != null)
        {
            avatarCircleLeaderCenter.reset(MathHelper.minusOneOrOne());
        }
        if (avatarCircleLeaderLeft != null)
        {
            int factor = MathHelper.minusOneOrOne();
            avatarCircleLeaderLeft.reset(factor);
            avatarCircleLeaderRight.reset(-factor);
        }
        // Tutorial bodies are only reset here. StartActualGameAfterCountdownHasFinished places
        // them on the side later.
        if (CurrentlyInTutorialWithRespawnFromSide())
        {
            for (int i = 0; i < playerAvatars.Count; i++)
            {
                playerAvatars[i].playerBody.resetAll();
            }
        }
        else
        {
            for (int i = 0; i < playerAvatars.Count; i++)
            {
                playerAvatars[i].gameObject.SetActive(true);
                playerAvatars[i].Player.ScoreGainedThisRound = 0;
                if (differentSidesForTeams)
                {
                    if (playerAvatars[i].Player.Team.TeamNumber == Teams.team1)
                    {
                        avatarCircleLeaderLeft.followInCircle(playerAvatars[i].playerBody);
                    }
                    else
                    {
                        avatarCircleLeaderRight.followInCircle(playerAvatars[i].playerBody);
                    }
                }
                else
                {
                    avatarCircleLeaderCenter.followInCircle(playerAvatars[i].playerBody);
                }
                playerAvatars[i].slowMovementStartAndReset(false);

            }
        }
        // Every player begins the round active, and evil avatars are tracked separately.
        inactiveAvatars.Clear();
        activeAvatars = new List<PlayerAvatarScript>(playerAvatars);

        if (evilAvatarsNeeded)
        {
            for (int i = 0; i < evilAvatars.Count; i++)
            {
                evilAvatars[i].gameObject.SetActive(true);
                if (differentSidesForTeams)
                {
                    avatarCircleLeaderRight.followInCircle(evilAvatars[i].playerBody);
                }
                else
                {
                    avatarCircleLeaderCenter.followInCircle(evilAvatars[i].playerBody);
                }
                evilAvatars[i].slowMovementStartAndReset(false);
            }
        }
        inkDroppletSpawnHandler.newRound();
        blastSpawnHandler.newRound();        /// spawn trails if necessary:
        // With startLengthOfTrailsTail ink droplets per avatar, each active avatar, and each evil
        // avatar when present, starts with a trail attached.
        if (GlobalData.GameMode == GameMode.TrailsPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
        {
            for (int j = 0; j < activeAvatars.Count; j++)
            {
                for (int i = 0; i < startLengthOfTrailsTail; i++)
                {
                    InkDroppletScript dropplet = inkDroppletSpawnHandler.spawnInkDropplet(true);
                    dropplet.followNewAvatar(activeAvatars[j], false, true, false, false, false, null);
                }
            }
            if (evilAvatarsNeeded)
            {
                for (int j = 0; j < evilAvatars.Count; j++)
                {
                    for (int i = 0; i < startLengthOfTrailsTail; i++)
                    {
                        InkDroppletScript dropplet = inkDroppletSpawnHandler.spawnInkDropplet(true);
                        dropplet.followNewAvatar(evilAvatars[j], false, true, false, false, true, null);
                    }
                }
            }
        }

        // Setting respawning makes FixedUpdate count spawnTimePassed and start the round after 3
        // seconds.
        gamestate = Gamestate.respawning;

        if (goalsAreHighScore)
        {
            goalsScoredInTraining = 0;
        }

        if (lengthOfTailsIsScore)
        {
            lengthOfTailsMaxThisRound = 0;
        }
        if (activatedDroppletsIsHighScore)
        {
            droppletsActivatedThisRound = 0;
        }
    }

    /// <summary>
    /// Ends the countdown: hides the counters and the scoreboard, plays the final countdown cue
    /// outside the tutorial and places the tutorial players. It then releases every active and evil
    /// avatar from its start position and sets the state to running.
    /// </summary>
    private void StartActualGameAfterCountdownHasFinished()
    {
        roundTimePassed = 0;
        for (int i = 0; i < currentlyUsedCountdownLabels.Count; i++)
        {
            currentlyUsedCountdownScripts[i].Hide();
        }
        if (!GlobalData.GameModeIsTutorialMode())
        {
            AudioManager.Instance.GameStartCountdownUpdated(0, false, true);
        }
        scoreBoard.Hide();
        if (CurrentlyInTutorialWithRespawnFromSide())
        {
            SpawnAllPlayersOnPlayfieldSide();
        }

        for (int i = 0; i < activeAvatars.Count; i++)
        {
            activeAvatars[i].playerBody.releaseFromStartingPosition();
        }
        for (int i = 0; i < evilAvatars.Count; i++)
        {
            evilAvatars[i].playerBody.releaseFromStartingPosition();
        }
        gamestate = Gamestate.running;
    }

    /// <summary>
    /// The spawn handler calls this when it has spawned every scheduled sphere. In the tutorial it
    /// starts the timer that makes FixedUpdate release the players after
    /// tutorial_delayBetweenLastSphereAndFirstPlayerSpawned.
    /// </summary>
    public void AllSheduledSphereSpawnsHaveFinished()
    {
        if (GlobalData.GameMode == GameMode.Tutorial)
        {
            tutorialAdvancementState = TutorialAdvancementState.WaitingForPlayerSpawning;
            tutorial_timeOfLastSphereSpawn = UnityEngine.Time.time;
        }
    }



    /// <summary>
    /// The per-physics-step main loop. In order, it advances the timers, handles the tutorial
    /// transitions, runs the start countdown, moves the circle leaders, ticks avatars, spawners,
    /// pools and walls, pays survivor points, and checks the round-end conditions and practice
    /// achievements. The end checks come after the avatar ticks, so deaths reported during this
    /// step already count.
    /// </summary>
    public void FixedUpdate()
    {
        if (gamestate == Gamestate.respawning)
        {
            spawnTimePassed += UnityEngine.Time.deltaTime;
        }
        else if (gamestate == Gamestate.running)
        {
            roundTimePassed += UnityEngine.Time.deltaTime;
        }

        if (GlobalData.GameModeIsTutorialMode())
        {
            // Both tutorial transitions are time-based. Each fires on the first step after its
            // recorded time plus its delay.
            if (tutorialAdvancementState == TutorialAdvancementState.WaitingForPlayerSpawning && UnityEngine.Time.time > tutorial_timeOfLastSphereSpawn + tutorial_delayBetweenLastSphereAndFirstPlayerSpawned)
            {
                StartActualGameAfterCountdownHasFinished();
            }
            else if (tutorialAdvancementState == TutorialAdvancementState.WaitingForNextStageTransition && UnityEngine.Time.time > tutorial_timeOfLastPlayerSphereRemoval + tutorial_delayBetweenLastSphereRemovedAndNextRoundTransition)
            {
                GotoNextTutorialStage();
            }
        }

        if (gamestate == Gamestate.respawning)
        {
            // Outside the tutorial, play starts once more than 3 seconds have passed in
            // respawning. For example, after 1 second the label changes from 3 to 2, after 2
            // seconds to 1, and after 3 seconds StartActualGameAfterCountdownHasFinished runs.
            if (spawnTimePassed > 3)
            {
                if (!GlobalData.GameModeIsTutorialMode())
                {
                    StartActualGameAfterCountdownHasFinished();
                }
            }
            else
            {
                if (!GlobalData.GameModeIsTutorialMode())
                {
                    // The audio cue is sent with the current value before it is lowered, and the
                    // labels then show the new value.
                    if (startCountdownValue > 2 && spawnTimePassed > 1)
                    {
                        AudioManager.Instance.GameStartCountdownUpdated(startCountdownValue, false, false);
                        startCountdownValue = 2;
                        for (int i = 0; i < currentlyUsedCountdownLabels.Count; i++)
                        {
                            currentlyUsedCountdownLabels[i].setText(startCountdownValue.ToString(), false);
                        }
                    }
                    if (startCountdownValue > 1 && spawnTimePassed > 2)
                    {
                        AudioManager.Instance.GameStartCountdownUpdated(startCountdownValue, false, false);
                        startCountdownValue = 1;
                        for (int i = 0; i < currentlyUsedCountdownLabels.Count; i++)
                        {
                            currentlyUsedCountdownLabels[i].setText(startCountdownValue.ToString(), false);
                        }
                    }
                }
            }
        }

        // The leaders move only during the countdown, pulling the avatars around their formation
        // circles.
        if (gamestate == Gamestate.respawning)
        {
            if (differentSidesForTeams)
            {
                avatarCircleLeaderLeft.updatePosition();
                avatarCircleLeaderRight.updatePosition();
            }
            else
            {
                avatarCircleLeaderCenter.updatePosition();
            }
        }

        // Human avatars receive their physics update only while active. Evil avatars receive it in
        // every mode that uses them.
        if (firstRoundStarted)
        {
            for (int i = 0; i < activeAvatars.Count; i++)
            {
                activeAvatars[i].FixedUpdateCustom();
            }
            if (evilAvatarsNeeded)
            {
                for (int i = 0; i < evilAvatars.Count; i++)
                {
                    evilAvatars[i].FixedUpdateCustom();
                }
            }
        }
        if (gamestate == Gamestate.scoreboardWaitingForCountdown)
        {
            // The wait timer also keeps running while the touch-pause hint is showing, but
            // newRound is only called once the hint is gone and the delay has passed.
            if (!teachPlayerToPauseByTouch.IsShowing() && timePassedWaitingForNewRound > timeUntilNewRound)
            {
                newRound();
            }
            else
            {
                timePassedWaitingForNewRound += UnityEngine.Time.deltaTime;
            }
        }

        // Spawners run only in states where avatars move, but the pooled objects are updated in
        // every state.
        if (gamestate == Gamestate.running || gamestate == Gamestate.respawning || gamestate == Gamestate.scoreBoard || gamestate == Gamestate.scoreboardWaitingForCountdown)
        {
            blastSpawnHandler.FixedUpdateCustom();
            inkDroppletSpawnHandler.FixedUpdateCustom();
        }
        blastManager.FixedUpdateObjectsCustom();
        inkDroppletManager.FixedUpdateObjectsCustom();
        if (rainPointWallsPresent)
        {
            rainPointWallManager.FixedUpdateCustom();
        }

        if (footballMode)
        {
            goalWallManager.FixedUpdateCustom();
        }

        // Each living active avatar receives one point per avatar that started dying since the
        // last step. The first time the round becomes decided, the scoreboard labels are refreshed
        // without showing the scoreboard.
        if (scoredAsIndividualSurvivors && playersDiedThisFrameAndShouldAwardPointsForOthers > 0)
        {
            for (int i = 0; i < activeAvatars.Count; i++)
            {
                if (!activeAvatars[i].IsDead)
                {
                    activeAvatars[i].Player.Score += playersDiedThisFrameAndShouldAwardPointsForOthers;
                    activeAvatars[i].Player.ScoreGainedThisRound += playersDiedThisFrameAndShouldAwardPointsForOthers;
                }
            }
            playersDiedThisFrameAndShouldAwardPointsForOthers = 0;
            if (RoundIsDecided() && !versusScoreBoardUpdatedThisRound)
            {
                scoreBoard.updateScoreLabelsWithoutShowingScoreboard();
                versusScoreBoardUpdatedThisRound = true;
            }
        }

        if (gamestate == Gamestate.running)
        {
            // Tracks the longest follower chain among active avatars. When it grows, the practice
            // labels update and a single player who has not touched a wall gets an achievement
            // stat update.
            if (lengthOfTailsIsScore)
            {
                int maximumLengthOfTailsCurrentlyFromNonDeadPlayers = 0;
                for (int i = 0; i < activeAvatars.Count; i++)
                {
                    if (maximumLengthOfTailsCurrentlyFromNonDeadPlayers < activeAvatars[i].playerBody.followers.Count)
                    {
                        maximumLengthOfTailsCurrentlyFromNonDeadPlayers = activeAvatars[i].playerBody.followers.Count;
                    }
                }
                if (maximumLengthOfTailsCurrentlyFromNonDeadPlayers > lengthOfTailsMaxThisRound)
                {
                    lengthOfTailsMaxThisRound = maximumLengthOfTailsCurrentlyFromNonDeadPlayers;
                    if (PracticePointLabelsShouldBeUpdated())
                    {
                        for (int i = 0; i < practiceScoreLabels.Count; i++)
                        {
                            practiceScoreLabels[i].SetText(lengthOfTailsMaxThisRound.ToString());
                        }
                    }
                    if (GlobalData.getCurrentNumberOfPlayers() == 1 && steamStatsAndAchievements.AchievementsCanBeAwarded())
                    {
                        if (!playerAvatars[0].playerBody.GetPlayerTouchedAWallDuringThisGame())
                        {
                            steamStatsAndAchievements.SetMaximumTrailsPracticeSingleScoreWithoutTouchingWallThisGame(lengthOfTailsMaxThisRound);
                        }
                    }
                }
            }

            // The second condition requires at least one avatar to have left. Without it, a single
            // player in a mode with a threshold of 1 would end the round at once. The practice
            // score selected by the mode is copied to every player before the round ends.
            if (activeAvatars.Count <= numberOfPlayersToEndRound && activeAvatars.Count < playerAvatars.Count)
            {
                if (timeIsHighScore)
                {
                    finalTime = UnityEngine.Time.time - roundStartTime;
                    for (int i = 0; i < playerAvatars.Count; i++)
                    {
                        playerAvatars[i].Player.Score = finalTime;
                    }
                }

                if (activatedDroppletsIsHighScore)
                {
                    for (int i = 0; i < playerAvatars.Count; i++)
                    {
                        playerAvatars[i].Player.Score = droppletsActivatedThisRound;
                    }
                }
                if (lengthOfTailsIsScore)
                {
                    for (int i = 0; i < playerAvatars.Count; i++)
                    {
                        playerAvatars[i].Player.Score = lengthOfTailsMaxThisRound;
                    }
                }
                if (firstRoundStarted)
                {
                    endRoundAndShowScoreboard(false);
                }
            }
            else if (scoredAsTeamSurvivors)
            {
                // A team-survivor round ends once either team is fully dead and gone. If both are
                // gone in the same step, the round is a draw with no winner.
                if (GlobalData.Team1.AllPlayersDeadAndDisappeared() || GlobalData.Team2.AllPlayersDeadAndDisappeared())
                {
                    if (GlobalData.Team1.AllPlayersDeadAndDisappeared() && !GlobalData.Team2.AllPlayersDeadAndDisappeared())
                    {
                        teamRoundWinner = Teams.team2;
                    }
                    else if (GlobalData.Team2.AllPlayersDeadAndDisappeared() && !GlobalData.Team1.AllPlayersDeadAndDisappeared())
                    {
                        teamRoundWinner = Teams.team1;
                    }
                    else
                    {
                        teamRoundWinner = Teams.none;
                    }
                    if (firstRoundStarted)
                    {
                        endRoundAndShowScoreboard(false);
                    }
                }
            }
            // A wall event recorded by allPointWallsGoneForTeam ends the round here. It only takes
            // effect while running.
            if (teamRoundWinnerDeterminedThisFrameFromOutsideEvent)
            {
                endRoundAndShowScoreboard(false);

                teamRoundWinnerDeterminedThisFrameFromOutsideEvent = false;
            }
        }
        // With a single player in practice, the best droplet score without orbiting (arena) or
        // without dodging (rain) is reported on every step, not only at round end.
        if (GlobalData.GameModeIsPracticeMode() && steamStatsAndAchievements.AchievementsCanBeAwarded() && GlobalData.getCurrentNumberOfPlayers() == 1)
        {
            if (GlobalData.GameMode == GameMode.ArenaPractice)
            {
                int endScore = droppletsActivatedThisRound;
                if (!playerAvatars[0].playerBody.GetPlayerOrbitedDuringThisGame())
                {
                    steamStatsAndAchievements.SetMaximumArenaPracticeSingleScoreWithoutOrbitingThisGame(endScore);
                }
            }
            else if (GlobalData.GameMode == GameMode.RainPractice)
            {
                int endScore = droppletsActivatedThisRound;
                if (!playerAvatars[0].playerBody.GetPlayerDodgedDuringThisGame())
                {
                    steamStatsAndAchievements.SetMaximumBlizzardPracticeSingleScoreWithoutDodgingThisGame(endScore);
                }
            }
        }
    }

    /// <summary>
    /// Per-frame update. Every avatar gets UpdateCustom, including inactive ones that are still
    /// disappearing, and so do the pooled objects. It also drives the resume-after-pause countdown
    /// using GlobalData's real time passed instead of the frame delta.
    /// </summary>
    public void Update()
    {
        for (int i = 0; i < activeAvatars.Count; i++)
        {
            activeAvatars[i].UpdateCustom();
        }
        for (int i = 0; i < inactiveAvatars.Count; i++)
        {
            inactiveAvatars[i].UpdateCustom();
        }
        if (evilAvatarsNeeded)
        {
            for (int i = 0; i < evilAvatars.Count; i++)
            {
                evilAvatars[i].UpdateCustom();
            }
        }
        blastManager.UpdateObjectsCustom();
        inkDroppletManager.UpdateObjectsCustom();

        if (gamestate == Gamestate.restartingAfterPauseWithCountdown)
        {
            float newPauseCountdownValue = currentCountdownPauseResume - GlobalData.getRealTimePassed();
            // Only acts when the whole-second part changes. For example, starting at 4.0, crossing
            // to 3.x shows 3, then 2.x shows 2, 1.x shows 1, and falling below 1 resumes the game,
            // so the resume takes about three seconds.
            if ((int)newPauseCountdownValue != (int)currentCountdownPauseResume)
            {
                if ((int)newPauseCountdownValue <= 0)
                {
                    AudioManager.Instance.GameResumeCountdownUpdated(0, false, true);
                    scoreBoard.Hide();
                    gamestate = Gamestate.running;
                    for (int i = 0; i < currentlyUsedCountdownLabels.Count; i++)
                    {
                        currentlyUsedCountdownScripts[i].Hide();
                    }
                    unPauseGame();
                }
                else
                {
                    AudioManager.Instance.GameResumeCountdownUpdated((int)newPauseCountdownValue, false, false);
                    for (int i = 0; i < currentlyUsedCountdownLabels.Count; i++)
                    {
                        currentlyUsedCountdownLabels[i].setText(((int)newPauseCountdownValue).ToString(), false);
                    }
                }
            }
            currentCountdownPauseResume = newPauseCountdownValue;
        }
    }


    /// <summary>
    /// Scores the round according to the mode's scoring style, stores practice highscores and
    /// reports stats. It then switches to scoreBoard, decides whether the game is finished, checks
    /// achievements and passes everything to the scoreboard. With duringGameStart set, all round
    /// scoring and achievement checks are skipped, so it can be used to show the opening
    /// scoreboard.
    /// </summary>
    public void endRoundAndShowScoreboard(bool duringGameStart)
    {
        // Freezes the practice labels so that droplet activations after this point do not
        // overwrite the final score.
        finalPracticeScoreAlreadySetThisRound = true;
        if (scoredAsTeamReachingSpecificEndGoal && !duringGameStart)
        {
            for (int i = 0; i < playerAvatars.Count; i++)
            {
                if (playerAvatars[i].Player.Team.sameTeam(teamRoundWinner))
                {
                    playerAvatars[i].Player.Score++;
                }
            }
        }
        // The winning team gains one point. Each player's Score and round gain are then
        // overwritten with their team's values, so the scoreboard shows team totals per player.
        if (scoredAsTeamSurvivors && !duringGameStart)
        {
            if (teamRoundWinner == Teams.team1)
            {
                GlobalData.Team1.Score++;
                GlobalData.Team1.ScoreGainedThisRound = 1;
            }
            else if (teamRoundWinner == Teams.team2)
            {
                GlobalData.Team2.Score++;
                GlobalData.Team2.ScoreGainedThisRound = 1;

            }
            for (int i = 0; i < playerAvatars.Count; i++)
            {
                playerAvatars[i].Player.Score = playerAvatars[i].Player.Team.Score;
                playerAvatars[i].Player.ScoreGainedThisRound = playerAvatars[i].Player.Team.ScoreGainedThisRound;
            }
        }
        // Stays at -1 outside practice. In practice it holds the stored best for this player
        // count, map and mode, and playerAvatars[0]'s score is compared against it.
        int oldScore = -1;
        if(playerAvatars.Count > 0 && MainMenuController.Instance.GeneralMode == MainMenuController.GeneralModeMenu.Practice)
        {
            int newScore = (int)playerAvatars[0].Player.Score;
            // The persistence slot is the player count minus one, so a single player uses slot 0.
            oldScore = PracticeScorePersistanceManager.Instance.getScore(GlobalData.getCurrentNumberOfPlayers() - 1, GlobalData.getChosenMapIdentifier(), MainMenuController.Instance.GameModeMenuPart);

            if (GlobalData.getCurrentNumberOfPlayers() == 1)
            {
                if (GlobalData.GameMode == GameMode.ArenaPractice)
                {
                    steamStatsAndAchievements.SetMaximumArenaPracticeSingleScoreThisGame(newScore);
                    if (!playerAvatars[0].playerBody.GetPlayerOrbitedDuringThisGame())
                    {
                        steamStatsAndAchievements.SetMaximumArenaPracticeSingleScoreWithoutOrbitingThisGame(newScore);
                    }
                }
                else if (GlobalData.GameMode == GameMode.TrailsPractice)
                {
                    steamStatsAndAchievements.SetMaximumTrailsPracticeSingleScoreThisGame(newScore);
                    if (!playerAvatars[0].playerBody.GetPlayerTouchedAWallDuringThisGame())
                    {
                        steamStatsAndAchievements.SetMaximumTrailsPracticeSingleScoreWithoutTouchingWallThisGame(newScore);
                    }
                }
                else if (GlobalData.GameMode == GameMode.RainPractice)
                {
                    steamStatsAndAchievements.SetMaximumBlizzardPracticeSingleScoreThisGame(newScore);
                    if (!playerAvatars[0].playerBody.GetPlayerDodgedDuringThisGame())
                    {
                        steamStatsAndAchievements.SetMaximumBlizzardPracticeSingleScoreWithoutDodgingThisGame(newScore);
                    }
                }
            }

            // Only an improved score is written back.
            if (newScore > oldScore)
            {
                PracticeScorePersistanceManager.Instance.updateScore(GlobalData.getCurrentNumberOfPlayers() - 1, GlobalData.getChosenMapIdentifier(), newScore, MainMenuController.Instance.GameModeMenuPart, false);
            }
        }


        gamestate = Gamestate.scoreBoard;
        startCountdownScript.Hide();
        scoreBoard.gameObject.SetActive(true);
        if (duringGameStart)
        {
            teachPlayerToPauseByTouch.TriggerMessageIfRequired();
        }

        PlayerData winningPlayer = null;
        TeamInGame winningTeam = null;
        bool gameFinished = false;
        int winningScore = -1;
        // Versus play continues until the leader reaches the target and leads by more than one
        // point. For example, with 10 points to win, 10 to 9 continues and 11 to 9 finishes. After
        // sorting, the check reads index 0 as the leader and index 1 as the runner-up, so at least
        // two avatars are needed.
        if (GlobalData.GameMode == GameMode.ArenaPlay || GlobalData.GameMode == GameMode.TrailsPlay)
        {
            playerAvatars.Sort();
            if (playerAvatars[0].Player.Score >= GlobalData.getPointsToWinRound() && playerAvatars[1].Player.Score + 1 < playerAvatars[0].Player.Score)
            {
                winningPlayer = playerAvatars[0].Player;
                gameFinished = true;
            }
        }
        else if (GlobalData.GameMode == GameMode.GoalPlay || GlobalData.GameMode == GameMode.RainPlay)
        {
            gameFinished = true;
            if (GlobalData.Team1.TeamNumber == teamRoundWinner)
            {
                winningTeam = GlobalData.Team1;
            }
            else
            {
                winningTeam = GlobalData.Team2;
            }
            // The against-all-odds achievement requires a one-player team to beat a six-player
            // team in which nobody tried to control their avatar, with all options at standard.
            if (GlobalData.GameMode == GameMode.RainPlay && !duringGameStart)
            {
                List<PlayerData> controlFreeTeam = null;
                if (winningTeam == GlobalData.Team1)
                {
                    if (GlobalData.Team1.getMembers().Count == 1 && GlobalData.Team2.getMembers().Count == 6)
                    {
                        controlFreeTeam = GlobalData.Team2.getMembers();
                    }
                }
                else if (winningTeam == GlobalData.Team2)
                {
                    if (GlobalData.Team1.getMembers().Count == 6 && GlobalData.Team2.getMembers().Count == 1)
                    {
                        controlFreeTeam = GlobalData.Team1.getMembers();
                    }
                }
                if (controlFreeTeam != null)
                {
                    bool anyPlayerTestedControl = false;
                    foreach (PlayerData player in controlFreeTeam)
                    {
                        if (player.Avatar.playerBody.GetPlayerTriedToControlDuringThisGame())
                        {
                            anyPlayerTestedControl = true;
                            break;
                        }
                    }
                    if (!anyPlayerTestedControl)
                    {
                        if (!IsAnyModificationActive())
                        {
                            steamStatsAndAchievements.SetAgainstAllOddsAchievedThisGame();
                        }
                    }
                }
            }
        }
        else if (GlobalData.GameMode == GameMode.ArenaTeamPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
        {
            TeamInGame winningOne = null;
            TeamInGame losingOne = null;
            // A tie goes into the team 1 branch, but the margin check then fails, so a tied team
            // game continues.
            if (GlobalData.Team1.Score >= GlobalData.Team2.Score)
            {
                winningOne = GlobalData.Team1;
                losingOne = GlobalData.Team2;
            }
            else
            {
                winningOne = GlobalData.Team2;
                losingOne = GlobalData.Team1;
            }

            if (winningOne.Score >= GlobalData.getPointsToWinRound() && losingOne.Score + 1 < winningOne.Score)
            {
                gameFinished = true;
                winningTeam = winningOne;
            }
        }
        else
        {
            gameFinished = true;
            winningScore = (int)playerAvatars[0].Player.Score;
            float mostScoredThisRound = -1;
            for (int i = 0; i < playerAvatars.Count; i++)
            {
                if (playerAvatars[i].Player.ScoreGainedThisRound > mostScoredThisRound)
                {
                    winningPlayer = playerAvatars[i].Player;
                    mostScoredThisRound = winningPlayer.ScoreGainedThisRound;
                }
            }
        }

        if (gameFinished && !duringGameStart)
        {
            // Records the first finished play-mode game. The immortal achievement needs a
            // 12-player ArenaPlay win by a player who never died, with all options at standard.
            if (!GlobalData.SomePlayModeGameWasFinishedOnceInThePast() && GlobalData.GamemModeIsPlayMode())
            {
                GlobalData.SetSomePlayModeGameWasFinishedOnceInThePast();
            }

            TestForModificationAchievement();
            if (currentGameMode == GameMode.ArenaPlay && playerAvatars.Count == 12)
            {
                if (winningPlayer != null && !winningPlayer.Avatar.hasEverDiedThisGame())
                {
                    if (!IsAnyModificationActive())
                    {
                        steamStatsAndAchievements.SetImmortalAchievedThisGame();
                    }
                }
            }
        }
        scoreBoard.updateScores(duringGameStart, gameFinished, winningPlayer, winningTeam, winningScore, oldScore);

        // Color scores are only updated when a game finishes in a mode where kills are possible.
        if ((gameFinished && killsPossible))
        {
            GlobalColors.updateColorScores(GlobalData.getPlayersCopy(), false);
        }
    }

    /// <summary>
    /// Moves the avatar between lists, which lowers activeAvatars.Count for the end checks in
    /// FixedUpdate.
    /// </summary>
    public void playerTurnedInactive(PlayerAvatarScript avatar)
    {
        activeAvatars.Remove(avatar);
        inactiveAvatars.Add(avatar);
    }

    /// <summary>
    /// Grants the modification achievement once a game has finished with any non-standard option,
    /// if achievements can be awarded and it is not already held.
    /// </summary>
    private void TestForModificationAchievement()
    {
        if (steamStatsAndAchievements.AchievementsCanBeAwarded() && !steamStatsAndAchievements.GetModificationAchieved())
        {
            if (IsAnyModificationActive())
            {
                steamStatsAndAchievements.SetModificationAchievedThisGame();
            }
        }
    }

    /// <summary>
    /// Only the four play modes have option collections. Every other mode reports no modification.
    /// </summary>
    public bool IsAnyModificationActive()
    {
        OptionCirclerCollection modCollection;
        if (currentGameMode == GameMode.ArenaPlay)
        {
            modCollection = arenaOptionCirclers;
        }
        else if (currentGameMode == GameMode.TrailsPlay)
        {
            modCollection = trailsOptionCirclers;
        }
        else if (currentGameMode == GameMode.RainPlay)
        {
            modCollection = rainOptionCirclers;
        }
        else if (currentGameMode == GameMode.GoalPlay)
        {
            modCollection = multiballOptionCirclers;
        }
        else
        {
            return false;
        }
        foreach (OptionCircler modCircler in modCollection.circlers)
        {
            if (modCircler.SelectedOptionIsNotStandard())
            {
                return true;
            }
        }
        return false;
    }

    public List<PlayerAvatarScript> getActiveAvatars()
    {
        return activeAvatars;
    }

    /// <summary>
    /// Called when a dead avatar has finished disappearing. In the tutorial, the avatar is reset
    /// and released again from its side start position, so it never leaves the active list.
    /// Otherwise, the team is updated, the team-effort achievement is checked, the avatar becomes
    /// inactive and the ink handler receives the running disappearance count.
    /// </summary>
    public void PlayerDisappearedAfterDeath(PlayerAvatarScript avatar)
    {
        if (CurrentlyInTutorialWithRespawnFromSide())
        {
            avatar.gameObject.SetActive(true);
            avatar.playerBody.resetAll();
            avatar.playerBody.gotoTutorialSideStartingPosition();
            avatar.slowMovementStartAndReset(true);
            avatar.playerBody.releaseFromStartingPosition();
        }
        else
        {
            if (avatar.Player.Team != null)
            {
                avatar.Player.Team.PlayerInTeamDisappearedAfterDeath();
            }

            if (steamStatsAndAchievements.AchievementsCanBeAwarded())
            {
                if (!steamStatsAndAchievements.GetTeamEffortAchieved())
                {
                    // Dead players are counted before this avatar is moved to inactive, so 0 means
                    // this is the round's first disappearance. The achievement needs that in an
                    // elimination mode with more than one player active and at least 50 activated
                    // droplets.
                    if (GlobalData.CurrentModeAllowsElimination() && getNumberOfDeadPlayers() == 0 && getNumberOfActivePlayers() > 1)
                    {
                        if (inkDroppletSpawnHandler.GetNumberOfActivatedInkDropplets() >= numberOfActivatedDroppletsToAwardTeamEffort)
                        {
                            steamStatsAndAchievements.SetTeamEffortAchievedThisGame();
                        }
                    }
                }
            }


            playerTurnedInactive(avatar);
            playersDiedAndDisappearedThisRound++;
            inkDroppletSpawnHandler.PlayerDied(playersDiedAndDisappearedThisRound);
        }
    }

    public void playerDeactivated(PlayerAvatarScript avatar)
    {

    }

    /// <summary>
    /// Outside the goal, rain and tutorial modes, each activation spawns a replacement droplet, and
    /// the argument is false when the owner is evil. Arena and trails practice also add a blast
    /// point. Highscore counting and the owner's practice round gain follow.
    /// </summary>
    public void inkDroppletActivated(InkDroppletScript dropplet, bool byBlast)
    {
        if (GlobalData.GameMode != GameMode.GoalPractice && GlobalData.GameMode != GameMode.GoalPlay && GlobalData.GameMode != GameMode.RainPractice && GlobalData.GameMode != GameMode.RainPlay && GlobalData.GameMode != GameMode.Tutorial)
        {
            inkDroppletSpawnHandler.spawnDropplet(!dropplet.getOwner().isEvil);
        }

        if (currentGameMode == GameMode.ArenaPractice || currentGameMode == GameMode.TrailsPractice)
        {
            blastSpawnHandler.addPoint();
        }

        bool shouldUpdatePracticeLabel = false;
        if (activatedDroppletsIsHighScore)
        {
            droppletsActivatedThisRound++;
            shouldUpdatePracticeLabel = true;
        }

        if (MainMenuController.Instance.GeneralMode == MainMenuController.GeneralModeMenu.Practice)
        {
            if (!dropplet.getOwner().isEvil)
            {
                dropplet.getOwner().Player.ScoreGainedThisRound++;
            }
        }

        if (shouldUpdatePracticeLabel)
        {
            if (PracticePointLabelsShouldBeUpdated())
            {
                for (int i = 0; i < practiceScoreLabels.Count; i++)
                {
                    practiceScoreLabels[i].SetText(droppletsActivatedThisRound.ToString());
                }

            }
        }
    }

    /// <summary>
    /// Labels update only in practice while no scoreboard is up and before the round's final score
    /// has been fixed.
    /// </summary>
    private bool PracticePointLabelsShouldBeUpdated()
    {
        return practiceScoreLabelsInUse && gamestate != Gamestate.scoreBoard && gamestate != Gamestate.scoreboardWaitingForCountdown && !finalPracticeScoreAlreadySetThisRound;
    }

    /// <summary>
    /// In the tutorial, the last removable droplet starts the stage-transition timer. Outside the
    /// tutorial, a droplet that disappears without having been activated, or any droplet in goal
    /// modes, is replaced.
    /// </summary>
    public void inkDroppletDeactivated(InkDroppletScript dropplet)
    {
        if (GlobalData.GameMode == GameMode.Tutorial && inkDroppletSpawnHandler.getNumberOfStillRemovableDroppletsInTutorial() == 0)
        {
            tutorialAdvancementState = TutorialAdvancementState.WaitingForNextStageTransition;
            tutorial_timeOfLastPlayerSphereRemoval = UnityEngine.Time.time;
        }

        if (dropplet.inkState == InkDroppletScript.InkState.notActivated || GlobalData.GameMode == GameMode.GoalPlay || GlobalData.GameMode == GameMode.GoalPractice)
        {
            if (GlobalData.GameMode != GameMode.Tutorial)
            {
                inkDroppletSpawnHandler.spawnDropplet(true);
            }
        }
    }

    /// <summary>
    /// Does nothing unless avatars are in a moving state. The final phase shows the victory
    /// message. Every other phase advances one step and hands over to the menu, which sets up the
    /// next stage.
    /// </summary>
    private void GotoNextTutorialStage()
    {
        tutorialAdvancementState = TutorialAdvancementState.Idle;
        if (GameIsRunningPlayersAreMoving())
        {
            if (tutorialControlsPhase == TutorialControlsPhase.circlesAndJumps02)
            {
                ShowTutorialVictoryMessage();
            }
            else
            {
                if (tutorialControlsPhase == TutorialControlsPhase.automaticVictoryOnlyMoveForward)
                {
                    tutorialControlsPhase = TutorialControlsPhase.onlyJumps;
                }
                else if (tutorialControlsPhase == TutorialControlsPhase.onlyJumps)
                {
                    tutorialControlsPhase = TutorialControlsPhase.onlyCircles;
                }
                else if (tutorialControlsPhase == TutorialControlsPhase.onlyCircles)
                {
                    tutorialControlsPhase = TutorialControlsPhase.circlesAndJumps01;
                }
                else if (tutorialControlsPhase == TutorialControlsPhase.circlesAndJumps01)
                {
                    tutorialControlsPhase = TutorialControlsPhase.circlesAndJumps02;
                }
                tutorialTransitionToNextRoundHasStarted = true;
                MainMenuController.Instance.goto_TutorialNextStage_From_TutorialStageCompleted();
            }
        }
    }
    /// <summary>
    /// Ends the tutorial in place by fading the last hint, switching to scoreBoard and showing a
    /// finished result with no winner. The tutorial is then recorded as finished once.
    /// </summary>
    private void ShowTutorialVictoryMessage()
    {
        TutorialTextCirclesAndJumps02Fader.appearImmediatelyAndFadeOUT(tutorial_durationFinalHintTextFade);
        tutorialAdvancementState = TutorialAdvancementState.Idle;
        gamestate = Gamestate.scoreBoard;
        scoreBoard.updateScores(false, true, null, null,0, 0);
        if (!GlobalData.TutorialWasFinishedOnceInThePast())
        {
            Debug.Log("tutorial mode NOT finished before");
            if (GlobalData.GameModeIsTutorialMode())
            {
                Debug.Log("tutorial mode IS finished now");
                GlobalData.SetTutorialWasFinishedOnceInThePast();
            }
        }
    }

    /// <summary>
    /// A droplet taken back from an evil avatar counts toward the new owner's practice round gain,
    /// the same way an activation does.
    /// </summary>
    public void inkDroppletReColoredFromEvilToColor(InkDroppletScript dropplet, bool byBlast)
    {
        if (MainMenuController.Instance.GeneralMode == MainMenuController.GeneralModeMenu.Practice)
        {
            if (!dropplet.getOwner().isEvil)
            {
                dropplet.getOwner().Player.ScoreGainedThisRound++;
            }
        }
    }

    /// <summary>
    /// Goal hits only count when goals are the practice highscore.
    /// </summary>
    public void goalWallHitByFriendlyBullet()
    {
        if (goalsAreHighScore)
        {
            goalsScoredInTraining++;
        }
    }

    /// <summary>
    /// When a team's point walls are gone, practice modes fix the final score according to their
    /// highscore type. Versus modes name the other team as winner, or record a draw if a wall event
    /// was already pending this step. The flag is set in every branch, so FixedUpdate ends the
    /// round on its next running step.
    /// </summary>
    public void allPointWallsGoneForTeam(TeamInGame deadTeam)
    {
        finalPracticeScoreAlreadySetThisRound = true;
        if (activatedDroppletsIsHighScore)
        {
            for (int i = 0; i < playerAvatars.Count; i++)
            {
                playerAvatars[i].Player.Score = droppletsActivatedThisRound;
            }
        }
        else if (timeIsHighScore)
        {
            finalTime = UnityEngine.Time.time - roundStartTime;
            for (int i = 0; i < playerAvatars.Count; i++)
            {
                playerAvatars[i].Player.Score = finalTime;
            }
        }
        else if (goalsAreHighScore)
        {
            for (int i = 0; i < playerAvatars.Count; i++)
            {
                playerAvatars[i].Player.Score = goalsScoredInTraining;
            }
        }
        else
        {
            if (!teamRoundWinnerDeterminedThisFrameFromOutsideEvent)
            {
                if (deadTeam.TeamNumber == Teams.team1)
                {
                    teamRoundWinner = Teams.team2;
                }
                else
                {
                    teamRoundWinner = Teams.team1;
                }
                teamRoundWinnerDeterminedThisFrameFromOutsideEvent = true;
            }
            else
            {
                teamRoundWinner = Teams.none;
                Debug.Log("draw");
            }
        }
        teamRoundWinnerDeterminedThisFrameFromOutsideEvent = true;
    }

    /// <summary>
    /// Hides both wall managers and then this controller's own GameObject.
    /// </summary>
    internal void quitGame()
    {
        rainPointWallManager.gameObject.SetActive(false);
        goalWallManager.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public int getNumberOfActivePlayers()
    {
        return activeAvatars.Count;
    }

    /// <summary>
    /// If a resume countdown is running, only the pause UI is swapped here, and Update unpauses
    /// when the countdown reaches zero. Otherwise the game unpauses at once.
    /// </summary>
    internal void PauseScreenDisappeared()
    {
        if (gamestate != Gamestate.restartingAfterPauseWithCountdown)
        {
            unPauseGame();
        }
        else
        {
            pauseButton.SetActive(true);
            PauseGui.SetActive(false);
        }
    }

    /// <summary>
    /// Reading the pressed flags of every active player discards presses made while paused, so they
    /// do not count as game input after resuming.
    /// </summary>
    private void unPauseGame()
    {
        PauseGui.SetActive(false);
        pauseButton.SetActive(true);
        for (int i = 0; i < activeAvatars.Count; i++)
        {
            activeAvatars[i].Player.Input.GetAndResetWasPressedThisFrame();
        }
        GlobalData.unPauseGame();
    }

    /// <summary>
    /// Pausing again during a resume countdown returns the state to running, so the next
    /// PauseScreenDisappearing starts a fresh countdown.
    /// </summary>
    public void PauseScreenAppearing()
    {
        if (gamestate == Gamestate.restartingAfterPauseWithCountdown)
        {
            gamestate = Gamestate.running;
        }
    }

    public void PauseScreenHasFullyAppeared()
    {
        for (int i = 0; i < currentlyUsedCountdownLabels.Count; i++)
        {
            currentlyUsedCountdownScripts[i].Hide();
        }
    }

    /// <summary>
    /// During play, leaving the pause starts a resume countdown unless the round is already
    /// decided. During the start countdown, the countdown restarts from 3 by zeroing
    /// spawnTimePassed.
    /// </summary>
    internal void PauseScreenDisappearing()
    {
        if (gamestate == Gamestate.running && !RoundIsDecided())
        {
            scoreBoard.ActivateWithoutScoreBoard();
            gamestate = Gamestate.restartingAfterPauseWithCountdown;
            currentCountdownPauseResume = countdownPauseResumeStartValue + 1;//+1 because else 0 would be shown the first sec.
            for (int i = 0; i < currentlyUsedCountdownLabels.Count; i++)
            {
                currentlyUsedCountdownScripts[i].Show();
                currentlyUsedCountdownLabels[i].setText((currentCountdownPauseResume - 1).ToString(), false);
            }
        }
        else if (gamestate == Gamestate.respawning)
        {
            roundStartTime = UnityEngine.Time.time;
            spawnTimePassed = 0;
            roundTimePassed = 0;
            startCountdownValue = 3;
            for (int i = 0; i < currentlyUsedCountdownLabels.Count; i++)
            {
                if (GlobalData.GameMode != GameMode.Tutorial)
                {
                    currentlyUsedCountdownScripts[i].Show();
                    currentlyUsedCountdownLabels[i].setText(startCountdownValue.ToString(), false);
                }
            }
        }
    }

    /// <summary>
    /// Says whether the round outcome is already fixed, even before endRoundAndShowScoreboard runs.
    /// For example, a 4-player versus round is decided after 3 avatars have started dying. Practice
    /// rounds are decided after one death or after every death, depending on
    /// endTrainingAfterFirstDeath.
    /// </summary>
    private bool RoundIsDecided()
    {
        if (currentGameMode == GameMode.ArenaPlay || currentGameMode == GameMode.TrailsPlay)
        {
            return (playersDiedAndStartedDisappearingThisRound >= (playerAvatars.Count - 1));
        }
        else if (currentGameMode == GameMode.ArenaPractice || currentGameMode == GameMode.TrailsPractice)
        {
            if (endTrainingAfterFirstDeath)
            {
                return (playersDiedAndStartedDisappearingThisRound > 0);
            }
            else
            {
                return (playersDiedAndStartedDisappearingThisRound >= playerAvatars.Count);
            }
        }
        else if (currentGameMode == GameMode.GoalPlay)
        {
            return (goalWallManager.OneTeamBasicallyLostAlready);
        }
        else if (currentGameMode == GameMode.RainPlay || currentGameMode == GameMode.RainPractice)
        {
            return rainPointWallManager.OneTeamBasicallyLostAlready;
        }
        else if (currentGameMode == GameMode.Tutorial)
        {
            return (TutorialTransitionToNextRoundHasStarted() || tutorialAdvancementState == TutorialAdvancementState.WaitingForNextStageTransition);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Counts avatars that have not started dying, which can be lower than getNumberOfActivePlayers
    /// while bodies are still disappearing.
    /// </summary>
    public int PlayersLeftAlive()
    {
        return playerAvatars.Count - playersDiedAndStartedDisappearingThisRound;
    }

    /// <summary>
    /// RainPlay counts its point walls, and every other mode counts goals.
    /// </summary>
    internal float GoalsOrWallsLeft()
    {
        if (GlobalData.GameMode == GameMode.RainPlay)
        {
            return rainPointWallManager.WallsLeft();
        }
        else
        {
            return goalWallManager.GoalsLeft();
        }
    }

    internal float GoalsOrWallsLeftPerTeam(Teams teams)
    {
        if (GlobalData.GameMode == GameMode.RainPlay)
        {
            return rainPointWallManager.WallsLeftPerTeam(teams);
        }
        else
        {
            return goalWallManager.GoalsLeftPerTeam(teams);
        }
    }

    public void ChangeBackgroundForGoalOrWallDisappeared()
    {
        noTouchscreenBackground.UpdatePanelPositions(true, false);
    }

    /// <summary>
    /// Players minus active avatars, so in the tutorial, where avatars never become inactive, this
    /// stays 0.
    /// </summary>
    internal int getNumberOfDeadPlayers()
    {
        return players.Count - getNumberOfActivePlayers();
    }

    /// <summary>
    /// Called when a body starts dying. It updates the team, picks the death sound and increments
    /// the counters read by RoundIsDecided and the survivor scoring. For example, with 4 players in
    /// versus, the third death while running plays the round-ending sound, while a 2-player game
    /// keeps the ordinary sound because of the check for more than 1.
    /// </summary>
    internal void PlayerDiedAndAvatarStartDisappearing(PlayerBody body)
    {
        if (body.owner.Player.Team != null)
        {
            body.owner.Player.Team.PlayerInTeamDied();
        }

        playerDeathSoundsPlayedThisRound++;

        if (GlobalData.GameMode == GameMode.ArenaPlay || GlobalData.GameMode == GameMode.TrailsPlay)
        {
            if (gamestate == Gamestate.running && playerDeathSoundsUntilFinal > 1 && playerDeathSoundsPlayedThisRound == playerDeathSoundsUntilFinal)
            {
                AudioManager.Instance.AvatarIsDestroyed_RoundEnding(body);
            }
            else
            {
                AudioManager.Instance.AvatarIsDestroyed(body);
            }
        }
        else if (GlobalData.GameMode == GameMode.ArenaTeamPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
        {
            // In team play, the round-ending sound plays on the death that wipes out this team
            // while the other team still has someone alive.
            if (gamestate == Gamestate.running && body.owner.Player.Team.AllPlayersDead() && !GlobalData.GetOtherTeam(body.owner.Player.Team).AllPlayersDead())
            {
                AudioManager.Instance.AvatarIsDestroyed_RoundEnding(body);
            }
            else
            {
                AudioManager.Instance.AvatarIsDestroyed(body);
            }
        }
        else if (GlobalData.GameMode == GameMode.ArenaPractice || GlobalData.GameMode == GameMode.TrailsPractice)
        {
            if (gamestate == Gamestate.running && playerDeathSoundsUntilFinal > 1 && playerDeathSoundsPlayedThisRound == playerDeathSoundsUntilFinal)
            {
                AudioManager.Instance.AvatarIsDestroyed_RoundEnding(body);
            }
            else
            {
                AudioManager.Instance.AvatarIsDestroyed(body);
            }
        }
        else
        {
            AudioManager.Instance.AvatarIsDestroyed(body);
        }

        playersDiedAndStartedDisappearingThisRound++;


        playersDiedThisFrameAndShouldAwardPointsForOthers++;
        // When every avatar has started dying, this body's owner is recorded as the final one to
        // die.
        if (playersDiedAndStartedDisappearingThisRound == playerAvatars.Count)
        {
            lastPlayerToDieThisRound = body.owner;
        }
    }

    /// <summary>
    /// True if any counter currently in use is shown. Before setupGame fills the list it returns
    /// false.
    /// </summary>
    public bool StartCountdownVisible()
    {
        if (currentlyUsedCountdownScripts != null)
        {
            for (int i = 0; i < currentlyUsedCountdownScripts.Count; i++)
            {
                if (!currentlyUsedCountdownScripts[i].IsHidden())
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            return false;
        }
    }
}
