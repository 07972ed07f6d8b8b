/*
 * Drives one scoreboard entry for a player or team. It shows the points gained this round, flips
 * about the X axis to reveal the total score, and glides to a new slot when the board reorders.
 * Callers bind a player with setPlayer, then use setNewScoreAndShowBonus and rotateToCurrentScore
 * for the flip, or setScoreToZeroImmediately instead. moveToNewPositionSlowly and
 * setPositonImmediatelyWithXAsZero place the label. Update advances at most one animation per
 * frame, rotation first, and reports the end of each to the ScoreBoardScoreLabels controller.
 * Hidden parts are moved far away rather than deactivated, and an optional colorblind symbol is
 * rebuilt from prefabs whenever the player changes.
 */
using System;
using UnityEngine;

public class FreeForAllScoreLabel : MonoBehaviour, IComparable<FreeForAllScoreLabel>
{
    [SerializeField] private GameObject BonusScoreLabelParent;
    [SerializeField] private DynamicText BonusScoreNewPointsLabel;

    [SerializeField] private GameObject CurrentScoreLabelParent;
    [SerializeField] private DynamicText CurrentScoreDynamicText;
    public DynamicTextAddon CurrentScoreDynamicTextAddon;

    [SerializeField] private RageSpline background;
    [SerializeField] private AnimationCurve rotationCurve;
    [SerializeField] private float horizontalCurveMultiplyer;
    [SerializeField] private AnimationCurve movementCurve;
    [SerializeField] private ScoreBoardScoreLabels controller;
    [SerializeField] private float rotationDuration = 2;
    [SerializeField] private float movementDuration = 2; 
	
    /// <summary>
    /// Phase of the card flip. Update advances it from bonusVisible to allScoresInvisible to
    /// currentScoreVisible to idle as the angle passes 90, 270 and 360 degrees.
    /// </summary>
    private RotationState rotationState = RotationState.idle;
    /// <summary>
    /// Seconds into the flip, counted up from minus the delay given to rotateToCurrentScore.
    /// </summary>
    private float rotationTimePassed;
    private MovementState movementState = MovementState.idle;
    private float movementTimePassed;
    /// <summary>
    /// Start and end points of a slide. Only x and y are interpolated, and lastPosition takes
    /// nextPosition's value when a slide completes.
    /// </summary>
    private Vector3 lastPosition;
    private Vector3 nextPosition;
    /// <summary>
    /// Parent the label is moved under once a slide finishes.
    /// </summary>
    private Transform parentAfterMovement;
    private bool isTeamLabel;
    private PlayerData player;

	private bool initialized = false;

    public Transform colorblindSymbolParent;
    public RageSpline colorblindSymbol;
    public GameObject plusLabel;
    public Vector3 colorblindScoreDynamicTextPosition;
    public Vector3 colorblindBonusScoreDynamicTextPosition;
    public Vector3 colorblindSymbolPosition;
    public Vector3 colorblindSymbolZoom;
    private Vector3 normalScoreDynamicTextPosition;
    private Vector3 bonusScoreDynamicTextPosition;
    public Transform normalScoreDynamicTextParent;
    public Transform bonusScoreDynamicTextParent;
    public Transform everything;

    /// <summary>
    /// Visible positions are captured once by Initialize and invisible ones are a fixed far-off
    /// point; the Make*Visible methods swap each part between the two.
    /// </summary>
    private Vector3 bonusScoreLabelVisiblePosition;
    private Vector3 scoreLabelVisiblePosition;
    private Vector3 bonusScoreLabelInvisiblePosition;
    private Vector3 scoreLabelInvisiblePosition;
    private Vector3 everythingVisiblePosition;
    private Vector3 everythingInvisiblePosition;
    private Vector3 colorblindParentVisiblePosition;
    private Vector3 colorblindParentInvisiblePosition;
    /// <summary>
    /// Layer numbers used to switch the score text and colorblind symbol between the menu graphics
    /// layer and the menu text layer.
    /// </summary>
    private int menuGraphicsLayer = 14;
    private int menuTextLayer = 31;

