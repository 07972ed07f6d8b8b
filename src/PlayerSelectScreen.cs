/*
 * Runs the player-select screen: each frame it polls gamepad, keyboard, mouse and touch-button
 * presses and turns each press into joining, switching team or leaving, by moving pooled
 * PlayerIndicator2 objects between a left and a right column of at most six slots. The two static
 * active lists hold the selection. The static completelyShown flag gates every change:
 * ScreenAppearedCompletely opens it, and updateGlobalPlayerDataAndStopAcceptingChanges closes it
 * while writing players and teams into GlobalData. CustomStart must run once before reactivate,
 * since it builds the slot positions and the indicator pool; reactivate then reconfigures team
 * mode, colours and labels on each visit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using I2.Loc;

/// <summary>
/// Holds the per-screen UI references and input bookkeeping, while the selection itself lives in
/// static lists, so other code can read player counts through the static properties without an
/// instance.
/// </summary>
public class PlayerSelectScreen : MonoBehaviour {

    /// <summary>
    /// Left column of selected players, at most six entries. In team mode it is team 1; outside
    /// team mode refreshPlayerIndicatorPositions fills it first, so it holds the first six players
    /// and team 2 holds the overflow.
    /// </summary>
    public static List<PlayerIndicator2> activeTeam1PlayerIndicators = new List<PlayerIndicator2>();
    /// <summary>
    /// Right column: team 2 in team mode, otherwise players seven to twelve. Being static, both
    /// lists keep their contents between visits to the screen, which is why reactivate re-sorts or
    /// merges them instead of rebuilding them.
    /// </summary>
    public static List<PlayerIndicator2> activeTeam2PlayerIndicators = new List<PlayerIndicator2>();
    /// <summary>
    /// Pool of hidden indicators, filled with 18 clones in CustomStart. tryAddOrRemovePlayer takes
    /// from its end, and removed indicators only come back through disappearedCompletely once their
    /// fade has finished.
    /// </summary>
    public List<PlayerIndicator2> inactivePlayerIndicators = new List<PlayerIndicator2>();

    public ButtonNormal GameStartButton;
    public SimpleTurnerGeneral GameStartButtonCover;
    public FocusGuardianNormal focusGuardian;

    public GameObject playerIndicatorParent;
    public GameObject PlayerIndicatorPrefab;

    public List<PlayerIndicator2> disappearingPlayerIndicators = new List<PlayerIndicator2>();

    /// <summary>
    /// Six slot positions per column, computed in CustomStart; the indicator at index i of an
    /// active list is placed on slot i of the matching column.
    /// </summary>
    private List<Vector3> possiblePlayerIndicatorPositionsTeam1;
    private List<Vector3> possiblePlayerIndicatorPositionsTeam2;

    public MicroButtonManager touchButtonManager;
    /// <summary>
    /// Non-touch inputs that toggled a player and are still held down. stillHoldingInput rejects
    /// unforced presses of them until testForInputs sees them released, so one long press toggles
    /// only once.
    /// </summary>
    private List<SingleButtonInput> inputsToBeReleased = new List<SingleButtonInput>();

    /// <summary>
    /// Set in reactivate from the menu mode. When true the columns are real teams, and a press on a
    /// team 1 player moves that player to team 2 instead of removing them.
    /// </summary>
    private bool inTeamMode;

    public float normalScreenHeight;
    public float overlayZoom;
    /// <summary>
    /// Y of the top slot; each following slot sits distanceBetweenPlayerIndicators lower. With the
    /// defaults 175 and 40 the six slots are at 175, 135, 95, 55, 15 and -25.
    /// </summary>
    public float topPlayerIndicatorPosition = 175;
    public float distanceBetweenPlayerIndicators = 40;
    /// <summary>
    /// Subtracted from the computed column x in CustomStart; because team 1 uses the negated value,
    /// both columns move toward the centre by this amount.
    /// </summary>
    [SerializeField]
    private float playerIndicatorXOffsetToCenter = 10;
    /// <summary>
    /// Added to each column's x to place its team label; with the default value the label sits 115
    /// units left of its column.
    /// </summary>
    [SerializeField]
    private float teamLabelXOffset = -115;
    /// <summary>
    /// Overwritten in CustomStart from the screen aspect ratio, so the serialized value only
    /// matters until then.
    /// </summary>
    public float rightMostPlayerIndicatorPosition = 150;

    public GameObject upperBorderFadeLine;
    public GameObject bottomBorderFadeLine;
    /// <summary>
    /// Static gate for all player changes, read through PlayerModificationsAllowed; it is shared by
    /// every instance and stays false until ScreenAppearedCompletely is called.
    /// </summary>
    private static bool completelyShown = false;

    public GameObject team1Label;
    public DynamicTextAddon team1LabelText;
    public GameObject team2Label;
    public DynamicTextAddon team2LabelText;

    public GameObject playerSelectLabel;
    public GameObject buttonRemapLabel;

    public FadeDynamicText versusPlayRequirenmentMessage;
    public FadeDynamicText team1PlayRequirenmentMessage;
    public FadeDynamicText team2PlayRequirenmentMessage;
    public FadeDynamicText teamCenterPlayRequirenmentMessage;
    public FadeDynamicText practiceRequirenmentMessage;
    public FadeDynamicText tutorialRequirenmentMessage;
    public GameObject playerRequirenmentMessages;

    public PlayerSelectInfoText playerSelectInfoText;

    public FadeDynamicText tutorialOneButtonMessage;
    public FadeDynamicText tutorialHowToJoinMessagePC;
    public FadeDynamicText tutorialHowToJoinMessageMobile;
    public FadeDynamicText tutorialHowToJoinMessageNX;
    public FadeDynamicText tutorialHowToJoinMessageNXDocked;
    public List<FadeDynamicText> allTutorialHowToJoinMessages;
    public float additionalTutorialMessagesFadeDuration = 0.5f;

    public OneSwitchSpacePlayerSelector oneSwitchSpacePlayerSelector;
    public bool gameCouldBeStarted;
    public GameObject playerSelectScreenParent;

    /// <summary>
    /// Snapshot of the indicators' inputs in indicator order, taken by reactivate when the remap
    /// screen is opened from the in-game menu; RestorePriorButtonMappings hands them back by index.
    /// </summary>
    private List<SingleButtonInput> originalSingleButtonInputsWhenEnteringButtonRemapScreen;
    public NXstickSymbolVisualizer resetInputMappingNXStickVisualizer;

    /// <summary>
    /// Parallel lists filled by initializeGamepadInputStrings: entry i of a string list names a
    /// Unity input, and entry i of the matching pad and key or axis list gives its numbers.
    /// </summary>
    private List<string> gamepadButtonStrings = new List<string>();
    private List<int> gamepadButtonPads = new List<int>();
    private List<int> gamepadButtonKeys = new List<int>();
    private List<string> gamepadAxisStrings = new List<string>();
    private List<int> gamepadAxisPads = new List<int>();
    private List<int> gamepadAxisAxis = new List<int>();

    /// <summary>
    /// Inputs pressed on this screen, each kept once, whose hold time drives the remove-all
    /// countdown in TestIfAllPlayersShouldBeRemoved.
    /// </summary>
    private List<SingleButtonInput> currentlyPressedButtons = new List<SingleButtonInput>();
    /// <summary>
    /// Gamepad presses detected in one Update and turned into player toggles in the next, unless a
    /// pause button is pressed in that frame.
    /// </summary>
    private List<GamepadInput> newNormalGamepadInputsToCheckNextFrame = new List<GamepadInput>();

    /// <summary>
    /// Seconds, compared with hold times measured against Time.unscaledTime: a hold of 7 removes
    /// everything, and from 2 on the countdown is shown.
    /// </summary>
    private int holdDurationUntilRemoveAllPlayers = 7;
    private int holdDurationUntilShowRemoveAllPlayers = 2;
    private bool waitingForNXControllerAppletToFinish;

    /// <summary>
    /// Set by reactivate and cleared after the players are written out; it decides whether
    /// GlobalColors.updateColorScores runs.
    /// </summary>
    private bool playerVisitedScreenBetweenGames;

    /// <summary>
    /// Separation type from the previous reactivate. A mismatch with the current type triggers
    /// re-sorting into teams or merging into one list.
    /// </summary>
    private TeamSeperationType lastReactivationTeamSeperationType;

    public float requirenmentMessageFadeTime = 2;

    /// <summary>
    /// Total selected players across both columns; the two properties below give each column on its
    /// own.
    /// </summary>
    public static int NumberOfSelectedPlayers
    {
        get
        {
            return activeTeam1PlayerIndicators.Count + activeTeam2PlayerIndicators.Count;
        }
    }

    public static int NumberOfSelectedPlayersInTeam1
    {
        get
        {
            return activeTeam1PlayerIndicators.Count;
        }
    }

    public static int NumberOfSelectedPlayersInTeam2
    {
        get
        {
            return activeTeam2PlayerIndicators.Count;
        }
    }

    private void SetupNXinputHandling()
    {
    }

    /// <summary>
    /// One-time setup that must precede reactivate and Update. It subscribes to language changes,
    /// computes both columns' six slot positions, derives the label and message positions from them
    /// and fills the indicator pool.
    /// </summary>
    public void CustomStart()
    {
        SetupNXinputHandling();
        LocalizationManager.OnLocalizeEvent += CustomTranslation;

        possiblePlayerIndicatorPositionsTeam1 = new List<Vector3>();
        // The template is deactivated before cloning, so every clone also starts inactive until a
        // player takes it.
        PlayerIndicatorPrefab.SetActive(false);

        // Example with width 1920, height 1080, normalScreenHeight 360, overlayZoom 1 and offset
        // 10: 1920 / 1080 * 360 / 4 * 1 - 10 = 150.
        rightMostPlayerIndicatorPosition = (float)ScreenSimulator.GetScreenWidth() / (float)ScreenSimulator.GetScreenHeight() * normalScreenHeight / 4f * overlayZoom - playerIndicatorXOffsetToCenter;

        //team1
        float actualRightMostPlayerIndicatorPosition = -rightMostPlayerIndicatorPosition;
        // Team 1 uses the negated x, so the two columns mirror each other around x 0.
        float curPlayerIndicatorPosition = topPlayerIndicatorPosition;
        team1Label.transform.localPosition = new Vector3(actualRightMostPlayerIndicatorPosition + teamLabelXOffset, team1Label.transform.localPosition.y, team1Label.transform.localPosition.z);
        // Six slots from the top downward; with the default spacing and the example above, team 1
        // gets x -150 and y values 175 down to -25.
        for (int i = 0; i < 3f * 2f; i++)
        {
            possiblePlayerIndicatorPositionsTeam1.Add(new Vector3(actualRightMostPlayerIndicatorPosition, curPlayerIndicatorPosition, 0f));
            curPlayerIndicatorPosition -= distanceBetweenPlayerIndicators;
        }

        //team2
        possiblePlayerIndicatorPositionsTeam2 = new List<Vector3>();
        // Team 2 mirrors team 1 on the positive side, with the same six y values.
        actualRightMostPlayerIndicatorPosition = rightMostPlayerIndicatorPosition;
        curPlayerIndicatorPosition = topPlayerIndicatorPosition;
        team2Label.transform.localPosition = new Vector3(actualRightMostPlayerIndicatorPosition + teamLabelXOffset, team2Label.transform.localPosition.y, team2Label.transform.localPosition.z);
        for (int i = 0; i < 3f * 2f; i++)
        {
            possiblePlayerIndicatorPositionsTeam2.Add(new Vector3(actualRightMostPlayerIndicatorPosition, curPlayerIndicatorPosition, 0f));
            curPlayerIndicatorPosition -= distanceBetweenPlayerIndicators;
        }

        //requirenment message positions
        float team2MessagesX = possiblePlayerIndicatorPositionsTeam2[0].x;
        // Team-specific requirement messages sit on their column's x, and centre messages on x 0.
        // Every y is the midpoint between slots 2 and 3, which is 75 with the defaults (95 and
        // 55). All of them take the z of team1PlayRequirenmentMessage.
        float team1MessagesX = possiblePlayerIndicatorPositionsTeam1[0].x;
        team1PlayRequirenmentMessage.transform.localPosition = new Vector3(team1MessagesX, (possiblePlayerIndicatorPositionsTeam1[2].y + possiblePlayerIndicatorPositionsTeam1[3].y) / 2f, team1PlayRequirenmentMessage.transform.localPosition.z);
        tutorialRequirenmentMessage.transform.localPosition = new Vector3(team1MessagesX, (possiblePlayerIndicatorPositionsTeam1[2].y + possiblePlayerIndicatorPositionsTeam1[3].y) / 2f, team1PlayRequirenmentMessage.transform.localPosition.z);
        team2PlayRequirenmentMessage.transform.localPosition = new Vector3(team2MessagesX, (possiblePlayerIndicatorPositionsTeam2[2].y + possiblePlayerIndicatorPositionsTeam2[3].y) / 2f, team1PlayRequirenmentMessage.transform.localPosition.z);
        teamCenterPlayRequirenmentMessage.transform.localPosition = new Vector3(0, (possiblePlayerIndicatorPositionsTeam2[2].y + possiblePlayerIndicatorPositionsTeam2[3].y) / 2f, team1PlayRequirenmentMessage.transform.localPosition.z);
        versusPlayRequirenmentMessage.transform.localPosition = new Vector3(0, (possiblePlayerIndicatorPositionsTeam2[2].y + possiblePlayerIndicatorPositionsTeam2[3].y) / 2f, team1PlayRequirenmentMessage.transform.localPosition.z);
        practiceRequirenmentMessage.transform.localPosition = new Vector3(0, (possiblePlayerIndicatorPositionsTeam2[2].y + possiblePlayerIndicatorPositionsTeam2[3].y) / 2f, team1PlayRequirenmentMessage.transform.localPosition.z);

        //tutorial messages positions
        tutorialOneButtonMessage.transform.localPosition = new Vector3(team2MessagesX, tutorialOneButtonMessage.transform.localPosition.y, tutorialOneButtonMessage.transform.localPosition.z);
        // Tutorial hints are aligned to the team 2 column x and keep their own y and z.
        for (int i = 0; i < allTutorialHowToJoinMessages.Count; i++)
        {
            allTutorialHowToJoinMessages[i].transform.localPosition = new Vector3(team2MessagesX, allTutorialHowToJoinMessages[i].transform.localPosition.y, allTutorialHowToJoinMessages[i].transform.localPosition.z);
        }

        //playerIndicator prefabs clones
        for (int i = 0; i < 6 * 3f; i++)
        {
            // 18 clones (6 * 3) for 12 slots; the surplus covers indicators that are still fading
            // out and are not yet back in the pool.
            GameObject instance = Instantiate(PlayerIndicatorPrefab);
            instance.transform.parent = playerIndicatorParent.transform;
            instance.transform.localScale = new Vector3(1, 1, 1);
            inactivePlayerIndicators.Add(instance.GetComponent<PlayerIndicator2>());
            curPlayerIndicatorPosition -= distanceBetweenPlayerIndicators;
        }

        // Places any indicators already in the static lists on their slots; it must come after
        // both position lists exist.
        refreshPlayerIndicatorPositions();
        currentlyPressedButtons = new List<SingleButtonInput>();
        // Builds the Unity gamepad name lists that testForInputs polls every frame.
        initializeGamepadInputStrings();
    }

    /// <summary>
    /// Hooked to LocalizationManager.OnLocalizeEvent in CustomStart, so every active indicator
    /// re-translates its text when the language changes.
    /// </summary>
    private void CustomTranslation()
    {
        for (int i = 0; i < activeTeam1PlayerIndicators.Count; i++)
        {
            activeTeam1PlayerIndicators[i].CustomTranslation();
        }
        for (int i = 0; i < activeTeam2PlayerIndicators.Count; i++)
        {
            activeTeam2PlayerIndicators[i].CustomTranslation();
        }
    }

    /// <summary>
    /// Called on every visit. Order matters: dummy inputs are removed before colours are
    /// reassigned, team mode and separation type are fixed before labels and lists are rearranged,
    /// and lastReactivationTeamSeperationType is updated only after that comparison.
    /// </summary>
    public void reactivate()
    {
        // Drops gamepad presses queued during an earlier visit so they cannot toggle players on
        // arrival.
        newNormalGamepadInputsToCheckNextFrame.Clear();
        waitingForNXControllerAppletToFinish = false;

        // When opened as a remap screen from the in-game menu, the current inputs are saved for
        // RestorePriorButtonMappings; otherwise dummy inputs are removed first.
        if (MainMenuController.PlayerSelectRemapButtonsCalledFromInGameMenu())
        {
            //remember all currnetly existing Inputs. these need to be restored if the user presses the back button. the user could have started the button remap menu accidentally.
            originalSingleButtonInputsWhenEnteringButtonRemapScreen = GetAllPlayerInputsCurrentlyInUseOnScreen();
        } else {
            //remove dummy inputs before everything else so that dummies can't take others color
            RemoveAllDummyInputsImmediately();
        }

        CheckIfSomeInputWasDisconnected(true, 0);

        playerVisitedScreenBetweenGames = true;
        currentlyPressedButtons = new List<SingleButtonInput>();
        // Team mode only for the Play menu combined with Goal, Rain, ArenaTeam or TrailsTeam;
        // every other combination is treated as free-for-all.
        inTeamMode = (MainMenuController.Instance.GeneralMode == MainMenuController.GeneralModeMenu.Play
                  && ( MainMenuController.Instance.GameModeMenuPart == MainMenuController.GameModeMenu.Goal
                    || MainMenuController.Instance.GameModeMenuPart == MainMenuController.GameModeMenu.Rain
                    || MainMenuController.Instance.GameModeMenuPart == MainMenuController.GameModeMenu.ArenaTeam
                    || MainMenuController.Instance.GameModeMenuPart == MainMenuController.GameModeMenu.TrailsTeam));

        TeamSeperationType seperationType;
        // Passing true asks for the team variant even outside team mode, so the result is
        // BlackWhite with colourblind mode on and BlueRed otherwise, never None.
        seperationType = DetermineCurrentlySuitableTeamSeperationType(true);

        if (seperationType == TeamSeperationType.BlackWhite)
        {
            GlobalColors.PlayerColorPicker.AdjustToDifferentTeamColors(GetAllPlayerColorsCurrentlyInUseOnScreen(), ColorOrderPicker.TeamColorType.BlackWhite);
        }
        else if (seperationType == TeamSeperationType.BlueRed)
        {
            GlobalColors.PlayerColorPicker.AdjustToDifferentTeamColors(GetAllPlayerColorsCurrentlyInUseOnScreen(), ColorOrderPicker.TeamColorType.BlueRed);
        } else
        {
            Debug.LogError("missing color picker initialization for team choice");
        }

        // The two current team colours are stored in blue/red or black/white order;
        // updateGlobalPlayerDataAndStopAcceptingChanges later reads index 0 as team 1 and index 1
        // as team 2.
        List<ColorContainer> curTeamColors = new List<ColorContainer>();
        if (seperationType == TeamSeperationType.BlueRed)
        {
            curTeamColors.Add(GlobalColors.GetTeamColorBlue());
            curTeamColors.Add(GlobalColors.GetTeamColorRed());
        } else
        {
            curTeamColors.Add(GlobalColors.GetTeamColorBlack());
            curTeamColors.Add(GlobalColors.GetTeamColorWhite());
        }
        GlobalColors.setCurrentTeamColors(curTeamColors);


        // All hints are hidden first; in tutorial mode the one-button hint is then shown while
        // fewer than 7 players are selected, and the platform's how-to-join hint while fewer than
        // 10.
        tutorialOneButtonMessage.disappearImmediately();
        for (int i = 0; i < allTutorialHowToJoinMessages.Count; i++)
        {
            allTutorialHowToJoinMessages[i].disappearImmediately();
        }
        //tutorial mode, show tutorial only when less than 7 players join
        if (MainMenuController.Instance.GameModeMenuPart == MainMenuController.GameModeMenu.Tutorial)
        {
            if (TooManyPlayersToShowTutorialMessageOneButton())
            {

            } else
            {
                tutorialOneButtonMessage.appearImmediatelyAndStay();
            }

            if (TooManyPlayersToShowTutorialMessageHowToJoin())
            {

            }
            else
            {
                GetHowToJoinMessageForCurrentPlatform().appearImmediatelyAndStay();
            }
        } else
        {
            tutorialOneButtonMessage.disappearImmediately();
            for (int i = 0; i < allTutorialHowToJoinMessages.Count; i++)
            {
                allTutorialHowToJoinMessages[i].disappearImmediately();
            }
        }


        // Team mode shows both team labels and hides the player-select and remap titles.
        if (inTeamMode)
        {
            team1Label.SetActive(true);
            team2Label.SetActive(true);
            playerSelectLabel.SetActive(false);
            buttonRemapLabel.SetActive(false);
            playerIndicatorParent.transform.localPosition = new Vector3(0f, -23, 0f);

            string team1Name;
            string team2Name;
            Color32 color1;
            Color32 color2;
            if (seperationType == TeamSeperationType.BlackWhite)
            {
                team1Name = GlobalColors.GetTeamColorBlack().GetTranslationTerm();
                team2Name = GlobalColors.GetTeamColorWhite().GetTranslationTerm();
                color1 = GlobalColors.GetColorblindBlackTeamAlternativeColor().Color;
                color2 = GlobalColors.GetColorblindWhiteTeamAlternativeColor().Color;
            } else
            {
                team1Name = GlobalColors.GetTeamColorBlue().GetTranslationTerm();
                team2Name = GlobalColors.GetTeamColorRed().GetTranslationTerm();
                color1 = GlobalColors.GetTeamColorBlue().Color;
                color2 = GlobalColors.GetTeamColorRed().Color;
            }

            // Each label reads the translated team prefix, a space and the translated colour name.
            // In colourblind mode the text colour comes from the alternative colours rather than
            // from the team colours.
            team1LabelText.setText(LocalizationManager.GetTermTranslation(GlobalVariablesSetter.GetInstance().GeneralTeamNamePrefix.Term) + " " + LocalizationManager.GetTermTranslation(team1Name), true);
            team2LabelText.setText(LocalizationManager.GetTermTranslation(GlobalVariablesSetter.GetInstance().GeneralTeamNamePrefix.Term) + " " + LocalizationManager.GetTermTranslation(team2Name), true);
            team1LabelText.setColor(color1);
            team2LabelText.setColor(color2);

            // Re-sorting runs only when the separation type changed since the last visit, for
            // example from None after a free-for-all round to BlueRed, or from BlueRed to
            // BlackWhite after the colourblind setting changed; otherwise the teams picked last
            // time stay as they are.
            if (DetermineCurrentlySuitableTeamSeperationType(inTeamMode) != lastReactivationTeamSeperationType)
            {
                //We are returning from a rain round or an other game mode somewhere else.
                //We need to reseperate all players
                SeperateLabelsIntoTeamsImmediately(DetermineCurrentlySuitableTeamSeperationType(inTeamMode));
            }
        } else
        {
            // Free-for-all hides the team labels and shows the remap title when opened from the
            // in-game menu, otherwise the player-select title.
            team1Label.SetActive(false);
            team2Label.SetActive(false);
            if (MainMenuController.PlayerSelectRemapButtonsCalledFromInGameMenu())
            {
                buttonRemapLabel.SetActive(true);
                playerSelectLabel.SetActive(false);
            }
            else
            {
                buttonRemapLabel.SetActive(false);
                playerSelectLabel.SetActive(true);
            }
            playerIndicatorParent.transform.localPosition = new Vector3(0f, -23, 0f);

            // Arriving at None from any team type merges the two teams into one alternating list.
            if (DetermineCurrentlySuitableTeamSeperationType(inTeamMode) != lastReactivationTeamSeperationType)
            {
                //We may have returned from a team based game mode, thus we need to merge all player into 1 list for the free for all game modes again
                MergeLabelsIntoSingleListImmediately();
            }
        }

        // Passing true sets the start-button cover immediately instead of animating it.
        CheckIfGameCouldBeStarted(true);
        gameObject.SetActive(true);

        // These requirement messages start hidden on each visit; flashPlayerRequirenmentMessage
        // shows them on demand.
        team1PlayRequirenmentMessage.gameObject.SetActive(false);
        versusPlayRequirenmentMessage.gameObject.SetActive(false);
        practiceRequirenmentMessage.gameObject.SetActive(false);
        tutorialRequirenmentMessage.gameObject.SetActive(false);

        // When axis input is not allowed, every player on a GamepadAxisInput is force-removed,
        // even while the modification gate is closed.
        if (!GlobalData.AxisInputAllowed)
        {//reset all axis inputs

            // Repeats until a pass finds no axis input. Each pass builds a fresh list of inputs,
            // because every removal can shift indicators between the lists.
            bool giveAChance = true;
            while (giveAChance) {//make sure no axis inputs are left. if the removal causes rearangements, a second try is neccessary
                giveAChance = false;
                
                List<SingleButtonInput> playerInputsToTest = new List<SingleButtonInput>();
                for (int j = 0; j < activeTeam1PlayerIndicators.Count; j++)
                {
                    playerInputsToTest.Add(activeTeam1PlayerIndicators[j].Input);
                }
                for (int j = 0; j < activeTeam2PlayerIndicators.Count; j++)
                {
                    playerInputsToTest.Add(activeTeam2PlayerIndicators[j].Input);
                }

                for (int j = 0; j < playerInputsToTest.Count; j++)
                {
                    if (playerInputsToTest[j] is GamepadAxisInput)
                    {
                        giveAChance = true;
                        // forceRemoveImmediately skips the still-held check and the add path;
                        // removingFromOtherScreen lets the removal happen while
                        // PlayerModificationsAllowed is false.
                        tryAddOrRemovePlayer(playerInputsToTest[j], true, true);
                    }
                }
            }
        }

        // Recorded after the team rearranging above, so the next visit compares against this
        // visit's type.
        lastReactivationTeamSeperationType = DetermineCurrentlySuitableTeamSeperationType(inTeamMode);

        // Each indicator that stayed selected is told that the screen is active again.
        foreach (PlayerIndicator2 p in activeTeam1PlayerIndicators )
        {
            p.Reactivate();
        }
        foreach (PlayerIndicator2 p in activeTeam2PlayerIndicators)
        {
            p.Reactivate();
        }
    }

    /// <summary>
    /// Thresholds used both in reactivate and each frame: the one-button hint hides from 7 players,
    /// the how-to-join hint from 10.
    /// </summary>
    private bool TooManyPlayersToShowTutorialMessageOneButton()
    {
        return (NumberOfSelectedPlayers >= 7);
    }
    private bool TooManyPlayersToShowTutorialMessageHowToJoin()
    {
        return (NumberOfSelectedPlayers >= 10);
    }

    /// <summary>
    /// NX (editor or live) picks the docked or handheld text; otherwise a touch-capable mobile
    /// platform gets the mobile text and everything else gets the PC text.
    /// </summary>
    private FadeDynamicText GetHowToJoinMessageForCurrentPlatform()
    {
        if (PlatformHelper.IsEditorOrLiveNXPlatform())
        {
            if (NXhelper.GetInstance().IsInNXdockedMode())
            {
                return tutorialHowToJoinMessageNXDocked;
            }
            else
            {
                return tutorialHowToJoinMessageNX;
            }

        } else if (PlatformHelper.IsMobilePlattformWithTouchSupport())
        {
            return tutorialHowToJoinMessageMobile;
        } else
        {
            return tutorialHowToJoinMessagePC;
        }
    }




    /// <summary>
    /// Outside team mode the result is always None; in team mode colourblind mode selects
    /// BlackWhite, otherwise BlueRed.
    /// </summary>
    public TeamSeperationType DetermineCurrentlySuitableTeamSeperationType(bool currentlyInTeamMode)
    {
        if (currentlyInTeamMode)
        {
            if (GlobalData.IsColorblindModeActivated())
            {
                return TeamSeperationType.BlackWhite;
            } else
            {
                return TeamSeperationType.BlueRed;
            }
        }
        return TeamSeperationType.None;

    }

    public enum TeamSeperationType
    {
        BlueRed,
        BlackWhite,
        None
    }

    /// <summary>
    /// Force-removes every player whose input is a DummyInput, iterating over a separate list so
    /// the removals do not disturb the loop.
    /// </summary>
    private void RemoveAllDummyInputsImmediately()
    {
        List<SingleButtonInput> playerInputsCurrentlyInUse = GetAllPlayerInputsCurrentlyInUseOnScreen();
        foreach (SingleButtonInput input in playerInputsCurrentlyInUse)
        {
            if (input is DummyInput)
            {
                tryAddOrRemovePlayer(input, true, true);
            }
        }
    }

    /// <summary>
    /// Empties both static lists and refills them by colour. With BlueRed, blue-compatible colours
    /// go to team 1 and all others to team 2; with BlackWhite, white-compatible colours go to team
    /// 2 and all others to team 1. Indicators are then recoloured and snapped to their slots
    /// immediately.
    /// </summary>
    private void SeperateLabelsIntoTeamsImmediately(TeamSeperationType seperationType)
    {
        List<PlayerIndicator2> all = new List<PlayerIndicator2>();
        all.AddRange(activeTeam1PlayerIndicators);
        all.AddRange(activeTeam2PlayerIndicators);

        activeTeam1PlayerIndicators.Clear();
        activeTeam2PlayerIndicators.Clear();

        // These are the same static lists that were just cleared, so the loop refills them in
        // place.
        List<PlayerIndicator2> forTeam1 = activeTeam1PlayerIndicators;
        List<PlayerIndicator2> forTeam2 = activeTeam2PlayerIndicators;

        bool usingBlueRed = (seperationType == TeamSeperationType.BlueRed);
        bool usingBlackWhite = (seperationType == TeamSeperationType.BlackWhite);

        for (int i = 0; i < all.Count; i++)
        {
            PlayerIndicator2 curButton = all[i];
            ColorContainer curColor = curButton.Color;

            if (usingBlueRed)
            {
                if (curColor.IsBlueTeamCompatibleColor)
                {
                    forTeam1.Add(curButton);
                }
                else
                {
                    forTeam2.Add(curButton);
                }
            } else
            {
                if (curColor.IsWhiteTeamCompatibleColor)
                {
                    forTeam2.Add(curButton);
                }
                else
                {
                    forTeam1.Add(curButton);
                }
            }

            //note: forceRemoveImmediately refers to if the color change should be immediate, not if the player indicator should be removed from the game
            curButton.adjustColorsToTeamModeStatus(true);
        }

        refreshPlayerIndicatorPositions(true);
    }

    /// <summary>
    /// Interleaves the larger team with the smaller one, then deals the first six to the left
    /// column and the rest to the right. Example: team 1 [A, B, C] and team 2 [D, E] give A, D, B,
    /// E, C, all in the left column.
    /// </summary>
    private void MergeLabelsIntoSingleListImmediately()
    {
        List<PlayerIndicator2> all = new List<PlayerIndicator2>();


        List<PlayerIndicator2> firstList;
        List<PlayerIndicator2> secondList;
        int maximumIterations;

        // On equal sizes team 1 leads. The loop runs as often as the larger list has entries, and
        // the count checks skip the shorter list once it is exhausted.
        if (activeTeam1PlayerIndicators.Count >= activeTeam2PlayerIndicators.Count)
        {
            firstList = activeTeam1PlayerIndicators;
            secondList = activeTeam2PlayerIndicators;
            maximumIterations = activeTeam1PlayerIndicators.Count;
        }
        else
        {
            firstList = activeTeam2PlayerIndicators;
            secondList = activeTeam1PlayerIndicators;
            maximumIterations = activeTeam2PlayerIndicators.Count;
        }

        for (int i = 0; i < maximumIterations; i++)
        {
            if (firstList.Count > i)
            {
                all.Add(firstList[i]);
            }

            if (secondList.Count > i)
            {
                all.Add(secondList[i]);
            }
        }

        activeTeam1PlayerIndicators.Clear();
        activeTeam2PlayerIndicators.Clear();

        for (int i = 0; i < all.Count; i++)
        {
            if (i < 6)
            {
                activeTeam1PlayerIndicators.Add(all[i]);
            } else
            {
                activeTeam2PlayerIndicators.Add(all[i]);
            }
            
            // false switches each indicator's colours back to the non-team display.
            all[i].adjustColorsToTeamModeStatus(false);
        }

        refreshPlayerIndicatorPositions(true);
    }

    /// <summary>
    /// Versus and Trails need two players in total, the four team modes need at least one per team,
    /// and any other mode needs one player. The start-button cover appears when the game could
    /// start and disappears otherwise.
    /// </summary>
    private void CheckIfGameCouldBeStarted(bool duringAppearing)
    {
        if (GlobalData.GameMode == GameMode.VersusPlay || GlobalData.GameMode == GameMode.TrailsPlay)
        {
            gameCouldBeStarted = (activeTeam1PlayerIndicators.Count + activeTeam2PlayerIndicators.Count >= 2);
        }
        else if (GlobalData.GameMode == GameMode.GoalPlay || GlobalData.GameMode == GameMode.RainPlay || GlobalData.GameMode == GameMode.ArenaTeamPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
        {
            gameCouldBeStarted = (activeTeam1PlayerIndicators.Count >= 1 && activeTeam2PlayerIndicators.Count >= 1);
        }
        else
        {
            gameCouldBeStarted = (activeTeam1PlayerIndicators.Count + activeTeam2PlayerIndicators.Count >= 1);
        }

        if (gameCouldBeStarted)
        {
            if (duringAppearing)
            {
                GameStartButtonCover.setAppearedImmediately();
            } else
            {
                GameStartButtonCover.sheduleAppear();
            }
        } else
        {
            if (duringAppearing)
            {
                GameStartButtonCover.setDisappearedImmediately();
            }
            else
            {
                GameStartButtonCover.sheduleDisappear();
            }
        }
    }

	/// <summary>
	/// Per-frame order: new presses are read first, then held buttons are evaluated for remove-all,
	/// so start availability, disconnections and tutorial hints all see this frame's changes.
	/// </summary>
	void Update () {

        testForInputs();

        TestIfAllPlayersShouldBeRemoved();
        CheckIfGameCouldBeStarted(false);

        CheckIfSomeInputWasDisconnected(false, 0);

        CheckIfTutorialHintsShouldBeFaded();
    }

    /// <summary>
    /// Used outside remap mode. Inputs are collected first because each removal changes the lists,
    /// and the outer loop repeats until a pass finds no players left. Removal still needs
    /// PlayerModificationsAllowed, since removingFromOtherScreen is false.
    /// </summary>
    private void RemoveAllPlayersFromPlayerSelectMenu()
    {
        bool giveAChance = true;
        while (giveAChance)
        {//make sure all players are really removed, since for example TOUCH inputs cause a re-organisation of the indicators
            giveAChance = false;

            List<SingleButtonInput> inputsToRemove = new List<SingleButtonInput>();
            for (int i = 0; i < activeTeam1PlayerIndicators.Count; i++)
            {
                inputsToRemove.Add(activeTeam1PlayerIndicators[i].Input);
            }

            for (int i = 0; i < activeTeam2PlayerIndicators.Count; i++)
            {
                inputsToRemove.Add(activeTeam2PlayerIndicators[i].Input);
            }

            for (int i = 0; i < inputsToRemove.Count; i++)
            {
                giveAChance = true;
                tryAddOrRemovePlayer(inputsToRemove[i], true, false);
            }
        }
    }

    /// <summary>
    /// In tutorial mode this runs every frame, fading the hints in or out with the same thresholds
    /// reactivate used.
    /// </summary>
    private void CheckIfTutorialHintsShouldBeFaded()
    {
        if (MainMenuController.Instance.GameModeMenuPart == MainMenuController.GameModeMenu.Tutorial)
        {
            if (TooManyPlayersToShowTutorialMessageOneButton())
            {
                tutorialOneButtonMessage.FadeOUT(additionalTutorialMessagesFadeDuration);
            } else
            {
                tutorialOneButtonMessage.FadeIN(additionalTutorialMessagesFadeDuration);
            }

            if (TooManyPlayersToShowTutorialMessageHowToJoin())
            {
                GetHowToJoinMessageForCurrentPlatform().FadeOUT(additionalTutorialMessagesFadeDuration);
            }
            else
            {
                GetHowToJoinMessageForCurrentPlatform().FadeIN(additionalTutorialMessagesFadeDuration);
            }
        }
    }

    /// <summary>
    /// The remove-all for remap mode: every indicator is kept, but its input is replaced by a
    /// DummyInput, after touch buttons are freed by restoring their colour and marking them unused.
    /// </summary>
    private void RemoveAllInputs()
    {
        if (PlayerModificationsAllowed())
        {
            List<PlayerIndicator2> indicators = new List<PlayerIndicator2>(activeTeam1PlayerIndicators);
            indicators.AddRange(activeTeam2PlayerIndicators);

            for (int i = 0; i < indicators.Count; i++)
            {
                SingleButtonInput currentInput = indicators[i].Input;
                if (currentInput is BigTouchButton)
                {
                    ((BigTouchButton)currentInput).restoreOriginalColor();
                    ((BigTouchButton)currentInput).setInUse(false);
                }

                indicators[i].ChangePlayerInput(new DummyInput());
            }
        }
    }

    /// <summary>
    /// Tracks how long pressed inputs are held and triggers remove-all or the NX controller applet.
    /// NX inputs suitable for summoning the applet are timed separately from all other inputs.
    /// </summary>
    private void TestIfAllPlayersShouldBeRemoved()
    {

        if (PlayerModificationsAllowed())
        {
            float maxDurationPressed = 0;
            float maxDurationPressedAndContainsNXcontrollerAppletTrigger = 0;
            // Walks backwards because entries are removed by index inside the loop.
            for (int i = currentlyPressedButtons.Count - 1; i >= 0 ; i--)
            {
                bool shouldBeRemoved = false;
                bool containsNXcontrollerAppletTrigger = false;

                //if NX input: inputs are removed if controller is disconnected something
                if (currentlyPressedButtons[i] is NXbuttonInput)
                {
                    NXbuttonInput nxInput = (NXbuttonInput)currentlyPressedButtons[i];

                    // Disconnected NX inputs, and touch buttons that no longer count as connected,
                    // are dropped without adding to either duration.
                    if (!nxInput.IsCurrentlyConnected())
                    {
                        shouldBeRemoved = true;
                    }

                    if (nxInput.InputSuitableForSummoningControllerAppletInPlayerSelect())
                    {
                        containsNXcontrollerAppletTrigger = true;
                    }
                }
                //if TOUCH input: inputs are removed if the touch button is no longer considered connected for player select purposes
                else if ((currentlyPressedButtons[i] is BigTouchButton) && (!((BigTouchButton)currentlyPressedButtons[i]).IsCurrentlyConnectedForPlayerSelectPurposes()))
                {
                    shouldBeRemoved = true;
                }

                if (shouldBeRemoved)
                {
                    currentlyPressedButtons.RemoveAt(i);
                }
                else
                {
                    // Hold time is measured from the input's creation time, not from when it
                    // entered this list.
                    float totalDurationPressed = Time.unscaledTime - currentlyPressedButtons[i].TimeOfCreation();

                    if (containsNXcontrollerAppletTrigger)
                    {
                        if (totalDurationPressed > maxDurationPressedAndContainsNXcontrollerAppletTrigger)
                        {
                            maxDurationPressedAndContainsNXcontrollerAppletTrigger = totalDurationPressed;
                        }
                    } else
                    {
                        if (totalDurationPressed > maxDurationPressed)
                        {
                            maxDurationPressed = totalDurationPressed;
                        }
                    }

                    

                    // Released inputs are dropped only after their duration has been counted for
                    // this frame, so the countdown stops on the following frame.
                    if (!currentlyPressedButtons[i].seriouslyDudeIsSomeonePushingYouRightNow())
                    {
                        currentlyPressedButtons.RemoveAt(i);
                    }
                }
            }

            // A hold of 7 seconds or more on any input other than an applet trigger clears all
            // inputs in remap mode, or all players otherwise, and empties the pressed list so the
            // action fires once.
            if (maxDurationPressed >= holdDurationUntilRemoveAllPlayers)
            {
                if (MainMenuController.PlayerSelectRemapButtonsCalledFromInGameMenu())
                {
                    RemoveAllInputs();
                }
                else
                {
                    RemoveAllPlayersFromPlayerSelectMenu();
                }

                currentlyPressedButtons.Clear();
            } else if (maxDurationPressed < holdDurationUntilShowRemoveAllPlayers && maxDurationPressedAndContainsNXcontrollerAppletTrigger >= holdDurationUntilRemoveAllPlayers)
            {
                // The applet opens only when applet-trigger inputs were held 7 seconds while no
                // other input reached the 2-second display threshold.
                currentlyPressedButtons.Clear();
                waitingForNXControllerAppletToFinish = true;
                NXinputManager.GetInstance().callControllerApplet();
            }

            // Countdown shown from 2 seconds on. Example: held 2.5 s gives (int)(7 - 2.5 + 1) = 5;
            // held 6.2 s gives 1; held 7.5 s gives 0, which shows no number and is the only value
            // that passes true as the audio's last argument.
            if (maxDurationPressed >= holdDurationUntilShowRemoveAllPlayers)
            {
                int countdownValue = (int)(holdDurationUntilRemoveAllPlayers - maxDurationPressed + 1);
                // Audio plays only when the whole-second value changes, tracked across frames in
                // lastRemoveAllPlayersCountdownValue.
                if (countdownValue != lastRemoveAllPlayersCountdownValue)
                {
                    AudioManager.Instance.GameStartCountdownUpdated(5, false, countdownValue == 0);
                }

                if (countdownValue > 0)
                {
                    if (MainMenuController.PlayerSelectRemapButtonsCalledFromInGameMenu())
                    {
                        playerSelectInfoText.ShowInputsRemoveCountdown(countdownValue);
                    } else
                    {
                        playerSelectInfoText.ShowPlayerRemoveCountdown(countdownValue);
                    }

                }
                lastRemoveAllPlayersCountdownValue = countdownValue;
            } else if (PlatformHelper.IsEditorOrLiveNXPlatform()
                 && maxDurationPressedAndContainsNXcontrollerAppletTrigger >= holdDurationUntilShowRemoveAllPlayers)
            {
                 


                 // Same arithmetic for the applet countdown on NX, but no sound is played for the
                 // value 0.
                 int countdownValue = (int)(holdDurationUntilRemoveAllPlayers - maxDurationPressedAndContainsNXcontrollerAppletTrigger + 1);
                if (countdownValue != lastRemoveAllPlayersCountdownValue && countdownValue != 0)
                {
                    AudioManager.Instance.GameStartCountdownUpdated(5, false, countdownValue == 0);
                }

                if (countdownValue > 0)
                {
                    playerSelectInfoText.ShowControllersReconnectCountdown(countdownValue);
                }
                lastRemoveAllPlayersCountdownValue = countdownValue;
            } else
            {
                // No hold past 2 seconds: normal messages return, and -1 makes sure the next
                // countdown value plays its sound.
                playerSelectInfoText.HideAllCountdownsAndShowNormalMessages();
                lastRemoveAllPlayersCountdownValue = -1;
            }
        }
    }

    /// <summary>
    /// Last countdown value, or -1 when none is running; shared by both countdowns.
    /// </summary>
    private int lastRemoveAllPlayersCountdownValue;


    /// <summary>
    /// Undoes remapping: every touch button is reset, then the inputs saved by reactivate are
    /// handed back to the indicators by position. Indicators beyond the saved count keep their
    /// current input. Requires reactivate to have run in remap mode, so the saved list exists.
    /// </summary>
    internal void RestorePriorButtonMappings()
    {
        List<PlayerIndicator2> indicators = ProduceListOfAllActivePlayerIndicators();

        if(resetInputMappingNXStickVisualizer != null)
        {
            resetInputMappingNXStickVisualizer.ResetActionTriggered();
        }

        //first reset all colors
        foreach (BigTouchButton button in touchButtonManager.getTouchButtons())
        {
            // Resetting every touch button first leaves buttons that no longer get an indicator
            // unhighlighted and unused.
            button.restoreOriginalColor();
            button.setInUse(false);
        }

        //then remap visual active inputs
        for (int i = 0; i < indicators.Count; i++)
        {
            if (originalSingleButtonInputsWhenEnteringButtonRemapScreen.Count > i)
            {
                SingleButtonInput input = originalSingleButtonInputsWhenEnteringButtonRemapScreen[i];

                // A restored touch button takes its indicator's colour and is marked in use; touch
                // and NX inputs also have their last-seen-connected timers reset with 0.
                if (input is BigTouchButton)
                {
                    ((BigTouchButton)input).stopCurrentMicroButtonHighlighting();
                    ((BigTouchButton)input).setColorOnly(indicators[i].Color);
                    ((BigTouchButton)input).setInUse(true);

                    ((BigTouchButton)input).ResetLastSeenConnectedTimer(0);

                }

                if (input is NXbuttonInput)
                {
                    ((NXbuttonInput)input).ResetLastSeenConnectedTimer(0);
                }

                indicators[i].ChangePlayerInput(input);
            }
        }
    }

    /// <summary>
    /// Returns a new list, so callers can change the static lists while iterating over it.
    /// </summary>
    private List<PlayerIndicator2> ProduceListOfAllActivePlayerIndicators()
    {
        List<PlayerIndicator2> allIndicators = new List<PlayerIndicator2>(activeTeam1PlayerIndicators);
        allIndicators.AddRange(activeTeam2PlayerIndicators);
        return allIndicators;
    }

    /// <summary>
    /// Collects this frame's presses. Off NX it polls gamepads, left control and mouse buttons,
    /// while touch buttons are polled on every platform. At the end, inputs that are no longer held
    /// are dropped from inputsToBeReleased.
    /// </summary>
    private void testForInputs()
    {
        if (!PlatformHelper.IsLiveNXPlatform())
        {
            // If the pause/menu button went down this frame, queued and new gamepad presses are
            // discarded instead of toggling players.
            if (!illegalPlayerInputsPressedOnGamepadThisFrame())
            {
                // Presses queued in the previous frame are processed first, and then this frame's
                // presses are queued, so every gamepad toggle is delayed by one frame.
                for (int i = 0; i < newNormalGamepadInputsToCheckNextFrame.Count; i++)
                {
                    //if game is paused by gamepad button, this has to be awkwartly done in update or the new game input will immediately
                    //take on the next in update called game pause functionality
                    tryAddOrRemovePlayer(newNormalGamepadInputsToCheckNextFrame[i]);
                }
                newNormalGamepadInputsToCheckNextFrame.Clear();

                // Checks all 220 button names (11 pads times 20 buttons) every frame.
                for (int i = 0; i < gamepadButtonStrings.Count; i++)
                {
                    //if game is paused by gamepad button, this has to be awkwartly done in update or the new game input will immediately
                    //take on the next in update called game pause functionality
                    if (UnityEngine.Input.GetKeyDown(gamepadButtonStrings[i]))
                    {
                        GamepadInput gpInput = new GamepadInput(gamepadButtonStrings[i], gamepadButtonPads[i], gamepadButtonKeys[i]);

                        if (!illegalPlayerInputsPressedOnGamepadThisFrame())
                        {
                            newNormalGamepadInputsToCheckNextFrame.Add(gpInput);
                        }
                    }
                }
            }
            else
            {
                newNormalGamepadInputsToCheckNextFrame.Clear();
            }
            
            //if press while alt gr is pressed player can't get deselected, since Unity calls left ctrl in addition to alt gr which is the modifier button
            if (Input.GetKeyDown(KeyCode.LeftControl) && !Input.GetKeyDown(KeyCode.RightAlt))
            {
                // Left control is handled here because ComputeKeyboardInput filters it out of the
                // OnGUI path.
                KeyboardInput inp = new KeyboardInput(KeyCode.LeftControl);
                tryAddOrRemovePlayer(inp);
            }
            
            // Only the right and middle mouse buttons (1 and 2) can join; the left button 0 is not
            // polled. Both are ignored while any touch is active.
            for (int i = 1; i <= 2; i++)
            {
                if (Input.GetMouseButtonDown(i) && Input.touchCount == 0)
                {
                    MouseInput mouseInput = new MouseInput(i);
                    tryAddOrRemovePlayer(mouseInput);
                }

            }
        }



        for (int i = 0; i < touchButtonManager.getTouchButtons().Count; i++)
        {
            // In demo mode every touch button is toggled on every frame.
            if (DemoMode.ShouldSimulateInput())
            {//random pressing of player buttons to kick user out of demo mode so that it can't stay there forever
                tryAddOrRemovePlayer(touchButtonManager.getTouchButtons()[i]);
            }
            else
            {
                if (touchButtonManager.getTouchButtons()[i].GetAndResetWasPressedThisFrame())
                {
                    if (!CheckIfInputWasAlreadyPressed(touchButtonManager.getTouchButtons()[i]))
                    {//if a touch button was just activated, i.e. after changed from view over FPS stick, do not store the original touch pressing timestamp to not remove it immediatelly
                        touchButtonManager.getTouchButtons()[i].UpdateTimeOfCreation();
                    }

                    tryAddOrRemovePlayer(touchButtonManager.getTouchButtons()[i]);

                }
            }
        }


        // Rebuilt from a copy and then reassigned, keeping only inputs that are still physically
        // held.
        List<SingleButtonInput> stillHeldDownInputsToBeReleased = new List<SingleButtonInput>(inputsToBeReleased);

        for (int i = stillHeldDownInputsToBeReleased.Count - 1; i >= 0; i--)
        {
            if (!stillHeldDownInputsToBeReleased[i].seriouslyDudeIsSomeonePushingYouRightNow())
            {
                stillHeldDownInputsToBeReleased.RemoveAt(i);
            }
        }

        inputsToBeReleased = stillHeldDownInputsToBeReleased;
    }

    /// <summary>
    /// Builds 220 button entries named joystick N button M for pads 1 to 11 and buttons 0 to 19,
    /// and 77 axis entries named Axis A Pad N for axes 2 to 8.
    /// </summary>
    private void initializeGamepadInputStrings()
    {
        gamepadButtonStrings = new List<string>();
        gamepadButtonPads = new List<int>();
        gamepadButtonKeys = new List<int>();
        gamepadAxisStrings = new List<string>();
        gamepadAxisPads = new List<int>();
        gamepadAxisAxis = new List<int>();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        for (int gamepadIndex = 1; gamepadIndex <= 11; gamepadIndex++) //unity provides for up to 11
        {
            for (int buttonIndex = 0; buttonIndex < 20; buttonIndex++) //unity provides for up to 20
            {
                // Resetting Length reuses one builder for every name.
                sb.Length = 0;
                sb.Append("joystick ");
                sb.Append(gamepadIndex);
                sb.Append(" button ");
                sb.Append(buttonIndex);
                gamepadButtonStrings.Add(sb.ToString());
                gamepadButtonPads.Add(gamepadIndex);
                gamepadButtonKeys.Add(buttonIndex);
            }

            for (int axisIndex = 2; axisIndex <= 8; axisIndex++) //unity provides for up to 8
            {
                sb.Length = 0;
                sb.Append("Axis ");
                sb.Append(axisIndex);
                sb.Append(" Pad ");
                sb.Append(gamepadIndex);
                gamepadAxisStrings.Add(sb.ToString());
                gamepadAxisPads.Add(gamepadIndex);
                gamepadAxisAxis.Add(axisIndex);
            }
        }
    }
    
    /// <summary>
    /// True only off NX, and only when the Rewired manager reports the menu pause button pressed
    /// this frame.
    /// </summary>
    private bool illegalPlayerInputsPressedOnGamepadThisFrame()
    {
        bool inputFound = false;

        if (!PlatformHelper.IsLiveNXPlatform() && RewiredNonNXinputManager.GetInstance().MenuPauseButtonPressed_ThisFrame())
        {
            inputFound = true;
        }

        return inputFound;
    }

    /// <summary>
    /// Compares with equalInput, so a new input object for the same physical button matches a
    /// remembered one.
    /// </summary>
    private bool stillHoldingInput(SingleButtonInput input)
    {
        for (int i = 0; i < inputsToBeReleased.Count; i++)
        {
            if (inputsToBeReleased[i].equalInput(input))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Equality uses equalInput rather than reference, since a new input object is created for each
    /// press.
    /// </summary>
    private bool CheckIfInputWasAlreadyPressed(SingleButtonInput inputToTest)
    {
        bool alreadyPressed = false;
        foreach (SingleButtonInput input in currentlyPressedButtons)
        {
            if (inputToTest.equalInput(input))
            {
                alreadyPressed = true;
                break;
            }
        }
        return alreadyPressed;
    }

    /// <summary>
    /// Entry point for user presses: it does nothing unless the screen accepts changes, and
    /// otherwise toggles without forcing.
    /// </summary>
    private void tryAddOrRemovePlayer(SingleButtonInput newInput)
    {
        if (PlayerModificationsAllowed())
        {
            tryAddOrRemovePlayer(newInput, false, false);
        }
    }

    /// <summary>
    /// Inputs with a negative creation time are never tracked for holding; a duplicate is not
    /// added, so the first entry and its earlier timestamp are kept.
    /// </summary>
    private void RememberIfNewInputWasPressed(SingleButtonInput newInput)
    {
        if(newInput.TimeOfCreation() >= 0)
        {
            bool alreadyPressed = CheckIfInputWasAlreadyPressed(newInput);

            //add all inputs except those which are already contained in the list. consider the press durations as pushed together
            if (!alreadyPressed)
            {
                currentlyPressedButtons.Add(newInput);
            }
        }

    }

    /// <summary>
    /// Toggles the player bound to newInput. The press is ignored if it is still held from an
    /// earlier toggle (unless forced), if changes are closed (unless called from another screen),
    /// if it is a keyboard key on a touch mobile platform (unless forced), or if it conflicts with
    /// any active indicator's input.
    /// </summary>
    private void tryAddOrRemovePlayer(SingleButtonInput newInput, bool forceRemoveImmediately, bool removingFromOtherScreen)
    {
        // Recorded before any early return, so even rejected presses count toward the remove-all
        // hold.
        RememberIfNewInputWasPressed(newInput);

        if (stillHoldingInput(newInput) && !forceRemoveImmediately)
        {
            return;
        }

        if (!PlayerModificationsAllowed() && !removingFromOtherScreen)
        {
            return;
        }

        //filter out some inputs
        if (PlatformHelper.IsMobilePlattformWithTouchSupport()
            && newInput != null && newInput is KeyboardInput && !forceRemoveImmediately)
        {
            // Keyboard presses never add or toggle players on touch-capable mobile platforms, but
            // forced removals still pass.
            return;
        }

        foreach (PlayerIndicator2 pi in ProduceListOfAllActivePlayerIndicators())
        {
            SingleButtonInput currentInput = pi.Input;
            // A single incompatible input among the active indicators blocks the whole action.
            if (!currentInput.CanBeUsedAtTheSameTimeOrIsTheSame(newInput))
            {
                return;
            }
        }

        // Remap mode never adds or removes indicators; it moves the input between existing ones.
        // Every indicator holding it gets a DummyInput, then, unless forced, the input goes to the
        // first indicator without a real input after the last one that held it. Example: input on
        // slot 1, slot 2 real, slot 3 dummy, so it moves to slot 3. With no free slot after it, it
        // stays removed.
        if (MainMenuController.PlayerSelectRemapButtonsCalledFromInGameMenu())
        {
            List<PlayerIndicator2> indicators = new List<PlayerIndicator2>(activeTeam1PlayerIndicators);
            indicators.AddRange(activeTeam2PlayerIndicators);

            int startIndex = 0;

            for (int i = 0; i < indicators.Count; i++)
            {
                if (indicators[i].Input.equalInput(newInput))
                {
                    startIndex = i + 1;

                    if (newInput is BigTouchButton)
                    {
                        ((BigTouchButton)newInput).restoreOriginalColor();
                        ((BigTouchButton)newInput).setInUse(false);
                    }

                    indicators[i].ChangePlayerInput(new DummyInput());
                }
            }

            if (!forceRemoveImmediately )
            {
                for (int i = startIndex; i < indicators.Count; i++)
                {
                    if (indicators[i].HasNoRealInput())
                    {
                        indicators[i].ChangePlayerInput(newInput);
                        AudioManager.Instance.PlayerAddedInMenu(indicators[i]);

                        if (newInput is BigTouchButton)
                        {
                            ((BigTouchButton)newInput).stopCurrentMicroButtonHighlighting();
                            ((BigTouchButton)newInput).setColorOnly(indicators[i].Color);
                            ((BigTouchButton)newInput).setInUse(true);
                        }

                        break;
                    }
                }
            }

        }
        else
        {
            // An input found on team 1 is either removed or moved to team 2, and the method stops
            // after handling it.
            for (int i = 0; i < activeTeam1PlayerIndicators.Count; i++)
            {
                var curInput = activeTeam1PlayerIndicators[i].Input;
                if (curInput.equalInput(newInput))
                {

                    // In team mode a press moves a team 1 player to team 2 unless team 2 already
                    // has six or the removal is forced; outside team mode a match always removes.
                    // So in team mode repeated presses cycle through team 1, team 2 and removed.
                    if (!inTeamMode || activeTeam2PlayerIndicators.Count >= 6 || forceRemoveImmediately)//team count limitation and active shrinking of team
                    {
                        //stop touch button highlighting
                        if (newInput is BigTouchButton)
                        {
                            ((BigTouchButton)newInput).restoreOriginalColor();
                            ((BigTouchButton)newInput).setInUse(false);
                        }

                        // The indicator fades out and returns its colour now; it re-enters the
                        // pool only through disappearedCompletely.
                        PlayerIndicator2 playerIndicatorToRemove = activeTeam1PlayerIndicators[i];
                        playerIndicatorToRemove.disableSlowly();
                        GlobalColors.PlayerColorPicker.returnColor(playerIndicatorToRemove.Color, inTeamMode);

                        activeTeam1PlayerIndicators.RemoveAt(i);//NOTE after count-- the last Element is equal the previous index, no matter if its the last element or the two on the last lines. this is why the vector is necessary
                        AudioManager.Instance.PlayerRemovedInMenu(playerIndicatorToRemove);
                    }
                    else//team count okay
                    {

                        var curIndicator = activeTeam1PlayerIndicators[i];

                        activeTeam2PlayerIndicators.Add(curIndicator);
                        activeTeam1PlayerIndicators.RemoveAt(i);//NOTE after count-- the last Element is equal the previous index, no matter if its the last element or the two on the last lines. this is why the vector is necessary
                        AudioManager.Instance.PlayerChangedTeam(curIndicator);

                        // The team 1 colour is returned before a right-side colour is taken, and
                        // the touch button adopts the new colour.
                        GlobalColors.PlayerColorPicker.returnColor(curIndicator.Color, inTeamMode);
                        ColorContainer nextUnusedColor = GlobalColors.PlayerColorPicker.GetNextUnusedColor(ColorOrderPicker.ForceTeamSide.right);
                        
                        GlobalColors.PlayerColorPicker.takeColor(nextUnusedColor);
                        curIndicator.changeColor(nextUnusedColor, true);

                        if (newInput is BigTouchButton)
                        {
                            ((BigTouchButton)newInput).stopCurrentMicroButtonHighlighting();
                            ((BigTouchButton)newInput).setColorOnly(nextUnusedColor);
                        }
                    }

                    // Slots are recomputed and the input is marked as held, so this same press
                    // cannot toggle it again.
                    refreshPlayerIndicatorPositions();
                    rememberInputToBeReleased(newInput);


                    return;//return because we already found the index we were searching for
                }
            }

            // Any team 2 match is removed, in every mode.
            for (int i = 0; i < activeTeam2PlayerIndicators.Count; i++)
            {
                var curInput = activeTeam2PlayerIndicators[i].Input;
                if (curInput.equalInput(newInput))
                {
                    //stop touch button highlighting
                    if (newInput is BigTouchButton)
                    {
                        ((BigTouchButton)newInput).restoreOriginalColor();
                        ((BigTouchButton)newInput).setInUse(false);
                    }

                    PlayerIndicator2 playerIndicatorToRemove = activeTeam2PlayerIndicators[i];
                    playerIndicatorToRemove.disableSlowly();
                    GlobalColors.PlayerColorPicker.returnColor(playerIndicatorToRemove.Color, inTeamMode);

                    activeTeam2PlayerIndicators.RemoveAt(i);//NOTE after count-- the last Element is equal the previous index, no matter if its the last element or the two on the last lines. this is why the vector is necessary
                    refreshPlayerIndicatorPositions();
                    rememberInputToBeReleased(newInput);

                    AudioManager.Instance.PlayerRemovedInMenu(playerIndicatorToRemove);

                    return;//return because we already found the index we were searching for
                }
            }

            // Forced calls only remove; an input that matches no indicator is ignored.
            if (forceRemoveImmediately)
            {
                return; //do not add inactive player indicators if player should be removed under any circumstances
            }

            // A new player takes the last pooled indicator and joins team 1 while it has fewer
            // than six, otherwise team 2. With both columns full nothing happens, and an empty
            // pool also ignores the press.
            if (inactivePlayerIndicators.Count > 0)
            {
                PlayerIndicator2 playerIndicator = inactivePlayerIndicators[inactivePlayerIndicators.Count - 1];
                inactivePlayerIndicators.RemoveAt(inactivePlayerIndicators.Count - 1);

                // In team mode the colour is picked for the left side; free-for-all picks without
                // a side.
                if (activeTeam1PlayerIndicators.Count < 6)
                {
                    ColorContainer nextColor;
                    if (inTeamMode)
                    {
                        nextColor = GlobalColors.PlayerColorPicker.GetNextUnusedColor(ColorOrderPicker.ForceTeamSide.left);
                    } else
                    {
                        nextColor = GlobalColors.PlayerColorPicker.GetNextUnusedColor(ColorOrderPicker.ForceTeamSide.none);
                    }

                    playerIndicator.setupAnew(newInput, nextColor, this, inTeamMode);
                    playerIndicator.enableSlowly();
                    activeTeam1PlayerIndicators.Add(playerIndicator);

                    if (newInput is BigTouchButton)
                    {
                        ((BigTouchButton)newInput).setColorOnly(nextColor);
                        ((BigTouchButton)newInput).setInUse(true);
                    }

                    // The colour is reserved after setupAnew, then the slots refresh and the input
                    // is marked as held.
                    GlobalColors.PlayerColorPicker.takeColor(nextColor);
                    refreshPlayerIndicatorPositions();
                    rememberInputToBeReleased(newInput);

                    AudioManager.Instance.PlayerAddedInMenu(playerIndicator);
                }
                else if (activeTeam2PlayerIndicators.Count < 6)
                {
                    // Same as the team 1 branch, but team mode picks a right-side colour.
                    ColorContainer nextColor;
                    if (inTeamMode)
                    {
                        nextColor = GlobalColors.PlayerColorPicker.GetNextUnusedColor(ColorOrderPicker.ForceTeamSide.right);
                    }
                    else
                    {
                        nextColor = GlobalColors.PlayerColorPicker.GetNextUnusedColor(ColorOrderPicker.ForceTeamSide.none);
                    }

                    playerIndicator.setupAnew(newInput, nextColor, this, inTeamMode);
                    playerIndicator.enableSlowly();
                    activeTeam2PlayerIndicators.Add(playerIndicator);

                    if (newInput is BigTouchButton)
                    {
                        ((BigTouchButton)newInput).setColorOnly(nextColor);
                        ((BigTouchButton)newInput).setInUse(true);
                    }

                    GlobalColors.PlayerColorPicker.takeColor(nextColor);
                    refreshPlayerIndicatorPositions();
                    rememberInputToBeReleased(newInput);

                    AudioManager.Instance.PlayerAddedInMenu(playerIndicator);
                }
                else
                {
                    // Both columns full: the indicator goes back to the pool so the pool does not
                    // shrink.
                    inactivePlayerIndicators.Add(playerIndicator);
                }
            }

        }
    }

    /// <summary>
    /// Touch buttons are never remembered, so they can toggle again while still held.
    /// </summary>
    private void rememberInputToBeReleased(SingleButtonInput input)
    {
        if (!(input is BigTouchButton))
        {//only remember for non-touch buttons, because it's only used
         //in areas that needed to be reworked for FPS movement with touch
            inputsToBeReleased.Add(input);
        }
    }

    /// <summary>
    /// Outside team mode the lists are rebalanced first, so the left column holds the first six
    /// players in order and the right column the rest; for example 8 players give 6 left and 2
    /// right, closing gaps left by removals. Each indicator then moves to the slot of its list
    /// index, instantly or animated.
    /// </summary>
    private void refreshPlayerIndicatorPositions(bool moveToPositionImmediately)
    {
        if (!inTeamMode)
        {
            List<PlayerIndicator2> indicators = new List<PlayerIndicator2>();
            indicators.AddRange(activeTeam1PlayerIndicators);
            indicators.AddRange(activeTeam2PlayerIndicators);

            activeTeam1PlayerIndicators.Clear();
            activeTeam2PlayerIndicators.Clear();

            for (int i = 0; i < indicators.Count; i++)
            {
                if (i < 6)
                {
                    activeTeam1PlayerIndicators.Add(indicators[i]);
                } else
                {
                    activeTeam2PlayerIndicators.Add(indicators[i]);
                }
            }
        }

        for (int i = 0; i < activeTeam1PlayerIndicators.Count; i++)
        {
            if (moveToPositionImmediately)
            {
                activeTeam1PlayerIndicators[i].setPositionImmediately(possiblePlayerIndicatorPositionsTeam1[i]);
            }
            else
            {
                activeTeam1PlayerIndicators[i].setPositionSlowly(possiblePlayerIndicatorPositionsTeam1[i]);
            }
        }

        for (int i = 0; i < activeTeam2PlayerIndicators.Count; i++)
        {
            if (moveToPositionImmediately)
            {
                activeTeam2PlayerIndicators[i].setPositionImmediately(possiblePlayerIndicatorPositionsTeam2[i]);
            } else {
                activeTeam2PlayerIndicators[i].setPositionSlowly(possiblePlayerIndicatorPositionsTeam2[i]);
            }
        }
    }

    private void refreshPlayerIndicatorPositions()
    {
        refreshPlayerIndicatorPositions(false);
    }



    /// <summary>
    /// Keyboard keys arrive through OnGUI KeyDown events. Alt, AltGr, Windows and Apple keys never
    /// become players, and Space is ignored while one-switch mode is active.
    /// </summary>
    public void OnGUI()
    {
        Event current = Event.current;
        if (current.type == EventType.KeyDown)
        {
            KeyCode curKeyCode = current.keyCode;

            //modifier
            bool usedAsModifierButton = ( curKeyCode == KeyCode.LeftAlt || curKeyCode == KeyCode.RightAlt || curKeyCode == KeyCode.AltGr
                                          || curKeyCode == KeyCode.LeftWindows || curKeyCode == KeyCode.RightWindows );
            bool usedAsInGameButton = curKeyCode == KeyCode.LeftApple || curKeyCode == KeyCode.RightApple || curKeyCode == KeyCode.LeftApple || curKeyCode == KeyCode.RightApple;

            if (!OneSwitchManager.Instance.oneSwitchModeActive || curKeyCode != KeyCode.Space)//if onescwitch is active, space is ignored, all other keys are added
            {
                if (!usedAsModifierButton && !usedAsInGameButton)
                {
                    ComputeKeyboardInput(current.keyCode);
                }
            }
        }
    }

    public void ComputeKeyboardInput(KeyCode code)
    {
                    // Arrow up and down, return, escape, the lock keys, shift, left control, right
                    // alt and AltGr are rejected here; left control reaches tryAddOrRemovePlayer
                    // through testForInputs instead.
                    if (code != KeyCode.None
                && (!(code == KeyCode.UpArrow))
                && (!(code == KeyCode.DownArrow))
                && (!(code == KeyCode.Return))
                && (!(code == KeyCode.Escape))
                && (!(code == KeyCode.CapsLock))
                && (!(code == KeyCode.LeftApple))
                && (!(code == KeyCode.RightApple))
                && (!(code == KeyCode.Numlock))
                && (!(code == KeyCode.LeftShift))
                && (!(code == KeyCode.RightShift))
                && (!(code == KeyCode.LeftControl))
                && (!(code == KeyCode.RightAlt))
                && (!(code == KeyCode.AltGr))
        )
        {
            KeyboardInput keyInput = new KeyboardInput(code);

            tryAddOrRemovePlayer(keyInput);
        }
    }

    /// <summary>
    /// Rewired action handler for NX: a button-down on a player action toggles a player, while an
    /// applet-summoning action is only recorded, so that its hold time can trigger the controller
    /// applet.
    /// </summary>
    private void HandleNXinput(Rewired.InputActionEventData data) {


        if (PlayerModificationsAllowed())
        {
            if (data.GetButtonDown())
            {
                if (NXinputManager.GetInstance().ActionSuitableAsPlayerInputInGame(data.actionId))
                {
                    NXbuttonInput nxInput = new NXbuttonInput(data.playerId, data.actionId);
                    tryAddOrRemovePlayer(nxInput);
                }
                else if (NXinputManager.GetInstance().ActionSuitableForSummoningControllerAppletInPlayerSelect(data.actionId))
                {
                    NXbuttonInput nxInput = new NXbuttonInput(data.playerId, data.actionId);
                    RememberIfNewInputWasPressed(nxInput);
                }
            }
        }
        
    }

    /// <summary>
    /// Waits one frame, then runs the disconnection check and clears
    /// waitingForNXControllerAppletToFinish, which TestIfAllPlayersShouldBeRemoved set when it
    /// called the applet.
    /// </summary>
    IEnumerator RestoreSettingsAfterNXcontrollerAppletShown()
    {
        yield return null;

        CheckIfSomeInputWasDisconnected(true, 0);
        waitingForNXControllerAppletToFinish = false;
    }

    private void CheckIfSomeInputWasDisconnected(bool resetKillTimerInstead, float resetKillTimerToCurrentTimePlusThis)
    {
    }

    /// <summary>
    /// Inputs of all selected indicators, team 1 first and each list in slot order; reactivate
    /// saves this order for RestorePriorButtonMappings.
    /// </summary>
    private List<SingleButtonInput> GetAllPlayerInputsCurrentlyInUseOnScreen()
    {
        List<SingleButtonInput> curInputs = new List<SingleButtonInput>();

        for (int i = 0; i < activeTeam1PlayerIndicators.Count; i++)
        {
            curInputs.Add(activeTeam1PlayerIndicators[i].GetInput());
        }
        for (int i = 0; i < activeTeam2PlayerIndicators.Count; i++)
        {
            curInputs.Add(activeTeam2PlayerIndicators[i].GetInput());
        }

        return curInputs;
    }

    /// <summary>
    /// Colours of all selected indicators, handed to the colour picker so it can adapt them to the
    /// team colour type.
    /// </summary>
    private List<ColorContainer> GetAllPlayerColorsCurrentlyInUseOnScreen()
    {
        List<ColorContainer> curColors = new List<ColorContainer>();

        for (int i = 0; i < activeTeam1PlayerIndicators.Count; i++)
        {
            curColors.Add(activeTeam1PlayerIndicators[i].Color);
        }
        for (int i = 0; i < activeTeam2PlayerIndicators.Count; i++)
        {
            curColors.Add(activeTeam2PlayerIndicators[i].Color);
        }

        return curColors;
    }

    /// <summary>
    /// Closes the screen for changes, then builds PlayerData for every selected indicator. It
    /// either replaces GlobalData's players and teams or, with updateWhileGameIsRunning, only swaps
    /// inputs into the running players.
    /// </summary>
    public void updateGlobalPlayerDataAndStopAcceptingChanges(bool updateWhileGameIsRunning)
    {
        completelyShown = false;
        newNormalGamepadInputsToCheckNextFrame.Clear();

        //resort player indicators
        List<PlayerData> allPlayers = new List<PlayerData>();

        // Index 0 is team 1's current colour and index 1 is team 2's, as stored by reactivate.
        List<ColorContainer> currentTeamColors = GlobalColors.getCurrentTeamColorsCopy();
        ColorContainer team1Color = currentTeamColors[0];
        // In a Rain round the two sides swap the current team colours: team 1 plays red (white in
        // colour-blind mode) and team 2 the blue (black) that team 1 gave up.
        if (MainMenuController.Instance.GeneralMode == MainMenuController.GeneralModeMenu.Play
            && MainMenuController.Instance.GameModeMenuPart == MainMenuController.GameModeMenu.Rain)
        {
            if (GlobalData.IsColorblindModeActivated())
            {
                team1Color = GlobalColors.GetTeamColorWhite();
            }
            else
            {
                team1Color = GlobalColors.GetTeamColorRed();
            }
            currentTeamColors[1] = currentTeamColors[0];
        }

        TeamInGame newTeam1 = new TeamInGame(Teams.team1, team1Color, false); ;

        // Each column is sorted by PlayerIndicator2's own ordering before player indices are
        // assigned.
        activeTeam1PlayerIndicators.Sort();
        activeTeam2PlayerIndicators.Sort();

        if (activeTeam1PlayerIndicators.Count > 0)
        {
            for (int i = 0; i < activeTeam1PlayerIndicators.Count; i++)
            {
                // The index passed is the position within the player's own team, so both teams
                // start at 0.
                PlayerData player = new PlayerData(activeTeam1PlayerIndicators[i].Input, activeTeam1PlayerIndicators[i].Color, i, newTeam1);
                allPlayers.Add(player);
            }
        }

        TeamInGame newTeam2;
        // Outside team mode both columns share one TeamInGame object, so all players are on a
        // single team.
        if (!inTeamMode)
        {
            newTeam2 = newTeam1;
        } else {
            newTeam2 = new TeamInGame(Teams.team2, currentTeamColors[1], false);
        }

        if (activeTeam2PlayerIndicators.Count > 0)
        {
            for (int i = 0; i < activeTeam2PlayerIndicators.Count; i++)
            {
                PlayerData player = new PlayerData(activeTeam2PlayerIndicators[i].Input, activeTeam2PlayerIndicators[i].Color, i, newTeam2);

                allPlayers.Add(player);
            }
        }

        //setup Input as before but change color correctly, so that the matching Team passive skills can be retreived
        //this will also reset the score
        if (updateWhileGameIsRunning)
        {//FOR PAUSE poly during round. need to adjust this so that only the input is updated
            List<PlayerData> activePlayers = GlobalData.getPlayers();
            foreach(PlayerData possibleNewPlayer in allPlayers)
            {
                foreach (PlayerData activePlayer in activePlayers)
                {

                    // Running players are matched by colour, and only their input is replaced.
                    if (possibleNewPlayer.Color.Color.Equals(activePlayer.Color.Color))
                    {
                        activePlayer.Input = possibleNewPlayer.Input;
                    }
                }
            }
        } else
        {
            GlobalData.setPlayers(allPlayers);
            GlobalData.setTeams(newTeam1, newTeam2);
        }

        // Colour scores are updated only on the first write after a visit to the screen.
        if (playerVisitedScreenBetweenGames)
        {
            GlobalColors.updateColorScores(allPlayers, true);
        }

        // Scores are reset on the newly built players and teams.
        for (int i = 0; i < allPlayers.Count; i++)
        {
            allPlayers[i].Score = 0;
            allPlayers[i].ScoreGainedThisRound = 0;
        }
        newTeam1.Score = 0;
        newTeam1.ScoreGainedThisRound = 0;
        newTeam2.Score = 0;
        newTeam2.ScoreGainedThisRound = 0;

        playerVisitedScreenBetweenGames = false;
    }

    /// <summary>
    /// Called when a removed indicator has finished fading out; this returns it to the pool.
    /// </summary>
    internal void disappearedCompletely(PlayerIndicator2 playerIndicator)
    {
        inactivePlayerIndicators.Add(playerIndicator);
    }

    /// <summary>
    /// Shows the message for the unmet requirement. In team modes the centre message wins when both
    /// teams are empty, then the team 1 message, otherwise the team 2 message; versus and trails,
    /// tutorial and all other modes have one message each.
    /// </summary>
    internal void flashPlayerRequirenmentMessage()
    {
        if (GlobalData.GameMode == GameMode.VersusPlay || GlobalData.GameMode == GameMode.TrailsPlay)
        {
            versusPlayRequirenmentMessage.appearImmediatelyAndFadeOUT(requirenmentMessageFadeTime);
        }
        else if (GlobalData.GameMode == GameMode.GoalPlay || GlobalData.GameMode == GameMode.RainPlay || GlobalData.GameMode == GameMode.ArenaTeamPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
        {
            if (activeTeam1PlayerIndicators.Count == 0 && activeTeam2PlayerIndicators.Count == 0)
            {
                teamCenterPlayRequirenmentMessage.appearImmediatelyAndFadeOUT(requirenmentMessageFadeTime);
            }
            else if (activeTeam1PlayerIndicators.Count == 0)
            {
                team1PlayRequirenmentMessage.appearImmediatelyAndFadeOUT(requirenmentMessageFadeTime);
            }
            else
            {
                team2PlayRequirenmentMessage.appearImmediatelyAndFadeOUT(requirenmentMessageFadeTime);
            }
        }
        else if (GlobalData.GameModeIsTutorialMode())
        {
            tutorialRequirenmentMessage.appearImmediatelyAndFadeOUT(requirenmentMessageFadeTime);
        }
        else
        {
            practiceRequirenmentMessage.appearImmediatelyAndFadeOUT(requirenmentMessageFadeTime);
        }
    }

    /// <summary>
    /// True from ScreenAppearedCompletely until updateGlobalPlayerDataAndStopAcceptingChanges.
    /// </summary>
    public static bool PlayerModificationsAllowed()
    {
        return completelyShown;
    }

    public bool PlayerSelectScreenParentIsActive()
    {
        return playerSelectScreenParent.activeSelf;
    }

    /// <summary>
    /// The remap screen counts as active only while it was opened from the in-game menu and is
    /// accepting changes.
    /// </summary>
    public static bool buttonRemapScreenIsActive()
    {
        return MainMenuController.PlayerSelectRemapButtonsCalledFromInGameMenu() && PlayerModificationsAllowed();
    }


    /// <summary>
    /// Opens the static gate; from then on presses change players.
    /// </summary>
    public void ScreenAppearedCompletely()
    {
        completelyShown = true;
    }
}
