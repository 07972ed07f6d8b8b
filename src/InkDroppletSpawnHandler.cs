/*
 * Queues up and places pooled ink dropplets for every game mode. newGame must run first: it stores
 * the pool and map bounds, sets the mode flags, and works out how many dropplets a round starts
 * with. newRound empties the pool and loads that count into the pending queue. FixedUpdateCustom
 * then drains the queue one spawn at a time, with a pause between spawns, through
 * spawnInkDropplet, which picks each position by mode. spawnDropplet and PlayerDied add to the
 * queue during play. In the tutorial, prepareForTutorialControlsPhase clears the position lists
 * and InitializeSpawnPositionsForTutorial fills them on first use; spawnInkDropplet then takes
 * them from the front.
 */
using rails;
using System;
using System.Collections.Generic;
using UnityEngine;

public class InkDroppletSpawnHandler : MonoBehaviour
{

    /// <summary>
    /// Supplied by newGame and null until then, so newRound, FixedUpdateCustom's spawns and the
    /// counting methods all depend on newGame having run.
    /// </summary>
    private PrefabManager<InkDroppletScript> inkDroppletManager;
    /// <summary>
    /// Copied in newGame. newRound and the post-initial random-zone and plain branches of
    /// spawnInkDropplet use this copy, while the center-only and initial-batch branches read
    /// GlobalData.getCurrentMapBounds() afresh.
    /// </summary>
    private Bounds levelBounds;
    public UniversalGameController gameController;
    /// <summary>
    /// FixedUpdateCustom spawns only once the counter is greater than this. After a spawn resets it
    /// to 0, four steps count it up to 4, so regular spawns happen every fifth fixed step.
    /// </summary>
    private const int timeStepsBetweenSpawns = 3;
    /// <summary>
    /// spawnInkDropplet sets the counter to the negative of this after the last colored tutorial
    /// spawn. Counting from -25 past 3 takes 29 steps, so the first black dropplets come on the
    /// 30th step.
    /// </summary>
    private const int timestepsBetweenColoredAndBlackSpawnsInTutorial = 25;
    /// <summary>
    /// Gap used only while rain mode's initial batch is still spawning: counting from 0 past 15
    /// gives one spawn every 17 fixed steps.
    /// </summary>
    private const int timeStepsBetweenInitialSpawns = 15;
    /// <summary>
    /// Margin kept from every map edge when a random position is drawn in spawnInkDropplet.
    /// </summary>
    private const int droppletDistanceToWall = 50;
    /// <summary>
    /// Target vertical spacing of the tutorial's black dropplet rows. The real spacing is stretched
    /// so the first and last dropplet sit exactly on the margins.
    /// </summary>
    private const int tutorialBlackDroppletDistanceToEachOther = 40;
    private const int tutorialBlackDroppletDistanceToWall = 24;

    /// <summary>
    /// Counts fixed steps since the last spawn. It can be negative in the tutorial to make a longer
    /// pause.
    /// </summary>
    private int timeStepsSinceLastSpawn = 0;
    /// <summary>
    /// Pending spawn queue. Only spawns that are not called from outside reduce it, and when it
    /// reaches zero the game controller is notified.
    /// </summary>
    private int numberOfInkDroppletsToSpawn = 0;
    /// <summary>
    /// Counts queue-driven spawns since newRound. While it is below the initial count,
    /// spawnInkDropplet uses the initial-batch placement rules.
    /// </summary>
    private int droppletsSpawnedNormallySinceRoundStart;
    /// <summary>
    /// Number loaded into the queue by newRound. The tutorial overwrites it when it builds its
    /// position lists.
    /// </summary>
    private int numberOfInkDroppletsToSpawnInitially = 0;
    private bool rainMode = false;
    private bool goalMode = false;
    private bool exponentialMode = false;
    /// <summary>
    /// True only in rain mode, from newRound until the queue first empties. While it is true,
    /// FixedUpdateCustom uses the longer initial gap.
    /// </summary>
    private bool initialSpawnUnfinished = false;
    private bool onlySpawnOnCue;
    /// <summary>
    /// Rain spawns alternate between the top and bottom edge. These hold the next y and the
    /// direction, and spawnInkDropplet negates both after each spawn.
    /// </summary>
    private float nextRainSpawnYPosition;
    private float nextRainSpawnYVelocity;
    public InkDroppletCircleLeader circleLeader;
    public BlastSpawnHandler blastSpawnHandler;
    /// <summary>
    /// Quantity setting for the current game. newGame uses it for the initial count and PlayerDied
    /// uses it to decide how many dropplets a death queues.
    /// </summary>
    private SphereQuantityModification quantityModification;
    public MapManager mapManager;
    /// <summary>
    /// At most one of these two flags is true. newGame sets them from the spawn-position setting.
    /// randomZoneCenter is drawn again in each newRound while the zone flag is set.
    /// </summary>
    private bool spawnInRandomZoneOnly = false;
    private bool spawnInCenterOnly = false;
    private Vector2 randomZoneCenter;
    /// <summary>
    /// These lists are indexed directly by GlobalData.getCurrentNumberOfPlayers(), so each list
    /// needs an entry for every player count that can occur in its mode.
    /// </summary>
    public List<int> numberOfDroppletsInArenaTrainingModeStartingAtZeroPlayers = new List<int>();
    public List<int> numberOfDroppletsInTrailsTrainingModeStartingAtZeroPlayers = new List<int>();
    public List<int> numberOfDroppletsPlayArena = new List<int>();
    public List<int> numberOfDroppletsPlayTrails = new List<int>();
    public List<int> numberOfDroppletsPlayRain = new List<int>();
    public List<int> numberOfDroppletsPracticeRain = new List<int>();