    /// <summary>
    /// Captures the scene-set positions of each part once, so it must run before any visibility
    /// toggle moves a part away. The initialized flag turns repeated calls from the entry points
    /// into no-ops.
    /// </summary>
    private void Initialize()
    {
        if (!initialized)
        {
            bonusScoreLabelVisiblePosition = BonusScoreLabelParent.transform.localPosition;
            scoreLabelVisiblePosition = CurrentScoreLabelParent.transform.localPosition;
            everythingVisiblePosition = everything.localPosition;
            colorblindParentVisiblePosition = colorblindSymbolParent.localPosition;
            // Hiding works by moving a part to this distant local offset instead of deactivating
            // it.
            bonusScoreLabelInvisiblePosition = new Vector3(-5000, 20000, 10000);
            scoreLabelInvisiblePosition = new Vector3(-5000, 20000, 10000);
            everythingInvisiblePosition = new Vector3(-5000, 20000, 10000);
            colorblindParentInvisiblePosition = new Vector3(-5000, 20000, 10000);
            normalScoreDynamicTextPosition = normalScoreDynamicTextParent.transform.localPosition;
            bonusScoreDynamicTextPosition = bonusScoreDynamicTextParent.transform.localPosition;
            initialized = true;
        }
    }

    private void MakeCurrentScoreLabelVisible(bool visible)
    {
        if (visible)
        {
            CurrentScoreLabelParent.transform.localPosition = scoreLabelVisiblePosition;
        }
        else
        {
            CurrentScoreLabelParent.transform.localPosition = scoreLabelInvisiblePosition;
        }
    }

    private void MakeBonusScoreLabelVisible(bool visible)
    {
        if (visible)
        {
            BonusScoreLabelParent.transform.localPosition = bonusScoreLabelVisiblePosition;
        }
        else
        {
            BonusScoreLabelParent.transform.localPosition = bonusScoreLabelInvisiblePosition;
        }
    }

    private void MakeColorblindSymbolVisible(bool visible)
    {
        if (visible)
        {
            colorblindSymbolParent.transform.localPosition = colorblindParentVisiblePosition;
        }
        else
        {
            colorblindSymbolParent.transform.localPosition = colorblindParentInvisiblePosition;
        }
    }

    /// <summary>
    /// Puts the symbol on the menu text layer (31) while flipping and back on the menu graphics
    /// layer (14) afterwards. Does nothing when there is no symbol.
    /// </summary>
    private void MakeColorblindSymbolAlwaysCoverBackgrounds(bool cover)
    {
        if (colorblindSymbol != null)
        {
            if (cover)
            {
                colorblindSymbol.gameObject.layer = menuTextLayer;
            }
            else
            {
                colorblindSymbol.gameObject.layer = menuGraphicsLayer;
            }
        }
    }

    private void MakeEverythingVisible(bool visible)
    {
        if (visible)
        {
            everything.localPosition = everythingVisiblePosition;
        }
        else
        {
            everything.localPosition = everythingInvisiblePosition;
        }
    }

    /// <summary>
    /// Stops both animations without touching position, rotation or visibility. The float.MinValue
    /// clocks are overwritten by the next rotateToCurrentScore or moveToNewPositionSlowly.
    /// </summary>
    internal void reset()
    {
        Initialize();
        movementState = MovementState.idle;
        rotationState = RotationState.idle;
        movementTimePassed = float.MinValue;
        rotationTimePassed = float.MinValue;
    }

