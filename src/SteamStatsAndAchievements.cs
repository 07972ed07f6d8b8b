/*
 * Tracks in-game feats and practice scores during play and turns them into Steam achievement
 * unlocks through Steamworks. Gameplay code reports events through the public Set methods, which
 * raise per-game flags or keep running maxima. Update first requests the player's current stats
 * and waits until OnUserStatsReceived reports a successful fetch and loads each achievement's
 * unlocked state; from then on it evaluates every check each frame. A check that passes calls
 * UnlockAchievement, which marks the achievement locally and on Steam and asks Update to call
 * StoreStats, retrying while that call returns false. Store and unlock results come back through
 * registered callbacks that ignore other app IDs, and a store rejected with InvalidParam reloads
 * achievement state.
 */
using System;
using Steamworks;
using UnityEngine;
using Object = UnityEngine.Object;

public class SteamStatsAndAchievements : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake and returned by getInstance; it is null until some instance has
    /// woken.
    /// </summary>
    private static SteamStatsAndAchievements instance;
    /// <summary>
    /// Gates Render: the reset button is drawn only when this is true and Steam is initialized.
    /// </summary>
    public bool showDebugButtons;
    /// <summary>
    /// Per-game flags raised by the matching Set...ThisGame methods and read by the
    /// CheckForAchievement methods on each evaluation pass; the shown setters only ever set them to
    /// true.
    /// </summary>
    private bool speedyCountdownAchievedThisGame;
    private bool teamEffortAchievedThisGame;
    private bool modificationAchievedThisGame;
    /// <summary>
    /// Highest single practice score reported for each mode. The setters only raise these values,
    /// and CheckForAchievementsPracticeScoreGoals compares them with the three tier thresholds
    /// below.
    /// </summary>
    private int maximumArenaPracticeSingleScoreThisGame;
    private int maximumTrailsPracticeSingleScoreThisGame;
    private int maximumBlizzardPracticeSingleScoreThisGame;
    private bool fireworksTriggeredThisGame;
    private bool againstAllOddsAchievedThisGame;
    private bool piercingShotAchievedThisGame;
    private bool coloredManySpheresWithOneBlastThisGame;
    private bool instantKarmaAchievedThisGame;
    private bool immortalAchievedThisGame;
    private bool wreckingBallAchievedThisGame;
    /// <summary>
    /// Highest practice scores reached under each mode's restriction, compared against the
    /// DoNotOrbit, DoNotTouchWalls and DoNotDodge thresholds.
    /// </summary>
    private int maximumArenaPracticeSingleScoreWithoutOrbitingThisGame;
    private int maximumTrailsPracticeSingleScoreWithoutTouchingWallThisGame;
    private int maximumBlizzardPracticeSingleScoreWithoutDodgingThisGame;

    /// <summary>
    /// Thresholds are inclusive (&gt;=). Within each mode the three tiers rise, so reaching a
    /// higher tier always also satisfies the lower ones.
    /// </summary>
    const int scoreToAwardArenaPractice1 = 20;
    const int scoreToAwardArenaPractice2 = 30;
    const int scoreToAwardArenaPractice3 = 40;

    const int scoreToAwardTrailsPractice1 = 25;
    const int scoreToAwardTrailsPractice2 = 37;
    const int scoreToAwardTrailsPractice3 = 50;

    const int scoreToAwardBlizzardPractice1 = 16;
    const int scoreToAwardBlizzardPractice2 = 22;
    const int scoreToAwardBlizzardPractice3 = 28;

    /// <summary>
    /// The checks pair them like this: DoNotDodge reads the Blizzard maximum, DoNotTouchWalls the
    /// Trails maximum and DoNotOrbit the Arena maximum.
    /// </summary>
    const int scoreToAwardDoNotDodge = 20;
    const int scoreToAwardDoNotTouchWalls = 35;
    const int scoreToAwardDoNotOrbit = 26;

    /// <summary>
    /// Starts empty and is replaced with the full list of achievements whenever OnUserStatsReceived
    /// runs; both the loading loop and CheckForAchievementPlatinum iterate this array.
    /// </summary>
    private Achievement[] m_Achievements = new Achievement[]{};
    /// <summary>
    /// The name and description given here stay in effect only until a successful fetch replaces
    /// them with the display attributes Steam returns for the achievement.
    /// </summary>
    private Achievement achievement_12_orbits = new Achievement(Achievement_ID.ACHIEVEMENT_12_orbits, "12 orbits",
        string.Empty);
    private Achievement achievement_superspeed = new Achievement(Achievement_ID.ACHIEVEMENT_Superspeed, "Mach 10",
        string.Empty);
    private Achievement achievement_platinum = new Achievement(Achievement_ID.ACHIEVEMENT_Platinum, "Rainbow",
        string.Empty);
    private Achievement achievement_SpeedyCountdown = new Achievement(Achievement_ID.ACHIEVEMENT_SpeedyCountdown,
        "Ain't nobody got time for that", string.Empty);
    private Achievement achievement_TeamEffort =
        new Achievement(Achievement_ID.ACHIEVEMENT_TeamEffort, "Team effort", string.Empty);
    private Achievement achievement_Modification =
        new Achievement(Achievement_ID.ACHIEVEMENT_Modification, "Mix and match", string.Empty);
    private Achievement achievement_ArenaPracticeScore1 = new Achievement(
        Achievement_ID.ACHIEVEMENT_ArenaPracticeScore1,
        "Arena Practice Score 1", string.Empty);
    private Achievement achievement_ArenaPracticeScore2 = new Achievement(
        Achievement_ID.ACHIEVEMENT_ArenaPracticeScore2,
        "Arena Practice Score 2", string.Empty);
    private Achievement achievement_ArenaPracticeScore3 = new Achievement(
        Achievement_ID.ACHIEVEMENT_ArenaPracticeScore3,
        "Arena Practice Score 3", string.Empty);

    private Achievement achievement_TrailsPracticeScore1 = new Achievement(
        Achievement_ID.ACHIEVEMENT_TrailsPracticeScore1,
        "Trails Practice Score 1", string.Empty);
    private Achievement achievement_TrailsPracticeScore2 = new Achievement(
        Achievement_ID.ACHIEVEMENT_TrailsPracticeScore2,
        "Trails Practice Score 2", string.Empty);
    private Achievement achievement_TrailsPracticeScore3 = new Achievement(
        Achievement_ID.ACHIEVEMENT_TrailsPracticeScore3,
        "Trails Practice Score 3", string.Empty);

    private Achievement achievement_BlizzardPracticeScore1 = new Achievement(
        Achievement_ID.ACHIEVEMENT_BlizzardPracticeScore1,
        "Blizzard Practice Score 1", string.Empty);
    private Achievement achievement_BlizzardPracticeScore2 = new Achievement(
        Achievement_ID.ACHIEVEMENT_BlizzardPracticeScore2,
        "Blizzard Practice Score 2", string.Empty);
    private Achievement achievement_BlizzardPracticeScore3 = new Achievement(
        Achievement_ID.ACHIEVEMENT_BlizzardPracticeScore3,
        "Blizzard Practice Score 3", string.Empty);
    private Achievement achievement_Fireworks =
        new Achievement(Achievement_ID.ACHIEVEMENT_Fireworks, "Fireworks", string.Empty);
    private Achievement achievement_AgainstAllOdds = new Achievement(Achievement_ID.ACHIEVEMENT_AgainstAllOdds,
        "Against all odds", string.Empty);
    private Achievement achievement_PiercingShot =
        new Achievement(Achievement_ID.ACHIEVEMENT_PiercingShot, "Bullseye", string.Empty);
    private Achievement achievement_ColorManySpheresWithOneBlast = new Achievement(
        Achievement_ID.ACHIEVEMENT_ColorManySpheresWithOneBlast, "Worth the trouble", string.Empty);
    private Achievement achievement_InstantKarma = new Achievement(Achievement_ID.ACHIEVEMENT_InstantKarma,
        "Instant Karma", string.Empty);
    private Achievement achievement_Immortal =
        new Achievement(Achievement_ID.ACHIEVEMENT_Immortal, "Immortal", string.Empty);
    private Achievement achievement_WreckingBall =
        new Achievement(Achievement_ID.ACHIEVEMENT_WreckingBall, "Wrecking ball", string.Empty);
    private Achievement achievement_DoNotDodge = new Achievement(Achievement_ID.ACHIEVEMENT_DoNotDodge,
        "Efficient routing", string.Empty);
    private Achievement achievement_DoNotTouchWalls =
        new Achievement(Achievement_ID.ACHIEVEMENT_DoNotTouchWalls, "The walls are lava", string.Empty);
    private Achievement achievement_DoNotOrbit =
        new Achievement(Achievement_ID.ACHIEVEMENT_DoNotOrbit, "Instinct", string.Empty);

    // Our GameID
    private CGameID m_GameID;

    // Did we get the stats from Steam?
    private bool NoStatUpdateFromSteamRequired = false;
    /// <summary>
    /// Set only by a successful OnUserStatsReceived for this app. Until then Update skips all
    /// evaluation, so no unlock is attempted before the stored unlocked states are known.
    /// </summary>
    private bool statsAndAchievementsHaveBeenSucessfullyFetchedFromSteam;
    // Should we store stats this frame?
    private bool statsAndAchievementsNeedToBeStoredInNextFrame;

    /// <summary>
    /// Queried on every evaluation pass by CheckForAchievement12orbits and
    /// CheckForAchievementSuperspeed, so both must be assigned before stats arrive.
    /// </summary>
    public UniversalGameController universalGameController;
    public CircleAvatar circleAvatar;

    // Callbacks
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    /// <summary>
    /// The Callback objects are kept in fields so the registrations made in OnEnable stay
    /// referenced for as long as this component lives.
    /// </summary>
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    public bool YouNeedToEnableThisByCommentingInOnGui = true;

    private void Awake()
    {
        instance = this;
    }

    public static SteamStatsAndAchievements getInstance()
    {
        return instance;
    }

    /// <summary>
    /// Reports whether unlocks can reach Steam. It is true only on a Steam-compatible platform with
    /// SteamManager initialized, the same guards UnlockAchievement applies.
    /// </summary>
    public bool AchievementsCanBeAwarded()
    {
        if (PlatformHelper.IsSteamCompatiblePlatform())
        {
            return SteamManager.Initialized;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// On a non-Steam platform the whole GameObject is deactivated, so Update stops running. On
    /// Steam without initialization it returns before registering callbacks and leaves the fetch
    /// flags as they were.
    /// </summary>
    private void OnEnable()
    {
        if (PlatformHelper.IsSteamCompatiblePlatform())
        {
            if (!SteamManager.Initialized)
                return;

            // Cache the GameID for use in the Callbacks
            m_GameID = new CGameID(SteamUtils.GetAppID());

            // Registering here, before Update requests stats, ensures the handlers exist when the
            // asynchronous results arrive.
            m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

            // Resetting both flags makes every enable start over: Update requests stats again, and
            // evaluation waits for the new result.
            NoStatUpdateFromSteamRequired = false;
            statsAndAchievementsHaveBeenSucessfullyFetchedFromSteam = false;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each frame runs three stages in order. It sends the stats request until it is accepted,
    /// waits for the fetch, then evaluates all checks and flushes any pending store.
    /// </summary>
    void Update()
    {
        if (PlatformHelper.IsSteamCompatiblePlatform())
        {
            if (!SteamManager.Initialized)
                return;

            // NoStatUpdateFromSteamRequired becomes true once a request has been accepted, after
            // which Update stops requesting.
            if (NoStatUpdateFromSteamRequired == false)
            {
                if (!SteamManager.Initialized)
                {
                    NoStatUpdateFromSteamRequired = true;
                    return;
                }
                // RequestCurrentStats returns whether the request was sent. A false result leaves
                // the flag false, so the request is retried on the next frame.
                NoStatUpdateFromSteamRequired = SteamUserStats.RequestCurrentStats();
            }

            if (!statsAndAchievementsHaveBeenSucessfullyFetchedFromSteam)
            {
                return;
            }

            // Evaluation runs every frame after the fetch. Each check returns early once its
            // achievement is unlocked, so repeat passes do not re-send unlocks.
            EvaluateAchievements();

            if (statsAndAchievementsNeedToBeStoredInNextFrame)
            {
                // Any unlock during the evaluation above has already set the flag, so all of this
                // frame's unlocks are stored by a single StoreStats call. If StoreStats returns
                // false, the flag stays true and the store is retried next frame.
                statsAndAchievementsNeedToBeStoredInNextFrame = !SteamUserStats.StoreStats();
            }
        }
    }

    private void EvaluateAchievements()
    {
        if (!PlatformHelper.IsSteamCompatiblePlatform())
            return;
        if (!SteamManager.Initialized)
            return;
        CheckForAchievement12orbits();
        CheckForAchievementSuperspeed();
        CheckForAchievementSpeedyCountdown();
        CheckForAchievementTeamEffort();
        CheckForAchievementModification();
        CheckForAchievementsPracticeScoreGoals();
        CheckForAchievementFireworks();
        CheckForAchievementAgainstAllOdds();
        CheckForAchievementPiercingShot();
        CheckForAchievementColorManySpheresWithOneBlast();
        CheckForAchievementInstantKarma();
        CheckForAchievementImmortal();
        CheckForAchievementWreckingBall();
        CheckForAchievementDoNotOrbit();
        CheckForAchievementDoNotDodge();
        CheckForAchievementDoNotTouchWall();

        // Platinum is checked last so that an achievement unlocked earlier in the same pass
        // already counts toward it.
        CheckForAchievementPlatinum();
    }

    /// <summary>
    /// Unlocks once the best Blizzard score without dodging reaches 20. For example, a reported
    /// maximum of 19 does nothing, while 20 unlocks it.
    /// </summary>
    private void CheckForAchievementDoNotDodge()
    {
        if (achievement_DoNotDodge.hasBeenAchieved)
        {
            return;
        }

        if (maximumBlizzardPracticeSingleScoreWithoutDodgingThisGame >= scoreToAwardDoNotDodge)
        {
            UnlockAchievement(achievement_DoNotDodge);
        }
    }

    private void CheckForAchievementDoNotOrbit()
    {
        if (achievement_DoNotOrbit.hasBeenAchieved)
        {
            return;
        }

        if (maximumArenaPracticeSingleScoreWithoutOrbitingThisGame >= scoreToAwardDoNotOrbit)
        {
            UnlockAchievement(achievement_DoNotOrbit);
        }
    }

    private void CheckForAchievementDoNotTouchWall()
    {
        if (achievement_DoNotTouchWalls.hasBeenAchieved)
        {
            return;
        }

        if (maximumTrailsPracticeSingleScoreWithoutTouchingWallThisGame >= scoreToAwardDoNotTouchWalls)
        {
            UnlockAchievement(achievement_DoNotTouchWalls);
        }
    }

    /// <summary>
    /// Keeps a running maximum: with 18 stored, reporting 15 leaves 18 and reporting 22 stores 22.
    /// A score of zero or below never changes the initial value.
    /// </summary>
    public void SetMaximumArenaPracticeSingleScoreWithoutOrbitingThisGame(int score)
    {
        if (score > maximumArenaPracticeSingleScoreWithoutOrbitingThisGame)
        {
            maximumArenaPracticeSingleScoreWithoutOrbitingThisGame = score;
        }
    }

    public void SetMaximumTrailsPracticeSingleScoreWithoutTouchingWallThisGame(int score)
    {
        if (score > maximumTrailsPracticeSingleScoreWithoutTouchingWallThisGame)
        {
            maximumTrailsPracticeSingleScoreWithoutTouchingWallThisGame = score;
        }
    }

    public void SetMaximumBlizzardPracticeSingleScoreWithoutDodgingThisGame(int score)
    {
        if (score > maximumBlizzardPracticeSingleScoreWithoutDodgingThisGame)
        {
            maximumBlizzardPracticeSingleScoreWithoutDodgingThisGame = score;
        }
    }

    /// <summary>
    /// Same pattern as the other flag checks: skip if already unlocked, otherwise unlock as soon as
    /// the matching Set...ThisGame call has raised the flag.
    /// </summary>
    private void CheckForAchievementWreckingBall()
    {
        if (achievement_WreckingBall.hasBeenAchieved)
        {
            return;
        }

        if (wreckingBallAchievedThisGame)
        {
            UnlockAchievement(achievement_WreckingBall);
        }
    }

    public void SetWreckingBallAchievedThisGame()
    {
        wreckingBallAchievedThisGame = true;
    }

    private void CheckForAchievementImmortal()
    {
        if (achievement_Immortal.hasBeenAchieved)
        {
            return;
        }

        if (immortalAchievedThisGame)
        {
            UnlockAchievement(achievement_Immortal);
        }
    }

    public void SetImmortalAchievedThisGame()
    {
        immortalAchievedThisGame = true;
    }

    private void CheckForAchievementInstantKarma()
    {
        if (achievement_InstantKarma.hasBeenAchieved)
        {
            return;
        }

        if (instantKarmaAchievedThisGame)
        {
            UnlockAchievement(achievement_InstantKarma);
        }
    }

    public void SetInstantKarmaAchievedThisGame()
    {
        instantKarmaAchievedThisGame = true;
    }

    private void CheckForAchievementColorManySpheresWithOneBlast()
    {
        if (achievement_ColorManySpheresWithOneBlast.hasBeenAchieved)
        {
            return;
        }

        if (coloredManySpheresWithOneBlastThisGame)
        {
            UnlockAchievement(achievement_ColorManySpheresWithOneBlast);
        }
    }

    public void SetColoredManySpheresWithOneBlastThisGame()
    {
        coloredManySpheresWithOneBlastThisGame = true;
    }

    private void CheckForAchievementPiercingShot()
    {
        if (achievement_PiercingShot.hasBeenAchieved)
        {
            return;
        }

        if (piercingShotAchievedThisGame)
        {
            UnlockAchievement(achievement_PiercingShot);
        }
    }

    public void SetPiercingShotAchievedThisGame()
    {
        piercingShotAchievedThisGame = true;
    }

    private void CheckForAchievementAgainstAllOdds()
    {
        if (achievement_AgainstAllOdds.hasBeenAchieved)
        {
            return;
        }

        if (againstAllOddsAchievedThisGame)
        {
            UnlockAchievement(achievement_AgainstAllOdds);
        }
    }

    public void SetAgainstAllOddsAchievedThisGame()
    {
        againstAllOddsAchievedThisGame = true;
    }

    private void CheckForAchievementFireworks()
    {
        if (achievement_Fireworks.hasBeenAchieved)
        {
            return;
        }

        if (fireworksTriggeredThisGame)
        {
            UnlockAchievement(achievement_Fireworks);
        }
    }

    public void SetFireworksTriggeredThisGame()
    {
        fireworksTriggeredThisGame = true;
    }

    /// <summary>
    /// Each mode's tiers are nested, so higher thresholds are tested only after the lower one is
    /// met. For example, an Arena maximum of 35 passes 20 and 30, unlocking tiers 1 and 2, but
    /// fails 40, so tier 3 stays locked. Each tier has its own hasBeenAchieved guard, so a tier
    /// already unlocked is skipped while the rest are still granted.
    /// </summary>
    private void CheckForAchievementsPracticeScoreGoals()
    {
        if (maximumArenaPracticeSingleScoreThisGame >= scoreToAwardArenaPractice1)
        {
            if (!achievement_ArenaPracticeScore1.hasBeenAchieved)
                UnlockAchievement(achievement_ArenaPracticeScore1);
            if (maximumArenaPracticeSingleScoreThisGame >= scoreToAwardArenaPractice2)
            {
                if (!achievement_ArenaPracticeScore2.hasBeenAchieved)
                    UnlockAchievement(achievement_ArenaPracticeScore2);
                if (maximumArenaPracticeSingleScoreThisGame >= scoreToAwardArenaPractice3)
                {
                    if (!achievement_ArenaPracticeScore3.hasBeenAchieved)
                        UnlockAchievement(achievement_ArenaPracticeScore3);
                }
            }
        }

        if (maximumTrailsPracticeSingleScoreThisGame >= scoreToAwardTrailsPractice1)
        {
            if (!achievement_TrailsPracticeScore1.hasBeenAchieved)
                UnlockAchievement(achievement_TrailsPracticeScore1);
            if (maximumTrailsPracticeSingleScoreThisGame >= scoreToAwardTrailsPractice2)
            {
                if (!achievement_TrailsPracticeScore2.hasBeenAchieved)
                    UnlockAchievement(achievement_TrailsPracticeScore2);
                if (maximumTrailsPracticeSingleScoreThisGame >= scoreToAwardTrailsPractice3)
                {
                    if (!achievement_TrailsPracticeScore3.hasBeenAchieved)
                        UnlockAchievement(achievement_TrailsPracticeScore3);
                }
            }
        }

        if (maximumBlizzardPracticeSingleScoreThisGame >= scoreToAwardBlizzardPractice1)
        {
            if (!achievement_BlizzardPracticeScore1.hasBeenAchieved)
                UnlockAchievement(achievement_BlizzardPracticeScore1);
            if (maximumBlizzardPracticeSingleScoreThisGame >= scoreToAwardBlizzardPractice2)
            {
                if (!achievement_BlizzardPracticeScore2.hasBeenAchieved)
                    UnlockAchievement(achievement_BlizzardPracticeScore2);
                if (maximumBlizzardPracticeSingleScoreThisGame >= scoreToAwardBlizzardPractice3)
                {
                    if (!achievement_BlizzardPracticeScore3.hasBeenAchieved)
                        UnlockAchievement(achievement_BlizzardPracticeScore3);
                }
            }
        }
    }

    /// <summary>
    /// Same running-maximum rule as the other score setters: only a strictly higher score replaces
    /// the stored one.
    /// </summary>
    public void SetMaximumArenaPracticeSingleScoreThisGame(int score)
    {
        if (score > maximumArenaPracticeSingleScoreThisGame)
        {
            maximumArenaPracticeSingleScoreThisGame = score;
        }
    }

    public void SetMaximumTrailsPracticeSingleScoreThisGame(int score)
    {
        if (score > maximumTrailsPracticeSingleScoreThisGame)
        {
            maximumTrailsPracticeSingleScoreThisGame = score;
        }
    }

    public void SetMaximumBlizzardPracticeSingleScoreThisGame(int score)
    {
        if (score > maximumBlizzardPracticeSingleScoreThisGame)
        {
            maximumBlizzardPracticeSingleScoreThisGame = score;
        }
    }

    private void CheckForAchievementModification()
    {
        if (achievement_Modification.hasBeenAchieved)
        {
            return;
        }

        if (modificationAchievedThisGame)
        {
            UnlockAchievement(achievement_Modification);
        }
    }

    private void CheckForAchievementTeamEffort()
    {
        if (achievement_TeamEffort.hasBeenAchieved)
        {
            return;
        }

        if (teamEffortAchievedThisGame)
        {
            UnlockAchievement(achievement_TeamEffort);
        }
    }

    public void SetTeamEffortAchievedThisGame()
    {
        teamEffortAchievedThisGame = true;
    }

    public void SetModificationAchievedThisGame()
    {
        modificationAchievedThisGame = true;
    }

    /// <summary>
    /// Returns the locally cached unlocked state, which reflects Steam's values only after a
    /// successful fetch and is false before it.
    /// </summary>
    public bool GetTeamEffortAchieved()
    {
        return achievement_TeamEffort.hasBeenAchieved;
    }

    public bool GetModificationAchieved()
    {
        return achievement_Modification.hasBeenAchieved;
    }

    private void CheckForAchievementSpeedyCountdown()
    {
        if (achievement_SpeedyCountdown.hasBeenAchieved)
        {
            return;
        }

        if (speedyCountdownAchievedThisGame)
        {
            UnlockAchievement(achievement_SpeedyCountdown);
        }
    }

    public void SetSpeedyCountdownAchievedThisGame()
    {
        speedyCountdownAchievedThisGame = true;
    }

    //The platinum achievement is awarded once every other achievement has been obtained; it skips itself in the loop.
    private void CheckForAchievementPlatinum()
    {
        if (achievement_platinum.hasBeenAchieved)
        {
            return;
        }

        //This should avoid players to obtain all achievements as soon as a current game starts.
        if (Time.timeSinceLevelLoad < 60)
        {
            return;
        }

        // Reached only after 60 seconds of Time.timeSinceLevelLoad; at 45 seconds, for example,
        // the method has already returned. The scan skips platinum itself and stops at the first
        // locked entry, so with all 25 entries loaded the other 24 must all be unlocked.
        bool achievementsPlatinumRequirementsAreFullfilled = true;
        foreach (Achievement achievement in m_Achievements) {
            if (achievement != achievement_platinum && !achievement.hasBeenAchieved) {
                achievementsPlatinumRequirementsAreFullfilled = false;
                break;
            }
        }

        if (achievementsPlatinumRequirementsAreFullfilled) {
            UnlockAchievement(achievement_platinum);
        }
    }

    /// <summary>
    /// Asks the game controller on each pass whether all 12 players are orbiting; a single frame
    /// where it returns true is enough to unlock.
    /// </summary>
    private void CheckForAchievement12orbits()
    {
        if (achievement_12_orbits.hasBeenAchieved)
        {
            return;
        }

        if (universalGameController.All12PlayersOrbiting())
        {
            UnlockAchievement(achievement_12_orbits);
        }
    }

    /// <summary>
    /// Compares the avatar's current speed with 2200 on every pass. A value of exactly 2200 does
    /// not qualify; only a larger one does.
    /// </summary>
    private void CheckForAchievementSuperspeed()
    {
        if (achievement_superspeed.hasBeenAchieved)
        {
            return;
        }

        if (circleAvatar.GetCurrentSpeed() > 2200)
        {
            UnlockAchievement(achievement_superspeed);
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: Unlock this achievement
    //-----------------------------------------------------------------------------
    private void UnlockAchievement(Achievement achievement)
    {
        if (!PlatformHelper.IsSteamCompatiblePlatform())
            return;
        if (!SteamManager.Initialized)
            return;
        // The local flag is set before Steam is told, so the checks stop calling this on later
        // frames. The enum member name, produced by ToString, is what identifies the achievement
        // to Steam.
        achievement.hasBeenAchieved = true;

        // mark it down
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

        // Store stats end of frame
        statsAndAchievementsNeedToBeStoredInNextFrame = true;
    }

    //-----------------------------------------------------------------------------
    // Purpose: We have received stats data from Steam
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (PlatformHelper.IsSteamCompatiblePlatform())
        {
            if (!SteamManager.Initialized)
                return;
            // The list is rebuilt on every received callback, before the app ID check. Evaluation
            // only starts after this assignment, so the platinum scan and the loading loop below
            // always see all 25 achievements.
            m_Achievements = new[]
            {
                achievement_12_orbits, achievement_superspeed, achievement_platinum, achievement_SpeedyCountdown,
                achievement_TeamEffort, achievement_Modification, achievement_ArenaPracticeScore1,
                achievement_ArenaPracticeScore2, achievement_ArenaPracticeScore3, achievement_TrailsPracticeScore1,
                achievement_TrailsPracticeScore2, achievement_TrailsPracticeScore3, achievement_BlizzardPracticeScore1,
                achievement_BlizzardPracticeScore2, achievement_BlizzardPracticeScore3, achievement_Fireworks,
                achievement_AgainstAllOdds, achievement_PiercingShot, achievement_ColorManySpheresWithOneBlast,
                achievement_InstantKarma, achievement_Immortal, achievement_WreckingBall,
                achievement_DoNotDodge, achievement_DoNotOrbit, achievement_DoNotTouchWalls
            };

            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong) m_GameID == pCallback.m_nGameID)
            {
                // Only an OK result enables evaluation. A failed fetch is logged and Update keeps
                // waiting, because its request flag is already set and it sends no further
                // request.
                if (pCallback.m_eResult == EResult.k_EResultOK)
                {
                    Debug.Log("Received stats and achievements from Steam\n");
                    statsAndAchievementsHaveBeenSucessfullyFetchedFromSteam = true;

                    // load achievements
                    foreach (Achievement ach in m_Achievements)
                    {
                        // GetAchievement writes Steam's unlocked state straight into the cached
                        // flag through the out argument, overwriting any local value. The enum
                        // member name must match the achievement's API name for the lookup to
                        // succeed.
                        bool lookupSucceeded = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.hasBeenAchieved);
                        if (lookupSucceeded)
                        {
                            // On success, the display name and description are replaced with the
                            // values Steam returns for the keys name and desc.
                            ach.name = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                            ach.description =
                                SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                        }
                        else
                        {
                            Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID +
                                             "\nIs it registered in the Steam Partner site?");
                        }
                    }
                }
                else
                {
                    Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
                }
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: Our stats data was stored!
    //-----------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong) m_GameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("StoreStats - success");
            }
            else if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong) m_GameID;
                // Calling the receive handler directly with an OK result for this app re-reads
                // every achievement's state through GetAchievement and marks the fetch as
                // successful again.
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    /// <summary>
    /// Only logs. A zero maximum progress is treated as a full unlock; anything else is logged as a
    /// progress report with current and maximum values.
    /// </summary>
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong) m_GameID == pCallback.m_nGameID)
        {
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" +
                          pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: Displays the user's stats and achievements
    //-----------------------------------------------------------------------------
    public void Render()
    {
        // Nothing is drawn unless Steam is initialized and showDebugButtons is set. GUILayout
        // calls work only during OnGUI, so this must be called from an OnGUI method.
        if (!SteamManager.Initialized || !showDebugButtons)
            return;
        if (SteamManager.Initialized)
        {
            // The area is 300 wide and 800 tall, placed against the right edge of the screen
            // width. Passing true to ResetAllStats clears achievements too, and the follow-up
            // request makes OnUserStatsReceived reload the cleared states into the local flags.
            GUILayout.BeginArea(new Rect(ScreenSimulator.GetScreenWidthDefinitelyReal() - 300, 0, 300, 800));
            if (GUILayout.Button("RESET STATS AND ACHIEVEMENTS"))
            {
                SteamUserStats.ResetAllStats(true);
                SteamUserStats.RequestCurrentStats();
            }
            GUILayout.EndArea();
        }

        GUILayout.BeginArea(new Rect(ScreenSimulator.GetScreenWidthDefinitelyReal() - 300, 0, 300, 800));
        if (GUILayout.Button("RESET STATS AND ACHIEVEMENTS"))
        {
            SteamUserStats.ResetAllStats(true);
            SteamUserStats.RequestCurrentStats();
        }
        GUILayout.EndArea();
    }

    //-----------------------------------------------------------------------------
    // Purpose: Container class for holding information for a specific achievement
    //-----------------------------------------------------------------------------
    private class Achievement
    {
        /// <summary>
        /// A mutable cache for each achievement. The fields are public so the receive handler can
        /// pass hasBeenAchieved as an out argument and overwrite the name and description.
        /// </summary>
        public Achievement_ID m_eAchievementID;
        public string name;
        public string description;
        public bool hasBeenAchieved;

        public Achievement(Achievement_ID achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            this.name = name;
            description = desc;
            hasBeenAchieved = false;
        }
    }

    /// <summary>
    /// Member names are sent to Steam as strings through ToString, so renaming a member changes
    /// which achievement is set or read.
    /// </summary>
    private enum Achievement_ID
    {
        ACHIEVEMENT_12_orbits,
        ACHIEVEMENT_Superspeed,
        ACHIEVEMENT_Platinum,
        ACHIEVEMENT_SpeedyCountdown,
        ACHIEVEMENT_TeamEffort,
        ACHIEVEMENT_Modification,
        ACHIEVEMENT_ArenaPracticeScore1,
        ACHIEVEMENT_ArenaPracticeScore2,
        ACHIEVEMENT_ArenaPracticeScore3,
        ACHIEVEMENT_TrailsPracticeScore1,
        ACHIEVEMENT_TrailsPracticeScore2,
        ACHIEVEMENT_TrailsPracticeScore3,
        ACHIEVEMENT_BlizzardPracticeScore1,
        ACHIEVEMENT_BlizzardPracticeScore2,
        ACHIEVEMENT_BlizzardPracticeScore3,
        ACHIEVEMENT_Fireworks,
        ACHIEVEMENT_AgainstAllOdds,
        ACHIEVEMENT_PiercingShot,
        ACHIEVEMENT_ColorManySpheresWithOneBlast,
        ACHIEVEMENT_InstantKarma,
        ACHIEVEMENT_Immortal,
        ACHIEVEMENT_WreckingBall,
        ACHIEVEMENT_DoNotDodge,
        ACHIEVEMENT_DoNotTouchWalls,
        ACHIEVEMENT_DoNotOrbit
    };
}
