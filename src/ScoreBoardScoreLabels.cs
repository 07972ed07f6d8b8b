/*
 * Lays out, animates and sequences the per-player score labels of the scoreboard, which sit on a
 * left column and an optional right column. initializeForNewGame picks a scoreboard version from
 * the game mode. On the first call it also clones the right column and the labels. It then
 * computes label slots for the normal and victory layouts, places the labels and zeroes them. For
 * versus and team boards, updateScores slides the columns in, and that starts a callback chain:
 * ScoreBoardColumnMovedIntoPosition starts rotation, rotationDone sorts and moves the labels, and
 * movementDone shows the final message or starts the next countdown. The counters labelsRotated,
 * labelsMoved and numberOfColumnsMovedIntoPositon carry progress between these callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class coordinates and handles all score labels and nothing else. It is the central manager for the scores and places them.
/// It is also supposed to judge how it should be done in terms of used classes (freeforall/teammode) and places.
/// </summary>
public class ScoreBoardScoreLabels : MonoBehaviour
{

    public UniversalGameController gameController;
    /// <summary>
    /// Layout unit: the screen is treated as 500 units high before the playfield margins are
    /// removed, and the width follows the aspect ratio from ScreenSimulator.
    /// </summary>
    private const float standardscreenheight=500.0f;
    [SerializeField]//for prefab to keep value
    private FreeForAllScoreLabel freeForAllScoreLabelPrefab;
    [SerializeField]//for prefab to keep value
    private float columnHeightAtFullScreenSize = 12.5f;//must be set in editor
    [SerializeField]//for prefab to keep value
    public float scoreLabelBackgroundHeight = 24.0f;//must be set in editor
    public float victoryMessageHeight = 60.0f;//must be set in editor

    [SerializeField]
    private GameObject scoreColumnBackgroundPrefab;
    private RageSpline scoreColumbBackgroundLeft;
    private RageSpline scoreColumnBackgroundRight;
    private bool rightColumnNeeded = false;


    /// <summary>
    /// Added to half the full screen width to get the x at which a hidden column sits just past the
    /// screen edge.
    /// </summary>
    public float scoreLabelBackgroundWidth;

    [SerializeField]
    private ScoreBoardColumn leftColumn;
    [SerializeField]
    private ScoreBoardColumn rightColumn;


    public float timeUntilRotation = 3.0f;
    public float timeUntilMovement = 3.0f;
    public float timeUntilPointsLeftMessage = 0.4f;
    public float timeUntilPointsLeftMessageIfNoChange = 0.4f;
    public float timeUntilPointsLeftMessageIfOnlyBackgroundChange = 0.65f;
    public float timeUntilCountdown = 2.0f;
    public float timeUntilCountdownIfNoChange = 1.5f;
    public float timeUntilCountdownIfOnlyBackgroundChange = 1.2f;
    public float timeUntilFinalMessage = 0.4f;
    public float timeUntilCountdownDuringGameStart = 1.0f;
    public float timeUntilTouchMenuMessage = 0.25f;
    public float timeUntilRestartCountdown = 0.5f;

    /// <summary>
    /// False while the updateLabels coroutine is still running, and true once every label in use
    /// has received its new score.
    /// </summary>
    internal bool AllScoreLabelsAreUpToDate()
    {
        return allScoreLabelsAreUpToDate;
    }

    /// <summary>
    /// Runs the same per-frame label update that team mode starts from updateScores, but without
    /// moving columns or showing messages.
    /// </summary>
    internal void updateScoreLabelsWithoutShowingScoreboard()
    {
        StartCoroutine(updateLabels());
    }

    public ScoreBoardFinalMessage finalMessage;
    /// <summary>
    /// allScoreLabels holds one label per player colour and is created once; scoreLabelsInUse is
    /// the subset for the current game, and Sort reorders it so that list index i belongs to slot
    /// i.
    /// </summary>
    private List<FreeForAllScoreLabel> allScoreLabels;
    private List<FreeForAllScoreLabel> scoreLabelsInUse;

    /// <summary>
    /// Indexed like scoreLabelsInUse: the first numberOfPlayersInFirstColumn entries are
    /// left-column slots and the rest are right-column slots; the victory list follows the same
    /// order.
    /// </summary>
    private List<Vector3> possibleScoreLabelPositions;
    private List<Vector3> possibleScoreLabelPositionsForVictoryScreen;
    private int numberOfPlayersInFirstColumn;
    private int numberOfPlayersInSecondColumn;

    /// <summary>
    /// These count callbacks from labels and columns. They are set to 0 when their stage starts,
    /// and int.MinValue keeps any increment made outside a stage far from matching a label count.
    /// </summary>
    private int labelsRotated;
    private int labelsMoved;
    private int numberOfColumnsMovedIntoPositon = int.MinValue;

    private bool gameFinished=false;

    /// <summary>
    /// Set in initializeMovementToCorrectPosition when sorting changed the label order; it decides
    /// which callback starts the next countdown.
    /// </summary>
    private bool differenceInPosition=true;

    public ScoreBoardPauseMessage finalRestartMessage;

    public NoTochscreenBackground backgroundPanel;

    public void initializeForNewGame()
    {
		
		
        GameMode currentGameMode = GlobalData.GameMode;
		
        // Modes not listed here fall to showPracticeScore; only the versus and team versions keep
        // individual labels visible.
        if (currentGameMode == GameMode.Player1isAtRightAgainstAI || currentGameMode==GameMode.TrailsPlay) {
            scoreBoardVersion = ScoreBoardVersion.countVersusScores;
        } else if (currentGameMode == GameMode.ArenaTeamPlay || 
            currentGameMode == GameMode.TrailsTeamPlay) {
            scoreBoardVersion = ScoreBoardVersion.countTeamScores;
        } else if (currentGameMode == GameMode.GoalPlay || currentGameMode==GameMode.RainPlay) {
            scoreBoardVersion = ScoreBoardVersion.OnlyShowTeamWinner;
            hideIndividualScores();
        } 
        else if (currentGameMode == GameMode.Tutorial) {
            scoreBoardVersion = ScoreBoardVersion.tutorial;
            hideIndividualScores();
        }
        else {
            scoreBoardVersion = ScoreBoardVersion.showPracticeScore;
            hideIndividualScores();
        }

		// Rewinds the callback counters so that leftovers from the previous game cannot trigger
		// rotation or movement stages.
		labelsRotated = int.MinValue;
		labelsMoved = int.MinValue;
		numberOfColumnsMovedIntoPositon = int.MinValue;
		gameFinished = false;
        finalMessage.hide();
        finalRestartMessage.hide();


        // Order matters: the team branch of initializeScoreLabels reads scoreBoardVersion,
        // initializePossiblePositions needs scoreLabelsInUse.Count and sets rightColumnNeeded, and
        // placement reads the computed slots.
        initializeBackgroundColumns();
        initializeScoreLabels();
        initializePossiblePositions();
        placeLabelsAndColumnsInitially();
        setAllScoresToZeroImmediately();
		
		 

        // Resets every label, including those unused in this game.
        for (int i = 0; i < allScoreLabels.Count; i++) {

			allScoreLabels[i].reset();
			
        }

        differenceInPosition = true;
    }

    /// <summary>
    /// Runs only while the left background is unset. It clones the left column as the right column
    /// and gives the clone the negated left invisiblePosition. It then attaches a background
    /// instance to each column at local x and y 0, keeping the prefab's z, and deactivates the
    /// prefab.
    /// </summary>
    private void initializeBackgroundColumns()
    {
        if (scoreColumbBackgroundLeft == null) {
			
			
			GameObject right = Instantiate(leftColumn.gameObject);
			right.transform.parent = leftColumn.transform.parent;
			right.transform.localScale = leftColumn.transform.localScale;
			right.transform.localPosition = leftColumn.transform.localPosition;
			rightColumn = right.GetComponent<ScoreBoardColumn>();
			// initializePossiblePositions later overwrites invisiblePosition for both columns with
			// the computed off-screen spot.
			rightColumn.invisiblePosition=-leftColumn.invisiblePosition;
			
			
			
            Vector3 pos = scoreColumnBackgroundPrefab.transform.localPosition;
            pos.x = 0;
            pos.y = 0;

            GameObject g = Instantiate(scoreColumnBackgroundPrefab);
            g.transform.parent = leftColumn.transform;
            g.transform.localScale = scoreColumnBackgroundPrefab.transform.localScale;
            g.transform.localPosition = pos;
            scoreColumbBackgroundLeft = g.GetComponent<RageSpline>();

            g = Instantiate(scoreColumnBackgroundPrefab);
            g.transform.parent = rightColumn.transform;
            g.transform.localScale = scoreColumnBackgroundPrefab.transform.localScale;
            g.transform.localPosition = pos;
            scoreColumnBackgroundRight = g.GetComponent<RageSpline>();
            scoreColumnBackgroundPrefab.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Puts each label in use at its slot with x forced to zero. The right background is shown only
    /// when more than six labels are in use.
    /// </summary>
    private void placeLabelsAndColumnsInitially()
    {
        for (int i = 0; i < scoreLabelsInUse.Count; i++) {
            scoreLabelsInUse[i].setPositonImmediatelyWithXAsZero(possibleScoreLabelPositions[i]);
        }
        if (rightColumnNeeded) {
            scoreColumnBackgroundRight.gameObject.SetActive(true);
        } else {
            scoreColumnBackgroundRight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// First call: one label is cloned per player colour, with local z stepping -10, -11, -12 and
    /// so on, so no two labels share a depth. In team mode only two labels are used, each bound to
    /// the first member of its team; otherwise label i is bound to player i, which assumes there
    /// are no more players than colours.
    /// </summary>
    private void initializeScoreLabels()
    {
        if (allScoreLabels == null) {
            List<ColorContainer> colors = GlobalColors.getPlayerColorsCopy();
            allScoreLabels = new List<FreeForAllScoreLabel>();
            int labelPos = 0;
			for (int i = 0; i < colors.Count; i++) {
                GameObject label = Instantiate(freeForAllScoreLabelPrefab.gameObject);
                label.transform.parent = freeForAllScoreLabelPrefab.transform.parent;
				label.transform.localScale = freeForAllScoreLabelPrefab.transform.localScale;
                label.transform.localPosition = new Vector3(0, 0, -10 - labelPos);
                labelPos++;
				FreeForAllScoreLabel scoreLabel = label.GetComponent<FreeForAllScoreLabel>();
                allScoreLabels.Add(scoreLabel);
            }
            
            freeForAllScoreLabelPrefab.gameObject.SetActive(false);
        }
        if (scoreBoardVersion == ScoreBoardVersion.countTeamScores) {

            scoreLabelsInUse = new List<FreeForAllScoreLabel>();

            allScoreLabels[0].setPlayer(GlobalData.Team1.getMembers()[0], true);
            allScoreLabels[1].setPlayer(GlobalData.Team2.getMembers()[0], true);

            scoreLabelsInUse.Add(allScoreLabels[0]);
            scoreLabelsInUse.Add(allScoreLabels[1]);
        } else {
			List<PlayerData> players = GlobalData.getPlayers();
            scoreLabelsInUse = new List<FreeForAllScoreLabel>();
            for (int i = 0; i < players.Count; i++) {

				FreeForAllScoreLabel iLabel = allScoreLabels[i];
                iLabel.setPlayer(players[i], false);
                scoreLabelsInUse.Add(iLabel);
            }
        }
        // Everything is deactivated first and then only the labels in use are reactivated, so
        // labels left over from a larger previous game disappear.
        for (int i = 0; i < allScoreLabels.Count; i++) {
            allScoreLabels[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < scoreLabelsInUse.Count; i++) {
            scoreLabelsInUse[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Calculates the label positions of both columns for the normal score board and the victory screen
    /// </summary>
    private void initializePossiblePositions()
    {
        // Example with zero margins, 4 players and a 24-unit label height. The gap is
        // (500-96)/5=80.8, so the slots are y=157.2, 52.4, -52.4 and -157.2. For the victory
        // layout with a 60-unit message, each half has 220 units with gaps of 57.33: the slots are
        // 180.67 and 99.33 above the message and -99.33 and -180.67 below it.
        UnityEngine.Vector2 playfieldBorderMargin = GlobalData.getPlayfieldBorderMarginAtCurrentResolution();

        // screenheight and screenwidth are the usable area inside the margins;
        // screenwidthNotCalculatedWithInternalBorders is the full width used for off-screen
        // placement.
        float screenheight =standardscreenheight* (1.0f-playfieldBorderMargin[1]);
        float screenwidth = standardscreenheight * ScreenSimulator.GetScreenWidth() / ScreenSimulator.GetScreenHeight()* (1.0f-playfieldBorderMargin[0]);
        float screenwidthNotCalculatedWithInternalBorders = standardscreenheight * ScreenSimulator.GetScreenWidth() / ScreenSimulator.GetScreenHeight();
        float outerBorderMarginInUnits = (screenwidthNotCalculatedWithInternalBorders / 2) + scoreLabelBackgroundWidth;

		
        int numberOfPlayers = scoreLabelsInUse.Count;
        // Up to six labels fit one column. Above that the left column takes the larger half: 7
        // players give 4 left and 3 right.
        if(numberOfPlayers<=6){
            numberOfPlayersInFirstColumn = numberOfPlayers;
            rightColumnNeeded = false;
        }else{
            numberOfPlayersInFirstColumn = Mathf.CeilToInt(numberOfPlayers / 2.0f);
            rightColumnNeeded = true;
        }
   
        
        numberOfPlayersInSecondColumn = numberOfPlayers - numberOfPlayersInFirstColumn;
        
        
		int visibleElementsInFirstColumn;
		// Two or three labels are laid out as four evenly spaced slots and trimmed at the end. Two
		// keep the outer pair, and three keep the top, a centred middle slot and the bottom.
		if (numberOfPlayersInFirstColumn == 2) {
			visibleElementsInFirstColumn = 4;
		} else if (numberOfPlayersInFirstColumn == 3) {
			visibleElementsInFirstColumn = 4;
		} else {
			visibleElementsInFirstColumn = numberOfPlayersInFirstColumn;
		}
		
		
		int visibleElementsInSecondColumn;
		if (numberOfPlayersInSecondColumn == 2) {
			visibleElementsInSecondColumn = 4;
		} else if (numberOfPlayersInSecondColumn == 3) {
			visibleElementsInSecondColumn = 4;
		} else {
			visibleElementsInSecondColumn = numberOfPlayersInSecondColumn;
		}
		
        
        // Each column's x is 60% of the usable half-width from the centre, to the left or right.
        float indent = screenwidth / 2 * 6 / 10;

        float remainingSpace = screenheight - visibleElementsInFirstColumn * scoreLabelBackgroundHeight;
        float distanceBetweenLabels = remainingSpace / (visibleElementsInFirstColumn+1);

        float distance = distanceBetweenLabels + scoreLabelBackgroundHeight;
			
        possibleScoreLabelPositions = new List<Vector3>();
        float xPosition = -indent;
        float yPosition = screenheight / 2 - distanceBetweenLabels - scoreLabelBackgroundHeight * 0.5f;
		// Labels keep the prefab's depth, so only x and y vary between slots.
		float z=freeForAllScoreLabelPrefab.transform.localPosition.z;
        for (int i = 0; i < visibleElementsInFirstColumn; i++) {
            possibleScoreLabelPositions.Add(new Vector3(xPosition, yPosition,z));
            yPosition -= distance;
        }
		// The left column's visible spot is at x=-indent, y 0; its hidden spot is one label width
		// past the left screen edge.
		float columnBackgroundYOffset = 0;
        leftColumn.setVisiblePosition(new Vector3(xPosition, columnBackgroundYOffset, leftColumn.transform.localPosition.z));
        leftColumn.invisiblePosition = new Vector3(-outerBorderMarginInUnits, columnBackgroundYOffset, leftColumn.transform.localPosition.z);

        possibleScoreLabelPositionsForVictoryScreen = new List<Vector3>();

		// Victory layout splits the column around the central message: floor(n/2) slots go above
		// it and the rest below, each group spaced evenly in its half.
		int elementsToMove = Mathf.FloorToInt(visibleElementsInFirstColumn / 2.0f);
		float spacing = (screenheight - victoryMessageHeight) / 2;
		float pushtotheback = spacing - elementsToMove * scoreLabelBackgroundHeight;
		float changedremainingSpace=pushtotheback / (elementsToMove + 1);
		float changeddistance= changedremainingSpace + scoreLabelBackgroundHeight;
		
		
		yPosition = screenheight / 2 -changedremainingSpace- scoreLabelBackgroundHeight * 0.5f;
		for (int j = 0; j < (elementsToMove); j++) {
            possibleScoreLabelPositionsForVictoryScreen.Add(new Vector3(xPosition, yPosition,z));
            yPosition -= changeddistance;
        }
		
        elementsToMove = visibleElementsInFirstColumn - elementsToMove;

         spacing = (screenheight - victoryMessageHeight) / 2;
		 pushtotheback = spacing - elementsToMove * scoreLabelBackgroundHeight;
		 changedremainingSpace = pushtotheback / (elementsToMove + 1);
		changeddistance = changedremainingSpace + scoreLabelBackgroundHeight;
        yPosition = -victoryMessageHeight / 2 -changedremainingSpace-scoreLabelBackgroundHeight*0.5f;
        for (int j = 0; j < (elementsToMove); j++) {
            possibleScoreLabelPositionsForVictoryScreen.Add(new Vector3(xPosition, yPosition,z));
            yPosition -= changeddistance;
        }
		
		
        //second column:
        xPosition = indent;
        // The second column starts at the same top y as the first. Its spacing is recomputed so
        // its last label sits at the mirrored bottom, which gives n-1 gaps between labels. With 4
        // visible slots on both sides the spacing matches the first column exactly.
        yPosition = screenheight / 2 - distanceBetweenLabels - scoreLabelBackgroundHeight * 0.5f;

		remainingSpace = screenheight - 2 *distanceBetweenLabels - visibleElementsInSecondColumn * scoreLabelBackgroundHeight;
		distanceBetweenLabels = remainingSpace / (visibleElementsInSecondColumn-1);
		distance = distanceBetweenLabels + scoreLabelBackgroundHeight;
		
        for (int i = 0; i < visibleElementsInSecondColumn; i++) {
            possibleScoreLabelPositions.Add(new Vector3(xPosition, yPosition,z));
            yPosition -= distance;
        }
        // Mirrors the left column: visible at x=+indent, hidden one label width past the right
        // edge.
        rightColumn.setVisiblePosition(new Vector3(xPosition, columnBackgroundYOffset, rightColumn.transform.localPosition.z));
        rightColumn.invisiblePosition = new Vector3(outerBorderMarginInUnits, columnBackgroundYOffset, rightColumn.transform.localPosition.z);

		elementsToMove = Mathf.FloorToInt(visibleElementsInSecondColumn / 2.0f);

		 spacing = (screenheight - victoryMessageHeight) / 2;
		pushtotheback = spacing - elementsToMove * scoreLabelBackgroundHeight;
		changedremainingSpace = pushtotheback / (elementsToMove + 1);
		changeddistance = changedremainingSpace + scoreLabelBackgroundHeight;

		yPosition = screenheight / 2 -changedremainingSpace-scoreLabelBackgroundHeight*0.5f;
		for (int j = 0; j < (elementsToMove); j++) {
            possibleScoreLabelPositionsForVictoryScreen.Add(new Vector3(xPosition, yPosition,z));
            yPosition -= changeddistance;
        }
        elementsToMove = visibleElementsInSecondColumn - elementsToMove;

        spacing = (screenheight - victoryMessageHeight) / 2;
		pushtotheback = spacing - elementsToMove * scoreLabelBackgroundHeight;
		 changedremainingSpace = pushtotheback / (elementsToMove + 1);
		 changeddistance = changedremainingSpace + scoreLabelBackgroundHeight;

        yPosition = -victoryMessageHeight / 2 -changedremainingSpace-scoreLabelBackgroundHeight*0.5f;
        for (int j = 0; j < (elementsToMove); j++) {
            possibleScoreLabelPositionsForVictoryScreen.Add(new Vector3(xPosition, yPosition,z));
            yPosition -= changeddistance;
        }
		
        

        // The four-slot layouts are trimmed back to the real count. Indices are removed from high
        // to low so the earlier removal does not shift the later index.
        if (visibleElementsInFirstColumn != numberOfPlayersInFirstColumn) {
            
            if (numberOfPlayersInFirstColumn == 2) {
                possibleScoreLabelPositions.RemoveAt(2);
				possibleScoreLabelPositions.RemoveAt(1);

                // The victory list had two slots above and two below; removing indices 2 and 1
                // keeps the top slot above and the bottom slot below.
                possibleScoreLabelPositionsForVictoryScreen.RemoveAt(2);
                possibleScoreLabelPositionsForVictoryScreen.RemoveAt(1);
            } else if (numberOfPlayersInFirstColumn == 3) {
				// Three players: the second slot is moved to the vertical centre and the third is
				// dropped. In the victory list the second upper slot is dropped, leaving one slot
				// above the message and two below.
				Vector3 pos=possibleScoreLabelPositions[1];
				pos.y=0;
				possibleScoreLabelPositions[1]=pos;				
                possibleScoreLabelPositions.RemoveAt(2);

				possibleScoreLabelPositionsForVictoryScreen.RemoveAt(1);
            }

        }

        // Same trimming for the right column, offset by numberOfPlayersInFirstColumn because its
        // slots follow the left column's in both lists.
        if (visibleElementsInSecondColumn != numberOfPlayersInSecondColumn) {

            if (numberOfPlayersInSecondColumn == 2) {
                possibleScoreLabelPositions.RemoveAt(2+numberOfPlayersInFirstColumn);
				possibleScoreLabelPositions.RemoveAt(1+numberOfPlayersInFirstColumn);
                
                possibleScoreLabelPositionsForVictoryScreen.RemoveAt(2+numberOfPlayersInFirstColumn);
                possibleScoreLabelPositionsForVictoryScreen.RemoveAt(1+numberOfPlayersInFirstColumn);
            } else if (numberOfPlayersInSecondColumn == 3) {
				Vector3 pos=possibleScoreLabelPositions[1+numberOfPlayersInFirstColumn];
				pos.y=0;
				possibleScoreLabelPositions[1+numberOfPlayersInFirstColumn]=pos;

				possibleScoreLabelPositions.RemoveAt(2+numberOfPlayersInFirstColumn);
               

                possibleScoreLabelPositionsForVictoryScreen.RemoveAt(1+numberOfPlayersInFirstColumn);
            }

            
        }
    }

    public bool GameFinished
    {
        get { return gameFinished; }
    }

    public enum ScoreBoardVersion
    {
        countVersusScores, OnlyShowTeamWinner,showPracticeScore,countTeamScores,tutorial
    }
    private ScoreBoardVersion scoreBoardVersion;
    /// <summary>
    /// updates score and also moves columns and labels and also shows messages and triggers other game controller methods. All this stuff is complicated.
    /// </summary>
    /// <param name="duringGameStart">The game controller notifies the score board whether it wants to show the score only when starting a new game, to avoid moving columns in rewriting the score labels</param>
    /// <param name="gameWinner">used in versus and practice mode</param>
    public void updateScores(bool duringGameStart, bool gameFinished,PlayerData gameWinner,
        TeamInGame teamWinner,
        int practiceScore,int oldRecord)
    {
        
        pointsToWinMessage.hide();
        
        this.gameFinished = gameFinished;
        // The final message text is chosen by version before any animation, so it is ready when
        // the chain reaches showFinalMessage.
        if (gameFinished){
            
            if(scoreBoardVersion==ScoreBoardVersion.countVersusScores){
                finalMessage.setWinner(gameWinner);
            }else if(scoreBoardVersion==ScoreBoardVersion.countTeamScores){
                finalMessage.setWinner(teamWinner);
            }else if(scoreBoardVersion==ScoreBoardVersion.OnlyShowTeamWinner){
                finalMessage.setWinner(teamWinner);
            }else if(scoreBoardVersion==ScoreBoardVersion.showPracticeScore){
                finalMessage.setPracticeScore(practiceScore,oldRecord,gameWinner);
            } else if(scoreBoardVersion==ScoreBoardVersion.tutorial){
                finalMessage.setTutorialFinalText();
            }
            
        }
        
		
        // Only team mode starts the per-frame label update here.
        if (scoreBoardVersion==ScoreBoardVersion.countTeamScores) { 
				
            StartCoroutine(updateLabels());
        }
        
        // At game start, versus and team boards hide, zero and start the countdown at once.
        // Otherwise the columns slide in and start the column, rotation and movement callback
        // chain.
        if(scoreBoardVersion==ScoreBoardVersion.countVersusScores || scoreBoardVersion==ScoreBoardVersion.countTeamScores){
            if (duringGameStart) {
                hideIndividualScores();
                setAllScoresToZeroImmediately();
                gameController.startCountdownForNewRound(timeUntilCountdownDuringGameStart);
            } else {
                moveColumnsInPosition();
            }
        } else if(scoreBoardVersion==ScoreBoardVersion.OnlyShowTeamWinner){
            // The other versions have no columns to animate: at game start they go straight to the
            // countdown, and otherwise they show the final message.
            if (duringGameStart) {
                gameController.startCountdownForNewRound(timeUntilCountdownDuringGameStart);
            } else {
                showFinalMessage();
            }
        } else if(scoreBoardVersion==ScoreBoardVersion.showPracticeScore){
            if (duringGameStart) {
                gameController.startCountdownForNewRound(timeUntilCountdownDuringGameStart);
            } else {
                showFinalMessage();
            }
        } else if(scoreBoardVersion==ScoreBoardVersion.tutorial){
            if (duringGameStart) {
                gameController.startCountdownForNewRound(timeUntilCountdownDuringGameStart);
            } else {
                showFinalMessage();
            }
        }

    }

    /// <summary>
    /// Hides both columns, the points message and every label, whether in use or not.
    /// </summary>
    private void hideIndividualScores()
    {
        leftColumn.hide();
        rightColumn.hide();
        pointsToWinMessage.hide();
        for (int i = 0; i < allScoreLabels.Count; i++) {
            allScoreLabels[i].hide();
        }

    }


    private bool allScoreLabelsAreUpToDate = false;
    /// <summary>
    /// Updates one label per frame. The first label is updated one frame after the start and each
    /// later label one frame after the previous one, so 3 labels finish on the third frame, when
    /// the flag is set.
    /// </summary>
    IEnumerator updateLabels()
    {
        allScoreLabelsAreUpToDate = false;
        yield return null; //to ensure that leftColumnBackground is alraedy at rightist position. 
        for (int i = 0; i < scoreLabelsInUse.Count; i++) {
            scoreLabelsInUse[i].setNewScoreAndShowBonus();
            if (i < scoreLabelsInUse.Count - 1)
                yield return null;
        }
        allScoreLabelsAreUpToDate = true;
    }

    /// <summary>
    /// Delays are staggered so earlier labels wait longer: with 3 labels and 3.0 s the delays are
    /// 3.3, 3.2 and 3.1 s. Each label is expected to report back through rotationDone.
    /// </summary>
    private void initializeRotation()
    {
        labelsRotated = 0;

        for (int i = 0; i < scoreLabelsInUse.Count; i++) {
            scoreLabelsInUse[i].rotateToCurrentScore(timeUntilRotation + 0.1f * (scoreLabelsInUse.Count - i));
        }
    }

    /// <summary>
    /// Copies the order, sorts the labels by their own comparison and sets differenceInPosition if
    /// any index now holds a different label. Each label then moves to the slot of its new index,
    /// in the victory layout once the game is finished.
    /// </summary>
    private void initializeMovementToCorrectPosition()
    {
        labelsMoved = 0;

        List<FreeForAllScoreLabel> beforeSorting = new List<FreeForAllScoreLabel>(scoreLabelsInUse);
        scoreLabelsInUse.Sort();
        differenceInPosition = false;
        for (int i = 0; i < beforeSorting.Count; i++) {
            if (beforeSorting[i] != scoreLabelsInUse[i]) {
                differenceInPosition = true;
                break;
            }
        }

        
        List<Vector3> possibleScores = gameFinished ? possibleScoreLabelPositionsForVictoryScreen : possibleScoreLabelPositions;
        for (int i = 0; i < scoreLabelsInUse.Count; i++) {
            
            // Labels are reparented to the board while they travel; the target column is chosen by
            // the new index, left when it is below numberOfPlayersInFirstColumn.
            scoreLabelsInUse[i].transform.parent = transform;
			
            scoreLabelsInUse[i].moveToNewPositionSlowly(possibleScores[i], timeUntilMovement, transform,
                i < numberOfPlayersInFirstColumn ?leftColumn.transform : rightColumn.transform);
            
        }

        backgroundPanel.UpdatePanelPositions(false, false);
       
    }
	
    /// <summary>
    /// Parents each label to its column by index, then sets the slot position with x zero relative
    /// to that column.
    /// </summary>
    private void placeLabelsImmediately()
    {
        for (int i = 0; i < scoreLabelsInUse.Count; i++) {
            if (i < numberOfPlayersInFirstColumn) {
                scoreLabelsInUse[i].transform.parent = leftColumn.transform;
            } else {
                scoreLabelsInUse[i].transform.parent = rightColumn.transform;
            }
			
            scoreLabelsInUse[i].setPositonImmediatelyWithXAsZero(possibleScoreLabelPositions[i]);
        }
    }

    public void setAllScoresToZeroImmediately()
    {
        // Sorting first makes the placement follow the labels' current ordering before the scores
        // are cleared.
        scoreLabelsInUse.Sort();
        placeLabelsImmediately();
        for (int i = 0; i < scoreLabelsInUse.Count; i++) {
            scoreLabelsInUse[i].setScoreToZeroImmediately();
        }
    }

    /// <summary>
    /// Runs the next stage only once every label in use has reported. The two checks below cannot
    /// both hold, because one needs big buttons in use and the other needs none. When neither
    /// holds, the order changed and movementDone starts the countdown instead.
    /// </summary>
    public void rotationDone(FreeForAllScoreLabel label)
    {
        labelsRotated++;
        if (labelsRotated == scoreLabelsInUse.Count) {
            initializeMovementToCorrectPosition();
            if (!SomeSortOfMovementHappens() && !gameFinished) {
                gameController.startCountdownForNewRound(timeUntilCountdownIfNoChange);
                pointsToWinMessage.show(timeUntilPointsLeftMessageIfNoChange, possibleScoreLabelPositions[0].y);
            }
            if (SomeSortOfMovementsHappensButOnlyBecauseOfBackgroundMoving() && !gameFinished) {
                gameController.startCountdownForNewRound(timeUntilCountdownIfOnlyBackgroundChange);
                pointsToWinMessage.show(timeUntilPointsLeftMessageIfOnlyBackgroundChange, possibleScoreLabelPositions[0].y);
            }
        }
    }

    /// <summary>
    /// True when the order changed, or when no big buttons are in use, which the code treats as
    /// movement of the background alone.
    /// </summary>
    private bool SomeSortOfMovementHappens()
    {
        return differenceInPosition || !MicroButtonManager.Instance.anyBigButtonsInUse();
    }

    private bool SomeSortOfMovementsHappensButOnlyBecauseOfBackgroundMoving()
    {
        return !differenceInPosition && !MicroButtonManager.Instance.anyBigButtonsInUse();
    }
	
    /// <summary>
    /// For an unfinished game the condition reduces to differenceInPosition. Unchanged orders
    /// already started the countdown in rotationDone, so the countdown starts only once per round.
    /// </summary>
    public void movementDone(FreeForAllScoreLabel label)
    {
        labelsMoved++;
        if (labelsMoved == scoreLabelsInUse.Count) {
            if (gameFinished) {
                showFinalMessage();
            } else if (SomeSortOfMovementHappens() && !SomeSortOfMovementsHappensButOnlyBecauseOfBackgroundMoving()) {
                pointsToWinMessage.show(timeUntilPointsLeftMessage, possibleScoreLabelPositions[0].y);
                gameController.startCountdownForNewRound(timeUntilCountdown);
            }
        }

    }

    public void showFinalMessage()
    {
        finalMessage.BecomeVisible(timeUntilFinalMessage);
    }

    /// <summary>
    /// Hands the final animation type to the restart message, together with the restart-countdown
    /// and touch-menu delays.
    /// </summary>
    public void finalMessageAppeared(ScoreBoardFinalMessage.FinalAnimationType finalAnimationType)
    {
        finalRestartMessage.show (timeUntilRestartCountdown, timeUntilTouchMenuMessage, finalAnimationType);
    }

    public PointsToWinBarMessage pointsToWinMessage;

    private void moveColumnsInPosition()
    {
        // The arrival counter restarts at 0 before both columns move, and
        // ScoreBoardColumnMovedIntoPosition counts each arrival.
        numberOfColumnsMovedIntoPositon = 0;
        rightColumn.moveIntoScreen();
        leftColumn.moveIntoScreen();
    }

    private void setColumnsInPosition()
    {
        rightColumn.setIntoScreen();
        leftColumn.setIntoScreen();
    }

    internal void ScoreBoardColumnMovedIntoPosition(ScoreBoardColumn scoreBoardColumn)
    {
        numberOfColumnsMovedIntoPositon++;
        // Rotation starts once both columns have arrived, or on any arrival when the right column
        // holds no players.
        if(numberOfPlayersInSecondColumn==0 || numberOfColumnsMovedIntoPositon > 1)
        
            initializeRotation();
    }

    /// <summary>
    /// Hides the columns and the points message; labels are not hidden one by one here.
    /// </summary>
    internal void HideScoreBoard()
    {
        pointsToWinMessage.hide();
        leftColumn.hide();
        rightColumn.hide();
    }
}