    void Update()
    {
        // Rotation takes priority: while a flip runs, any pending slide does not advance, and its
        // clock resumes only after the flip ends.
        if (rotationState != RotationState.idle)
        {
            rotationTimePassed += Time.deltaTime;
            // The curve maps normalized time to a fraction of a full turn; for example, a curve
            // value of 0.5 gives 180 degrees, the back face. The absolute value lets the
            // thresholds also work for a curve that turns negatively.
            float rotationAngle = rotationCurve.Evaluate(rotationTimePassed / rotationDuration) * 360;
            var absMinorRotationAngle = Mathf.Abs(rotationAngle);
            setXRotation(rotationAngle);

            // At 90 degrees the card is edge-on, so the bonus side and symbol are hidden there. At
            // 270 it is edge-on again and the total-score side is shown, so neither swap can be
            // seen.
            if (rotationState == RotationState.bonusVisible)
            {
                if (absMinorRotationAngle >= 90)
                {
                    MakeBonusScoreLabelVisible(false);
                    MakeColorblindSymbolVisible(false);
                    rotationState = RotationState.allScoresInvisible;
                }
            }
            else if (rotationState == RotationState.allScoresInvisible)
            {
                if (absMinorRotationAngle >= 270f)
                {
                    MakeCurrentScoreLabelVisible(true);
                    MakeColorblindSymbolVisible(true);
                    CurrentScoreDynamicText.gameObject.layer = menuTextLayer;
                    rotationState = RotationState.currentScoreVisible;
                }
            }
            else if (rotationState == RotationState.currentScoreVisible)
            {
                // The flip ends only once the curve reaches a full turn; if the curve never
                // reaches 1, the label stays in this phase.
                if (absMinorRotationAngle >= 360f)
                {
                    rotationState = RotationState.idle;
                    // The controller is told first, then pixel snapping is refreshed for the
                    // upright text and the symbol returns to the graphics layer.
                    controller.rotationDone(this);
                    CurrentScoreDynamicTextAddon.updatePixelSnap();
                    MakeColorblindSymbolAlwaysCoverBackgrounds(false);
                }
            }
        }
        else if (movementState == MovementState.moving)
        {
            movementTimePassed += Time.deltaTime;
            
            // While the clock is negative (the delay) the label stays put. After that, x and y
            // follow the movement curve from lastPosition to nextPosition, and z is kept.
            if (movementTimePassed > 0f)
            {
                var lerpedValue = movementTimePassed / movementDuration;
                // Mathf.Lerp clamps its factor to 0..1, so curve values outside that range pin the
                // position to an end point.
                var xPos = Mathf.Lerp(lastPosition.x, nextPosition.x, movementCurve.Evaluate(lerpedValue));
                var yPos = Mathf.Lerp(lastPosition.y, nextPosition.y, movementCurve.Evaluate(lerpedValue));
                transform.localPosition = new Vector3(xPos, yPos, transform.localPosition.z);
            }
            
            // Completion is checked after the position update, so the last frame has already
            // applied the curve at a normalized time above 1.
            if (movementTimePassed > movementDuration)
            {
                movementState = MovementState.idle;
                lastPosition = nextPosition;
            	CurrentScoreDynamicTextAddon.updatePixelSnap();
                // Reparenting happens after the final position is written. The text returns to the
                // text layer it left in moveToNewPositionSlowly before the controller is notified.
                transform.parent = parentAfterMovement;
                CurrentScoreDynamicText.gameObject.layer = menuTextLayer;
                controller.movementDone(this);
            }
        }
    }

    public void hide()
    {
	    Initialize();
        MakeEverythingVisible(false);
    }

    private void setXRotation(float rotation)
    {
        transform.localEulerAngles = new Vector3(rotation, 0, 0);
    }

    /// <summary>
    /// A team label fills the background with the team's colorblind alternative colour and a player
    /// label with the player's own colour. Both then rebuild the symbol.
    /// </summary>
    public void setPlayer(PlayerData player, bool becomeTeamLabel)
    {
        this.player = player;

        if (becomeTeamLabel)
        {
            isTeamLabel = true;
            background.SetFillColor1(GlobalColors.GetColorblindTeamAlternativeColor(player.Team.TeamColor).Color);
        }
        else
        {
            isTeamLabel = false;
            background.SetFillColor1(player.Color.Color);
        }
        background.RefreshMesh(false, false, false);
        InitializeColorblindSymbol();
    }

    /// <summary>
    /// Destroys any previous symbol. In colorblind mode it then hides the plus label, moves both
    /// score texts to the colorblind offsets and builds a new symbol. Otherwise it restores the
    /// positions Initialize captured, so Initialize must have run first for those to hold the scene
    /// values.
    /// </summary>
    private void InitializeColorblindSymbol()
    {
        if (colorblindSymbol != null)
        {
            Destroy(colorblindSymbol.gameObject);
        }
        if (GlobalData.IsColorblindModeActivated())
        {
            plusLabel.gameObject.SetActive(false);
            normalScoreDynamicTextParent.transform.localPosition = colorblindScoreDynamicTextPosition;
            bonusScoreDynamicTextParent.transform.localPosition = colorblindBonusScoreDynamicTextPosition;
            GetAndSetColorblindSymbol();
        }
        else
        {
            plusLabel.gameObject.SetActive(true);
            normalScoreDynamicTextParent.transform.localPosition = normalScoreDynamicTextPosition;
            bonusScoreDynamicTextParent.transform.localPosition = bonusScoreDynamicTextPosition;
        }
    }

