/*
 * Keeps match-wide state in static fields: game mode, players and teams, user options persisted
 * through PlayerPrefs, and layout values derived from the screen. setupDataForGame recomputes
 * these in dependency order. The enemy count comes first, then the total of players plus enemies,
 * which drives map zoom, which in turn sets the map bounds. The touch border margin comes from the
 * GUI border percentage, and pixel-per-unit and camera size come from bounds and margin together.
 * The derived getters return whatever the last setup stored, so players, teams and mode must be
 * set before it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public static class GlobalData
{

	/// <summary>
	/// Per-player target; getPointsToWinRound multiplies it by the opponent count outside team play
	/// modes.
	/// </summary>
	public static int pointsPerPlayerToWinRound;
    public const int maximumNumberOfPlayers = 12;

    public const float arenaMinimalMapZoom = 19;
    public const float arenaMaximumMapZoom = 28;
    public const float arenaAboveTwelveMaximumMapZoom = 38;
    public const float trailsMinimalMapZoom = 18;
    public const float trailsMaximumMapZoom = 27;
    public const float trailsAboveTwelveMaximumMapZoom = 36;
    public const float rainMinimalMapZoom = 19;
    public const float rainMaximumMapZoom = 35;
    public const float rainAboveTwelveMaximumMapZoom = 45;
    public const float goalMinimalMapZoom = 19;
    public const float goalMaximumMapZoom = 35;
    public const float goalAboveTwelveMaximumMapZoom = 10;
    public const float tutorialMinimalMapZoom = 19;
    public const float tutorialMaximumMapZoom = 35;
    
    /// <summary>
    /// Stays ArenaPlay until a caller assigns GameMode.
    /// </summary>
    private static GameMode gameMode = GameMode.ArenaPlay;

	public const string wallTag = "Wall";

    



    private static List<PlayerData> playerDataSet = new List<PlayerData>();

    /// <summary>
    /// This is a user value, not a fraction. getActualGuiBorderPercentage scales it so that 10 maps
    /// to maximumGuiBorderPercentage, 0.3 of the screen. The default of 8 may be replaced by the
    /// static constructor and then by saved settings.
    /// </summary>
    private static float guiBorderPercentageSetByUser = 8f;
    private static float maximumGuiBorderPercentage = 0.3f;

    private static bool colorBlindModeActive = false;
    /// <summary>
    /// Renaming these keys leaves previously saved values unread, so the defaults return.
    /// </summary>
    private const string guiBorderPercentageSaveKey = "Option_Save_GuiBorderPercentage";
    private const string allowAxisInputSaveKey = "AllowAxisInputSaveKey";
    private const string colorblindModeActiveSaveKey = "ColorBlindModeActive";

    private static bool gamePaused = false;
    private static float pixelPerWorldUnit;
    private static float pixelPerWorldUnitForSimulatedFullHD;

    private static bool somePlayModeGameWasFinishedOnceInThePast = false;
    private static bool tutorialWasFinishedOnceInThePast = false;
    private const string somePlayModeGameWasFinishedOnceInThePastSaveKey = "somePlayModeGameWasFinishedOnceInThePast";
    private static string tutorialWasFinishedOnceInThePastSaveKey = "tutorialWasFinishedOnceInThePast";

    /// <summary>
    /// -1 marks values not yet computed by setupPixelPerWorldUnit.
    /// </summary>
    private static float screenWidth = -1;
    private static float screenHeight = -1;
    private static float customOrthographicCameraSize = -1;

    private static TeamInGame team1;
    private static TeamInGame team2;
    private static float mapZoomModificator;
    private static float mapZoom;
    private static int currentNumberOfEvilAvatars;

    private static string chosenMapIdentifier;

    private static Vector2 touchBorderMarginAtCurrentResolution;
    private static Bounds currentMapBounds;

    static GlobalData()
    {
        // Unless PlatformHelper.IsEditorOrLiveNXPlatform reports true, the default border depends
        // on the aspect ratio: 10 inside the given range and 6 outside it. RestoreSavedSettings
        // can later replace either value.
        if (!PlatformHelper.IsEditorOrLiveNXPlatform())
        {
            if (ScreenSimulator.GetAspectRatio() >= 1.7888889f && ScreenSimulator.GetAspectRatio() <= 2.3444445f)
            {
                guiBorderPercentageSetByUser = 10f;
            }
            else
            {
                guiBorderPercentageSetByUser = 6f;
            }
        }

        //Turns out it is aspect-ratio-dependent!
        //Overwritten later by user settings

        axisInputAllowed = false;
    }

    public static GameMode GameMode
    {
        get { return gameMode; }
        set { gameMode = value; }
    }

    public static TeamInGame Team1
    {
        get
		{
			return team1;
		}
    }
    public static TeamInGame Team2
    {
        get
        {
			return team2;
        }
    }

    public static TeamInGame GetOtherTeam(TeamInGame thisGame) {
        // Anything that is not Team1, including null or an unrelated team, yields team1.
        if (thisGame == Team1)
        {
            return Team2;
        }
        else {
            return team1;
        }
    }

    private static void setupPixelPerWorldUnit()
    {
        // Reads the margin and bounds stored by earlier setup steps, so setupDataForGame must call
        // those setup methods before this one.
        Vector2 touchBorderMargin = getPlayfieldBorderMarginAtCurrentResolution();
        screenWidth = ScreenSimulator.GetScreenWidth();
        screenHeight = ScreenSimulator.GetScreenHeight();
        Bounds currentMapBounds = getCurrentMapBounds();
        float mapWidth = currentMapBounds.max.x - currentMapBounds.min.x;
        float mapheight = currentMapBounds.max.y - currentMapBounds.min.y;
        float screenRatio = screenWidth / screenHeight;

        // The axis with the smaller margin fraction sets the scale, and the map plus its margin
        // fills that screen dimension. At 1920x1080 with margin (0.08, 0.182), width is the
        // limiting axis.
        bool widthLimitedByBorder = touchBorderMargin.x < touchBorderMargin.y;
        if (widthLimitedByBorder)
        {
            //x
            float completeMapWidthInWorldUnits = mapWidth / (1 - touchBorderMargin.x);
            // The map width is grown so it occupies 1 - margin of the view: a 1880-unit map
            // becomes 1880 / 0.92 ≈ 2043.5 units. Orthographic size is half the visible height,
            // 2043.5 / 1.778 / 2 ≈ 574.7, and 1920 / 2043.5 ≈ 0.94 pixels per unit.
            customOrthographicCameraSize = (completeMapWidthInWorldUnits / screenRatio) / 2f;
            pixelPerWorldUnit = (screenWidth) / completeMapWidthInWorldUnits;
            // Uses the same world span but measures it against the simulated Full HD width instead
            // of the actual screen width.
            pixelPerWorldUnitForSimulatedFullHD = ScreenSimulator.GetScreenWidthForSimulatedFullHD() / completeMapWidthInWorldUnits;
        }
        else {
            //y
            float completeMapHeightInWorldUnits = mapheight / (1 - touchBorderMargin.y);
            // Orthographic size is defined vertically, so in the height case it is simply half the
            // full visible height.
            customOrthographicCameraSize = completeMapHeightInWorldUnits / 2f;
            pixelPerWorldUnit = (screenHeight) / completeMapHeightInWorldUnits;
            pixelPerWorldUnitForSimulatedFullHD = ScreenSimulator.GetScreenHeightForSimulatedFullHD() / completeMapHeightInWorldUnits;
        }
    }


    /// <summary>
    /// Valid only after setupDataForGame ran with resolution-dependent data allowed; before that,
    /// pixel scale is 0 and camera size is -1.
    /// </summary>
    public static float getPixelPerWorldUnit()
    {
        return pixelPerWorldUnit;
    }

    public static float getPixelPerWorldUnitForSimulatedFullHD()
    {
        return pixelPerWorldUnitForSimulatedFullHD;
    }

    public static float getOrthographicCameraSize()
    {
        return customOrthographicCameraSize;
    }

    /// <summary>
    /// Stores the caller's list, not a copy, so later changes to that list affect player counts and
    /// lookups here.
    /// </summary>
    public static void setPlayers(List<PlayerData> newData)
    {
        playerDataSet = newData;
    }

    /// <summary>
    /// An empty player list gives true; any player whose input is neither BigTouchButton nor
    /// DummyInput makes the result false.
    /// </summary>
    public static bool DetermineIfNothingButTouchButtonsInUse()
    {
        foreach (var player in playerDataSet)
        {
            if (!(player.Input is BigTouchButton) && !(player.Input is DummyInput))
            {
                return false;
            }
        }
        return true;
    }

    public static GlobalData.ColorBlindMode GetCurrentColorBlindMode()
    {
        // Active colourblind mode splits by game mode: competitive team modes get their own
        // variant and every other mode gets the normal one.
        if (colorBlindModeActive)
        {
            if (CurrentModeIsCompetitiveTeamMode())
            {
                return GlobalData.ColorBlindMode.teamCompetitive;
            }
            else
            {
                return GlobalData.ColorBlindMode.normal;
            }
        }
        else
        {
            return GlobalData.ColorBlindMode.off;
        }
    }



    public enum ColorBlindMode { off, teamCompetitive, normal};

    public static ColorContainer LookupTeamColor(ColorContainer playerColor)
    {

        // The first player whose colour matches decides the result; if none matches, white is
        // returned instead of null.
        for (int i = 0; i < playerDataSet.Count; i++)
        {
            if (playerDataSet[i].Color.sameColor(playerColor))
            {
                
                return playerDataSet[i].Team.TeamColor;
            }
        }
        
        return GlobalColors.White;
    }


    public static void resetPlayerAndTeamScores() {
        // The chained assignment zeroes both the total and the round score.
        team1.Score = team1.ScoreGainedThisRound = 0;
        team2.Score = team2.ScoreGainedThisRound = 0;
       
        for (int i = 0; i < playerDataSet.Count; i++)
        {
            playerDataSet[i].Score = playerDataSet[i].ScoreGainedThisRound = 0f;
        }
    }

    /// <summary>
    /// Returns the shared list itself, so caller changes affect GlobalData. getPlayersCopy gives a
    /// separate list holding the same PlayerData objects.
    /// </summary>
    public static List<PlayerData> getPlayers() { return playerDataSet; }
    public static List<PlayerData> getPlayersCopy() { return new List<PlayerData>(playerDataSet); }

    public static float getActualGuiBorderPercentage()
    {
        
        // With big touch buttons or the demo override, the user value maps linearly: 8 gives 8 *
        // 0.03 = 0.24 and 10 gives 0.3. Otherwise a fixed 0.08 is used and the user setting is
        // ignored.
        if (MicroButtonManager.Instance.anyBigButtonsInUse() || DemoMode.UseTouchButtonWidthForKeyboardInputBorder())
        {
            return guiBorderPercentageSetByUser * (maximumGuiBorderPercentage /10f);
        }
        else {
            float defaultBorder = 8 / 100f;
            return defaultBorder;
        }
    }

    public static float getGuiBorderPercentageSetByUser() {
        return guiBorderPercentageSetByUser;
    }

    public static void setGuiBorderPercentage(float percent) {
        guiBorderPercentageSetByUser = percent;
    }
    
    public static bool IsColorblindModeActivated()
    {
        return colorBlindModeActive;
    }

    public static void SetColorblindModeActivated(bool activated) {
        colorBlindModeActive = activated;
    }

    public static void pauseGame()
    {
        // timeScale 0 freezes scaled time; getRealTimePassed reads unscaled delta time, so it
        // keeps advancing while paused.
        Time.timeScale = 0;
        gamePaused = true;
        AudioManager.Instance.GamePaused();
    }

    public static void unPauseGame()
    {
        Time.timeScale = 1;
        gamePaused = false;
        AudioManager.Instance.GameResumedAfterPause();
    }

    public static bool isGamePaused() {
        return gamePaused;
    }
    public static float getMapZoom()
    {
        return mapZoom;
    }

    public static float getMapZoomModificator() {
        return mapZoomModificator;
    }

    private static void setupMapZoom() {
            // Placeholder only; both branches below overwrite it.
            float calculatedMapZoom = 5f;
            float numberOfPlayersAndEvilAvatars = getCurrentNumberOfPlayersAndEvilAvatars();

            // Up to twelve participants, zoom interpolates between the mode's minimum and maximum;
            // above twelve it continues from the mode's maximum toward its above-twelve value. The
            // division is float: 6 arena players with no enemies give Lerp(19, 28, 0.5) = 23.5.
            if (numberOfPlayersAndEvilAvatars <= maximumNumberOfPlayers)
            {
            float currentMinimalMapZoom = GlobalData.arenaMinimalMapZoom;
                float currentMaximumMapZoom = GlobalData.arenaMaximumMapZoom;
                if (gameMode == GameMode.TrailsPlay || gameMode == GameMode.TrailsPractice || gameMode == GameMode.TrailsTeamPlay)
                {
                    currentMinimalMapZoom = GlobalData.trailsMinimalMapZoom;
                    currentMaximumMapZoom = GlobalData.trailsMaximumMapZoom;
                }
                else if (gameMode == GameMode.RainPlay)
                {
                currentMinimalMapZoom = GlobalData.rainMinimalMapZoom;
                    currentMaximumMapZoom = GlobalData.rainMaximumMapZoom;

                    //to reduce screen size if there are many players, just count as half and if there are 12 players that still require 35 screen size
                    int teamWithMostMembers = Mathf.Max(team1.getMembers().Count, team2.getMembers().Count);
                    // Rain play sizes by the larger team counted twice: teams of 5 and 3 give 10,
                    // so Lerp(19, 35, 10/12) ≈ 32.3.
                    numberOfPlayersAndEvilAvatars = teamWithMostMembers * 2;
                }
            else if (gameMode == GameMode.RainPractice)
            {
                currentMinimalMapZoom = GlobalData.rainMinimalMapZoom;
                currentMaximumMapZoom = GlobalData.rainMaximumMapZoom;

                //to reduce screen size if there are many players, just count as half and if there are 12 players that still require 35 screen size
                int teamWithMostMembers = team1.getMembers().Count;
                // Rain practice counts only team1's members, doubled, replacing the total that
                // included enemy avatars.
                numberOfPlayersAndEvilAvatars = teamWithMostMembers * 2;
            }
            else if (gameMode == GameMode.GoalPlay || gameMode == GameMode.GoalPractice)
            {
                currentMinimalMapZoom = GlobalData.goalMinimalMapZoom;
                currentMaximumMapZoom = GlobalData.goalMaximumMapZoom;
             }
             else if (gameMode == GameMode.Tutorial)
             {
                currentMinimalMapZoom = GlobalData.tutorialMinimalMapZoom;
                currentMaximumMapZoom = GlobalData.tutorialMaximumMapZoom;
             }


            //considers game modes with different minimal zoom values
            calculatedMapZoom = Mathf.Lerp(currentMinimalMapZoom, currentMaximumMapZoom, numberOfPlayersAndEvilAvatars / maximumNumberOfPlayers);
            }
            else
            {
                float currentMinimalMapZoom = GlobalData.arenaMaximumMapZoom;
                float currentMaximumMapZoom = GlobalData.arenaAboveTwelveMaximumMapZoom;
                if (gameMode == GameMode.TrailsPlay || gameMode == GameMode.TrailsPractice || gameMode == GameMode.TrailsTeamPlay)
                {
                    currentMinimalMapZoom = GlobalData.trailsMaximumMapZoom;
                    currentMaximumMapZoom = GlobalData.trailsAboveTwelveMaximumMapZoom;
                }
                else if (gameMode == GameMode.RainPlay || gameMode == GameMode.RainPractice)
                {
                    currentMinimalMapZoom = GlobalData.rainMaximumMapZoom;
                    currentMaximumMapZoom = GlobalData.rainAboveTwelveMaximumMapZoom;
                }
                else if (gameMode == GameMode.GoalPlay || gameMode == GameMode.GoalPractice)
                {
                    currentMinimalMapZoom = GlobalData.goalMaximumMapZoom;
                    currentMaximumMapZoom = GlobalData.rainAboveTwelveMaximumMapZoom;
                }
                else if (gameMode == GameMode.Tutorial)
                {
                    currentMinimalMapZoom = GlobalData.tutorialMinimalMapZoom;
                    currentMaximumMapZoom = GlobalData.tutorialMaximumMapZoom;
                }

                // Only the excess over twelve drives this interpolation: 18 arena participants
                // give 6/12 = 0.5 and Lerp(28, 38, 0.5) = 33. Mathf.Lerp clamps its factor to
                // 0..1, so 24 or more participants stay at the upper value.
                numberOfPlayersAndEvilAvatars -= maximumNumberOfPlayers;
                calculatedMapZoom = Mathf.Lerp(currentMinimalMapZoom, currentMaximumMapZoom, numberOfPlayersAndEvilAvatars / maximumNumberOfPlayers);
            }

        PlayfieldSizeModifier size;

        // Only these four modes read a stored size choice; ArenaPractice, TrailsPractice,
        // RainPractice, GoalPractice, Tutorial and any other mode use standard.
        if (gameMode == GameMode.ArenaPlay || gameMode == GameMode.ArenaTeamPlay)
        {
            size = ArenaPlayfieldsizeDataController.PlayfieldSize;
        }
        else if (gameMode == GameMode.TrailsPlay || gameMode == GameMode.TrailsTeamPlay)
        {
            size = TrailsPlayfieldSizeDataController.PlayfieldSize;
        }
        else if (gameMode == GameMode.RainPlay)
        {
            size = RainPlayfieldsizeDataController.PlayfieldSize;
        }
        else if (gameMode == GameMode.GoalPlay)
        {
            size = GoalPlayfieldsizeDataController.PlayfieldSize;
        }
        else
        {
            size = PlayfieldSizeModifier.standard;
        }


        if (size == PlayfieldSizeModifier.big)
        {
            mapZoomModificator = 1.3525f;
        }
        else if (size == PlayfieldSizeModifier.huge)
        {
            mapZoomModificator = 1.75f;
        }
        else if (size == PlayfieldSizeModifier.tiny)
        {
            mapZoomModificator = 0.55f;
        }
        else if (size == PlayfieldSizeModifier.small)
        {
            mapZoomModificator = 0.75f;
        }
        else
        {
            mapZoomModificator = 1;
        }

        // Scales the zoom by the field size: 23.5 becomes about 31.8 for big and about 12.9 for
        // tiny.
        calculatedMapZoom *= mapZoomModificator;

       
        mapZoom = calculatedMapZoom;
    }

    public static int getNumberOfEvilAvatars()
    {
        return currentNumberOfEvilAvatars;
    }

    private static void setupNumberOfEvilAvatars() {
        //set the number of enemies and other agents based on the game mode
        if (gameMode == GameMode.ArenaPlay || gameMode == GameMode.ArenaTeamPlay)
        {
            currentNumberOfEvilAvatars = 0; // arena mode has no enemies
        }
        else if (gameMode == GameMode.ArenaPractice)
        {
            //arena practice is super easy without enemies, so set the numbers to at least three
            currentNumberOfEvilAvatars = Mathf.Max(3, getCurrentNumberOfPlayers());
        }
        else if (gameMode == GameMode.TrailsPlay || gameMode == GameMode.TrailsTeamPlay)
        {
            currentNumberOfEvilAvatars = 0; // trails mode has no enemies
        }
        else if (gameMode == GameMode.TrailsPractice)
        {
            //trails practice is super easy without enemies, so set the numbers to at least three
            currentNumberOfEvilAvatars = Mathf.Max(3, getCurrentNumberOfPlayers());
        }
        else if (gameMode == GameMode.RainPlay)
        {
            currentNumberOfEvilAvatars = 0;
        }
        else if (gameMode == GameMode.RainPractice)
        {
            int playerCount = getCurrentNumberOfPlayers();
            // At least three enemies, or one per player, and three to six players get one extra: 2
            // players give 3, 4 give 5, and 8 give 8.
            currentNumberOfEvilAvatars = Mathf.Max(3, playerCount);
            if (playerCount >= 3 && playerCount <= 6)
            {
                currentNumberOfEvilAvatars++;
            }
        }
        else if (gameMode == GameMode.GoalPlay)
        {
            currentNumberOfEvilAvatars = 0;
        }
        else if (gameMode == GameMode.GoalPractice)
        {
            // Goal practice uses at least two enemies, otherwise one per player.
            currentNumberOfEvilAvatars = Mathf.Max(2, getCurrentNumberOfPlayers());
        }
        else {
            currentNumberOfEvilAvatars = 0;
             //no number of evils available
        }
    }

    public static void setChosenMap(string mapIdentifier) {
        chosenMapIdentifier = mapIdentifier;
    }
    public static string getChosenMapIdentifier()
    {
        return chosenMapIdentifier;
    }

    /// <summary>
    /// The margin is a pair of fractions of screen width and height.
    /// </summary>
    public static Vector2 getPlayfieldBorderMarginAtCurrentResolution() {
        return touchBorderMarginAtCurrentResolution;
    }
    private static void setupTouchBorderMarginAtCurrentResolution()
    {
        Vector2 relativeMarginAtResolution;

        // A 2:1 reference matches the map bounds, which are twice as wide as they are high.
        float referenceAspectRatio = 2 / 1f;
        float referenceBorderPercentage = 1f;

        float guiBorderPercentage = getActualGuiBorderPercentage();
        float borderWidth = ScreenSimulator.GetScreenWidth() * guiBorderPercentage;
        float borderHeight = ScreenSimulator.GetScreenHeight() * guiBorderPercentage;

        float playFieldWidth = ScreenSimulator.GetScreenWidth() - borderWidth;
        float playFieldHeight = ScreenSimulator.GetScreenHeight() - borderHeight;

        float referenceRatio = referenceAspectRatio / referenceBorderPercentage;
        float realRatio = playFieldWidth / playFieldHeight;
        // Compares the play field left after removing the border on both axes against 2:1. If the
        // field is narrower, x keeps the GUI border and y gets a larger margin so the remaining
        // area is 2:1; otherwise the reverse. Example at 1920x1080 with 0.08: the field is 1766.4
        // x 993.6 with a ratio of 1.778, below 2, so x = 0.08 and y = (1080 - 883.2) / 1080 ≈
        // 0.182.
        if (referenceRatio > realRatio)
        {
            //width is limiting factor; need to take height of border
            relativeMarginAtResolution = new Vector2();
            relativeMarginAtResolution.x = guiBorderPercentage;
            float playFieldWidthForScreenSizeTo16_9Calculcation = referenceBorderPercentage * playFieldWidth / referenceAspectRatio;
            float totalTouchBorderHeightImagined = ScreenSimulator.GetScreenHeight() - playFieldWidthForScreenSizeTo16_9Calculcation;
            float totalTouchBorderPercentageImagined = totalTouchBorderHeightImagined / ScreenSimulator.GetScreenHeight();
            relativeMarginAtResolution.y = totalTouchBorderPercentageImagined;

            touchBorderMarginAtCurrentResolution = relativeMarginAtResolution;
        }
        else
        {
            //height is limiting factor; need to take width of border, analog to above case
            relativeMarginAtResolution = new Vector2();
            relativeMarginAtResolution.y = guiBorderPercentage;

            // A 2:1 field is twice its height wide, so the x margin is whatever screen width
            // remains beyond that.
            float playFieldHeightForScreenSizeTo16_9Calculcation = referenceAspectRatio * playFieldHeight / referenceBorderPercentage;
            float totalTouchBorderWidthImagined = ScreenSimulator.GetScreenWidth() - playFieldHeightForScreenSizeTo16_9Calculcation;
            float totalTouchBorderPercentageImagined = totalTouchBorderWidthImagined / ScreenSimulator.GetScreenWidth();
            relativeMarginAtResolution.x = totalTouchBorderPercentageImagined;

            touchBorderMarginAtCurrentResolution = relativeMarginAtResolution;
        }

    }

    public static Bounds getCurrentMapBounds() {
        return currentMapBounds;
    }
    private static void setupCurrentMapBounds()
    {
        Bounds currentMapBounds = new Bounds();

        float maximumMapZoom = getMapZoom();
        // The map size grows linearly with zoom: a zoom of 23.5 gives 23.5 * 40 = 940.
        float mapSize = maximumMapZoom * 1400f / 35f; //just a definition

        float halfMapSize = mapSize / 2;

        // x spans -mapSize to mapSize and y only half of that, so a zoom of 23.5 gives bounds of
        // 1880 by 940 units, a 2:1 area.
        Vector3 min = new Vector3(-mapSize, -halfMapSize, 0);
        Vector3 max = new Vector3(mapSize, halfMapSize, 0);
        currentMapBounds.min = min;
        currentMapBounds.max = max;

        // The local variable hides the static field, so the result is written back through the
        // class name.
        GlobalData.currentMapBounds = currentMapBounds;
    }

    internal static void setTeams(TeamInGame newTeam1, TeamInGame newTeam2)
    {
        team1 = newTeam1;
        team2 = newTeam2;
    }


    public static int getCurrentNumberOfPlayers() {
        return playerDataSet.Count;
    }
    public static int getCurrentNumberOfPlayersAndEvilAvatars()
    {
        return currentNumberOfPlayersAndEvilAvatars;
    }

    private static int currentNumberOfPlayersAndEvilAvatars;
    private static void setupCurrentNumberOfPlayersAndEvilAvatars() {
        // Must run after setupNumberOfEvilAvatars, which sets the enemy count added here.
        currentNumberOfPlayersAndEvilAvatars = getCurrentNumberOfPlayers() + getNumberOfEvilAvatars();
    }

    public static void setupDataForGame(bool mayChangeResolutionDependentData)
    {
        setupNumberOfEvilAvatars();
        setupCurrentNumberOfPlayersAndEvilAvatars();
        // When false, only the counts are refreshed; zoom, bounds, margin, camera size and pixel
        // scale keep their previous values.
        if (mayChangeResolutionDependentData)
        {
            setupMapZoom();
            setupCurrentMapBounds();
            setupTouchBorderMarginAtCurrentResolution();
            setupPixelPerWorldUnit();
        }
    }

    public static int getPointsToWinRound()
    {
        // Team play modes use the per-player value as is; otherwise each player needs that many
        // points per opponent: 4 players at 5 each need 15. A single player yields 0.
        if (GameMode == GameMode.ArenaTeamPlay || GameMode == GameMode.TrailsTeamPlay)
        {
            return pointsPerPlayerToWinRound;
        }
        else
        {
            return ((getCurrentNumberOfPlayers() - 1) * pointsPerPlayerToWinRound);
        }
    }


    public static float getRealTimePassed()
    {
        return Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Each value is loaded only if its key exists, so options that were never saved keep their
    /// defaults.
    /// </summary>
    internal static void RestoreSavedSettings()
    {
        if (PlayerPrefsWrapper.HasKey(guiBorderPercentageSaveKey))
        {
            guiBorderPercentageSetByUser = PlayerPrefsWrapper.GetFloat(guiBorderPercentageSaveKey);
        }

        if (PlayerPrefsWrapper.HasKey(colorblindModeActiveSaveKey))
        {
            colorBlindModeActive = PlayerPrefsX.GetBool(colorblindModeActiveSaveKey);
        }

        if (PlayerPrefsWrapper.HasKey(somePlayModeGameWasFinishedOnceInThePastSaveKey))
        {
            somePlayModeGameWasFinishedOnceInThePast = PlayerPrefsX.GetBool(somePlayModeGameWasFinishedOnceInThePastSaveKey);
        }
        if (PlayerPrefsWrapper.HasKey(tutorialWasFinishedOnceInThePastSaveKey))
        {
            tutorialWasFinishedOnceInThePast = PlayerPrefsX.GetBool(tutorialWasFinishedOnceInThePastSaveKey);
        }
    }

    /// <summary>
    /// Only the border and colourblind options are written here; the two finished flags are stored
    /// by their own setters.
    /// </summary>
    public static void SaveSettings() {
        PlayerPrefsWrapper.SetFloat(guiBorderPercentageSaveKey, guiBorderPercentageSetByUser);
        PlayerPrefsX.SetBool(colorblindModeActiveSaveKey, colorBlindModeActive);
    }

    public static bool SomePlayModeGameWasFinishedOnceInThePast() {
        return somePlayModeGameWasFinishedOnceInThePast;
    }

    public static bool TutorialWasFinishedOnceInThePast() {
        return tutorialWasFinishedOnceInThePast;
    }

    public static void SetSomePlayModeGameWasFinishedOnceInThePast() {
        somePlayModeGameWasFinishedOnceInThePast = true;
        // Written to PlayerPrefs at once, unlike the options that wait for SaveSettings.
        PlayerPrefsX.SetBool(somePlayModeGameWasFinishedOnceInThePastSaveKey, somePlayModeGameWasFinishedOnceInThePast);
    }

    public static void SetTutorialWasFinishedOnceInThePast()
    {
        tutorialWasFinishedOnceInThePast = true;
        PlayerPrefsX.SetBool(tutorialWasFinishedOnceInThePastSaveKey, tutorialWasFinishedOnceInThePast);
    }



    /// <summary>
    /// Needs both teams set through setTeams beforehand.
    /// </summary>
    public static int getSmallerTeamCount() {
        return Mathf.Min(Team1.getMembers().Count, Team2.getMembers().Count);
    }

    private static bool axisInputAllowed;

    /// <summary>
    /// Returns false whatever the stored field holds.
    /// </summary>
    public static bool AxisInputAllowed { get { return false; } }

    internal static void SetAxisInputAllowed(bool allowed)
    {
    }

    public static bool CurrentModeIsCompetitiveTeamMode()
    {
        // Goal and rain play count as competitive team modes alongside the two team play modes.
        if (GameMode == GameMode.GoalPlay || GameMode == GameMode.RainPlay || GameMode == GameMode.ArenaTeamPlay || GameMode == GameMode.TrailsTeamPlay)
        {
            return true;
        }
        else {
            return false;
        }
    }

    public static bool GameModeIsTutorialMode() {
        return GameMode == GameMode.Tutorial;
    }

    public static bool GameModeIsPracticeMode()
    {
        return GameMode == GameMode.ArenaPractice
            || GameMode == GameMode.GoalPractice
            || GameMode == GameMode.RainPractice
            || GameMode == GameMode.TrailsPractice;
    }

    public static bool GamemModeIsPlayMode()
    {
        return GameMode == GameMode.ArenaPlay
            || GameMode == GameMode.ArenaTeamPlay
            || GameMode == GameMode.GoalPlay
            || GameMode == GameMode.RainPlay
            || GameMode == GameMode.TrailsPlay
            || GameMode == GameMode.TrailsTeamPlay;
    }

    /// <summary>
    /// Elimination is limited to the arena and trails variants, in play, practice and team play.
    /// </summary>
    public static bool CurrentModeAllowsElimination() {
        return GameMode == GameMode.ArenaPlay
            || GameMode == GameMode.TrailsPlay
            || GameMode == GameMode.ArenaPractice
            || GameMode == GameMode.TrailsPractice
            || GameMode == GameMode.ArenaTeamPlay
            || GameMode == GameMode.TrailsTeamPlay;
    }

    public static bool CurrentModeIsVersusMode()
    {
        return GameMode == GameMode.ArenaPlay
            || GameMode == GameMode.TrailsPlay;
    }

    public static bool CurrentModeIsPracticeTeamMode()
    {
        return GameMode == GameMode.GoalPractice
            || GameMode == GameMode.RainPractice;
    }

    public static bool CurrentModeIsTeamMode()
    {
        return CurrentModeIsCompetitiveTeamMode()
            || CurrentModeIsPracticeTeamMode();
    }
}