    /// <summary>
    /// Scene anchors for the tutorial. InitializeSpawnPositionsForTutorial reads their positions to
    /// build the colored and black spawn columns.
    /// </summary>
    public Transform tutorialSpawnPoint01;
    public Transform tutorialSpawnPoint02;
    public Transform tutorialSpawnPoint04;
    public Transform tutorialSpawnPoint11;
    public Transform tutorialSpawnPoint13;
    public Transform tutorialPhase1TopStartPosition;
    public Transform tutorialPhase1BottomStartPosition;
    public Transform tutorialPhase2TopStartPosition;
    public Transform tutorialPhase2BottomStartPosition;
    public Transform tutorialPhaseCirclesAndJumps02BlackSpawnLinePosition;

    /// <summary>
    /// Black dropplet positions for the circlesAndJumps01 phase, copied in list order.
    /// </summary>
    public List<Transform> tutorialPhaseCirclesAndJumps01BlackSpawnPositons = new List<Transform>();

    /// <summary>
    /// Consumed from the front by spawnInkDropplet. tutorialSpawnColors is appended and removed
    /// together with this list, so the n-th color goes with the n-th colored position.
    /// </summary>
    private List<Vector2> tutorialColoredSpawnPositions = new List<Vector2>();
    /// <summary>
    /// One list per black column. FixedUpdateCustom takes one dropplet from each list per spawn
    /// tick.
    /// </summary>
    private List<List<Vector2>> tutorialBlackSpawnPositions = new List<List<Vector2>>();
    private List<ColorContainer> tutorialSpawnColors = new List<ColorContainer>();
    private UniversalGameController.TutorialControlsPhase tutorialControlsPhase;
    /// <summary>
    /// Starts true, so the tutorial initializer does nothing until prepareForTutorialControlsPhase
    /// sets it to false.
    /// </summary>
    private bool initializedSpawnPositionsForTutorial = true;


    private static InkDroppletSpawnHandler instance;

    /// <summary>
    /// Null until customStart has run.
    /// </summary>
    public static InkDroppletSpawnHandler Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Starts the circle leader before publishing this component as Instance.
    /// </summary>
    public void customStart()
    {
        circleLeader.customStart();
        instance = this;
    }

    /// <summary>
    /// Walks the pool's active objects and counts those whose HasBeenActivated is true. Returns 0
    /// when the pool has none.
    /// </summary>
    public int GetNumberOfActivatedInkDropplets()
    {
        List<InkDroppletScript> inkDropplets = inkDroppletManager.GetActiveObjects();

        int numberOfActivatedInkDropplets = 0;
        foreach (InkDroppletScript droppletScript in inkDropplets)
        {
            if (droppletScript.HasBeenActivated())
            {
                ++numberOfActivatedInkDropplets;
            }
        }
        return numberOfActivatedInkDropplets;
    }