    /// <summary>
    /// Picks the symbol prefab for the label's colour, instantiates it and fits it to the
    /// scoreboard slot.
    /// </summary>
    private void GetAndSetColorblindSymbol()
    {
        ColorContainer colorContainer;

        if (isTeamLabel)
        {
            colorContainer = player.Team.TeamColor;
        }
        else
        {
            colorContainer = player.Color;
        }

        var needsMoreThanOneVerticeDensity = true;
        GameObject colorblindSymbolPrefab;
        float additionalRotation = 0;
        bool useSpecificColor = false;

        // Special case for practice: unsure why it is that way, but its always greenish, so the symbol will not appear on a player color 
        if (GlobalData.GameModeIsPracticeMode() && GlobalColors.IsPlayerOrPlayerTeamColor(colorContainer))
        {
            colorblindSymbolPrefab = GlobalVariablesSetter.GetInstance().colorblind_cross;
            additionalRotation = 0 + 45;
            useSpecificColor = true;
            colorContainer = GlobalColors.GetTeamColorWhite();
        }
        else if (colorContainer == GlobalColors.GetTeamColorWhite())
        {
            colorblindSymbolPrefab = GlobalVariablesSetter.GetInstance().colorblind_cross;
            additionalRotation = 0 + 45;
            useSpecificColor = true;
        }
        else if (colorContainer == GlobalColors.GetTeamColorBlack())
        {
            colorblindSymbolPrefab = GlobalVariablesSetter.GetInstance().colorblind_dot;
            additionalRotation = 0 + 45;
            useSpecificColor = true;
        }
        else
        {
            // Any other colour uses its mapped prefab and, further down, the symbol colour that
            // GlobalVariablesSetter maps to it.
            colorblindSymbolPrefab =
                GlobalVariablesSetter.GetInstance().GetColorBlindSymbolForColor(colorContainer);
        }
        
        if (!GlobalVariablesSetter.GetInstance().ColorBlindSymbolNeedMoreThanOneVerticeDensity(colorblindSymbolPrefab))
        {
            needsMoreThanOneVerticeDensity = false;
        }
        var colorblindSymbolObject = Instantiate(colorblindSymbolPrefab);
        colorblindSymbol = colorblindSymbolObject.GetComponent<RageSpline>();
        var colorblindSymbolScript = colorblindSymbolObject.GetComponent<ColorblindSymbol>();
        colorblindSymbol.gameObject.SetActive(true);
        if (useSpecificColor)
        {
            colorblindSymbol.SetFillColor1(colorContainer.Color);
        }
        else
        {
            colorblindSymbol.SetFillColor1(GlobalVariablesSetter.GetInstance().GetColorBlindSymbolColorForColor(colorContainer));
        }
        
        var screenHeight = ScreenSimulator.GetScreenHeight();
        // Scales mesh quality to the simulated screen, relative to a height of 1200. For example,
        // a height of 600 gives 0.5, and the chooser returns the vertex density and anti-aliasing
        // width for that ratio.
        var ratio = screenHeight / 1200f;
                        
        var dAndAData = DensityAndAliasingChooser.getInkDroppletChooser().getBestDensityAndAliasingDataFor(ratio);
        // Symbols that do not need more than one density step get density 1 regardless of screen
        // size.
        if (needsMoreThanOneVerticeDensity)
        {
            colorblindSymbol.VertexDensity = dAndAData.VertexDensity;
        }
        else
        {
            colorblindSymbol.VertexDensity = 1;
        }
        colorblindSymbol.antiAliasingWidth = dAndAData.AliasingWidth;
        
        colorblindSymbol.RefreshMesh();
        // The symbol is placed under the symbol parent with the prefab's own scoreboard offset and
        // base rotation added; the extra 45 degrees is applied about Z.
        colorblindSymbolObject.transform.parent = colorblindSymbolParent;
        colorblindSymbolObject.transform.localPosition = colorblindSymbolPosition + colorblindSymbolScript.offsetForScoreBoard;
        colorblindSymbolObject.transform.localEulerAngles = new Vector3(0, 0,
            colorblindSymbolScript.alwaysRotateByXdegrees + additionalRotation);
        colorblindSymbolObject.transform.localScale = colorblindSymbolZoom;
        // The symbol starts on the text layer; the next completed flip moves it to the graphics
        // layer.
        MakeColorblindSymbolAlwaysCoverBackgrounds(true);
        colorblindSymbol.Visible = true;
    }

