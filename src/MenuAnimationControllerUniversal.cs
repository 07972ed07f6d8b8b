/*
 * Animates one menu screen in and out, frame by frame, as a small state machine. CustomStart
 * caches each moving object's resting and offset position and each background graphic's visible
 * and hidden position. When asked, it also builds the octagonal zoom overlay and the player-select
 * button meshes for the screen size, then parks the screen in its hidden layout. appearOverTime
 * and disappearOverTime set animationState, reset the timer and record options; Update then lerps
 * overlay scale, background alpha and object positions over the chosen duration. At the end Update
 * reports to MainMenuController, the loading screen controller or the game controller. Loading
 * description screens appear in two stages, with a timed wait between them.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class MenuAnimationControllerUniversal : MonoBehaviour
{
	//if only one main menu
	public bool isMainMenuFirstScreen = false;//wait for game delay and then play this music / sound, needs only to be set for one main menu screen
	/// <summary>
	/// Set true the first time appearOverTime runs on the first main menu screen, so music is put
	/// in foreground mode and full volume is allowed only once; being public, it can also be preset
	/// to skip that step.
	/// </summary>
	public bool hasStartedShowingMainMenuOnce = false;
	/// <summary>
	/// While the first main menu screen has not yet fully appeared, Update adds frame time to
	/// waitTimeBeforeFirstAppearancePassed until it passes this value, and animationTimePassed does
	/// not advance before then.
	/// </summary>
	public float waitTimeBeforeFirstAppearanceDuration = 0.1f;
	private bool mainMenuHasAppearedAtLeastOnce = false; // this ensures that no retrigger of sfx starts when going "back" to main menu
	/// <summary>
	/// Compared with &lt;= in Update, so the animation clock starts on the first frame after this
	/// exceeds waitTimeBeforeFirstAppearanceDuration.
	/// </summary>
	private float waitTimeBeforeFirstAppearancePassed = 0f;
	
	
	/// <summary>
	/// Frames Update skips after an appear or disappear call on platforms where PlatformHelper asks
	/// for the extra delay; it is applied only when no other delay is already pending.
	/// </summary>
	const int minimumAnimationDelayForMobileAndNX = 2;
	
    /// <summary>
    /// Suppresses the screen-appear sound and the loadingDescriptionController calls, and makes a
    /// finished appearance report to loadingScreenMenuController instead of MainMenuController.
    /// </summary>
    public bool isMainLoadingScreen;
	private bool firstLoadingScreenMusicStarted;
    public LoadingScreenMenuController loadingScreenMenuController;
	
	/// <summary>
	/// When true, PlayerPrefsWrapper.TriggerSaveDuringMenuTransition runs on the frame the
	/// disappear animation completes.
	/// </summary>
	public bool shouldTriggerPlayerPrefsSaveUponCompletelyDisappearing;

    public GameObject OverlayZoomGraphic;
    public RageSplineManipulator OverlayZoomGraphicManipulator;
    /// <summary>
    /// Multiplier from standard to maximum overlay scale; with standard (1,1,1) and a factor of 4
    /// the overlay lerps between (1,1,1) and (4,4,4).
    /// </summary>
    public float overlayZoomGraphicLocalScaleScaleFactor;

    /// <summary>
    /// Resting overlay scale. It is forced to (1,1,1) when the overlay is built for the screen
    /// size, and otherwise read from the overlay transform.
    /// </summary>
    private Vector3 overlayZoomGraphicStandardLocalScale;
    private Vector3 overlayZoomGraphicMaxLocalScale;
    /// <summary>
    /// Only captured in the branch that reads the overlay's own transform; it is restored whenever
    /// onlyMoveInNoZoomIn reparents the overlay.
    /// </summary>
    private Vector3 overlayZoomGraphicStandardLocalPosition;

    //this specifically requires actual zoom out animations. 
    //if this animation controller is only supposed to move to the right without animating any zoom animations, don't set this to true
    public bool gamePauseScreenAnimationController;
	/// <summary>
	/// Set by disappearOverTime when a pause screen leaves for another menu, a restart or a quit.
	/// While set, every loop over allMovingObjects stops after index 0, so only the first moving
	/// object animates. It is cleared when an appearance completes, or when a disappearance
	/// completes with the leaving flag also set.
	/// </summary>
	private bool gamePauseScreenAnimationControllerIsTransitioningToAndFromOtherScreensDuringGameplay = false;
	/// <summary>
	/// Makes the disappear animation use longerAnimationDurationDisappearTotal instead of the
	/// normal durations.
	/// </summary>
	private bool gamePauseScreenAnimationControllerIsLeavingCurrentGame = false;
    /// <summary>
    /// When set, the overlay is reparented to objectsMovingRight[0] and rides along at its standard
    /// scale instead of zooming, so at least one right-moving object is required.
    /// </summary>
    public bool onlyMoveInNoZoomIn = false;
    /// <summary>
    /// True for quit, restart, or a within-gameplay menu switch on a pause controller. It picks
    /// animationDurationDisappearTotal, skips the background fade, and lets the overlay scale even
    /// under onlyMoveInNoZoomIn.
    /// </summary>
    private bool gameQuitAnimation;

    public bool adjustOverlayZoomGraphicToScreenSize;
    /// <summary>
    /// Fraction of the 500-unit reference height the overlay should cover; CustomStart turns it
    /// into the overlay's width arm.
    /// </summary>
    public float overlayZoomGraphicScreenShareNormal;
    /// <summary>
    /// When the overlay is sized to the screen, entries 0 and 1 must exist; their x scale is set to
    /// the computed overlay width.
    /// </summary>
    public List<GameObject> fadeLines = new List<GameObject>();


    public bool useBlackBorder = true;
    public GameObject blackBorderForZoomGraphic;
    public RageSplineManipulator blackBorderManipulator;
    /// <summary>
    /// Interpolated between the 480 and 1080 values by screen height in CustomStart, and only when
    /// useBlackBorder is set.
    /// </summary>
    private  float blackBorderWidth;
    public float blackBorderWidthAt480;
    public float blackBorderWidthAt1080;

    /// <summary>
    /// Their Awake and Start are called directly in CustomStart, so anchored objects are in place
    /// before positions are cached.
    /// </summary>
    public List<UIAnchor> UIAnchors = new List<UIAnchor>();

    private bool visible;

    public bool managesLogos = false;
    public GameObject allLogos;
    public GameObject Logo_16x9;
    public PreviewAvatarScale Logo_Avatar_16x9;
    public GameObject Logo_16x10;
    public PreviewAvatarScale Logo_Avatar_16x10;
    public GameObject Logo_4x3;
    public PreviewAvatarScale Logo_Avatar_4x3;
    public GameObject Logo_5x4;
    public PreviewAvatarScale Logo_Avatar_5x4;

    public GameObject Credits_Logo_4x3;
    public PreviewAvatarScale Credits_Logo_Avatar_4x3;
    public GameObject Credits_Logo_16x10;
    public PreviewAvatarScale Credits_Logo_Avatar_16x10;
    
    /// <summary>
    /// Hidden when this screen starts appearing and shown again when its disappearance completes.
    /// </summary>
    public GameObject generalMenuBackground;
    public CircleAvatar circleAvatar;
    public RageSpline FadingBackground;
    public AnimationCurve fadingCurve;
    public float fadingBackgroundMaximumAlpha;
    /// <summary>
    /// Fill alphas are byte channel values; Mathf.Max only clamps the low end at 0 before each cast
    /// to byte.
    /// </summary>
    public float fadingBackgroundMinimumAlpha;
    /// <summary>
    /// On appear the alpha is not lerped and is set to the maximum only once the screen has fully
    /// appeared; on disappear it jumps to the minimum instead of fading.
    /// </summary>
    public bool INSTANTLYswitchToMaximumFadeAtEndWithoutTransition = false;
    /// <summary>
    /// Swaps the fade direction and shapes the disappear fade, and the reversed appear fade, with
    /// fadingCurve.
    /// </summary>
    public bool reverseBackgroundFade;

    /// <summary>
    /// Hidden background graphics keep their x and y and are only pushed to this z depth.
    /// </summary>
    private float backgroundGraphicInvisibilityDepth = 6000f;

    public List<GameObject> allBackgroundGraphics = new List<GameObject>();
    private List<Vector3> allBackgroundGraphicsInvisibilityPositions = new List<Vector3>();
    private List<Vector3> allBackgroundGraphicsVisiblePositions = new List<Vector3>();

    public List<GameObject> objectsMovingRight = new List<GameObject>();
    /// <summary>
    /// Paired by index with objectsMovingRight and added to x. Entry 0 is also the offset for
    /// onlyRightMovingObject on loading description screens, so one entry is needed there even if
    /// the list is otherwise empty.
    /// </summary>
    public List<float> objectsMovingRightMoveDistances = new List<float>();
    private List<Vector3> objectsMovintRightStandardPositions = new List<Vector3>();
    private List<Vector3> objectsMovintRightMaxPositions = new List<Vector3>();
    /// <summary>
    /// On loading description screens this is the object animated in the first appear stage.
    /// </summary>
    public GameObject onlyRightMovingObject;
    private Vector3 onlyRightMovingObjectStandardPosition;
    private Vector3 onlyRightMovingObjectMaxPosition;

    public List<GameObject> objectsMovingLeft = new List<GameObject>();
    /// <summary>
    /// Added to x exactly as given, so the sign sets the direction of travel.
    /// </summary>
    public List<float> objectsMovingLeftMoveDistances = new List<float>();
    private List<Vector3> objectsMovintLeftStandardPositions = new List<Vector3>();
    private List<Vector3> objectsMovintLeftMaxPositions = new List<Vector3>();

    public List<GameObject> objectsMovingUp = new List<GameObject>();
    /// <summary>
    /// Added to y. Entry 0 is also the offset for onlyUpMovingObject on loading description
    /// screens.
    /// </summary>
    public List<float> objectsMovingUpMoveDistances = new List<float>();
    private List<Vector3> objectsMovintUpStandardPositions = new List<Vector3>();
    private List<Vector3> objectsMovintUpMaxPositions = new List<Vector3>();
    /// <summary>
    /// On loading description screens this is the object animated in the second appear stage.
    /// </summary>
    public GameObject onlyUpMovingObject;
    private Vector3 onlyUpMovingObjectStandardPosition;
    private Vector3 onlyUpMovingObjectMaxPosition;

    public List<GameObject> objectsMovingDown = new List<GameObject>();
    /// <summary>
    /// Added to y exactly as given, so the sign sets the direction.
    /// </summary>
    public List<float> objectsMovingDownMoveDistances = new List<float>();
    private List<Vector3> objectsMovintDownStandardPositions = new List<Vector3>();
    private List<Vector3> objectsMovintDownMaxPositions = new List<Vector3>();

    /// <summary>
    /// Filled in the order right, left, up, down, so index 0 is the first right-moving object, the
    /// only one that moves while the pause-transition flag is set; the three lists stay parallel by
    /// index.
    /// </summary>
    private List<GameObject> allMovingObjects = new List<GameObject>();
    private List<Vector3> allMovingObjectsStandardPositions = new List<Vector3>();
    private List<Vector3> allMovingObjectsMaxPositions = new List<Vector3>();

    /// <summary>
    /// One-shot flag: it picks longerAnimationDurationAppearTotal and is cleared on the frame the
    /// appear timer passes its duration.
    /// </summary>
    private bool useLongerAnimationDurationAppear = false;
    /// <summary>
    /// When true, the overlay starts at maximum scale and zooms in even under onlyMoveInNoZoomIn,
    /// and the background sits at maximum alpha for the whole appearance.
    /// </summary>
    private bool forceUseNormalAppearanceForInGameMenu = false;

    public float waitForLoadingAnimationDuration;
    /// <summary>
    /// Counts seconds spent in waitingForLoadingAnimation; reset to 0 when that state is entered.
    /// </summary>
    private float waitedForLoadingAnimationTime;
    public AnimationState animationState;
    /// <summary>
    /// Reset to 0 by every appear and disappear call, and advanced in Update only while the state
    /// is not done.
    /// </summary>
    private float animationTimePassed = 0f;

    public float animationDurationDisappearTotal;
	public float longerAnimationDurationDisappearTotal;
	/// <summary>
	/// Under onlyMoveInNoZoomIn without a quit, moving objects divide by this instead of the total
	/// duration. Vector3.Lerp clamps t to 1, so with 0.2 here and 0.5 in total the objects arrive
	/// at 0.2 s and hold until completion at 0.5 s.
	/// </summary>
	public float onlyPauseMoveRightDisappearContinueDuration;
    public float animationDurationAppearTotal;
    public float longerAnimationDurationAppearTotal;

    /// <summary>
    /// Passed to MainMenuController.menuScreenDisappeared once the disappear animation completes.
    /// </summary>
    private MenuAnimationControllerUniversal successor;

    public LoadingDescriptionButtonCombiner loadingDescriptionButton;
    public LoadingDescriptionScreenController loadingDescriptionController;

    /// <summary>
    /// Such a controller shrinks its overlay to zero x and y on appear. It keeps itself and the
    /// overlay inactive except while animating, and deactivates them again after a full appearance.
    /// </summary>
    public bool isFadeInAndOutOfGameController;

    public bool isLoadingDescriptionScreen = false;
    public bool fadeEverythingInAtTheSameTimeAnyway = false;

    /// <summary>
    /// Completion of an appearance needs one more Update after the timer passes the duration. The
    /// first such frame only sets this to true, and the following frame finishes, so the final pose
    /// is rendered at least once before listeners are told.
    /// </summary>
    private bool renderedAfterAppereance = false;

    public bool isFirstCreditsScreen = false;

    //player select screen
    public float buttonHeight = 48f;
    public float playerSelectButtonDistanceFromRightSide = 12f;
    public float playerSelectButtonHeightDistanceBetweenButtons = 24f;
    /// <summary>
    /// Horizontal inset used to place the player-select info text and the buttons' left ends away
    /// from the overlay's left edge.
    /// </summary>
    public float playerSelectButtonDistanceFromCenter = 48f;

    public RageSplineManipulator playerSelectNextButtonBackground;
    public BoxCollider playerSelectNextButtonBackgroundCollider;
    public GameObject playerSelectNextButtonSpreader;

    public RageSplineManipulator playerSelectNextGreyButtonBackground;
    public GameObject playerSelectNextGreyButtonSpreader;

    public RageSplineManipulator playerSelectNextOrangeButtonBackground;
    public GameObject playerSelectNextOrangeButtonSpreader;

    public RageSplineManipulator playerSelectBackOrangeButtonBackground;
    public PlayerSelectBackButtonOverlayGrower playerSelectBackButtonOverlayGrower;
    public PlayerSelectBackButtonOverlayGrower playerSelectStartButtonOverlayGrower;

    public GameObject playerSelectBackOrangeButtonSpreader;

    public RageSplineManipulator playerSelectBackButtonBackground;
    public BoxCollider playerSelectBackButtonBackgroundCollider;
    public GameObject playerSelectBackButtonSpreader;

    public ButtonNormal playerSelectNextButton;
    public ButtonNormal playerSelectNextGreyButton;
    public ButtonNormal playerSelectNextOrangeButton;
    public ButtonNormal playerSelectBackOrangeButton;
    public ButtonNormal playerSelectBackButton;

    public PlayerSelectInfoText playerSelectInfoText;

    /// <summary>
    /// Sized in CustomStart to cover both player-select button rows plus their gaps.
    /// </summary>
    public BoxCollider blockingColliderButtons;

    public bool isMapSelectScreen;

    public ButtonNormal mapSelectNextButton;
    public ButtonNormal mapSelectNextButtonCover;
    public ButtonNormal mapSelectModificationButton;
    public ButtonNormal mapSelectModificationButtonCover;
    public MapSelectScoreTables mapSelectScoreTables;
    public MapNameDisplay mapNameDisplayNormal;
    public MapNameDisplay mapNameDisplayPractice;

    public MapAndModifierDisplay mapAndModifierDisplay;

    public ModifierDisplay modifierDisplay;

    public TeachPlayerToPauseByTouch teachPlayerToPauseByTouch;

    /// <summary>
    /// Activated on every appear and deactivated when a disappearance completes.
    /// </summary>
    public GameObject ScreenParent;
    public UniversalGameController gameController;


    /// <summary>
    /// One-time setup, to be called before any appear or disappear. It appends to every cached
    /// position list, so a second call would add another set of entries and shift the index
    /// pairing. It ends with the screen hidden and animationState done.
    /// </summary>
    public void CustomStart()
    {
        if (useBlackBorder)
        {
            blackBorderWidth = NoTochscreenBackground.LerpBlackBorderWithRegardToScreenHeight(blackBorderWidthAt480, blackBorderWidthAt1080);
        }

        // Anchors are run by hand here so their layout is applied before the positions below are
        // read from the transforms.
        for(int i = 0; i < UIAnchors.Count; i++)
        {
            UIAnchors[i].Awake();
            UIAnchors[i].Start();
        }

        if(managesLogos)
        {
            // Worked picks: 1920x1080 gives 1.778 (16:9 logo), 1280x800 gives 1.6 (16:10),
            // 1024x768 gives 1.333 (4:3), and 1280x1024 gives 1.25, which falls through to 5:4.
            float aspectRatio = ScreenSimulator.GetScreenWidth() / (float)ScreenSimulator.GetScreenHeight();

            if(!isFirstCreditsScreen)
            {
                if (aspectRatio > 1.7391305f)//16:9
                {
                    Logo_16x9.SetActive(true);
                    Logo_16x10.SetActive(false);
                    Logo_4x3.SetActive(false);
                    Logo_5x4.SetActive(false);

                    Logo_Avatar_16x9.CustomStart();
                    Logo_Avatar_16x9.updateMeshes();
                }
                else if (aspectRatio > 1.4545455f)//16:10
                {
                    Logo_16x9.SetActive(false);
                    Logo_16x10.SetActive(true);
                    Logo_4x3.SetActive(false);
                    Logo_5x4.SetActive(false);

                    Logo_Avatar_16x10.CustomStart();
                    Logo_Avatar_16x10.updateMeshes();
                }
                else if (aspectRatio > 1.3114754f)
                {
                    Logo_16x9.SetActive(false);
                    Logo_16x10.SetActive(false);
                    Logo_4x3.SetActive(true);
                    Logo_5x4.SetActive(false);

                    Logo_Avatar_4x3.CustomStart();
                    Logo_Avatar_4x3.updateMeshes();
                }
                else
                {
                    Logo_16x9.SetActive(false);
                    Logo_16x10.SetActive(false);
                    Logo_4x3.SetActive(false);
                    Logo_5x4.SetActive(true);

                    Logo_Avatar_5x4.CustomStart();
                    Logo_Avatar_5x4.updateMeshes();
                }
            }
            else
            {
                // The credits screen activates only the 4x3 credits logo, whatever the aspect
                // ratio.
                Credits_Logo_4x3.SetActive(true);

                Credits_Logo_Avatar_4x3.CustomStart();
                Credits_Logo_Avatar_4x3.updateMeshes();
            }


        }

        if (adjustOverlayZoomGraphicToScreenSize)
        {
            float standardScreenHeight = 500;
            // Converts the real screen to a 500-unit reference height; e.g. a 1000x500 screen
            // gives a factor of 1.
            float screenShrinkFactor = ScreenSimulator.GetScreenHeight() / standardScreenHeight;

            float overlayCorrespondingScreenShareNormal = overlayZoomGraphicScreenShareNormal;
            float overlayCorrespondingScreenShareInNormalScreenSize = overlayCorrespondingScreenShareNormal * standardScreenHeight;
            // With a share of 0.8 the overlay covers 400 of 500 units, leaving 100 units to hide.
            float overlayCorrespondingScreenSpaceToHideInNormalScreenSize = standardScreenHeight - overlayCorrespondingScreenShareInNormalScreenSize;

            float overlayMiddlespaceContentWidthTotal = ScreenSimulator.GetScreenWidth() / screenShrinkFactor;
            // Overlay width in reference units minus the hidden height; for the 1000x500, 0.8
            // example that is 1000 - 100 = 900.
            float xLeftenArm = overlayMiddlespaceContentWidthTotal - overlayCorrespondingScreenSpaceToHideInNormalScreenSize;

            overlayZoomGraphicStandardLocalScale = new Vector3(1f, 1f, 1f);
            overlayZoomGraphicMaxLocalScale = overlayZoomGraphicStandardLocalScale * overlayZoomGraphicLocalScaleScaleFactor;

            // corner points of the octagonal zoom graphic
            float zoomHeight = 200f;
            // With these numbers the octagon's vertical sides end 170 units from the centre and
            // the chamfers take 30 units.
            float zoomSideHeight = zoomHeight * 0.85f;
            // With buttonHeight 48 this is -((200 + 170) / 2 - 24) = -161, placing the lower
            // button row on the overlay's lower half.
            float verticalButtonOffsetAdjustedToZoomGraphic = -((zoomHeight + zoomSideHeight) / 2f - buttonHeight / 2f);
            float zoomTotalWidth = xLeftenArm / 2f;
            // For the 900 example: total width 450 and chamfer-reduced half width 450 - 30 = 420,
            // giving a black border half width of -(450 - 420) / 2 = -15.
            float zoomHalfTotalWidth = zoomTotalWidth - (zoomHeight - zoomSideHeight);
            float zoomOverlayBlackBorderHalfWidth = -(zoomTotalWidth - zoomHalfTotalWidth) / 2f;
            float zoomHalfWidth = zoomHalfTotalWidth;
            float zoomBottomSideHeight = -zoomSideHeight;

            List<Vector3> overlayMeshPoints = new List<Vector3>();
            // Eight corners in order, starting at the left upper side and going clockwise, e.g.
            // (-450,170), (-420,200), (420,200), (450,170) and mirrored below.
            overlayMeshPoints.Add(new Vector3(-zoomTotalWidth, zoomSideHeight));
            overlayMeshPoints.Add(new Vector3(-zoomHalfTotalWidth, zoomHeight));
            overlayMeshPoints.Add(new Vector3(zoomHalfTotalWidth, zoomHeight));
            overlayMeshPoints.Add(new Vector3(zoomTotalWidth, zoomSideHeight));
            overlayMeshPoints.Add(new Vector3(zoomTotalWidth, -zoomSideHeight));
            overlayMeshPoints.Add(new Vector3(zoomHalfTotalWidth, -zoomHeight));
            overlayMeshPoints.Add(new Vector3(-zoomHalfTotalWidth, -zoomHeight));
            overlayMeshPoints.Add(new Vector3(-zoomTotalWidth, -zoomSideHeight));
            OverlayZoomGraphicManipulator.setMeshPoints(overlayMeshPoints);

            if (useBlackBorder)
            {
                blackBorderManipulator.gameObject.SetActive(true);
                // The border outline is the same octagon grown by blackBorderWidth in height and
                // total width, but only by half of it at the chamfer points, so the border is even
                // along the slanted edges.
                zoomHeight += blackBorderWidth;
                zoomSideHeight += blackBorderWidth / 2f;
                zoomTotalWidth += blackBorderWidth;
                zoomHalfTotalWidth += blackBorderWidth / 2f;

                overlayMeshPoints = new List<Vector3>();
                overlayMeshPoints.Add(new Vector3(-zoomTotalWidth, zoomSideHeight));
                overlayMeshPoints.Add(new Vector3(-zoomHalfTotalWidth, zoomHeight));
                overlayMeshPoints.Add(new Vector3(zoomHalfTotalWidth, zoomHeight));
                overlayMeshPoints.Add(new Vector3(zoomTotalWidth, zoomSideHeight));
                overlayMeshPoints.Add(new Vector3(zoomTotalWidth, -zoomSideHeight));
                overlayMeshPoints.Add(new Vector3(zoomHalfTotalWidth, -zoomHeight));
                overlayMeshPoints.Add(new Vector3(-zoomHalfTotalWidth, -zoomHeight));
                overlayMeshPoints.Add(new Vector3(-zoomTotalWidth, -zoomSideHeight));
                blackBorderManipulator.setMeshPoints(overlayMeshPoints);
            }
            else
            {
                blackBorderManipulator.gameObject.SetActive(false);
            }

            // The two fade lines are stretched to the full overlay width in reference units (900
            // in the running example).
            fadeLines[0].transform.localScale = new Vector3(xLeftenArm, fadeLines[0].transform.localScale.y, fadeLines[0].transform.localScale.z);
            fadeLines[1].transform.localScale = new Vector3(xLeftenArm, fadeLines[1].transform.localScale.y, fadeLines[1].transform.localScale.z);

            // Right edge of the player-select buttons, 450 - 12 = 438 in the example.
            float buttonRightBordersX = xLeftenArm / 2f - playerSelectButtonDistanceFromRightSide;

            // Info text x offset: -((900 - 48) / 2) / 2 = -213 in the example.
            playerSelectInfoText.initialize(overlayZoomGraphicScreenShareNormal, -((xLeftenArm - playerSelectButtonDistanceFromCenter) / 2f) / 2f);

            // Below: Define the new three player select buttons back / next and orange back/next
            float playerSelectButtonDistanceFromCenterAdjustedToZoomGraphic = buttonRightBordersX - playerSelectButtonDistanceFromCenter;
            // Example: -450 + 48 = -402, the left end of the buttons relative to their own origin,
            // used for the spreaders and overlay growers.
            float horizontalButtonCenterOffset = -xLeftenArm / 2f + playerSelectButtonDistanceFromCenter;

            playerSelectBackButton.gameObject.transform.localPosition = new Vector3(buttonRightBordersX, verticalButtonOffsetAdjustedToZoomGraphic, playerSelectBackButton.gameObject.transform.localPosition.z);

            List<Vector3> buttonMeshPoints = new List<Vector3>();
            // The back button has five corners. Its lower right corner is cut along the overlay
            // chamfer: (0, -170 - (-161)) = (0, -9) down to (-15, -24) in the example.
            buttonMeshPoints.Add(new Vector2(-playerSelectButtonDistanceFromCenterAdjustedToZoomGraphic + playerSelectButtonDistanceFromCenter, buttonHeight / 2f));
            buttonMeshPoints.Add(new Vector2(0f, buttonHeight / 2f));
            buttonMeshPoints.Add(new Vector2(0f, zoomBottomSideHeight - verticalButtonOffsetAdjustedToZoomGraphic));
            buttonMeshPoints.Add(new Vector2(zoomOverlayBlackBorderHalfWidth, -buttonHeight / 2f));
            buttonMeshPoints.Add(new Vector2(-playerSelectButtonDistanceFromCenterAdjustedToZoomGraphic + playerSelectButtonDistanceFromCenter, -buttonHeight / 2f));
            playerSelectBackButtonBackground.setMeshPoints(buttonMeshPoints);
            playerSelectBackButtonSpreader.transform.localPosition = new Vector3(horizontalButtonCenterOffset, 0f, playerSelectBackButtonSpreader.transform.localPosition.z);

            // Centred halfway back from the right edge (-219) and 420 + 2 * -15 = 390 units wide,
            // matching the mesh width in the example.
            playerSelectBackButtonBackgroundCollider.center = new Vector3(-buttonRightBordersX / 2f, 0f, 0f);
            playerSelectBackButtonBackgroundCollider.size = new Vector3(zoomHalfWidth + zoomOverlayBlackBorderHalfWidth * 2f, buttonHeight, 1f);

            playerSelectBackOrangeButton.gameObject.transform.localPosition = new Vector3(buttonRightBordersX, verticalButtonOffsetAdjustedToZoomGraphic, playerSelectBackOrangeButton.gameObject.transform.localPosition.z);
            playerSelectBackButtonOverlayGrower.SetupCorners(horizontalButtonCenterOffset, 0f, - buttonHeight / 2f, buttonHeight / 2f, 0f, zoomBottomSideHeight - verticalButtonOffsetAdjustedToZoomGraphic, zoomOverlayBlackBorderHalfWidth, - buttonHeight / 2f);
            playerSelectBackOrangeButtonSpreader.transform.localPosition = new Vector3(horizontalButtonCenterOffset, 0f, playerSelectBackOrangeButtonSpreader.transform.localPosition.z);


            float BackButtonUpper = verticalButtonOffsetAdjustedToZoomGraphic;
            // Next/start row sits one button height and one gap above the back row: -161 + 48 + 24
            // = -89, with the midpoint at -125.
            float StartButtonUpper = verticalButtonOffsetAdjustedToZoomGraphic + 48f + playerSelectButtonHeightDistanceBetweenButtons;
            float middleUpper = (BackButtonUpper + StartButtonUpper) / 2f;

            playerSelectNextButton.gameObject.transform.localPosition = new Vector3(buttonRightBordersX, StartButtonUpper, playerSelectNextButton.gameObject.transform.localPosition.z);
            // One rectangular mesh list is shared by the normal and grey next buttons.
            buttonMeshPoints = new List<Vector3>();
            buttonMeshPoints.Add(new Vector2(-playerSelectButtonDistanceFromCenterAdjustedToZoomGraphic + playerSelectButtonDistanceFromCenter, buttonHeight / 2f));
            buttonMeshPoints.Add(new Vector2(0f, buttonHeight / 2f));
            buttonMeshPoints.Add(new Vector2(0f, -buttonHeight / 2f));
            buttonMeshPoints.Add(new Vector2(-playerSelectButtonDistanceFromCenterAdjustedToZoomGraphic + playerSelectButtonDistanceFromCenter, -buttonHeight / 2f));
            playerSelectNextButtonBackground.setMeshPoints(buttonMeshPoints);

            playerSelectNextButtonSpreader.transform.localPosition = new Vector3(horizontalButtonCenterOffset, 0f, playerSelectNextButtonSpreader.transform.localPosition.z);
            playerSelectNextButtonBackgroundCollider.center = new Vector3(-buttonRightBordersX / 2f, 0f, 0f);
            playerSelectNextButtonBackgroundCollider.size = new Vector3(zoomHalfWidth + zoomOverlayBlackBorderHalfWidth * 2f, buttonHeight, 1f);



            playerSelectNextGreyButton.gameObject.transform.localPosition = new Vector3(buttonRightBordersX, StartButtonUpper, playerSelectNextGreyButton.gameObject.transform.localPosition.z);
            playerSelectNextGreyButtonBackground.setMeshPoints(buttonMeshPoints);
            playerSelectNextGreyButtonSpreader.transform.localPosition = new Vector3(horizontalButtonCenterOffset, 0f, playerSelectNextGreyButtonSpreader.transform.localPosition.z);
            playerSelectNextOrangeButton.gameObject.transform.localPosition = new Vector3(buttonRightBordersX, StartButtonUpper, playerSelectNextOrangeButton.gameObject.transform.localPosition.z);

            playerSelectStartButtonOverlayGrower.SetupCorners(horizontalButtonCenterOffset, 0f, -buttonHeight / 2f, buttonHeight / 2f);
            playerSelectNextOrangeButtonSpreader.transform.localPosition = new Vector3(horizontalButtonCenterOffset, 0f, playerSelectNextOrangeButtonSpreader.transform.localPosition.z);


            // Covers both rows: centre (219, -125), size 438 by 48 * 2 + 24 * 2 = 144 in the
            // example.
            blockingColliderButtons.center = new Vector3(buttonRightBordersX / 2f, middleUpper, 0f);
            blockingColliderButtons.size = new Vector3(buttonRightBordersX, buttonHeight * 2f + playerSelectButtonHeightDistanceBetweenButtons * 2f, 1f);


            // Buttons are initialized only after their final positions and meshes are set.
            playerSelectNextButton.initialize(true);
            playerSelectNextGreyButton.initialize(true);
            playerSelectNextOrangeButton.initialize(true);
            playerSelectBackOrangeButton.initialize(true);
            playerSelectBackButton.initialize(true);
        }
        else if(OverlayZoomGraphic != null)
        {
            overlayZoomGraphicStandardLocalScale = OverlayZoomGraphic.transform.localScale;
            overlayZoomGraphicStandardLocalPosition = OverlayZoomGraphic.transform.localPosition;
            overlayZoomGraphicMaxLocalScale = overlayZoomGraphicStandardLocalScale * overlayZoomGraphicLocalScaleScaleFactor;

            // Zeroing only x and y makes this overlay grow from nothing on disappear and shrink to
            // nothing on appear, while z stays unchanged.
            if (isFadeInAndOutOfGameController)
            {
                overlayZoomGraphicStandardLocalScale.x = 0f;
                overlayZoomGraphicStandardLocalScale.y = 0f;
            }
        }

        for (int i = 0; i < allBackgroundGraphics.Count; i++)
        {
            Vector3 standardPosition = allBackgroundGraphics[i].transform.localPosition;
            allBackgroundGraphicsVisiblePositions.Add(standardPosition);
            allBackgroundGraphicsInvisibilityPositions.Add(new Vector3(standardPosition.x, standardPosition.y, backgroundGraphicInvisibilityDepth));
        }

        // When a loading screen fades everything at once, its first-stage object joins the
        // right-moving list. It takes the move distance at its new index, so a matching entry must
        // exist.
        if (isLoadingDescriptionScreen && fadeEverythingInAtTheSameTimeAnyway)
        {
            objectsMovingRight.Add(onlyRightMovingObject);
        }

        if(objectsMovingRight.Count > 0)
        {
            for (int i = 0; i < objectsMovingRight.Count; i++)
            {
                Vector3 standardPosition = objectsMovingRight[i].transform.localPosition;
                objectsMovintRightStandardPositions.Add(standardPosition);
                objectsMovintRightMaxPositions.Add(standardPosition + new Vector3(objectsMovingRightMoveDistances[i], 0f, 0f));

                allMovingObjects.Add(objectsMovingRight[i]);
                allMovingObjectsStandardPositions.Add(standardPosition);
                allMovingObjectsMaxPositions.Add(standardPosition + new Vector3(objectsMovingRightMoveDistances[i], 0f, 0f));
            }
        }

        if (isLoadingDescriptionScreen)
        {
            onlyRightMovingObjectStandardPosition = onlyRightMovingObject.transform.localPosition;
            // Uses move distance 0 even though the object may not be in objectsMovingRight.
            onlyRightMovingObjectMaxPosition = onlyRightMovingObjectStandardPosition + new Vector3(objectsMovingRightMoveDistances[0], 0f, 0f);
        }

        if (objectsMovingLeft.Count > 0)
        {
            for (int i = 0; i < objectsMovingLeft.Count; i++)
            {
                Vector3 standardPosition = objectsMovingLeft[i].transform.localPosition;
                objectsMovintLeftStandardPositions.Add(standardPosition);
                objectsMovintLeftMaxPositions.Add(standardPosition + new Vector3(objectsMovingLeftMoveDistances[i], 0f, 0f));

                allMovingObjects.Add(objectsMovingLeft[i]);
                allMovingObjectsStandardPositions.Add(standardPosition);
                allMovingObjectsMaxPositions.Add(standardPosition + new Vector3(objectsMovingLeftMoveDistances[i], 0f, 0f));
            }
        }

        if (isLoadingDescriptionScreen && fadeEverythingInAtTheSameTimeAnyway)
        {
            objectsMovingUp.Add(onlyUpMovingObject);
        }

        if (objectsMovingUp.Count > 0)
        {
            for (int i = 0; i < objectsMovingUp.Count; i++)
            {
                Vector3 standardPosition = objectsMovingUp[i].transform.localPosition;
                objectsMovintUpStandardPositions.Add(standardPosition);
                objectsMovintUpMaxPositions.Add(standardPosition + new Vector3(0f, objectsMovingUpMoveDistances[i], 0f));

                allMovingObjects.Add(objectsMovingUp[i]);
                allMovingObjectsStandardPositions.Add(standardPosition);
                allMovingObjectsMaxPositions.Add(standardPosition + new Vector3(0f, objectsMovingUpMoveDistances[i], 0f));
            }
        }

        if (isLoadingDescriptionScreen)
        {
            onlyUpMovingObjectStandardPosition = onlyUpMovingObject.transform.localPosition;
            onlyUpMovingObjectMaxPosition = onlyUpMovingObjectStandardPosition + new Vector3(0f, objectsMovingUpMoveDistances[0], 0f);
        }

        if (objectsMovingDown.Count > 0)
        {
            for (int i = 0; i < objectsMovingDown.Count; i++)
            {
                Vector3 standardPosition = objectsMovingDown[i].transform.localPosition;
                objectsMovintDownStandardPositions.Add(standardPosition);
                objectsMovintDownMaxPositions.Add(standardPosition + new Vector3(0f, objectsMovingDownMoveDistances[i], 0f));

                allMovingObjects.Add(objectsMovingDown[i]);
                allMovingObjectsStandardPositions.Add(standardPosition);
                allMovingObjectsMaxPositions.Add(standardPosition + new Vector3(0f, objectsMovingDownMoveDistances[i], 0f));
            }
        }

        // Setting done keeps Update from animating until appearOverTime or disappearOverTime is
        // called.
        animationState = AnimationState.done;

        if(circleAvatar != null)
        {
            circleAvatar.StartCustom();
        }

        if(isLoadingDescriptionScreen && !isMainLoadingScreen)
        {
            loadingDescriptionController.CustomStart();
        }

        // The appear start pose runs first so subcomponents are prepared, then the hidden pose is
        // applied; the overlay is left at its start scale.
        takeAppearingStartPosition();
        if(mapAndModifierDisplay != null)
        {
            mapAndModifierDisplay.CustomStart();
        }
        dissappearCompletely();

        if(isFadeInAndOutOfGameController)
        {
            // A fade controller stays inactive until appearOverTime or disappearOverTime
            // reactivates it.
            OverlayZoomGraphic.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        if(isMapSelectScreen)
        {
            mapSelectNextButton.initialize(true);
            mapSelectNextButtonCover.initialize(true);
            mapSelectModificationButton.initialize(true);
            mapSelectModificationButtonCover.initialize(true);
        }
    }

    /// <summary>
    /// Only the next appearance uses the longer duration; the flag clears as that appearance
    /// reaches its duration.
    /// </summary>
    public void useLongerAppearingDurationNextTime()
    {
        useLongerAnimationDurationAppear = true;
    }

    /// <summary>
    /// Puts everything at the first frame of an appearance and prepares child displays for it. It
    /// reads animationState, so appearOverTime sets the state before calling it. It is also run in
    /// CustomStart with the state still done.
    /// </summary>
    private void takeAppearingStartPosition()
    {
        if(OverlayZoomGraphic != null)
        {
            if (forceUseNormalAppearanceForInGameMenu)
            {
                OverlayZoomGraphic.transform.localScale = overlayZoomGraphicMaxLocalScale;
            }
            else if(onlyMoveInNoZoomIn)
            {
                // The overlay follows the first right-moving object and keeps its standard scale
                // and position, so it slides instead of zooming.
                OverlayZoomGraphic.transform.parent = objectsMovingRight[0].transform;
                OverlayZoomGraphic.transform.localScale = overlayZoomGraphicStandardLocalScale;
                OverlayZoomGraphic.transform.localPosition = overlayZoomGraphicStandardLocalPosition;
            }
            else
            {
                // Zoom-in screens start at maximum overlay scale and shrink to standard during the
                // appearance.
                OverlayZoomGraphic.transform.localScale = overlayZoomGraphicMaxLocalScale;
            }

        }

        for (int i = 0; i < allBackgroundGraphics.Count; i++)
        {
            allBackgroundGraphics[i].transform.localPosition = allBackgroundGraphicsVisiblePositions[i];
        }


        if (isLoadingDescriptionScreen && !fadeEverythingInAtTheSameTimeAnyway)
        {
            // In the second stage the right-moving object is already in place from the first stage
            // and must not be reset.
            if(animationState != AnimationState.onlyUpAndCircleAppearing)
            {
                onlyRightMovingObject.transform.localPosition = onlyRightMovingObjectMaxPosition;
            }
            // Both stages reset the up-moving object to its offset; in the first stage it stays
            // there until the second stage moves it.
            onlyUpMovingObject.transform.localPosition = onlyUpMovingObjectMaxPosition;
        }
        else
        {
            for (int i = 0; i < allMovingObjects.Count; i++)
            {
                allMovingObjects[i].transform.localPosition = allMovingObjectsMaxPositions[i];

				// During a pause-screen transition only the first moving object is repositioned.
				if(gamePauseScreenAnimationControllerIsTransitioningToAndFromOtherScreensDuringGameplay)
				{
					break;
				}
            }
        }

        if(isLoadingDescriptionScreen)
        {
            if(!isMainLoadingScreen)
            {
                loadingDescriptionController.prepareForVisibility();
            }
            loadingDescriptionButton.resetToLoadingState();
        }

        if(playerSelectInfoText != null)
        {
            playerSelectInfoText.prepareForShow();
        }

        if (mapSelectScoreTables != null)
        {
            mapSelectScoreTables.prepareForVisibility();
        }

        if(mapNameDisplayNormal != null)
        {
            // In Play mode the map-and-modifier display is shown; in any other mode the practice
            // name display and score tables are shown instead.
            if(MainMenuController.Instance.GeneralMode == MainMenuController.GeneralModeMenu.Play)
            {
                mapAndModifierDisplay.gameObject.SetActive(true);
                mapNameDisplayPractice.gameObject.SetActive(false);
                mapSelectScoreTables.gameObject.SetActive(false);

                mapNameDisplayNormal.prepareForVisibility();
                modifierDisplay.prepareForVisibility();
            }
            else
            {
                mapAndModifierDisplay.gameObject.SetActive(false);
                mapNameDisplayPractice.gameObject.SetActive(true);
                mapSelectScoreTables.gameObject.SetActive(true);

                mapNameDisplayPractice.prepareForVisibility();
            }
        }

        if (FadingBackground != null)
        {
            Color32 color32 = (Color32)FadingBackground.GetFillColor1();
            if(reverseBackgroundFade)
            {
                // A reversed fade starts at the maximum alpha; a normal fade starts at the
                // minimum, clamped at 0.
                color32.a = (byte)fadingBackgroundMaximumAlpha;
            }
            else
            {
                color32.a = (byte)Mathf.Max(0f, fadingBackgroundMinimumAlpha);
            }
            FadingBackground.SetFillColor1(color32);
            FadingBackground.RefreshMesh(false, false, false);
        }

        if(circleAvatar != null)
        {
            circleAvatar.ResetForAppearingStartPosition();
        }
    }

    /// <summary>
    /// Hidden layout: background graphics go to z 6000, moving objects to their offset positions,
    /// and logos are turned off. Overlay scale and background alpha are left as the last animation
    /// set them.
    /// </summary>
    private void dissappearCompletely()
    {
        for (int i = 0; i < allBackgroundGraphics.Count; i++)
        {
            allBackgroundGraphics[i].transform.localPosition = allBackgroundGraphicsInvisibilityPositions[i];
        }


        if (isLoadingDescriptionScreen)
        {
            onlyRightMovingObject.transform.localPosition = onlyRightMovingObjectMaxPosition;
            onlyUpMovingObject.transform.localPosition = onlyUpMovingObjectMaxPosition;
        }
        else
        {
            for (int i = 0; i < allMovingObjects.Count; i++)
            {
                allMovingObjects[i].transform.localPosition = allMovingObjectsMaxPositions[i];

				// Same single-object rule as the appear start pose during a pause-screen
				// transition.
				if(gamePauseScreenAnimationControllerIsTransitioningToAndFromOtherScreensDuringGameplay)
				{
					break;
				}
            }
        }

        if(allLogos != null)
        {
            allLogos.SetActive(false);
        }
    }

    /// <summary>
    /// Overload that records whether the in-game menu should use the normal zoom-in appearance,
    /// then starts with no requested frame delay.
    /// </summary>
    public void appearOverTime(bool forceUseNormalAppearanceForInGameMenu)
    {
        this.forceUseNormalAppearanceForInGameMenu = forceUseNormalAppearanceForInGameMenu;
        appearOverTime(0);
    }

    /// <summary>
    /// Clears the forced normal appearance so a previous forced call does not carry over.
    /// </summary>
    public void appearOverTime()
    {
        forceUseNormalAppearanceForInGameMenu = false;
        appearOverTime(0);
    }

    /// <summary>
    /// Starts an appearance. A positive argument delays Update by that many frames. Zero lets
    /// flagged platforms add the 2-frame delay. A negative value disables the delay, since Update
    /// only counts down positive values.
    /// </summary>
    public void appearOverTime(int shouldDelayAnimationForAtLeastXFrames)
    {
		delayAnimaitonForXFrames = shouldDelayAnimationForAtLeastXFrames;
		
        if(!isMainLoadingScreen)
        {
            AudioManager.Instance.MenuScreenAppearAnimation(this);
        }
		if(gamePauseScreenAnimationController)
		{
			AudioManager.Instance.PutMusicInBackgroundMode();
		}
		// Runs once for the first main menu screen, because hasStartedShowingMainMenuOnce is set
		// right after.
		if(isMainMenuFirstScreen && !hasStartedShowingMainMenuOnce)
		{
			AudioManager.Instance.PutMusicInForegroundMode();
			AudioManager.Instance.AllowFullSoundVolume();

			hasStartedShowingMainMenuOnce = true;
		}

        if(allLogos != null)
        {
            allLogos.SetActive(true);
        }
        ScreenParent.SetActive(true);
        renderedAfterAppereance = false;
        if(isFadeInAndOutOfGameController)
        {
            gameObject.SetActive(true);
            OverlayZoomGraphic.SetActive(true);

            // otherwise, the mouse cursor could be grabbed while it is supposed to be disabled
            MainMenuController.Instance.DisableMouseDuringGame();
        }
        if(generalMenuBackground != null)
        {
            generalMenuBackground.SetActive(false);
        }

        animationTimePassed = 0f;
        // On a two-stage loading screen, a call while waiting for the loading animation starts the
        // second stage. Any other call starts the first stage and plays its placeholder sound
        // unless this is the main loading screen.
        if (isLoadingDescriptionScreen && !fadeEverythingInAtTheSameTimeAnyway)
        {
            if(animationState == AnimationState.waitingForLoadingAnimation)
            {
                animationState = AnimationState.onlyUpAndCircleAppearing;
            }
            else
            {
                animationState = AnimationState.onlyRightAppearing;
                if(!isMainLoadingScreen)
                {
                    AudioManager.Instance.LoadingStartButtonPlaceholder_ForDescriptionScreen_Appearing();
                }
            }
        }
        else
        {
            animationState = AnimationState.appearing;
        }

        takeAppearingStartPosition();
        if(gameController != null)
        {
            gameController.PauseScreenAppearing();
        }
		
		// Example: on a flagged platform appearOverTime(0) gives a 2-frame delay,
		// appearOverTime(5) keeps 5, and appearOverTime(-1) gives none.
		if(PlatformHelper.ShouldUseAdditionalMenuAnimationDelayToAvoidStuttering() && delayAnimaitonForXFrames == 0 && shouldDelayAnimationForAtLeastXFrames >= 0)
		{
			delayAnimaitonForXFrames = minimumAnimationDelayForMobileAndNX;
		}
    }


    public void disappearOverTime(MenuAnimationControllerUniversal successor, bool gameQuit, bool gameRestart)
    {
        disappearOverTime(successor, gameQuit, gameRestart, false);

    }

    /// <summary>
    /// Starts a disappearance toward successor. The pause-screen flags set here change the duration
    /// and which objects move until the matching completion clears them.
    /// </summary>
    public void disappearOverTime(MenuAnimationControllerUniversal successor, bool gameQuit, bool gameRestart, bool gotoOtherMenuWithinGameplay)
    {
		if(gamePauseScreenAnimationController)
		{
			// Any exit from a pause screen limits motion to the first moving object; only a
			// restart or quit also selects the longer duration.
			if(gotoOtherMenuWithinGameplay || gameRestart || gameQuit)
			{
				gamePauseScreenAnimationControllerIsTransitioningToAndFromOtherScreensDuringGameplay = true;
			}
			if(gameRestart || gameQuit)
			{
				gamePauseScreenAnimationControllerIsLeavingCurrentGame = true;
			}
		}
		
        if(onlyMoveInNoZoomIn)
        {
            // Same reparenting as the appear start pose, so the overlay slides out with the first
            // right-moving object.
            OverlayZoomGraphic.transform.parent = objectsMovingRight[0].transform;
            OverlayZoomGraphic.transform.localScale = overlayZoomGraphicStandardLocalScale;
            OverlayZoomGraphic.transform.localPosition = overlayZoomGraphicStandardLocalPosition;
        }

        AudioManager.Instance.MenuScreenDisappearAnimation(this);
		// Music returns to the foreground only when a pause screen simply closes back into the
		// game.
		if(gamePauseScreenAnimationController && !gameQuit && !isFirstCreditsScreen && !gotoOtherMenuWithinGameplay)
		{
			AudioManager.Instance.PutMusicInForegroundMode();
		}

        if (isFadeInAndOutOfGameController)
        {
            gameObject.SetActive(true);
            OverlayZoomGraphic.gameObject.SetActive(true);
        }

        // For these exits the overlay is moved back under this controller so its zoom-out scale
        // animation runs apart from the moving objects.
        if (gameQuit || gameRestart || (gotoOtherMenuWithinGameplay && gamePauseScreenAnimationController))
        {
            if(!isFadeInAndOutOfGameController)
            {
                OverlayZoomGraphic.transform.parent = transform;//attach, continue with normal yellow move to top right new place animation
            }
            gameQuitAnimation = true;
        }
        else
        {
            gameQuitAnimation = false;
        }

        animationTimePassed = 0f;
        animationState = AnimationState.disappearing;

        this.successor = successor;

        if(circleAvatar != null)
        {
            circleAvatar.stopMoving();
        }

        if(gamePauseScreenAnimationController && teachPlayerToPauseByTouch != null)
        {
            teachPlayerToPauseByTouch.HideMessageOverTime(true);
        }
		// The platform delay is added only when no delay is already counting down.
		if(PlatformHelper.ShouldUseAdditionalMenuAnimationDelayToAvoidStuttering() && delayAnimaitonForXFrames == 0)
		{
			delayAnimaitonForXFrames = minimumAnimationDelayForMobileAndNX;
		}
    }

    public void disappearOverTime(MenuAnimationControllerUniversal sucessor)
    {
        disappearOverTime(sucessor, false, false);
    }
	
	/// <summary>
	/// Frame countdown set by appear and disappear calls; while positive, the whole of Update,
	/// including every timer, is skipped.
	/// </summary>
	private int delayAnimaitonForXFrames;
    void Update()
    {
		// Returning here also pauses the loading wait timer and the first-menu wait.
		if(delayAnimaitonForXFrames > 0)
		{
			delayAnimaitonForXFrames--;
			return;
		}
		
        // When the loading wait runs out, appearOverTime is called with the state still waiting,
        // which switches to the second appear stage.
        if(isLoadingDescriptionScreen && animationState == AnimationState.waitingForLoadingAnimation)
        {
            waitedForLoadingAnimationTime += Time.deltaTime;

            if (waitedForLoadingAnimationTime > waitForLoadingAnimationDuration)
            {
                appearOverTime();
            }
        }

		// The first main menu screen holds its clock until the start wait has passed; after that
		// screen has fully appeared once, this branch is never taken again.
		if(isMainMenuFirstScreen && !mainMenuHasAppearedAtLeastOnce && waitTimeBeforeFirstAppearancePassed <= waitTimeBeforeFirstAppearanceDuration)
        {
			waitTimeBeforeFirstAppearancePassed += Time.deltaTime;
		}
		else
		{
			if (animationState != AnimationState.done)
			{
				// A fade controller freezes its clock while an advertisement is showing.
				if (!isFadeInAndOutOfGameController || !AdvertisementManager.GetInstance().IsShowingAdRightNow()) // freeze time while ad is playing (no slideshow needed when it's for ad anyway)
				{
					// Advances by GlobalData.getRealTimePassed, not Time.deltaTime.
					animationTimePassed += GlobalData.getRealTimePassed();
				}
			}
		}

        if (animationState == AnimationState.disappearing)
        {

            //come out of center / zoom / second animation start infos
            float animationTimePassedThroughFactor = gameQuitAnimation ? animationDurationDisappearTotal : animationDurationAppearTotal;
			if(gamePauseScreenAnimationControllerIsLeavingCurrentGame)
			{
				//in this case, we have a longer duration of the enlargement animation
				animationTimePassedThroughFactor = longerAnimationDurationDisappearTotal;
			}

            if (FadingBackground != null && !gameQuitAnimation)
            {
                if (INSTANTLYswitchToMaximumFadeAtEndWithoutTransition)
                {
                    Color32 colorTemp = (Color32)FadingBackground.GetFillColor1();
                    // Sets the alpha straight to the minimum unless it is already 0 or already the
                    // minimum, with no transition.
                    if (colorTemp.a != 0 && colorTemp.a != fadingBackgroundMinimumAlpha)
                    {
                        colorTemp.a = (byte)Mathf.Max(0f, fadingBackgroundMinimumAlpha);
                    }
                    FadingBackground.SetFillColor1(colorTemp);
                    FadingBackground.RefreshMesh(false, false, false);
                }
                else
                {
                    Color32 colorTemp = (Color32)FadingBackground.GetFillColor1();
                    colorTemp.a = (byte)Mathf.Max(0f, Mathf.Lerp(fadingBackgroundMaximumAlpha, fadingBackgroundMinimumAlpha, animationTimePassed / animationTimePassedThroughFactor));

                    if(reverseBackgroundFade)
                    {
                        // The reversed fade goes from minimum to maximum along fadingCurve; the
                        // normal fade lerps linearly from maximum to minimum.
                        colorTemp.a = (byte)Mathf.Max(0f, Mathf.Lerp(fadingBackgroundMinimumAlpha, fadingBackgroundMaximumAlpha, fadingCurve.Evaluate(animationTimePassed / animationTimePassedThroughFactor)));
                    }
                    else
                    {
                        colorTemp.a = (byte)Mathf.Max(0f, Mathf.Lerp(fadingBackgroundMaximumAlpha, fadingBackgroundMinimumAlpha, animationTimePassed / animationTimePassedThroughFactor));
                    }
                    FadingBackground.SetFillColor1(colorTemp);
                    FadingBackground.RefreshMesh(false, false, false);
                }
            }

            // Vector3.Lerp clamps t, so after the duration the scale holds at maximum; e.g. 0.25 s
            // into a 0.5 s exit the scale is halfway between standard and maximum.
            Vector3 localScaleTemp = Vector3.Lerp(overlayZoomGraphicStandardLocalScale, overlayZoomGraphicMaxLocalScale, animationTimePassed / animationTimePassedThroughFactor);
            if (OverlayZoomGraphic != null)
            {
                // Under onlyMoveInNoZoomIn the overlay scales only for quit-like exits; otherwise
                // it just rides the first right-moving object.
                if(!onlyMoveInNoZoomIn || gameQuitAnimation)
                {
                    OverlayZoomGraphic.transform.localScale = localScaleTemp;
                }
            }
            if(blackBorderForZoomGraphic != null)
            {
                blackBorderForZoomGraphic.transform.localScale = localScaleTemp;
            }

            if (isLoadingDescriptionScreen && !fadeEverythingInAtTheSameTimeAnyway)
            {
                onlyRightMovingObject.transform.localPosition = Vector3.Lerp(onlyRightMovingObjectStandardPosition, onlyRightMovingObjectMaxPosition, animationTimePassed / animationTimePassedThroughFactor);
                onlyUpMovingObject.transform.localPosition = Vector3.Lerp(onlyUpMovingObjectStandardPosition, onlyUpMovingObjectMaxPosition, animationTimePassed / animationTimePassedThroughFactor);
            }
            else
            {
                for (int i = 0; i < allMovingObjects.Count; i++)
                {
                    float finalAnimationTimePassedThroughFactor = animationTimePassedThroughFactor;
                    // Lets the sliding objects finish on their own duration while completion still
                    // waits for the full one.
                    if(onlyMoveInNoZoomIn && !gameQuitAnimation)
                    {
                        finalAnimationTimePassedThroughFactor = onlyPauseMoveRightDisappearContinueDuration;
                    }
                    allMovingObjects[i].transform.localPosition = Vector3.Lerp(allMovingObjectsStandardPositions[i], allMovingObjectsMaxPositions[i], animationTimePassed / finalAnimationTimePassedThroughFactor);

					if(gamePauseScreenAnimationControllerIsTransitioningToAndFromOtherScreensDuringGameplay)
					{
						break;
					}
                }
            }

            if(circleAvatar != null)
            {
                circleAvatar.adjustDistanceToCenter();
            }

            // Completion order: pause flags are cleared, prefs are saved and the game controller
            // is told, screens are hidden and the state is set to done. The hidden layout is then
            // applied, and MainMenuController is notified last, so this controller is fully reset
            // before the successor is handled.
            if (animationTimePassed > animationTimePassedThroughFactor)
            {
				// Both flags clear together only when leaving the game. After a menu switch within
				// gameplay the single-object flag stays set until this screen's next appearance
				// completes.
				if(gamePauseScreenAnimationControllerIsTransitioningToAndFromOtherScreensDuringGameplay && gamePauseScreenAnimationControllerIsLeavingCurrentGame)
				{
					gamePauseScreenAnimationControllerIsTransitioningToAndFromOtherScreensDuringGameplay = false;
					gamePauseScreenAnimationControllerIsLeavingCurrentGame = false;
				}

                if(shouldTriggerPlayerPrefsSaveUponCompletelyDisappearing)
                {
                    PlayerPrefsWrapper.TriggerSaveDuringMenuTransition();
                }

                if(gameController != null && !gameQuitAnimation)
                {
                    gameController.PauseScreenDisappearing();
                }
                ScreenParent.SetActive(false);
                if (isFadeInAndOutOfGameController)
                {
                    gameObject.SetActive(false);
                    OverlayZoomGraphic.gameObject.SetActive(false);
                }

                if(generalMenuBackground != null)
                {
                    generalMenuBackground.SetActive(true);
                }
                animationState = AnimationState.done;
                dissappearCompletely();
                MainMenuController.Instance.menuScreenDisappeared(this, successor);
            }

        }
        else if (animationState == AnimationState.appearing || (isLoadingDescriptionScreen && (animationState == AnimationState.onlyRightAppearing || animationState == AnimationState.onlyUpAndCircleAppearing)))
        {
            // The longer-duration choice is read once per frame and stays fixed until the flag is
            // cleared at the end of the appearance.
            bool currentlyUseLongerAnimationDurationAppear = useLongerAnimationDurationAppear;
            float animationTimePassedThroughFactor = currentlyUseLongerAnimationDurationAppear ? longerAnimationDurationAppearTotal : animationDurationAppearTotal;


            if (FadingBackground != null && !INSTANTLYswitchToMaximumFadeAtEndWithoutTransition)
            {
                Color32 colorTemp = (Color32)FadingBackground.GetFillColor1();
                // A forced normal appearance shows the background at full alpha from the first
                // frame.
                if (forceUseNormalAppearanceForInGameMenu)
                {
                    colorTemp.a = (byte)fadingBackgroundMaximumAlpha;
                }
                else
                {
                    if(reverseBackgroundFade)
                    {
                        // The reversed appear fade goes from maximum down to minimum along
                        // fadingCurve; the normal one lerps linearly from minimum up to maximum.
                        colorTemp.a = (byte)Mathf.Max(0f, Mathf.Lerp(fadingBackgroundMaximumAlpha, fadingBackgroundMinimumAlpha, fadingCurve.Evaluate(animationTimePassed / animationTimePassedThroughFactor)));
                    }
                    else
                    {
                        colorTemp.a = (byte)Mathf.Max(0f, Mathf.Lerp(fadingBackgroundMinimumAlpha, fadingBackgroundMaximumAlpha, animationTimePassed / animationTimePassedThroughFactor));
                    }
                }
                FadingBackground.SetFillColor1(colorTemp);
                FadingBackground.RefreshMesh(false, false, false);
            }

            // Shrinks from maximum to standard scale; during the first loading stage the overlay
            // scale is not updated.
            Vector3 localScaleTemp = Vector3.Lerp(overlayZoomGraphicMaxLocalScale, overlayZoomGraphicStandardLocalScale, animationTimePassed / animationTimePassedThroughFactor);
            if (animationState == AnimationState.appearing || animationState == AnimationState.onlyUpAndCircleAppearing)
            {
                if (OverlayZoomGraphic != null)
                {
                    // Under onlyMoveInNoZoomIn the overlay only zooms in when the normal in-game
                    // appearance is forced.
                    if(!onlyMoveInNoZoomIn || forceUseNormalAppearanceForInGameMenu)
                    {
                        OverlayZoomGraphic.transform.localScale = localScaleTemp;
                    }
                }
            }
            if (blackBorderForZoomGraphic != null)
            {
                blackBorderForZoomGraphic.transform.localScale = localScaleTemp;
            }
            // Each loading stage moves only its own object from the offset back to the resting
            // position.
            if (animationState == AnimationState.onlyRightAppearing)
            {
                onlyRightMovingObject.transform.localPosition = Vector3.Lerp(onlyRightMovingObjectMaxPosition, onlyRightMovingObjectStandardPosition, animationTimePassed / animationTimePassedThroughFactor);
            }
            else if (animationState == AnimationState.onlyUpAndCircleAppearing)
            {
                onlyUpMovingObject.transform.localPosition = Vector3.Lerp(onlyUpMovingObjectMaxPosition, onlyUpMovingObjectStandardPosition, animationTimePassed / animationTimePassedThroughFactor);
            }
            else
            {
                for (int i = 0; i < allMovingObjects.Count; i++)
                {
                    allMovingObjects[i].transform.localPosition = Vector3.Lerp(allMovingObjectsMaxPositions[i], allMovingObjectsStandardPositions[i], animationTimePassed / animationTimePassedThroughFactor);

					if(gamePauseScreenAnimationControllerIsTransitioningToAndFromOtherScreensDuringGameplay)
					{
						break;
					}
                }
            }

            if(circleAvatar != null)
            {
                circleAvatar.adjustDistanceToCenter();
            }

            if (animationTimePassed > animationTimePassedThroughFactor)
            {
                if (isLoadingDescriptionScreen && !fadeEverythingInAtTheSameTimeAnyway)
                {
                    // The first stage ends by starting the wait; the second stage starts only when
                    // the wait runs out in Update.
                    if (animationState == AnimationState.onlyRightAppearing)
                    {
                        animationState = AnimationState.waitingForLoadingAnimation;
                        waitedForLoadingAnimationTime = 0f;
                    }
                    else
                    {
                        // The second stage finishes one frame after passing its duration, like a
                        // normal appearance.
                        if (renderedAfterAppereance)
                        {
                            animationState = AnimationState.done;
                            if(!isMainLoadingScreen)
                            {
                                MainMenuController.Instance.menuScreenAppeared(this);
                            }
                            else
                            {
                                loadingScreenMenuController.menuScreenAppeared();
                            }
                        }
                    }
                }
                else
                {
                    // Completion is reached on the frame after the timer first passes the
                    // duration; see renderedAfterAppereance.
                    if (renderedAfterAppereance)
                    {
                        animationState = AnimationState.done;
                        MainMenuController.Instance.menuScreenAppeared(this);

                        // This branch reads FadingBackground without a null check, so a
                        // FadingBackground must be assigned whenever this option is set.
                        if (INSTANTLYswitchToMaximumFadeAtEndWithoutTransition)
                        {
                            Color32 colorTemp = (Color32)FadingBackground.GetFillColor1();
                            if (colorTemp.a != fadingBackgroundMaximumAlpha)
                            {
                                colorTemp.a = (byte)Mathf.Max(0f, fadingBackgroundMaximumAlpha);
                            }
                            FadingBackground.SetFillColor1(colorTemp);
                            FadingBackground.RefreshMesh(false, false, false);
                        }

                        // A quit-like exit leaves gameQuitAnimation set, and that stops this
                        // notification until a later disappearance clears it.
                        if (gameController != null && !gameQuitAnimation)
                        {
                            gameController.PauseScreenHasFullyAppeared();
                        }

						if(gamePauseScreenAnimationControllerIsTransitioningToAndFromOtherScreensDuringGameplay)
						{
							gamePauseScreenAnimationControllerIsTransitioningToAndFromOtherScreensDuringGameplay = false;
						}
                        forceUseNormalAppearanceForInGameMenu = false;

						if(isMainMenuFirstScreen)
						{
							mainMenuHasAppearedAtLeastOnce = true;
						}
                        // A fade controller is used only during its zoom, so it switches itself
                        // and its overlay off once fully shown.
                        if (isFadeInAndOutOfGameController)
                        {
                            gameObject.SetActive(false);
                            OverlayZoomGraphic.gameObject.SetActive(false);
                        }

                        if(circleAvatar != null)
                        {
                            circleAvatar.moveAgain();
                        }
                    }
                }
                // Marks the frame past the duration, which lets completion happen on the next
                // frame, and ends the one-shot longer duration.
                renderedAfterAppereance = true;
                useLongerAnimationDurationAppear = false;
            }
        }
        else if (animationState == AnimationState.done)
        {
            // Once idle, the circle avatar receives this controller's per-frame update.
            if(circleAvatar != null)
            {
                circleAvatar.UpdateCustom();
            }
        }
    }

    /// <summary>
    /// The circle avatar's physics-step update runs only while no animation is in progress.
    /// </summary>
    void FixedUpdate()
    {
        if(animationState == AnimationState.done)
        {
            if (circleAvatar != null)
            {
                circleAvatar.FixedUpdateCustom(false, true);
            }
        }
    }

    /// <summary>
    /// Called when loading has finished, to enable the loading description screen's start button.
    /// </summary>
    internal void gameOrMenuLoadingCompleted()
    {
        loadingDescriptionButton.activateStartButton();
    }

    /// <summary>
    /// Update animates only while the state is appearing, disappearing, or one of the two loading
    /// stages. In waitingForLoadingAnimation it counts toward the second stage, and in done it only
    /// drives the circle avatar.
    /// </summary>
    public enum AnimationState
    {
        appearing,
        disappearing,
        done,
        onlyRightAppearing,
        onlyUpAndCircleAppearing,
        waitingForLoadingAnimation
    }
}