    /// <summary>
    /// Stores the pool and bounds, then picks flags and the initial count for the current mode. For
    /// example, ArenaPlay with a list entry of 10 gives 18 for More, 35 for Masses, 5 for standard
    /// and 2 for quartered. The queue is cleared at the end, so nothing spawns before newRound.
    /// </summary>
    public void newGame(PrefabManager<InkDroppletScript> inkDroppletManager, Bounds levelBounds)
    {
        this.inkDroppletManager = inkDroppletManager;
        this.levelBounds = levelBounds;
        quantityModification = SphereQuantityModification.standard;

        SphereSpawnPositionModification spawnPosition;
        if (GlobalData.GameMode == GameMode.ArenaPlay || GlobalData.GameMode == GameMode.ArenaTeamPlay)
        {
            numberOfInkDroppletsToSpawnInitially = numberOfDroppletsPlayArena[GlobalData.getCurrentNumberOfPlayers()];
            onlySpawnOnCue = false;
            rainMode = false;
            goalMode = false;
            quantityModification = ArenaSphereQuantityDataController.SphereQuantity;
            spawnPosition = ArenaSphereSpawnPositionDataController.SpawnPosition;
            if (quantityModification == SphereQuantityModification.More)
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.FloorToInt(numberOfInkDroppletsToSpawnInitially * 1.8f);
            }
            else if (quantityModification == SphereQuantityModification.Masses)
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.FloorToInt(numberOfInkDroppletsToSpawnInitially * 3.5f);
            }
            else if (quantityModification == SphereQuantityModification.standard)
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.FloorToInt(numberOfInkDroppletsToSpawnInitially / 2.0f);
            }
            else if (quantityModification == SphereQuantityModification.quartered)
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.FloorToInt(numberOfInkDroppletsToSpawnInitially / 4.0f);
            }
        }
        else if (GlobalData.GameMode == GameMode.ArenaPractice)
        {
            numberOfInkDroppletsToSpawnInitially = numberOfDroppletsInArenaTrainingModeStartingAtZeroPlayers[GlobalData.getCurrentNumberOfPlayers()];
            rainMode = false;
            goalMode = false;
            quantityModification = SphereQuantityModification.standard;
            spawnPosition = SphereSpawnPositionModification.standard;
            onlySpawnOnCue = false;
        }
        else if (GlobalData.GameMode == GameMode.TrailsPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
        {
            // Trails rounds the More and Masses results up rather than down. For example, an entry
            // of 7 with More gives ceil(12.6) = 13, where arena would floor it to 12.
            spawnPosition = TrailsSphereSpawnPositionDataController.SpawnPosition;

            // set other variables to standard
            numberOfInkDroppletsToSpawnInitially = numberOfDroppletsPlayTrails[GlobalData.getCurrentNumberOfPlayers()];
            onlySpawnOnCue = false;
            rainMode = false;
            goalMode = false;
            quantityModification = TrailsSphereQuantityDataController.SphereQuantity;
            if (quantityModification == SphereQuantityModification.More)
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.CeilToInt(numberOfInkDroppletsToSpawnInitially * 1.8f);
            }
            else if (quantityModification == SphereQuantityModification.Masses)
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.CeilToInt(numberOfInkDroppletsToSpawnInitially * 3.5f);
            }
            else if (quantityModification == SphereQuantityModification.standard)
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.FloorToInt(numberOfInkDroppletsToSpawnInitially / 2f);
            }
            else if (quantityModification == SphereQuantityModification.quartered)
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.FloorToInt(numberOfInkDroppletsToSpawnInitially / 4.0f);
            }
        }
        else if (GlobalData.GameMode == GameMode.TrailsPractice)
        {
            numberOfInkDroppletsToSpawnInitially = numberOfDroppletsInTrailsTrainingModeStartingAtZeroPlayers[GlobalData.getCurrentNumberOfPlayers()];
            rainMode = false;
            goalMode = false;
            quantityModification = SphereQuantityModification.standard;
            spawnPosition = SphereSpawnPositionModification.standard;
            onlySpawnOnCue = false;
        }
        else if (GlobalData.GameMode == GameMode.RainPlay)
        {
            spawnPosition = SphereSpawnPositionModification.standard;
            onlySpawnOnCue = false;
            // Rain scales only More and Masses. For example, an entry of 5 gives (int)(5 * 1.5 +
            // 1) = 8 for More and 15 for Masses; other settings keep the list value.
            numberOfInkDroppletsToSpawnInitially = numberOfDroppletsPlayRain[GlobalData.getCurrentNumberOfPlayers()];
            int numberOfPlayersAndEvilAvatarsInSmallerTeam = GlobalData.getSmallerTeamCount();
            rainMode = true;
            goalMode = false;
            quantityModification = RainSphereQuantityDataController.SphereQuantity;
            if (quantityModification == SphereQuantityModification.More)
            {
                numberOfInkDroppletsToSpawnInitially = (int) (numberOfInkDroppletsToSpawnInitially * 1.5f + 1f);
            }
            else if (quantityModification == SphereQuantityModification.Masses)
            {
                numberOfInkDroppletsToSpawnInitially = (int) (numberOfInkDroppletsToSpawnInitially * 3f);
            }
        }
        else if (GlobalData.GameMode == GameMode.RainPractice)
        {
            spawnPosition = SphereSpawnPositionModification.standard;
            numberOfInkDroppletsToSpawnInitially = numberOfDroppletsPracticeRain[GlobalData.getCurrentNumberOfPlayers()];
            rainMode = true;
            goalMode = false;
            quantityModification = SphereQuantityModification.standard;
            onlySpawnOnCue = false;
        }
        else if (GlobalData.GameMode == GameMode.GoalPlay)
        {
            spawnPosition = SphereSpawnPositionModification.standard;
            onlySpawnOnCue = false;
            // The goal count starts from the smaller team's size plus one.
            int numberOfPlayersInSmallerTeam = Mathf.Min(GlobalData.Team1.getMembers().Count, GlobalData.Team2.getMembers().Count);
            numberOfInkDroppletsToSpawnInitially = numberOfPlayersInSmallerTeam + 1;
            rainMode = false;
            goalMode = true;
            quantityModification = GoalSphereQuantityDataController.SphereQuantity;
            if (quantityModification == SphereQuantityModification.More)
            {
                // Mathf.Lerp clamps its third argument, so teams of six or more use the end
                // factor. For example, a smaller team of 3 gives t = 0.5 and a base of 4: More
                // uses a factor of 1.75 and gives 7, Masses uses 4 and gives 16, and standard
                // gives ceil(2) = 2.
                float factor = Mathf.Lerp(2f, 1.5f, (numberOfPlayersInSmallerTeam) / 6f);
                numberOfInkDroppletsToSpawnInitially = Mathf.CeilToInt(numberOfInkDroppletsToSpawnInitially * factor);
            }
            else if (quantityModification == SphereQuantityModification.Masses)
            {
                float factor = Mathf.Lerp(5f, 3f, (numberOfPlayersInSmallerTeam) / 6f);
                numberOfInkDroppletsToSpawnInitially = Mathf.CeilToInt(numberOfInkDroppletsToSpawnInitially * factor);
            }
            else if (quantityModification == SphereQuantityModification.standard)
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.CeilToInt(numberOfInkDroppletsToSpawnInitially/2f);
            }
        }
        else if (GlobalData.GameMode == GameMode.Tutorial)
        {
            // The tutorial leaves the initial count unchanged here.
            // prepareForTutorialControlsPhase and InitializeSpawnPositionsForTutorial set it
            // later.
            spawnPosition = SphereSpawnPositionModification.standard;
            rainMode = false;
            goalMode = false;
            quantityModification = SphereQuantityModification.standard;

            onlySpawnOnCue = true;
        }
        else
        {
            spawnPosition = SphereSpawnPositionModification.standard;
            // For example, 5 players and evil avatars give 2 + 2 = 4 dropplets. This fallback
            // branch also turns on goal mode.
            numberOfInkDroppletsToSpawnInitially = 2 + Mathf.FloorToInt(GlobalData.getCurrentNumberOfPlayersAndEvilAvatars()/2);
            rainMode = false;
            goalMode = true;
            quantityModification = SphereQuantityModification.standard;

            onlySpawnOnCue = false;
        }

        // Exponential and Single override every mode's count and start each round from one
        // dropplet. Only Exponential also makes spawnDropplet queue two at a time.
        if (quantityModification == SphereQuantityModification.Exponential)
        {
            numberOfInkDroppletsToSpawnInitially = 1;
        }
        else if (quantityModification == SphereQuantityModification.Single)
        {
            numberOfInkDroppletsToSpawnInitially = 1;
        }

        if (quantityModification == SphereQuantityModification.Exponential)
        {
            exponentialMode = true;
        }
        else
        {
            exponentialMode = false;
        }

        if (spawnPosition == SphereSpawnPositionModification.randomZone)
        {
            spawnInRandomZoneOnly = true;
            spawnInCenterOnly = false;
        }
        else if (spawnPosition == SphereSpawnPositionModification.center)
        {
            spawnInRandomZoneOnly = false;
            spawnInCenterOnly = true;
        }
        else
        {
            spawnInRandomZoneOnly = false;
            spawnInCenterOnly = false;
        }


        // In goal mode the circle leader is sized to the initial count before any dropplet follows
        // it.
        if (goalMode)
        {
            circleLeader.newGame(numberOfInkDroppletsToSpawnInitially);
        }

        numberOfInkDroppletsToSpawn = 0;
    }

    /// <summary>
    /// Resets the round: it draws a new zone center if needed, empties the pool, and loads the
    /// queue with the initial count. It needs newGame to have set the pool and bounds.
    /// </summary>
    public void newRound()
    {
        if (spawnInRandomZoneOnly)
        {
            // In demo mode the zone is kept near one corner. For example, with min.x -400 and
            // max.y 300, x is drawn from -350 to -300 and y from 225 to 250. Otherwise the center
            // may be anywhere 50 units inside the edges.
            if (DemoMode.DemoModeActivated())
            {
                randomZoneCenter = new Vector2(UnityEngine.Random.Range(levelBounds.min.x + 50, levelBounds.min.x * 0.75f),
                                                UnityEngine.Random.Range(levelBounds.max.y * 0.75f, levelBounds.max.y - 50));
            }
            else
            {
                randomZoneCenter = new Vector2(UnityEngine.Random.Range(levelBounds.min.x + 50, levelBounds.max.x - 50),
                                UnityEngine.Random.Range(levelBounds.min.y + 50, levelBounds.max.y - 50));
            }
        }

        inkDroppletManager.deactivateAllObjects();
        timeStepsSinceLastSpawn = 0;
        numberOfInkDroppletsToSpawn = numberOfInkDroppletsToSpawnInitially;
        droppletsSpawnedNormallySinceRoundStart = 0;

        // The rain start edge is random. A sign of +1 with max.y 300 starts at y 293 moving at -1,
        // so each dropplet moves away from its edge toward the other side.
        if (rainMode)
        {
            initialSpawnUnfinished = true;
            int randomStartingY = rails.MathHelper.randomSign();
            nextRainSpawnYPosition = (levelBounds.max.y - 7.0f) * randomStartingY;
            nextRainSpawnYVelocity = -1 * randomStartingY;
        }

        if (goalMode)
        {
            circleLeader.reset();
        }
    }

    /// <summary>
    /// The argument is not read. Each call queues one dropplet, or two in exponential mode, so
    /// every request doubles the net growth starting from the single initial dropplet.
    /// </summary>
    public void spawnDropplet(bool mightSpawnBonusDropplet)
    {
        if (exponentialMode)
        {
            numberOfInkDroppletsToSpawn = numberOfInkDroppletsToSpawn + 2;
        }
        else
        {
            ++numberOfInkDroppletsToSpawn;
        }
    }

    /// <summary>
    /// Runs one spawn decision per fixed step while the queue is non-empty. The counter only goes
    /// up on steps that do not spawn, and spawnInkDropplet resets it. Goal mode's circle leader is
    /// updated on every step, even with an empty queue.
    /// </summary>
    public void FixedUpdateCustom()
    {

        if (numberOfInkDroppletsToSpawn > 0)
        {
            if (rainMode && initialSpawnUnfinished)
            {
                // After every spawn during the initial rain batch, the code checks whether the
                // queue has emptied. If so, later spawns use the shorter regular gap.
                if (timeStepsSinceLastSpawn > timeStepsBetweenInitialSpawns)
                {
                    spawnInkDropplet(false);
                    if (numberOfInkDroppletsToSpawn == 0)
                    {
                        initialSpawnUnfinished = false;
                    }
                }
                else
                {
                    ++timeStepsSinceLastSpawn;
                }
            } else if (timeStepsSinceLastSpawn > timeStepsBetweenSpawns)
            {
                // The tutorial builds its position lists lazily on the first spawn tick after
                // prepareForTutorialControlsPhase. That call also resets the queue to the real
                // total.
                if (GlobalData.GameMode == GameMode.Tutorial)
                {
                    InitializeSpawnPositionsForTutorial();
                }
                // Once all colored tutorial positions are used, each tick spawns one dropplet from
                // every black list, so parallel columns fill row by row at the same time.
                if (GlobalData.GameMode == GameMode.Tutorial && tutorialColoredSpawnPositions.Count <= 0)
                {
                    for (int idxOfBlackSpawnList = 0; idxOfBlackSpawnList < tutorialBlackSpawnPositions.Count; ++ idxOfBlackSpawnList)
                    {
                        if (tutorialBlackSpawnPositions.Count > 0)
                        {
                            spawnInkDropplet(false, idxOfBlackSpawnList);
                        }
                    }
                }
                else
                {
                    spawnInkDropplet(false);
                }
            }
            else
            {
                ++timeStepsSinceLastSpawn;
            }
        }

        if (goalMode)
        {
            circleLeader.updatePosition();
        }
    }

    /// <summary>
    /// Clears the tutorial lists and marks them for rebuilding on the next spawn tick. An initial
    /// count of 1 means a queue loaded from it is non-zero, which is what lets FixedUpdateCustom
    /// reach the initializer; the initializer then replaces the count with the real total.
    /// </summary>
    public void prepareForTutorialControlsPhase(UniversalGameController.TutorialControlsPhase phase)
    {
        tutorialColoredSpawnPositions = new List<Vector2>();
        tutorialBlackSpawnPositions = new List<List<Vector2>>();
        tutorialSpawnColors = new List<ColorContainer>();
        initializedSpawnPositionsForTutorial = false;

        tutorialControlsPhase = phase;
        numberOfInkDroppletsToSpawnInitially = 1;
    }

    /// <summary>
    /// Builds colored and black positions and colors for the current tutorial phase, then sets both
    /// counts to the phase total. Phases not handled here build nothing but are still marked as
    /// initialized.
    /// </summary>
    private void InitializeSpawnPositionsForTutorial()
    {
        if (initializedSpawnPositionsForTutorial ||
            GlobalData.GameMode != GameMode.Tutorial )
        {
            return;
        }

        if (tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.onlyCircles || tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.circlesAndJumps01 || tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.circlesAndJumps02)
        {
            // Circle phases need one colored dropplet per player per column, with at least two per
            // column.
            List<PlayerAvatarScript> playerAvatarScripts = UniversalGameController.Instance.playerAvatars;
            if (tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.circlesAndJumps02)
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.Max(2, playerAvatarScripts.Count);
            }
            else
            {
                numberOfInkDroppletsToSpawnInitially = Mathf.Max(4, playerAvatarScripts.Count * 2);
            }
            // The local names are swapped: xPos carries a y coordinate and yPos an x coordinate,
            // and each new Vector2(yPos, xPos) puts them back in x, y order.
            float spawnYRange = tutorialSpawnPoint01.position.y - tutorialSpawnPoint02.position.y;
            int numberOfIntervals = Mathf.Max(1, playerAvatarScripts.Count - 1);
            // Example: 3 players with point01.y 100 and point02.y -100 give an interval of 100, so
            // a column holds y 100, 0 and -100. With 1 player the two dropplets sit at both ends.
            float spawnYInterval = spawnYRange / numberOfIntervals;
            float xPos = tutorialSpawnPoint01.position.y;
            float yPos = tutorialSpawnPoint01.position.x;
            int numberOfIterations = Mathf.Max(2, playerAvatarScripts.Count);
            if(tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.circlesAndJumps02)
            {
                yPos = tutorialSpawnPoint04.position.x;
                for(int i = 0; i < numberOfIterations; ++i)
                {
                    tutorialColoredSpawnPositions.Add(new Vector2(yPos, xPos));
                    xPos -= spawnYInterval;
                    // The color index is clamped to the last player, so with one player both slots
                    // of a column use that player's color.
                    tutorialSpawnColors.Add(playerAvatarScripts[Mathf.Min(i, playerAvatarScripts.Count - 1)].PlayerColor);
                }
            }
            else
            {
                for (int i = 0; i < numberOfIterations; ++i)
                {
                    tutorialColoredSpawnPositions.Add(new Vector2(yPos, xPos));
                    xPos -= spawnYInterval;
                    tutorialSpawnColors.Add(playerAvatarScripts[Mathf.Min(i, playerAvatarScripts.Count-1)].PlayerColor);
                }
                // Undoes the last step of the first column so the second column, at
                // tutorialSpawnPoint04's x, runs back upward over the same heights: -100, 0, 100
                // in the example.
                xPos += spawnYInterval;
                yPos = tutorialSpawnPoint04.position.x;
                for (int i = 0; i < numberOfIterations; ++i)
                {
                    tutorialColoredSpawnPositions.Add(new Vector2(yPos, xPos));
                    xPos += spawnYInterval;
                    tutorialSpawnColors.Add(playerAvatarScripts[Mathf.Min(i, playerAvatarScripts.Count - 1)].PlayerColor);
                }
            }




            if (tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.circlesAndJumps01)
            {
                List<Vector2> blackSpawnPositions = new List<Vector2>();
                for (int i = 0; i < tutorialPhaseCirclesAndJumps01BlackSpawnPositons.Count; ++i)
                {
                    blackSpawnPositions.Add(new Vector2(tutorialPhaseCirclesAndJumps01BlackSpawnPositons[i].position.x,
                                    tutorialPhaseCirclesAndJumps01BlackSpawnPositons[i].position.y));
                }
                tutorialBlackSpawnPositions.Add(blackSpawnPositions);
                // Adds one queued dropplet per black transform on top of the colored count.
                numberOfInkDroppletsToSpawnInitially += tutorialPhaseCirclesAndJumps01BlackSpawnPositons.Count;
            } else if (tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.circlesAndJumps02)
            {
                float blackDroppletDistance = tutorialBlackDroppletDistanceToEachOther;
                float droppletDistanceToWall = tutorialBlackDroppletDistanceToWall;

                Bounds levelBounds = GlobalData.getCurrentMapBounds();
                // Example: a map from y -300 to 300 with a margin of 24 gives a length of 552 and
                // ceil(13.8) = 14 dropplets spaced about 42.46 apart, running from 276 down to
                // -276 on the line transform's x.
                float totalLength = levelBounds.max.y - droppletDistanceToWall - (levelBounds.min.y + droppletDistanceToWall);
                int numberOfDropplets = Mathf.CeilToInt(totalLength / blackDroppletDistance);
                float blackSpawnYInterval = totalLength / (numberOfDropplets - 1);

                xPos = levelBounds.max.y - droppletDistanceToWall;
                yPos = tutorialPhaseCirclesAndJumps02BlackSpawnLinePosition.position.x;
                List<Vector2> blackSpawnPositions = new List<Vector2>();
                for (int i = 0; i < numberOfDropplets; ++i)
                {
                    blackSpawnPositions.Add(new Vector2(yPos, xPos));
                    xPos -= blackSpawnYInterval;
                }
                tutorialBlackSpawnPositions.Add(blackSpawnPositions);
                numberOfInkDroppletsToSpawnInitially += numberOfDropplets;
            }
            // The queue is reloaded here, so the placeholder count of 1 set by
            // prepareForTutorialControlsPhase never spawns by itself.
            numberOfInkDroppletsToSpawn = numberOfInkDroppletsToSpawnInitially;
        } else if (tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.onlyJumps || tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.automaticVictoryOnlyMoveForward)
        {
            float blackDroppletDistance = tutorialBlackDroppletDistanceToEachOther;
            float droppletDistanceToWall = 35f;

            Bounds levelBounds = GlobalData.getCurrentMapBounds();
            // Example: a 600-tall map with a margin of 35 gives a length of 530 and 14 dropplets
            // spaced about 40.77 apart, from 265 down to -265.
            float totalLength = levelBounds.max.y - droppletDistanceToWall - (levelBounds.min.y + droppletDistanceToWall);
            int numberOfDropplets = Mathf.CeilToInt(totalLength / blackDroppletDistance);
            float blackSpawnYInterval = totalLength / (numberOfDropplets - 1);

            float yPos = levelBounds.max.y - droppletDistanceToWall;
            float xPos = tutorialSpawnPoint11.position.x;
            if (tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.onlyJumps)
            {
                List<Vector2> blackSpawnPositions = new List<Vector2>();
                for (int i = 0; i < numberOfDropplets; ++i)
                {
                    blackSpawnPositions.Add(new Vector2(xPos, yPos));
                    yPos -= blackSpawnYInterval;
                }
                tutorialBlackSpawnPositions.Add(blackSpawnPositions);
                xPos = tutorialSpawnPoint13.position.x;
                List<Vector2> blackSpawnPositions2 = new List<Vector2>();
                // After the first loop, yPos sits one interval below the last dropplet. Adding the
                // interval before each add makes the second column start at -265 and climb back to
                // 265, at tutorialSpawnPoint13's x.
                for (int i = 0; i < numberOfDropplets; ++i)
                {
                    yPos += blackSpawnYInterval;
                    blackSpawnPositions2.Add(new Vector2(xPos, yPos));
                }
                tutorialBlackSpawnPositions.Add(blackSpawnPositions2);
                numberOfInkDroppletsToSpawnInitially = numberOfDropplets * 2;
            }  else if (tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.automaticVictoryOnlyMoveForward)
            {
                // The forward-only phase has no black dropplets. Only the colored ones below are
                // queued.
                numberOfInkDroppletsToSpawnInitially = 0;
            }


            List<PlayerAvatarScript> playerAvatarScripts = UniversalGameController.Instance.playerAvatars;
            int numberOfPlayers = playerAvatarScripts.Count;

            int totalNumberOfColoredSpawns = numberOfPlayers + 1;
            Transform topStartPosition;
            Transform bottomStartPosition;
            if (tutorialControlsPhase == UniversalGameController.TutorialControlsPhase.automaticVictoryOnlyMoveForward)
            {
                topStartPosition = tutorialPhase1TopStartPosition;
                bottomStartPosition = tutorialPhase1BottomStartPosition;
            }
            else
            {
                topStartPosition = tutorialPhase2TopStartPosition;
                bottomStartPosition = tutorialPhase2BottomStartPosition;
            }
            float spawnYLength = topStartPosition.position.y - bottomStartPosition.position.y;
            // Dividing by players + 1 and stepping down before each add leaves the colored
            // dropplets strictly between the top and bottom anchors. For example, top 100, bottom
            // -100 and 3 players give y 50, 0 and -50.
            float spawnYInterval = spawnYLength / totalNumberOfColoredSpawns;
            yPos = topStartPosition.position.y;
            xPos = topStartPosition.position.x;
            for (int i = 0; i < playerAvatarScripts.Count; ++i)
            {
                yPos -= spawnYInterval;
                tutorialColoredSpawnPositions.Add(new Vector2(xPos, yPos));
                tutorialSpawnColors.Add(playerAvatarScripts[i].PlayerColor);
            }
            numberOfInkDroppletsToSpawnInitially += playerAvatarScripts.Count;

            numberOfInkDroppletsToSpawn = numberOfInkDroppletsToSpawnInitially;
        }

        initializedSpawnPositionsForTutorial = true;
    }

    /// <summary>
    /// A list index of -1 means this is not a black tutorial spawn.
    /// </summary>
    public InkDroppletScript spawnInkDropplet(bool calledFromOutside)
    {
        return spawnInkDropplet(calledFromOutside, -1);
    }

    /// <summary>
    /// Takes an inactive pooled dropplet and places it by mode. The tutorial takes from the front
    /// of its lists, rain comes from an edge, goal hands it to the circle leader, and other modes
    /// draw a random position. It then updates timing and the queue and plays the spawn sound.
    /// </summary>
    public InkDroppletScript spawnInkDropplet(bool calledFromOutside, int tutorialBlackSpawnPointListToUse)
    {
        InkDroppletScript inkDropplet = inkDroppletManager.getInactiveObjectScript();
        inkDropplet.setGameController(gameController);

        if (GlobalData.GameMode == GameMode.Tutorial)
        {
            if (tutorialBlackSpawnPointListToUse >= 0)
            {
                inkDropplet.setColorPermanentlyForTutorial(GlobalColors.Black);
            } else
            {
                // Colors are removed in step with the colored positions below, keeping the two
                // lists paired.
                ColorContainer colorContainer = tutorialSpawnColors[0];
                tutorialSpawnColors.RemoveAt(0);
                inkDropplet.setColorPermanentlyForTutorial(colorContainer);
            }
        }

        if (GlobalData.GameMode == GameMode.Tutorial)
        {
            List<Vector2> listToUse;
            if (tutorialBlackSpawnPointListToUse >= 0)
            {
                listToUse = tutorialBlackSpawnPositions[tutorialBlackSpawnPointListToUse];
            }
            else
            {
                listToUse = tutorialColoredSpawnPositions;
            }
            Vector2 spawnPosition = listToUse[0];
            listToUse.RemoveAt(0);
            inkDropplet.transform.position = new Vector3(spawnPosition.x, spawnPosition.y, inkDropplet.transform.position.z);
        } else if (rainMode)
        {
            inkDropplet.transform.position = new Vector3(0, nextRainSpawnYPosition, inkDropplet.transform.position.z);
            inkDropplet.startMovingWithDirection(new Vector3(0, nextRainSpawnYVelocity, 0));

            // Negating both values makes the next rain dropplet start at the opposite edge and
            // move the other way.
            nextRainSpawnYPosition = -nextRainSpawnYPosition;
            nextRainSpawnYVelocity = -nextRainSpawnYVelocity;
        }
        else if (goalMode)
        {
            circleLeader.followInCircle(inkDropplet);

            blastSpawnHandler.spawnedDroppletInGoalMode();
        }
        else
        {
            Vector2 spawnPosition;
            // Rejection sampling: points are drawn in the inset rectangle until one lies within
            // max.y / 3 of the origin, for example a radius of 100 on a map reaching y 300.
            if (spawnInCenterOnly)
            {
                Bounds bounds = GlobalData.getCurrentMapBounds();
                float maxRandomRange = bounds.max.y / 3.0f;
                Vector2 screenCenter = new Vector2(0.0f, 0.0f);
                float distanceToCenter = float.MaxValue;
                do
                {
                    spawnPosition = new Vector2(UnityEngine.Random.Range(bounds.min.x + droppletDistanceToWall, bounds.max.x - droppletDistanceToWall),
                        UnityEngine.Random.Range(bounds.min.y + droppletDistanceToWall, bounds.max.y - droppletDistanceToWall));
                    distanceToCenter = Vector2.Distance(screenCenter, spawnPosition);
                } while (distanceToCenter > maxRandomRange);
            } else if (droppletsSpawnedNormallySinceRoundStart < numberOfInkDroppletsToSpawnInitially)
            {
                // Initial batch with a zone: the inner loop rejects points in the ring between
                // max.y / 3 and 0.85 * max.y from the origin (100 to 255 when max.y is 300). The
                // outer loop then keeps only points within max.y / 3 of the zone center.
                if (spawnInRandomZoneOnly)
                {
                    Bounds bounds = GlobalData.getCurrentMapBounds();
                    float maxRandomRange = bounds.max.y / 3.0f;
                    float minRandomRange = bounds.max.y * 0.85f;
                    float distanceToZoneCenter = float.MaxValue;
                    float distanceToScreenCenter = float.MaxValue;
                    Vector2 screenCenter = new Vector2(0.0f, 0.0f);
                    do
                    {
                        do
                        {
                            spawnPosition = new Vector2(UnityEngine.Random.Range(bounds.min.x + droppletDistanceToWall, bounds.max.x - droppletDistanceToWall),
                                                UnityEngine.Random.Range(bounds.min.y + droppletDistanceToWall, bounds.max.y - droppletDistanceToWall));
                            distanceToScreenCenter = Vector2.Distance(screenCenter, spawnPosition);
                            distanceToZoneCenter = Vector2.Distance(randomZoneCenter, spawnPosition);
                        } while ((distanceToScreenCenter > maxRandomRange && distanceToScreenCenter < minRandomRange));
                    } while (distanceToZoneCenter > maxRandomRange);
                }
                else
                {
                    Bounds bounds = GlobalData.getCurrentMapBounds();
                    float maxRandomRange = bounds.max.y / 3.0f;
                    // Initial batch without a zone: points in the ring from max.y / 3 to 0.9 *
                    // max.y from the origin are rejected, so starting dropplets land near the
                    // middle or out near the edges and corners.
                    float minRandomRange = bounds.max.y * 0.9f;
                    float distanceToScreenCenter = float.MaxValue;
                    Vector2 screenCenter = new Vector2(0.0f, 0.0f);
                    do
                    {
                        spawnPosition = new Vector2(UnityEngine.Random.Range(bounds.min.x + droppletDistanceToWall, bounds.max.x - droppletDistanceToWall),
                                                UnityEngine.Random.Range(bounds.min.y + droppletDistanceToWall, bounds.max.y - droppletDistanceToWall));
                        distanceToScreenCenter = Vector2.Distance(screenCenter, spawnPosition);
                    } while (distanceToScreenCenter > maxRandomRange && distanceToScreenCenter < minRandomRange);
                }
            } else if (spawnInRandomZoneOnly)
            {
                float maxRandomRange = levelBounds.max.y / 3.0f;
                float distanceToZoneCenter = float.MaxValue;
                Vector2 screenCenter = new Vector2(0.0f, 0.0f);
                do
                {
                    spawnPosition = new Vector2(UnityEngine.Random.Range(levelBounds.min.x + droppletDistanceToWall, levelBounds.max.x - droppletDistanceToWall),
                                        UnityEngine.Random.Range(levelBounds.min.y + droppletDistanceToWall, levelBounds.max.y - droppletDistanceToWall));
                    distanceToZoneCenter = Vector2.Distance(randomZoneCenter, spawnPosition);
                } while (distanceToZoneCenter > maxRandomRange);
            }
            else
            {
                spawnPosition = new Vector2(UnityEngine.Random.Range(levelBounds.min.x + droppletDistanceToWall, levelBounds.max.x - droppletDistanceToWall),
                                             UnityEngine.Random.Range(levelBounds.min.y + droppletDistanceToWall, levelBounds.max.y - droppletDistanceToWall));
            }
            inkDropplet.transform.position = new Vector3(spawnPosition.x,
                                                        spawnPosition.y, inkDropplet.transform.position.z);
        }

        // Every spawn restarts the gap. After the last colored tutorial dropplet the gap is made
        // longer so the black ones follow after a pause.
        timeStepsSinceLastSpawn = 0;
        if (GlobalData.GameMode == GameMode.Tutorial && tutorialBlackSpawnPointListToUse<0)
        {
            if (tutorialColoredSpawnPositions.Count <= 0)
            {
                timeStepsSinceLastSpawn = -timestepsBetweenColoredAndBlackSpawnsInTutorial;
            }
        }

        // Spawns requested from outside leave the queue and the initial-batch counter untouched,
        // so they do not affect which placement rule queued spawns use.
        if (calledFromOutside == false)
        {
            --numberOfInkDroppletsToSpawn;
            ++droppletsSpawnedNormallySinceRoundStart;
            if (numberOfInkDroppletsToSpawn == 0)
            {
                UniversalGameController.Instance.AllSheduledSphereSpawnsHaveFinished();
            }
        }

        // During rain's initial batch the flag is still true for its final dropplet, because
        // FixedUpdateCustom clears it only after this call returns.
        AudioManager.Instance.DroppletSpawning(inkDropplet, initialSpawnUnfinished);
        return inkDropplet;
    }

    /// <summary>
    /// Both entry points only queue a spawn through spawnDropplet, so exponential doubling applies
    /// to them as well.
    /// </summary>
    public void spawnInkDroppletFromCircle()
    {
        spawnDropplet(false);
    }

    public void spawnInkDroppletFromCenterColumn()
    {
        spawnDropplet(false);
    }

    /// <summary>
    /// Queues extra dropplets after deaths, but only in arena and trails play and team play.
    /// Standard and More queue one per call and Masses two. Quartered queues one only when
    /// playersDiedThisFrame is a multiple of 4, for example 4 or 8 (and also 0); 1 to 3 queue none.
    /// Exponential and Single queue nothing here.
    /// </summary>
    internal void PlayerDied(int playersDiedThisFrame)
    {
        if (GlobalData.GameMode == GameMode.Tutorial)
        {
            return;
        }

        if (GlobalData.GameMode == GameMode.ArenaPlay || GlobalData.GameMode == GameMode.TrailsPlay ||
            GlobalData.GameMode == GameMode.ArenaTeamPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
        {
            if (quantityModification == SphereQuantityModification.standard)
            {
                spawnDropplet(false);
            }
            else if (quantityModification == SphereQuantityModification.quartered)
            {
                if (playersDiedThisFrame % 4 == 0)
                {
                    spawnDropplet(false);
                }
            }
            else if (quantityModification == SphereQuantityModification.More)
            {
                spawnDropplet(false);
            }
            else if (quantityModification == SphereQuantityModification.Masses)
            {
                spawnDropplet(false);
                spawnDropplet(false);
            }
        }
    }

    /// <summary>
    /// Counts pooled active dropplets whose current color is not black and whose IsActive is true.
    /// Returns 0 when there are none.
    /// </summary>
    internal int getNumberOfStillRemovableDroppletsInTutorial()
    {
        int numberOfStillRemovableDropplets = 0;
        List<InkDroppletScript> inkDroppletScripts = inkDroppletManager.GetActiveObjects();
        for (int i = 0; i < inkDroppletScripts.Count; ++i)
        {
            if (!inkDroppletScripts[i].GetCurrentColor().Equals(GlobalColors.Black) &&
                inkDroppletScripts[i].IsActive())
            {
                ++numberOfStillRemovableDropplets;
            }
        }
        return numberOfStillRemovableDropplets;
    }
}