    /// <summary>
    /// Shows the label and snaps it to newPosition's y with x at 0, keeping its current z.
    /// lastPosition keeps newPosition's x, so a later slow move interpolates x from there rather
    /// than from 0.
    /// </summary>
    internal void setPositonImmediatelyWithXAsZero(Vector3 newPosition)
    {
        Initialize();
        MakeEverythingVisible(true);
        newPosition.z = transform.localPosition.z;
        transform.localPosition = new Vector3(0, newPosition.y, newPosition.z);
        nextPosition = newPosition;
        lastPosition = newPosition;
    }

    /// <summary>
    /// Starts a slide from lastPosition to newPosition after delay seconds, keeping the current z;
    /// lastPosition is whatever the previous slide or immediate placement left. The score text
    /// stays on the graphics layer until the slide ends, and parentAfterMovement is applied only
    /// then.
    /// </summary>
    public void moveToNewPositionSlowly(Vector3 newPosition,float delay,Transform parentWhileMoving,Transform parentAfterMovement)
    {
	    Initialize();
        MakeEverythingVisible(true);
        
        newPosition.z = transform.localPosition.z;
        nextPosition = newPosition;
        movementTimePassed = -delay;
        CurrentScoreDynamicText.gameObject.layer = menuGraphicsLayer;
        this.parentAfterMovement = parentAfterMovement;
        movementState = MovementState.moving;
    }

    /// <summary>
    /// Front face of the flip: refreshes both texts, then shows the gained points and symbol. The
    /// total stays hidden until rotateToCurrentScore passes 270 degrees.
    /// </summary>
    internal void setNewScoreAndShowBonus()
    {
        Initialize();
        updateLabels();
        MakeBonusScoreLabelVisible(true);
        MakeCurrentScoreLabelVisible(false);
        MakeColorblindSymbolVisible(true);
    }

    /// <summary>
    /// Shows a zero total upright with no flip pending, for a label that skips the bonus reveal.
    /// </summary>
    internal void setScoreToZeroImmediately()
    {
	    Initialize();
        CurrentScoreDynamicText.SetText(" 0  ");
        setXRotation(0);
        rotationState = RotationState.idle;
        MakeBonusScoreLabelVisible(false);
        MakeCurrentScoreLabelVisible(true);
        MakeColorblindSymbolVisible(true);
    }

    /// <summary>
    /// Begins the flip after delay seconds; the symbol stays on the text layer until the flip ends.
    /// </summary>
    public void rotateToCurrentScore(float delay)
    {
        rotationState = RotationState.bonusVisible;
        rotationTimePassed = -delay;
        MakeColorblindSymbolAlwaysCoverBackgrounds(true);
    }

    /// <summary>
    /// Orders labels by their players' ordering, so setPlayer must have been called on both.
    /// </summary>
    public int CompareTo(FreeForAllScoreLabel other)
    {
        return player.CompareTo(other.player);
    }

    enum MovementState
    {
        idle,
        moving
    }

    enum RotationState
    {
        idle,
        bonusVisible,
        allScoresInvisible,
        currentScoreVisible
    }

    /// <summary>
    /// Team labels show the team's total and round gain; player labels show the player's own.
    /// </summary>
    internal void updateLabels()
    {
        if (isTeamLabel)
        {
            CurrentScoreDynamicText.SetText(player.Team.Score.ToString());
            var points = player.Team.ScoreGainedThisRound;
            BonusScoreNewPointsLabel.SetText(points.ToString());
        }
        else
        {
            CurrentScoreDynamicText.SetText(player.Score.ToString());
            var newPoints = player.ScoreGainedThisRound; 
            BonusScoreNewPointsLabel.SetText(newPoints.ToString());
        }
    }
}
