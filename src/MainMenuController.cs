/*
 * Runs the whole front end of the game, from the first screen through mode, map and player
 * selection to gameplay, pause, restart and quit. ButtonPressed and Update turn input into goto_
 * methods. Each goto_ method swaps the active FocusGuardianNormal and starts one screen's
 * disappear animation toward a successor. menuScreenDisappeared and menuScreenAppeared then finish
 * the switch: they start the next screen, load or reset the game, and activate the guardian. State
 * shared across these steps is gameMode, generalMode, gameRestartSheduled, selectedMap, the static
 * remap flag and whether pauseButton is active, which stands for "a game is running and can be
 * paused".
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// One instance is expected; Awake stores it in the static Instance. Most scene objects are wired
/// in the inspector and set up here through their CustomStart methods, in a fixed order, instead of
/// through their own Start methods.
/// </summary>
public class MainMenuController : MonoBehaviour{
	
	/// <summary>
	/// Combined with GeneralModeMenu in setupGameMode to pick GlobalData.GameMode; not every
	/// pairing has a mapping (Practice has no team modes, Play has no Tutorial).
	/// </summary>
	public enum GameModeMenu{Arena, Trails, Rain, Goal, ArenaTeam, TrailsTeam, Tutorial};
	public enum GeneralModeMenu{Practice, Play};
    /// <summary>
    /// DetermineScreen translates animation controllers into these values for the oneSwitchManager
    /// transition calls; Gameplay stands for the fade controller that wraps the running game.
    /// </summary>
    public enum MenuScreenType { FirstIntroScreen, Main, Options, ModeSelectPlay, ModeSelectPractice, MapSelect, PlayerSelect, LoadingDescription, Pause, Gameplay, RemoveAdsFromiOS, TutorialSpecialOffer, Unknown }
	/// <summary>
	/// none and noneBecauseTutorialEnded mean "return to the menu", randomMap and sameMap are
	/// restarts from the pause menu, and normal is a restart that picks a random map only when the
	/// map screen had random selected.
	/// </summary>
	enum GameRestartSheduled{none, randomMap, sameMap, normal, noneBecauseTutorialEnded};
	private GameModeMenu gameMode;
	/// <summary>
	/// Set by the Play, Practice and tutorial-offer buttons before any mode button is pressed, so
	/// setupGameMode always sees the branch the user came through.
	/// </summary>
	private GeneralModeMenu generalMode = GeneralModeMenu.Play;
	public GameModeMenu GameModeMenuPart{
		get{
			return gameMode;
		}
	}
	public GeneralModeMenu GeneralMode{
		get{
			return generalMode;
		}
	}
	
	
	/// <summary>
	/// Filled in Awake with every screen guardian plus those from optionMenuSelector, so each can
	/// be started and deactivated once before any screen is shown.
	/// </summary>
	private List<FocusGuardianNormal> focusGuardians = new List<FocusGuardianNormal>();
	
	//screens
	public GameObject PlayerSelectScreenParent;
	public GameObject OptionsScreenParent;
	public GameObject FirstScreenParent;
	public GameObject ModeSelectionScreenParent;
	public GameObject ModeSelectionTrainingScreenParent;
	public GameObject LevelSelectScreenParent;
	public GameObject DescriptionLoadingScreenParent;
	public GameObject GeneralOpticsParent;
	public GameObject GamePauseMainParent;

    public GameObject RemoveAdsOniOSScreenParent;
    public GameObject TutorialSpecialOfferScreenParent;


	//guardians
	public FocusGuardianNormal FirstScreenGuardian;
	public FocusGuardianNormal ModeSelectionGuardian;
	public FocusGuardianNormal ModeSelectionTrainingGuardian;
	public FocusGuardianNormal MapSelectionGuardian;
    public FocusGuardianNormal PlayerSelectionGuardian;
	public FocusGuardianNormal OptionsMainGuardian;
	public FocusGuardianNormal DescriptionLoadingGuardian;
	public FocusGuardianNormal GamePauseMainGuardian;

    public FocusGuardianNormal RemoveAdsOniOSGuardian;
    public FocusGuardianNormal TutorialSpecialOfferGuardian;

    /// <summary>
    /// The guardian of the screen that currently takes input. Transitions set it to null while the
    /// game runs or while a screen animates toward gameplay; code that reads it checks for null
    /// only in some places.
    /// </summary>
    public FocusGuardianNormal currentGuardian;
    
    public AudioManager audioManager;

    public OptionsMenuSelector optionMenuSelector;


	//animationControllers
	public MenuAnimationControllerUniversal firstMenuAnimationController;
	public MenuAnimationControllerUniversal modeSelectAnimationController;
	public MenuAnimationControllerUniversal modeSelectTrainingAnimationController;
	public MenuAnimationControllerUniversal mapSelectAnimationController;
	public MenuAnimationControllerUniversal playerSelectAnimationController;
	public MenuAnimationControllerUniversal optionsMainAnimationController;
	public MenuAnimationControllerUniversal descriptionLoadingAnimationController;
	public MenuAnimationControllerUniversal fadeInAndOutOfGameAnimationController;
	public MenuAnimationControllerUniversal GamePauseMainAnimationController;
    public MenuAnimationControllerUniversal RemoveAdsOniOSAnimationController;
    public MenuAnimationControllerUniversal TutorialSpecialOfferAnimationController;
	
	
	//gameobjects
	public PlayerSelectScreen playerSelector;

	public GameObject touchBorder;
	
	public MicroButtonManager microButtonManager;
	public NoTochscreenBackground noTouchscreenBackgroundManager;
	public MapManager mapManager;
	public GlobalVariablesSetter globalVariablesSetter;
	public MapPresenter mapPresenter;
	public OneSwitchManager oneSwitchManager;
	public InAppPurchaseManager inAppPurchaseManagerPrefab;
	public PlatformSimulator platformSimulator;
	public NXinputManager nxInputManager;
	public RewiredNonNXinputManager rewiredNonNXinputManager;
    public NXhelper nxHelper;
	
	
	//gemeobjects - functions - buttons
	public GamePauseController gamePauseController;
	
	public GameObject Main_Play_Button;
	public GameObject Main_Practice_Button;
	public GameObject Main_Options_Button;
	public GameObject Main_Quit_Button;
    public ButtonNormal Main_Quit_Button_Button;
    public GameObject Main_RemoveAdsButton;
    public ButtonNormal Main_RemoveAdsButton_Button;
    public GameObject BetweenRounds_RemoveAdsButton;
    public ButtonNormal BetweenRounds_RemoveAdsButton_Button;

	public GameObject Mode_Arena_Button;
	public GameObject Mode_Trails_Button;

    public GameObject Main_NX_manage_Controllers;
    public ButtonNormal Main_NX_manage_Controllers_Button;

	public GameObject Mode_Goal_Button;
	public GameObject Mode_Rain_Button;
	public GameObject Mode_ArenaTeam_Button;
	public GameObject Mode_TrailsTeam_Button;
	public GameObject Mode_Back_Button;
	
	public GameObject ModeTraining_Tutorial_Button;
	public GameObject ModeTraining_Arena_Button;
	public GameObject ModeTraining_Trails_Button;
	public GameObject ModeTraining_Rain_Button;
	public GameObject ModeTraining_Back_Button;

	public GameObject PlayerSelect_StartGame_Button;
	public GameObject PlayerSelect_Back_Button;

	public GameObject MapSelect_Back_Button;
	public GameObject MapSelect_Next_Button;
	public GameObject MapSelect_Modifier_Button;

    public GameObject DescripionLoading_Start_Button;

	public GameObject Options_Back_Button;

	public GameObject Options_Back_ButtonArena;
	public GameObject Options_Back_ButtonTrails;
	public GameObject Options_Back_ButtonRain;
	public GameObject Options_Back_ButtonGoal;

    public GameObject RemoveAdsOniOS_RemoveAds_Button;
    public GameObject RemoveAdsOniOS_RestorePurchase_Button;
    public GameObject RemoveAdsOniOS_Back_Button;

    public GameObject TutorialSpecialOffer_Tutorial_Button;
    public GameObject TutorialSpecialOffer_Play_Button;
    public GameObject TutorialSpecialOffer_Back_Button;



	public GameObject GamePause_Resume_Button;
	public GameObject GamePause_RestartSameMap_Button;
	public GameObject GamePause_RestartRandomMap_Button;
	public GameObject GamePause_RemapButtons_Button;
	public GameObject GamePause_Quit_Button;
	
	
	//misc
	public GameObject theWholeMenu;
	public GameObject PauseGui;//for the pause I use this and not the button...
	
	public ScoreBoard ScoreBoardVersus;
	public GameplayCamera gameplayCamera;
    public Camera cameraGameplay;
    /// <summary>
    /// Holds the gameplay camera's culling mask while the remap screen is shown over a paused game;
    /// it is only valid after ManipulateGameplayCamerasForRemapButtonMenu(true) has run.
    /// </summary>
    private int cameraGameplayNormalCullingMask;
    public Camera cameraGameplayTouchCullingMaskCopy;
    public Camera cameraMenuNotText;
    public Camera cameraScoreboard;
    public Camera cameraScoreboardNotText;
	public MenuBackgroundCamera menuBackgroundCamera;
    public PracticeScorePersistanceManager practiceScorePersistanceManager;
	
	public GameObject fadeInAndOutOfGameParent;

	
	public GameObject playerSelectStickVisualizerStart;
	public GameObject playerSelectStickVisualizerBack;
	/// <summary>
	/// Static copies of the two inspector objects, so the static
	/// LastUsedMenuMovementControllerInput setter can reach them; they are assigned in Awake, so
	/// that setter must not receive gamepad before Awake has run.
	/// </summary>
	private static GameObject playerSelectStickVisualizerStartStatic;
	private static GameObject playerSelectStickVisualizerBackStatic;

	public UniversalGameController universalGameController;
	public GameObject pauseButton;
	
	/// <summary>
	/// Built in Awake from the screen parents so all screens can be switched on together for
	/// initialization and off again afterwards.
	/// </summary>
	private List<GameObject> allScreens;
	private static MainMenuController mainMenuInstance;
	
	/// <summary>
	/// True from opening the remap screen in the pause menu until that screen has disappeared
	/// again; it makes the player select Back and Start buttons behave as a remap dialog instead of
	/// menu navigation.
	/// </summary>
	private static bool playerSelectRemapButtonsCalledFromInGameMenu = false;

	
	//Used to control the "real menu background", which is seen behind every other part of the menu.
	public MenuBackgroundRailGraphic menuBackgroundRailGraphic;
	
	/// <summary>
	/// Each list is walked once in Awake; null entries are skipped, and every other entry gets
	/// CustomStart followed by updateMeshes.
	/// </summary>
	public List<MenuBackgroundCircleVertexAdjustment> allMenuBackgroundCircles = new List<MenuBackgroundCircleVertexAdjustment>();
	public List<PreviewInkDroppletScale> allMenuInkDropplets = new List<PreviewInkDroppletScale>();
	public List<PreviewAvatarScale> allMenuPreviewAvatars = new List<PreviewAvatarScale>();
	public List<MenuGoalWall> allMenuGoalWalls = new List<MenuGoalWall>();
	public List<BackgroundCircleCutoff> allButtonCutoffs = new List<BackgroundCircleCutoff>();
	
	/// <summary>
	/// Kept between games so a same-map restart reuses it, and passed to getRandomMapIdentifier as
	/// the previous map when a random one is drawn.
	/// </summary>
	private string selectedMap;
	

	#region control method stuff
	
	public static readonly string SliderKey = "touchBorderWidthSliderPosition";
	
	/// <summary>
	/// Public field that bypasses the side effects of CurrentControlMethod; Update writes it
	/// directly when a touch appears, so switching to touch neither locks the cursor nor resets the
	/// mouse counters.
	/// </summary>
	public static ControlMethod currentControlMethod;
	private static bool gamepadUsedForMenuNavigationAtLeastOnce = false;
	/// <summary>
	/// Counts down once per Update on platforms that may have a mouse; while it is above zero,
	/// mouse movement is not checked. Any assignment through CurrentControlMethod sets it to 10.
	/// </summary>
	public static int changedAwayFromMouseLastFrame;
	/// <summary>
	/// -1 while another control method is active, reset to 0 on switching to mouse, then raised by
	/// one per Update up to 60; ButtonPressed reads it to drop presses made right after the switch.
	/// </summary>
	public static int mouseActiveSinceXFrames;
	/// <summary>
	/// Compared with Input.mousePosition each frame to detect movement, and refreshed every frame
	/// even while the countdown suppresses checks, so a still mouse never counts as moved once the
	/// countdown ends.
	/// </summary>
	public static Vector3 lastMousePosition;

	private static ControllerInputMethod lastUsedMenuMovementControllerInput= ControllerInputMethod.keyboard;
	public static ControllerInputMethod LastUsedMenuMovementControllerInput{
		get{
			return lastUsedMenuMovementControllerInput;
		}
		// The first gamepad value shows the player select stick visualizers that Awake hid on
		// platforms other than the editor or live NX. The static flag makes this happen once per
		// run, and the visualizers are never hidden again.
		set{
			lastUsedMenuMovementControllerInput = value;
			if(value == ControllerInputMethod.gamepad){
				if(!gamepadUsedForMenuNavigationAtLeastOnce){
					if(!PlatformHelper.IsEditorOrLiveNXPlatform()){
						playerSelectStickVisualizerStartStatic.SetActive(true);
						playerSelectStickVisualizerBackStatic.SetActive(true);
					}
					gamepadUsedForMenuNavigationAtLeastOnce = true;
				}
			}
		}
	}
	
	public static ControlMethod CurrentControlMethod{
		get{
			return currentControlMethod;
		}
		// Leaving mouse locks the cursor and sets the mouse frame counter to -1; entering mouse
		// unlocks it and sets the counter to 0. Either way the current mouse position becomes the
		// baseline and the ten-frame mouse check delay restarts.
		set{
			if(value != ControlMethod.mouse){
				MainMenuController.LockMouseCursor(true);
				MainMenuController.mouseActiveSinceXFrames = -1;
			} else {
				MainMenuController.LockMouseCursor(false);
				MainMenuController.mouseActiveSinceXFrames = 0;
			}
			currentControlMethod = value;
			MainMenuController.lastMousePosition = Input.mousePosition;
			MainMenuController.changedAwayFromMouseLastFrame = 10;
		}
	}
	
	/// <summary>
	/// True only when the control method is controller and the last menu movement came from a
	/// gamepad rather than the keyboard.
	/// </summary>
	public static bool DominantMenuInputIsCurrentlyGamepad(){
		return MainMenuController.currentControlMethod == ControlMethod.controller 
			&& MainMenuController.lastUsedMenuMovementControllerInput == ControllerInputMethod.gamepad;
	}
	
	public static MainMenuController Instance{
		get{
			return mainMenuInstance;
		}
	}
	
	
	#endregion
	
	#region ButtonPositioningControl
	
	/// <summary>
	/// Local y positions the three main menu buttons move to when the controller applet button is
	/// removed, closing the gap it leaves; they are applied once in
	/// ReorganizeWhichButtonsAreUsedOnPlatform.
	/// </summary>
	public float buttonPositionIfControllerAppletNotUsed_MainPlay = 72;
	public float buttonPositionIfControllerAppletNotUsed_MainPractice = -22; 
	public float buttonPositionIfControllerAppletNotUsed_MainOptions = -92;
	
	/// <summary>
	/// Each button here gets CustomLocalization again in setupAndLoadGameLevel, after setupGameMode
	/// has set the current GlobalData.GameMode.
	/// </summary>
	public List <ButtonNormal>  ButtonsToReTranslateAfterGameModeIsSetup = new List <ButtonNormal> ();
	
	#endregion
	
	
	
	/// <summary>
	/// The order matters. Input managers start first, then the purchase manager is ensured before
	/// ReorganizeWhichButtonsAreUsedOnPlatform queries it. Settings are restored before audio and
	/// global variables start. All screens are switched on while their parts initialize and are
	/// switched off at the end, and only then is the first screen shown.
	/// </summary>
	void Awake(){
		rewiredNonNXinputManager.CustomStart();
		nxInputManager.CustomStart();
		// Copies into statics before the visualizers are hidden, because the static setter later
		// needs them to show the visualizers again.
		playerSelectStickVisualizerBackStatic = playerSelectStickVisualizerBack;
		playerSelectStickVisualizerStartStatic = playerSelectStickVisualizerStart;
		if(!PlatformHelper.IsEditorOrLiveNXPlatform() && !gamepadUsedForMenuNavigationAtLeastOnce){
			playerSelectStickVisualizerBackStatic.SetActive(false);
			playerSelectStickVisualizerStartStatic.SetActive(false);
		}

		if(Application.isEditor){
			Application.runInBackground = true;
		}
		// A purchase manager is created from the prefab and initialized only if none exists yet,
		// so reopening the scene does not create a second one.
		if(InAppPurchaseManager.GetInstance() == null){
			GameObject newIAPManager = (GameObject) GameObject.Instantiate(inAppPurchaseManagerPrefab.gameObject);
			InAppPurchaseManager iapManager = newIAPManager.GetComponent< InAppPurchaseManager>();
			iapManager.Initialize();
		}



		platformSimulator.CustomStart();
		
		fadeInAndOutOfGameParent.SetActive(true);
		
		GlobalData.RestoreSavedSettings();
		
		
		audioManager.CustomStart();
		globalVariablesSetter.customStart();
		GlobalColors.initializeColorScores();
		mainMenuInstance = this;
		
		
		
		
		
		// Starts with the pause overlay hidden, no gameplay camera output and a white menu
		// background, since no game is running yet.
		this.PauseGui.SetActive(false);
		this.gameplayCamera.deactivateCamera();
		this.menuBackgroundCamera.clearBackgroundWhite();
		theWholeMenu.SetActive(true);
		
		// Runs after the purchase manager check above, because the no-quit branch asks
		// InAppPurchaseManager.GetInstance() whether ads can be removed.
		ReorganizeWhichButtonsAreUsedOnPlatform();
		
		
		for(int i=0; i < this.allMenuBackgroundCircles.Count; i++){
			if(this.allMenuBackgroundCircles[i] == null){
				continue;
			}
			this.allMenuBackgroundCircles[i].CustomStart();
			this.allMenuBackgroundCircles[i].updateMeshes();
		}
		for(int i=0; i < this.allMenuInkDropplets.Count; i++){
			if(this.allMenuInkDropplets[i] == null){
				continue;
			}
			this.allMenuInkDropplets[i].CustomStart();
			this.allMenuInkDropplets[i].updateMeshes();
		}
		for(int i=0; i < this.allMenuPreviewAvatars.Count; i++){
			if(this.allMenuPreviewAvatars[i] == null){
				continue;
			}
			this.allMenuPreviewAvatars[i].CustomStart();
			this.allMenuPreviewAvatars[i].updateMeshes();
		}
		for(int i=0; i < this.allMenuGoalWalls.Count; i++){
			if(this.allMenuGoalWalls[i] == null){
				continue;
			}
			this.allMenuGoalWalls[i].CustomStart();
			this.allMenuGoalWalls[i].updateMeshes();
		}
		for(int i=0; i < this.allButtonCutoffs.Count; i++){
			if(this.allButtonCutoffs[i] == null){
				continue;
			}
			this.allButtonCutoffs[i].CustomStart();
			this.allButtonCutoffs[i].updateMeshes();
		}
		
		
		// The order of this list does not matter to the code here; it is only used to switch every
		// screen on and off in a loop.
		this.allScreens = new List<GameObject>();
		this.allScreens.Add(PlayerSelectScreenParent);
		this.allScreens.Add(OptionsScreenParent);
		this.allScreens.Add(FirstScreenParent);
		this.allScreens.Add(ModeSelectionScreenParent);
		this.allScreens.Add(ModeSelectionTrainingScreenParent);
		this.allScreens.Add(LevelSelectScreenParent);
		this.allScreens.Add(DescriptionLoadingScreenParent);
		this.allScreens.Add(GamePauseMainParent);
        this.allScreens.Add(RemoveAdsOniOSScreenParent);
        this.allScreens.Add(TutorialSpecialOfferScreenParent);
		
		// Every screen is activated before guardians, animation controllers and other parts call
		// CustomStart, and all are deactivated again after the animation controllers start.
		for(int i=0; i < this.allScreens.Count; i++){
			this.allScreens[i].SetActive(true);
		}
		
		optionMenuSelector.CustomStart();
		
		
		this.focusGuardians.Add(FirstScreenGuardian);
		this.focusGuardians.Add(MapSelectionGuardian);
		this.focusGuardians.Add(ModeSelectionGuardian);
		this.focusGuardians.Add(ModeSelectionTrainingGuardian);
		this.focusGuardians.Add(PlayerSelectionGuardian);
		this.focusGuardians.Add(DescriptionLoadingGuardian);
		this.focusGuardians.Add(GamePauseMainGuardian);
        this.focusGuardians.Add(RemoveAdsOniOSGuardian);
        this.focusGuardians.Add(TutorialSpecialOfferGuardian);
		// The options screens supply their own guardians, so goto_Options_Menu can later pick one
		// of them as the current guardian.
		this.focusGuardians.AddRange(optionMenuSelector.getFocusGuardians());
		
		// Every guardian starts inactive; a guardian receives input only after
		// prepareForActivation and then activate, once its screen has appeared.
		for(int i=0; i < this.focusGuardians.Count; i++){
			this.focusGuardians[i].CustomStart();
			this.focusGuardians[i].deactivate();
		}
		
		
		
		Main_RemoveAdsButton_Button.CustomStart();
		BetweenRounds_RemoveAdsButton_Button.CustomStart();
		
		
		
		// The versus scoreboard is reset once here and kept hidden until a game shows it.
		ScoreBoardVersus.newGame();
		ScoreBoardVersus.gameObject.SetActive(false);



		this.microButtonManager.CustomStart();
		
		this.noTouchscreenBackgroundManager.CustomStart();
		this.noTouchscreenBackgroundManager.deactivate();
		
		gameplayCamera.gameObject.SetActive(true);
		gameplayCamera.ClearBackground();
		
		
		mapPresenter.CustomStart();
		mapManager.customStart();
		gamePauseController.CustomStart();
		practiceScorePersistanceManager.CustomStart();
		
		
		
		universalGameController.customStart();
		
		
		
		playerSelector.CustomStart();
		
		
		
	   
		
		firstMenuAnimationController.CustomStart();
		modeSelectAnimationController.CustomStart();
		modeSelectTrainingAnimationController.CustomStart();
		mapSelectAnimationController.CustomStart();
		fadeInAndOutOfGameAnimationController.CustomStart();
		optionsMainAnimationController.CustomStart();
		descriptionLoadingAnimationController.CustomStart();
		playerSelectAnimationController.CustomStart();
		GamePauseMainAnimationController.CustomStart();
        RemoveAdsOniOSAnimationController.CustomStart();
        TutorialSpecialOfferAnimationController.CustomStart();
		
		// The map manager stays off in the menu; setupAndLoadGameLevel turns it on when a level is
		// loaded.
		this.mapManager.gameObject.SetActive(false);
		for(int i=0; i < this.allScreens.Count; i++){
			this.allScreens[i].SetActive(false);
		}
		
		// Forces a language pass while the menu is fully set up, before any screen appears.
		LanguageDataController.ForceLanguageUpdate();
		
		// When a loading scene was used, the first screen is not shown here. It is shown by
		// menuScreenDisappeared once the animation controller flagged isMainLoadingScreen has
		// disappeared and the loading screen has been destroyed.
		if(!LoadingScreenMenuController.loadingSceneWasUsed){
			goto_StartScreen_Initially();
		}

	}
	


	/// <summary>
	/// Adjusts the main screen to the platform. On platforms with no quit, or when demo mode hides
	/// quit, the quit slot becomes a remove-ads button if ads can still be bought away; otherwise
	/// the quit button is deactivated. Without a controller applet, the manage-controllers button
	/// is removed and the other three buttons are moved down.
	/// </summary>
	private void ReorganizeWhichButtonsAreUsedOnPlatform(){
		
		if(PlatformHelper.PlatformHasNoQuit() || DemoMode.HideQuitButton()){
            if (InAppPurchaseManager.GetInstance().CouldRemoveAdsThroughPurchase() && !InAppPurchaseManager.GetInstance().GetRemoveAllAdsPurchased())
            {
                CreatePurchaseAddFreeButton();
            }
            else
            {
                Main_Quit_Button_Button.Deactivate_canNOTbeCalledOnTwoButtonsNextToEachOtherWithoutTesting();
            }
			
		}
		if(!PlatformHelper.PlatformUsesControllerApplet()){
			Main_NX_manage_Controllers_Button.Deactivate_canNOTbeCalledOnTwoButtonsNextToEachOtherWithoutTesting();
			
			// Vector3 is a value type, so each position is read, changed in y only and written
			// back; x and z keep their scene values.
			Vector3 buttonPosition = Main_Play_Button.transform.localPosition;
			buttonPosition.y = buttonPositionIfControllerAppletNotUsed_MainPlay;
			Main_Play_Button.transform.localPosition = buttonPosition;
			
			buttonPosition = Main_Practice_Button.transform.localPosition;
			buttonPosition.y = buttonPositionIfControllerAppletNotUsed_MainPractice;
			Main_Practice_Button.transform.localPosition = buttonPosition;

			buttonPosition = Main_Options_Button.transform.localPosition;
			buttonPosition.y = buttonPositionIfControllerAppletNotUsed_MainOptions;
			Main_Options_Button.transform.localPosition = buttonPosition;

		}
	}

    /// <summary>
    /// The guardian swaps one menu item for the other, so the remove-ads button takes the quit
    /// button's place in main screen navigation.
    /// </summary>
    private void CreatePurchaseAddFreeButton()
    {
        FirstScreenGuardian.ReplaceMenuItem(Main_Quit_Button_Button, Main_RemoveAdsButton_Button);
    }
	
	public static bool PlayerSelectRemapButtonsCalledFromInGameMenu(){
		return playerSelectRemapButtonsCalledFromInGameMenu;
	}
	
	/// <summary>
	/// Set by focus loss or application pause outside the editor, and consumed by the next Update,
	/// which presses the pause button only if a game is running.
	/// </summary>
	private bool shouldPauseNextFrameDueToFocusLoss = false;
	/// <summary>
	/// Only the first matching input in this chain is handled each frame. In order these are a
	/// pending focus-loss pause, Escape, the platform pause trigger, the platform menu pause
	/// button, Return (or Space before the first screen has appeared) and a new touch. Mouse status
	/// is updated every frame regardless.
	/// </summary>
	void Update () {
		if(shouldPauseNextFrameDueToFocusLoss){
			shouldPauseNextFrameDueToFocusLoss = false;
			if(pauseButton.activeSelf){
				ButtonPressed(pauseButton);
			}
		} else if(KeyboardUserStartInput()){
			bool byGamepad;
			if(PlatformHelper.IsEditorOrLiveNXPlatform()){
				byGamepad = nxInputManager.MenuAcceptanceButtonDown();
			} else {
				byGamepad = rewiredNonNXinputManager.MenuAcceptanceButtonDown();
			}
			startUserInputAction(byGamepad, false);
		} else  if(PlatformHelper.IsLiveNXPlatform() && NXinputManager.GetInstance().PauseMenuTriggerButtonDown()){
			startUserInputAction(true, true);
		} else  if(!PlatformHelper.IsLiveNXPlatform() && rewiredNonNXinputManager.MenuPauseButtonDown()){
			startUserInputAction(true, true);
		} else if(KeyboardUserAcceptInput()){
			acceptKeyboardUserInputAction();
		} else if((Input.touchCount > 0) && (MainMenuController.currentControlMethod != ControlMethod.touch)){
			MainMenuController.currentControlMethod = ControlMethod.touch;
		}
		
		UpdateMouseStatus();
	}
	
	/// <summary>
	/// On mouse-capable platforms, once the countdown has run out, mouse movement or a held left
	/// button switches the control method to mouse and tells the current guardian. When mouse is
	/// already active, the same input unlocks a locked cursor. Nothing is switched while no
	/// guardian is set, which is the case during gameplay.
	/// </summary>
	private void UpdateMouseStatus(){
		if(PlatformHelper.PlatformCouldHaveMouse()){
			if(MainMenuController.changedAwayFromMouseLastFrame > 0){
				MainMenuController.changedAwayFromMouseLastFrame--;
			} else {
				
				if(currentGuardian != null){
					// Vector3.Equals compares exactly, so any sub-pixel change of the mouse
					// position counts as movement.
					if((!Input.mousePosition.Equals(MainMenuController.lastMousePosition)) || Input.GetMouseButton(0)){
						if(MainMenuController.CurrentControlMethod != ControlMethod.mouse){
							MainMenuController.CurrentControlMethod = ControlMethod.mouse;
							if(currentGuardian != null){
								currentGuardian.InputChangedToMouse();
							}
						} else {
							if(Screen.lockCursor){
								MainMenuController.LockMouseCursor(false);
							}
						}
						if(currentGuardian != null){
							currentGuardian.mouseMoved();
						}
					} 
				}
			}
				
			MainMenuController.lastMousePosition = Input.mousePosition;
			// The counter stops at 60, so it cannot overflow however long the mouse stays in use.
			if(MainMenuController.currentControlMethod == ControlMethod.mouse && MainMenuController.mouseActiveSinceXFrames < 60){
				MainMenuController.mouseActiveSinceXFrames++;
			}
		}
	}


	/// <summary>
	/// Losing focus only schedules the pause, and the pause is skipped in the editor; Update
	/// decides next frame whether a game is running.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus){
		if(!focusStatus){
			if(!Application.isEditor){
				shouldPauseNextFrameDueToFocusLoss = true;
			}
		}
	}
	
	private void OnApplicationPause(bool pauseStatus){
		if(pauseStatus){
			if(!Application.isEditor){
				shouldPauseNextFrameDueToFocusLoss = true;
			}
		}
	}

	
	
	
	/// <summary>
	/// Central dispatcher that every menu button and the pause button report to. It compares the
	/// pressed object with each known button, changes generalMode or gameMode where needed and
	/// calls the matching goto_ transition. Afterwards it plays the normal button sound, the
	/// spinner sound, or none.
	/// </summary>
	public void ButtonPressed(GameObject pressedButton){
		
		// A left-click that is not a touch is ignored while mouse has been active for fewer than
		// two counted frames. For example, the first Update after switching to mouse leaves
		// mouseActiveSinceXFrames at 1, so a button hit by that same click does nothing.
		if(Input.GetMouseButton(0) && UICamera.currentTouchID < 0){
			if(currentControlMethod == ControlMethod.controller || currentControlMethod == ControlMethod.mouse){ 
				if(mouseActiveSinceXFrames < 2){
					return;
				}
			}
		}
		bool sound = false;
		bool spinnerSound = false;
		
		
		// Presses on the map presenter are routed here too, but they play no sound and match no
		// branch below.
		if(pressedButton != this.mapPresenter.gameObject){
			sound = true;
		}


		if(pressedButton == Main_Options_Button){
			goto_Options_Menu(false);
		} else if(pressedButton == MapSelect_Modifier_Button){
			goto_Options_Menu(true);
		
		
		} else if(pressedButton == Main_Play_Button) {
            // First-time players are offered the tutorial before play modes; once any play game or
            // the tutorial has been finished, Play goes straight to mode selection.
            if (TutorialSpecialOfferScreenStillNeedsToBeShown())
            {
                goto_TutorialSpecialOffer_From_FirstScreen();
            }
            else
            {
                generalMode = GeneralModeMenu.Play;
                goto_ModeSelection_From_FirstScreen();
            }
		} else if (pressedButton == TutorialSpecialOffer_Play_Button)
        {
            generalMode = GeneralModeMenu.Play;
            goto_ModeSelection_From_TutorialSpecialOffer();
        } else if (pressedButton == TutorialSpecialOffer_Tutorial_Button)
        {
            generalMode = GeneralModeMenu.Practice;
            SetupForEnteringTutorialPlayerSelectMenu();
            goto_PlayerSelect_From_TutorialSpecialOffer();
        } else if (pressedButton == TutorialSpecialOffer_Back_Button)
        {
            goto_StartScreen_From_TutorialSpecialOffer();
        } else if (pressedButton == Main_Practice_Button){
			generalMode = GeneralModeMenu.Practice;
			goto_ModeTrainingSelection_From_FirstScreen();
            
            
        } else if(pressedButton == Main_NX_manage_Controllers){
            NXinputManager.GetInstance().callControllerApplet();
		} else if(pressedButton == Mode_Arena_Button){
			
			gameMode = GameModeMenu.Arena;
			setupGameMode();
			goto_MapSelect_From_ModeSelection();
			
			
			
		
		} else if(pressedButton == Mode_Trails_Button){
			
			gameMode = GameModeMenu.Trails;
			setupGameMode();
			goto_MapSelect_From_ModeSelection();
			
			
			
			
		} else if(pressedButton == Mode_ArenaTeam_Button){
			// Team modes are only entered when the game is not ad supported. Otherwise the press
			// leads to the iOS remove-ads screen on iOS, or starts the remove-ads purchase
			// elsewhere, and no mode is chosen.
			if(AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported()){
				if(PlatformHelper.IsIOSPlattform()){
                    goto_RemoveAdsFromiOS_From_ModeSelection();
				} else {
					InAppPurchaseManager.GetInstance().BuyRemoveAllAds();
				}
			} else {
				gameMode = GameModeMenu.ArenaTeam;
				setupGameMode();
				goto_MapSelect_From_ModeSelection();
			}			
			
		} else if(pressedButton == Mode_TrailsTeam_Button){
			if(AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported()){
				if(PlatformHelper.IsIOSPlattform()){
					goto_RemoveAdsFromiOS_From_ModeSelection();
				} else {
					InAppPurchaseManager.GetInstance().BuyRemoveAllAds();
				}
			} else {
				gameMode = GameModeMenu.TrailsTeam;
				setupGameMode();
				goto_MapSelect_From_ModeSelection();
			}			
			
		} else if(pressedButton == Mode_Rain_Button){
			gameMode = GameModeMenu.Rain;
			setupGameMode();
			goto_MapSelect_From_ModeSelection();
		} else if(pressedButton == Mode_Goal_Button){
			gameMode = GameModeMenu.Goal;
			setupGameMode();
			goto_MapSelect_From_ModeSelection();
		} else if(pressedButton == ModeTraining_Tutorial_Button){
			SetupForEnteringTutorialPlayerSelectMenu();
			goto_PlayerSelect_From_ModeSelection();
		} else if(pressedButton == ModeTraining_Arena_Button){
			gameMode = GameModeMenu.Arena;
			setupGameMode();
			goto_MapSelect_From_ModeSelectionTraining();
		} else if(pressedButton == ModeTraining_Trails_Button){
			gameMode = GameModeMenu.Trails;
			setupGameMode();
			goto_MapSelect_From_ModeSelectionTraining();
		} else if(pressedButton == ModeTraining_Rain_Button){
			gameMode = GameModeMenu.Rain;
			setupGameMode();
			goto_MapSelect_From_ModeSelectionTraining();
		
		} else if (pressedButton == PlayerSelect_Back_Button) {
			// In remap mode, Back only restores the button mappings and leaves the screen open.
			// The tutorial returns to the first screen because it skipped map selection, and every
			// other mode goes back to map selection.
			if(playerSelectRemapButtonsCalledFromInGameMenu){
				playerSelector.RestorePriorButtonMappings();
			} else if(this.gameMode == GameModeMenu.Tutorial){
				goto_StartScreen_From_PlayerSelection();
			} else {
				goto_MapSelect_From_PlayerSelection();
			}
			
			
		
		
		} else if (pressedButton == Options_Back_Button) {
			SaveOptions();
			goto_StartScreen_From_Options();
		
		
		
		
			
		} else if (pressedButton == Options_Back_ButtonArena) {
			goto_MapSelect_From_Options();
		} else if (pressedButton == Options_Back_ButtonTrails) {
			goto_MapSelect_From_Options();
		} else if (pressedButton == Options_Back_ButtonRain) {
			goto_MapSelect_From_Options();
		} else if (pressedButton == Options_Back_ButtonGoal) {
			goto_MapSelect_From_Options();
			
			
		
		
		
		} else if (pressedButton == Mode_Back_Button) {
			goto_StartScreen_From_ModeSelection();
		} else if (pressedButton == ModeTraining_Back_Button) {
			goto_StartScreen_From_ModeTrainingSelection();
		
		
		} else if (pressedButton == PlayerSelect_StartGame_Button) {
			// In remap mode, Start returns to the pause menu; otherwise it locks the screen
			// orientation and moves on to the loading and description screen.
			if(playerSelectRemapButtonsCalledFromInGameMenu){
				goto_GamePauseMain_From_PlayerSelectRemapButtons();
			} else {
				setScreenOrientationChangeAllowed(false);
				goto_LoadingDescriptionScreen_From_PlayerSelection();
			}
		} else if (pressedButton == DescripionLoading_Start_Button) {
			if(Time.frameCount > this.frameOfLastLevelLoadingFininsh + 2){ //90% sure two frames delay are necessary - code can break otherwise
                goto_Game_From_DescriptonLoading();
			} else {
				// A press within two frames of the level load finishing is dropped silently, so no
				// sound plays for it.
				sound = false;
			}
		
		
		} else if(pressedButton == GamePause_Quit_Button){
			// Quitting returns to the first screen from the tutorial, and otherwise to the mode
			// screen of the general mode the game was started from.
			if(GlobalData.GameModeIsTutorialMode()){
                goto_StartScreen_From_TutorialPauseMenu();
            } else if(generalMode == GeneralModeMenu.Play){
				goto_ModeSelection_From_GamePauseMain();
			} else {
				goto_ModeTrainingSelection_From_GamePauseMain();
			}
        } else if (pressedButton == Main_RemoveAdsButton)
        {
            // Nothing happens once the purchase was made. The iOS screen with its restore option
            // is also used when the platform simulator pretends to be iOS.
            if (!InAppPurchaseManager.GetInstance().GetRemoveAllAdsPurchased())
            {
                if (PlatformSimulator.getInstance().pretendToBeiOS || PlatformHelper.IsIOSPlattform())
                {
                    goto_RemoveAdsFromiOS_From_FirstScreen();
                }
                else
                {
                    InAppPurchaseManager.GetInstance().BuyRemoveAllAds();
                }
            }
        } else if(pressedButton == RemoveAdsOniOS_RemoveAds_Button){
			InAppPurchaseManager.GetInstance().BuyRemoveAllAds();
		} else if(pressedButton == RemoveAdsOniOS_RestorePurchase_Button){
            InAppPurchaseManager.GetInstance().RestorePurchases();
		} else if(pressedButton == RemoveAdsOniOS_Back_Button){
			goto_StartScreen_From_RemoveAdsFromiOS();
		

        } else if (pressedButton == BetweenRounds_RemoveAdsButton)
        {
            if (!InAppPurchaseManager.GetInstance().GetRemoveAllAdsPurchased())
            {
                InAppPurchaseManager.GetInstance().BuyRemoveAllAds();
            }
        } else if(pressedButton == GamePause_RestartSameMap_Button){
            
			
			setScreenOrientationChangeAllowed(false);
			goto_GameRestartSameMap_From_GamePauseMain();
			
			
		} else if(pressedButton == GamePause_RestartRandomMap_Button){
			setScreenOrientationChangeAllowed(false);
			if(GlobalData.GameModeIsTutorialMode()){
				//random map is not supported for tutorial mode
				universalGameController.SheduleTutorialRestart();
				goto_GameRestartSameMap_From_GamePauseMain();
			} else {
				goto_GameRestartRandomMap_From_GamePauseMain();
			}
			
			
		} else if(pressedButton == GamePause_RemapButtons_Button){
			goto_PlayerSelectButtonRemap_From_GamePauseMain();
		} else if(pressedButton == GamePause_Resume_Button){
			setScreenOrientationChangeAllowed(false);
			goto_Game_From_GamePauseMain();
			
			
			
		
		
		
		
		} else if (pressedButton == MapSelect_Next_Button) {
			setScreenOrientationChangeAllowed(false);
			goto_PlayerSelect_From_MapSelect();
			
		} else if (pressedButton == MapSelect_Back_Button) {
			goto_ModeSelection_From_MapSelection();
			
		
		
		
		
		} else if (pressedButton == Main_Quit_Button) {
			// On Android, iPhone and WP8 players the quit button only logs and does not close the
			// application.
			Debug.Log("quit1");
			if(Application.platform != RuntimePlatform.Android
			   && Application.platform != RuntimePlatform.IPhonePlayer
			   && Application.platform != RuntimePlatform.WP8Player){
				Debug.Log("quit2");
				Application.Quit();
			}
			
		} 
		
		else if(pressedButton == pauseButton){
			// With a mouse click on the pause button, a locked cursor is first only unlocked, with
			// the spinner sound and no pause; the next click pauses. Any other kind of press
			// pauses at once.
			if(PlatformHelper.primaryMouseButtonPressed()){
				if(Screen.lockCursor){
					sound = false;
					spinnerSound = true;
					MainMenuController.LockMouseCursor(false);
				} else {
					goto_GamePauseMain_From_Game();
				}
			} else {
				goto_GamePauseMain_From_Game();
			}
		}
		
		
		
		// Exactly one of the two sounds, or none, plays for each press that was not rejected at
		// the start of the method.
		if(sound){
			AudioManager.Instance.ButtonActivated(pressedButton);
		} else if(spinnerSound){
			AudioManager.Instance.SpinnerButtonActivated();
		}
		
	}
	
	



	/// <summary>
	/// Shared by both tutorial entry buttons: gameMode becomes Tutorial, GlobalData.GameMode
	/// follows when generalMode is Practice, and the tutorial controls phase is set before player
	/// selection appears.
	/// </summary>
	private void SetupForEnteringTutorialPlayerSelectMenu()
    {
        gameMode = GameModeMenu.Tutorial;
        setupGameMode();
        universalGameController.SetTutorialControlsPhase(UniversalGameController.TutorialControlsPhase.automaticVictoryOnlyMoveForward);
    }


    /// <summary>
    /// Pauses right away instead of waiting a frame, and clears any pending focus-loss pause so the
    /// pause menu is not requested twice.
    /// </summary>
    public void PauseGameIfPossible()
    {
        if (pauseButton.activeSelf)
        {
            shouldPauseNextFrameDueToFocusLoss = false;
            goto_GamePauseMain_From_Game();
        }
    }

    public bool GameCouldBePaused()
    {
        return pauseButton.activeSelf;
    }

    /// <summary>
    /// True only while the saved data shows neither a finished play mode game nor a finished
    /// tutorial.
    /// </summary>
    private bool TutorialSpecialOfferScreenStillNeedsToBeShown()
    {
        return !GlobalData.SomePlayModeGameWasFinishedOnceInThePast() && !GlobalData.TutorialWasFinishedOnceInThePast();
    }
	
	
	
	/// <summary>
	/// Unlike LastUsedMenuMovementControllerInput, this setter writes the same field without
	/// showing the stick visualizers on the first gamepad use.
	/// </summary>
	public static ControllerInputMethod LastUsedControllerInputMethod{
		get{
			return MainMenuController.lastUsedMenuMovementControllerInput;
		}
		set{
			MainMenuController.lastUsedMenuMovementControllerInput = value;
		}
	}
	
    
    private static ScreenOrientation lastAutomaticallyChosenScreenOrientation;
	/// <summary>
	/// Does nothing on iOS. Allowing change turns on landscape-only autorotation; disallowing
	/// change reads Screen.orientation into the static field and assigns it back. Menu screens
	/// allow change when they appear, and the paths that lead into gameplay or player selection
	/// disallow it.
	/// </summary>
	public static void setScreenOrientationChangeAllowed(bool isAllowed){
		if(PlatformHelper.IsIOSPlattform()){
			//screen rotation is handled differently on iOS
			return;
		}
		if(isAllowed){
			
			Screen.autorotateToPortrait = false; 
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			
			Screen.orientation = ScreenOrientation.AutoRotation;
		} else {
			lastAutomaticallyChosenScreenOrientation = Screen.orientation;
			Screen.orientation = lastAutomaticallyChosenScreenOrientation;
		}
	}
	
	
	/// <summary>
	/// Tears down a finished game and shows the menu root again, then chooses the guardian for the
	/// screen that menuScreenDisappeared is about to show. These conditions (tutorial, then Play,
	/// then practice) must stay in step with that caller's choice of animation controller.
	/// </summary>
	private void resetAfterGameEnded(){
		
		gameplayCamera.ClearBackground();
		
		
		ScoreBoardVersus.gameObject.SetActive(false);
		
		
		// Game objects are deactivated before unused assets are unloaded, so objects still in use
		// are not kept alive by the game.
		GlobalPrefabManager.deactivateAllGameObjects();
		
		Resources.UnloadUnusedAssets ();
		
		universalGameController.quitGame();
		
		ScoreBoardVersus.gameObject.SetActive(false);
		
		mapManager.disableAllMaps();
		mapManager.gameObject.SetActive(false);
		
		theWholeMenu.SetActive(true);
		
		microButtonManager.restoreButtonsAndRestoreSizeForMenu();
		microButtonManager.gameObject.SetActive(false); 
		if(GlobalData.GameModeIsTutorialMode()){
            currentGuardian = FirstScreenGuardian;
        } else if(generalMode == GeneralModeMenu.Play){
			currentGuardian = ModeSelectionGuardian;
		} else {
			currentGuardian = ModeSelectionTrainingGuardian;
		}
		
		
		
		currentGuardian.prepareForActivation();
	}
	
	private void SaveOptions(){
		GlobalData.SaveSettings();
	}
	
	/// <summary>
	/// Shows the first screen at startup, either from Awake or after the loading screen has
	/// disappeared, and tells audio that menu loading is done.
	/// </summary>
	public void goto_StartScreen_Initially(){
		AudioManager.Instance.FinishedInitialMenuLoading();
		FirstScreenParent.SetActive(true);
		currentGuardian = FirstScreenGuardian;
		currentGuardian.prepareForActivation();
		firstMenuAnimationController.appearOverTime();
	}
	

    /// <summary>
    /// Called from the tutorial's end sequence while gameplay is shown. It sets
    /// noneBecauseTutorialEnded so that, when the fade controller disappears, menuScreenDisappeared
    /// resets the game and shows the first screen with the longer appear time.
    /// </summary>
    public void goto_StartScreen_From_TutorialEndSequence(){
		AudioManager.Instance.UserRequestedGameQuit_LeaveGame();
        
		pauseButton.SetActive(false);
		if(currentGuardian != null){
			currentGuardian.deactivate();
			currentGuardian = null;
		}
		//when the tutorial is finished we somehow need the same behaviour as with and actual "Game restart" - with many gameobjects getting deactivated and stuff - right?
		gameRestartSheduled = GameRestartSheduled.noneBecauseTutorialEnded;
		FirstScreenParent.SetActive(true);
		fadeInAndOutOfGameAnimationController.disappearOverTime(firstMenuAnimationController, true, false);
    }

    public void goto_StartScreen_From_TutorialPauseMenu()
    {
        pauseButton.SetActive(false);
        AudioManager.Instance.UserRequestedGameQuit_LeaveGame();
        if (currentGuardian != null)
        {
            currentGuardian.deactivate();
            currentGuardian = null;
        }
        //when the tutorial is finished we somehow need the same behaviour as with and actual "Game restart" - with many gameobjects getting deactivated and stuff - right?
        gameRestartSheduled = GameRestartSheduled.noneBecauseTutorialEnded;
        FirstScreenParent.SetActive(true);
        GamePauseMainAnimationController.disappearOverTime(firstMenuAnimationController, true, false);
    }

    /// <summary>
    /// Same restart path as goto_GameRestart_From_GameCountdown: the fade controller disappears and
    /// restartGame loads the next game. The modeSelect successor is ignored in that branch.
    /// </summary>
    public void goto_TutorialNextStage_From_TutorialStageCompleted(){

		pauseButton.SetActive(false);
		if(currentGuardian != null){
			currentGuardian.deactivate();
		}
		currentGuardian = null;
		gameRestartSheduled = GameRestartSheduled.normal; //important - to be treatet as windows quickly changing
		fadeInAndOutOfGameAnimationController.disappearOverTime(modeSelectAnimationController, false, true);
		
		AudioManager.Instance.GameRestart_LeaveLastGame();
    }
	
	
	
	#region MenuTransitionFunctions
	
	
	
	
	/*
	 * 
	 * "Before going away" functions that need extra care:
	 * 
	 */
	
	
	#region Respond to "Animation controller special signal of having disappeared"
	
	private MenuScreenType DetermineScreen(MenuAnimationControllerUniversal animationController){
		// Maps each known animation controller to its screen type, checked by reference in a fixed
		// order. An unknown controller returns Unknown and logs an error unless its name is the
		// one excluded below.
		if(animationController == firstMenuAnimationController){
			return MenuScreenType.Main;
		} else if(animationController == modeSelectAnimationController){
			return MenuScreenType.ModeSelectPlay;
		} else if(animationController == modeSelectTrainingAnimationController){
			return MenuScreenType.ModeSelectPractice;
		} else if(animationController == mapSelectAnimationController){
			return MenuScreenType.MapSelect;
		} else if(animationController == playerSelectAnimationController){
			return MenuScreenType.PlayerSelect;
		} else if(animationController == optionsMainAnimationController){
			return MenuScreenType.Options;
		} else if(animationController == descriptionLoadingAnimationController){
			return MenuScreenType.LoadingDescription;
		} else if(animationController == fadeInAndOutOfGameAnimationController){
			return MenuScreenType.Gameplay;
		} else if(animationController == GamePauseMainAnimationController){
			return MenuScreenType.Pause;
		} else if(animationController == RemoveAdsOniOSAnimationController){
			return MenuScreenType.RemoveAdsFromiOS;
        } else if (animationController == TutorialSpecialOfferAnimationController){
            return MenuScreenType.TutorialSpecialOffer;
        } else {
            if(!animationController.name.Equals("AnimationControllerDescriptionLoading")){
				Debug.LogError("unknown menu type: "+animationController.name);
			}
		}
		return MenuScreenType.Unknown;
	}
	
	/// <summary>
	/// Runs halfway through each transition. An ad may be started only when the new screen is
	/// gameplay, ads were not ruled out by the caller and the mode is not the tutorial. Both screen
	/// types are then passed to oneSwitchManager.
	/// </summary>
	private void MenuTransitionMiddle(MenuAnimationControllerUniversal oldMenu, MenuAnimationControllerUniversal newMenu, bool adsCouldBeShown){
		if(newMenu == fadeInAndOutOfGameAnimationController && adsCouldBeShown && !GlobalData.GameModeIsTutorialMode()){
			StartCoroutine(AdvertisementManager.GetInstance().TryToShowAd());
		}
		
		MenuScreenType oldMenuType = DetermineScreen(oldMenu);
		MenuScreenType newMenuType = DetermineScreen(newMenu);
		
		oneSwitchManager.MenuTransitionMiddle(oldMenuType, newMenuType);
	}
	
	/// <summary>
	/// Runs after a screen has fully appeared, through menuScreenAppeared, and informs
	/// oneSwitchManager of the new screen type.
	/// </summary>
	private void MenuTransitionEnd(MenuAnimationControllerUniversal newMenu){
		MenuScreenType newMenuType = DetermineScreen(newMenu);
		
		oneSwitchManager.MenuTransitionEnd(newMenuType);
	}
	
	
	
	/// <summary>
	/// Receives the screen that finished disappearing together with the successor given to its
	/// disappearOverTime call. It decides which screen really comes next, and for the pause and
	/// fade controllers the successor can be replaced by a game restart. It then ends with
	/// MenuTransitionMiddle for the screens it settled on.
	/// </summary>
	public void menuScreenDisappeared(MenuAnimationControllerUniversal whatDisappeared, MenuAnimationControllerUniversal successor){
		
		MenuAnimationControllerUniversal oldMenu;
		MenuAnimationControllerUniversal newMenu;
		bool adsCouldBeShown = true;
		int startOnThisTime = 0;
		// Used only as the argument to appearOverTime for the screens started from the pause
		// branch and the tutorial-ended branch.
		if(PlatformHelper.ShouldUseAdditionalMenuAnimationDelayToAvoidStuttering()){
			startOnThisTime = 2; //stuttering workaround
		}
		
		
		if(whatDisappeared == firstMenuAnimationController){
			oneSwitchManager.MainMenuLeft();
		}
		

		
		// A loading screen is independent of the branches below; after it, the first screen is
		// shown and the loading screen parent is destroyed.
		if(whatDisappeared.isMainLoadingScreen){
			Destroy(LoadingScreenMenuController.instance.LoadingScreenParent);
			goto_StartScreen_Initially();
		}


		// Leaving the remap screen back to the pause menu. The micro buttons are prepared for the
		// game again, and the gameplay camera clears its background only when big buttons are
		// used; without them the no-touchscreen background is shown instead. The gameplay cameras
		// are then restored and the menu root is hidden before the pause screen appears.
		if(whatDisappeared == playerSelectAnimationController && PlayerSelectRemapButtonsCalledFromInGameMenu()){
			microButtonManager.setupWhetherBigButtonsInUse();
			microButtonManager.gameObject.SetActive(true);
			microButtonManager.PrepareForGame();
			if(this.microButtonManager.anyBigButtonsInUse()){
				this.gameplayCamera.ClearBackground();
			} else {
				this.gameplayCamera.DoNotClearBackground();
			}
			if(!this.microButtonManager.anyBigButtonsInUse()){
				this.noTouchscreenBackgroundManager.activate();
				this.noTouchscreenBackgroundManager.InitializeForNewGame();
			} else {
				this.noTouchscreenBackgroundManager.deactivate();
			}
		
			oldMenu = whatDisappeared;
			newMenu = successor;
			
			// Cleared here and not on button press, so the remap behaviour of Back and Start stays
			// in force until the screen is gone.
			playerSelectRemapButtonsCalledFromInGameMenu = false;
			ManipulateGameplayCamerasForRemapButtonMenu(false);
			theWholeMenu.SetActive(false);
			
			successor.appearOverTime(true);
		
			
		
		} else if(whatDisappeared == firstMenuAnimationController || whatDisappeared == modeSelectAnimationController || whatDisappeared == modeSelectTrainingAnimationController 
			|| whatDisappeared == mapSelectAnimationController || whatDisappeared == optionsMainAnimationController ||  whatDisappeared == playerSelectAnimationController
            || whatDisappeared == RemoveAdsOniOSAnimationController || whatDisappeared == TutorialSpecialOfferAnimationController){
			// Plain menu-to-menu changes. Entering player select turns on the micro buttons and
			// the gameplay camera and stops the menu background camera from clearing; entering the
			// loading screen changes no camera; any other target turns the gameplay camera off.
			oldMenu = whatDisappeared;
			newMenu = successor;
			
			if(successor == playerSelectAnimationController){
				microButtonManager.gameObject.SetActive(true);
				gameplayCamera.activateCamera();
				menuBackgroundCamera.doNotClear();
			} else if(successor == descriptionLoadingAnimationController){
				//nothing should happen - already initialized in this step.
			} else {
				gameplayCamera.deactivateCamera();
			}
			
			// The white menu background is restored whenever player selection is left, whichever
			// screen comes next.
			if(whatDisappeared == playerSelectAnimationController){
				menuBackgroundCamera.clearBackgroundWhite();
			}
			
			
			
			
			
			successor.appearOverTime();
			
		} else if(whatDisappeared == descriptionLoadingAnimationController){
			oldMenu = whatDisappeared;
			newMenu = successor;
			
				// Leaving the loading screen for the fade controller starts the actual game:
				// audio, startGame, the fade appearing and the menu root hidden.
				if(successor == fadeInAndOutOfGameAnimationController){
					AudioManager.Instance.UserRequestedGameStart_GameAppearing();
					universalGameController.startGame();
					fadeInAndOutOfGameAnimationController.appearOverTime(-1);
					theWholeMenu.SetActive(false);
				} else {
					successor.appearOverTime();
				}
			

		} else if(whatDisappeared == GamePauseMainAnimationController){
			
			
			// Pause to remap: the menu root returns over the paused game with adjusted cameras,
			// and the player selection guardian is set and prepared here, before the screen
			// appears.
			if(successor == playerSelectAnimationController){
				oldMenu = whatDisappeared;
				newMenu = successor;

				ManipulateGameplayCamerasForRemapButtonMenu(true);
				
				microButtonManager.restoreButtonsAndRestoreSizeForMenu();  //setup so that symbols are drawn
				microButtonManager.gameObject.SetActive(true);
				microButtonManager.resetPressedState();
				noTouchscreenBackgroundManager.deactivate();
				
				theWholeMenu.SetActive(true);

                currentGuardian = PlayerSelectionGuardian;
				currentGuardian.prepareForActivation();
				playerSelectAnimationController.appearOverTime(startOnThisTime);
			} else if(successor == modeSelectAnimationController || successor == modeSelectTrainingAnimationController || successor == firstMenuAnimationController){
				// Quit to the menu. The screen shown depends on tutorial mode and generalMode, not
				// on the successor passed in. For example, quitting a practice game passes
				// modeSelectAnimationController but shows the training mode screen.
				if(gameRestartSheduled == GameRestartSheduled.none || gameRestartSheduled == GameRestartSheduled.noneBecauseTutorialEnded){
					oldMenu = whatDisappeared;
					newMenu = successor;
					
					noTouchscreenBackgroundManager.deactivate();
					gameplayCamera.deactivateCamera();
					menuBackgroundCamera.clearBackgroundWhite();
					
					AudioManager.Instance.UserRequestedGameQuit_MenuAppearing();
					
					resetAfterGameEnded();
					
					if(GlobalData.GameModeIsTutorialMode()){
 						firstMenuAnimationController.useLongerAppearingDurationNextTime();
						firstMenuAnimationController.appearOverTime(startOnThisTime);

                        GlobalData.unPauseGame();
					} else if(generalMode == GeneralModeMenu.Play){
						modeSelectAnimationController.useLongerAppearingDurationNextTime();
						modeSelectAnimationController.appearOverTime(startOnThisTime);
					} else {
						modeSelectTrainingAnimationController.useLongerAppearingDurationNextTime();
						modeSelectTrainingAnimationController.appearOverTime(startOnThisTime);
					}
					
				} else {
					// Restart paths come here with randomMap or sameMap set. The new game fades in
					// directly, and MenuTransitionMiddle sees gameplay as the new screen, so an ad
					// may be started.
					oldMenu = whatDisappeared;
					newMenu = fadeInAndOutOfGameAnimationController;
					
					restartGame();
				}
			} else {
				// Resuming from pause: there is no successor screen, the game continues, the
				// cursor is locked again and no ad may be shown.
				adsCouldBeShown = false;
				
				oldMenu = whatDisappeared;
				newMenu = fadeInAndOutOfGameAnimationController;
			
				universalGameController.PauseScreenDisappeared();
				Instance.DisableMouseDuringGame();
			}
			
		} else if(whatDisappeared == fadeInAndOutOfGameAnimationController){
			GlobalData.unPauseGame();//Done here so that pausing can happen during fadeIn
			// Tutorial end reaches the menu through the fade controller instead of the pause menu;
			// the teardown matches the quit branch above, but always shows the first screen and
			// shows no ad.
			if(gameRestartSheduled == GameRestartSheduled.noneBecauseTutorialEnded){
				oldMenu = whatDisappeared;
				newMenu = successor;
				adsCouldBeShown = false;
				
				noTouchscreenBackgroundManager.deactivate();
				gameplayCamera.deactivateCamera();
				menuBackgroundCamera.clearBackgroundWhite();
				
				AudioManager.Instance.UserRequestedGameQuit_MenuAppearing();
				
				resetAfterGameEnded();
				
				firstMenuAnimationController.useLongerAppearingDurationNextTime();
				firstMenuAnimationController.appearOverTime(startOnThisTime);
				
			} else if (gameRestartSheduled != GameRestartSheduled.none){
				restartGame();
				oldMenu = whatDisappeared;
				newMenu = fadeInAndOutOfGameAnimationController;
			} else {
				oldMenu = whatDisappeared;
				newMenu = successor;

			}
			
		} else if(whatDisappeared == RemoveAdsOniOSAnimationController){
            oldMenu = whatDisappeared;
            newMenu = successor;
		
		} else{
			oldMenu = whatDisappeared;
			newMenu = successor;
			
		}
		
		MenuTransitionMiddle(oldMenu, newMenu, adsCouldBeShown);
	}
	#region restartGame
	
	
	/// <summary>
	/// Loads a new level without the menu in between: scores are reset, the level is set up with
	/// completelyNewGame false, so the map follows gameRestartSheduled, and the game starts fading
	/// in with the menu root hidden.
	/// </summary>
	private void restartGame(){
		GlobalData.unPauseGame();
		GlobalData.resetPlayerAndTeamScores();
		setupAndLoadGameLevel(false);
		universalGameController.startGame();
		fadeInAndOutOfGameAnimationController.gameObject.SetActive(true);
		fadeInAndOutOfGameAnimationController.appearOverTime(-1);
		theWholeMenu.SetActive(false);
		
		AudioManager.Instance.GameRestart_NewGameAppearing();
	}
	
	#endregion
	
	
	#region ManipulateGameplayCamerasForRemapButtonMenu (with exception names and descriptions)
	/// <summary>
	/// Hiding gives the gameplay camera the culling mask of the touch copy, turns off both
	/// scoreboard cameras and lets the menu camera clear only depth, so the paused game stays
	/// visible behind the remap screen. Showing undoes each change using the mask saved by the last
	/// hide.
	/// </summary>
	private void ManipulateGameplayCamerasForRemapButtonMenu(bool hideCameras){
		if(hideCameras){
			this.cameraGameplayNormalCullingMask = cameraGameplay.cullingMask;
			cameraGameplay.cullingMask = cameraGameplayTouchCullingMaskCopy.cullingMask;
			cameraMenuNotText.clearFlags = CameraClearFlags.Depth;
			cameraScoreboard.enabled = false;
			cameraScoreboardNotText.enabled = false;
		} else {
			cameraGameplay.cullingMask = this.cameraGameplayNormalCullingMask;
			cameraMenuNotText.clearFlags = CameraClearFlags.SolidColor;
			cameraScoreboard.enabled = true;
			cameraScoreboardNotText.enabled = true;
		}
	}
	#endregion
	
	#endregion
	#region After Screen Animation: goto
	
	
	/// <summary>
	/// Finishes a transition once a screen has fully appeared. The current guardian is only
	/// activated now, so a screen takes no input while it animates. The loading screen loads the
	/// level on appearing and records the frame, and the fade controller's appearance enables the
	/// pause button.
	/// </summary>
	public void menuScreenAppeared(MenuAnimationControllerUniversal whatAppeared){
		
		MenuTransitionEnd(whatAppeared);
		
		if(whatAppeared == firstMenuAnimationController){
			oneSwitchManager.MainMenuEntered();
		}
		
		if(whatAppeared == playerSelectAnimationController){
			playerSelector.ScreenAppearedCompletely();
		}
		// Only these menu screens allow screen rotation; player selection, loading and gameplay
		// keep it locked.
		if(whatAppeared == modeSelectAnimationController || whatAppeared == modeSelectTrainingAnimationController || whatAppeared == GamePauseMainAnimationController 
			|| whatAppeared == mapSelectAnimationController || whatAppeared == firstMenuAnimationController || whatAppeared == RemoveAdsOniOSAnimationController
            || whatAppeared == TutorialSpecialOfferAnimationController){
			setScreenOrientationChangeAllowed(true);
		}
		
		
		
		
		if(whatAppeared == firstMenuAnimationController){
			enteredFirstMenuAtLeastOnce = true;
			startedMainMenuMusicFirstTime = true;
		}
		
		if(currentGuardian != null){
			currentGuardian.activate();
		}
		// Reaching either mode screen unpauses the game, since quitting from the pause menu ends
		// up here.
		if(whatAppeared == modeSelectAnimationController || whatAppeared == modeSelectTrainingAnimationController){
			GlobalData.unPauseGame();
		}
		if(whatAppeared == descriptionLoadingAnimationController){
			setupAndLoadGameLevel(true);
			frameOfLastLevelLoadingFininsh = Time.frameCount;
			return;
		} else if(whatAppeared == fadeInAndOutOfGameAnimationController){
			pauseButton.SetActive(true);
		}	
		
		
	}

	/// <summary>
	/// Compared with Time.frameCount by the loading screen start button, which requires more than
	/// two frames to have passed since loading.
	/// </summary>
	private int frameOfLastLevelLoadingFininsh = int.MaxValue;
	
	/// <summary>
	/// Prepares a level for play. completelyNewGame is true when the loading screen appears and
	/// false for restarts; it decides whether the pause controller is reinitialized, how the map is
	/// chosen and whether the buttons start highlighted. It ends by telling the loading controller
	/// that loading is complete.
	/// </summary>
	private void setupAndLoadGameLevel(bool completelyNewGame){

		// setupGameMode must come first, because the buttons re-localized next and
		// GlobalData.setupDataForGame depend on the current game mode.
		setupGameMode();
		
		for(int i = 0; i < ButtonsToReTranslateAfterGameModeIsSetup.Count; i++){
			ButtonsToReTranslateAfterGameModeIsSetup[i].CustomLocalization();
		}
		
		
		
		if(completelyNewGame){
			gamePauseController.InitializeForCurrentGameMode();
		}
		// New game: a random map when the presenter has random selected, otherwise the presented
		// map. Restart: randomMap always draws a random map, sameMap keeps selectedMap, normal
		// draws one only when random is selected, and none or noneBecauseTutorialEnded draw a
		// random one.
		if(completelyNewGame){
			if(mapPresenter.RandomMapSelected()){
				selectedMap = mapPresenter.MapManagerCopy.getRandomMapIdentifier(selectedMap);
			} else {
				selectedMap = mapPresenter.getCurrentMapIdentifier();
			}
		} else {
			if(gameRestartSheduled == GameRestartSheduled.randomMap){
				selectedMap = mapPresenter.MapManagerCopy.getRandomMapIdentifier(selectedMap);
			} else if(gameRestartSheduled == GameRestartSheduled.sameMap){
				
			} else if(gameRestartSheduled == GameRestartSheduled.normal){
				if(mapPresenter.RandomMapSelected()){
					selectedMap = mapPresenter.MapManagerCopy.getRandomMapIdentifier(selectedMap);
				}
			} else {
				selectedMap = mapPresenter.MapManagerCopy.getRandomMapIdentifier(selectedMap);
			}
		}
		// The chosen map is published before GlobalData.setupDataForGame and before
		// universalGameController.setupGame below.
		GlobalData.setChosenMap(selectedMap);
		
		
		playerSelector.gameObject.SetActive(false);
		
		// Must run before anyBigButtonsInUse is read below for the camera clearing and the
		// no-touchscreen background.
		microButtonManager.setupWhetherBigButtonsInUse();
		
		GlobalData.setupDataForGame(completelyNewGame);
		
		PlayerBody.setupAvatarGameMode();
		InkDroppletScript.setupInkDroppletGameMode();
		BlastScript.setupBlastGameMode();
		universalGameController.gameObject.SetActive(true);
		microButtonManager.gameObject.SetActive(true);
		microButtonManager.PrepareForGame();
		if(completelyNewGame){
			microButtonManager.highlightEverythingInitially();
		} else {
			microButtonManager.stopAllHighlighting();
		}

		
		gameplayCamera.activateCamera();
		gameplayCamera.init();
		
		if(this.microButtonManager.anyBigButtonsInUse()){
			this.gameplayCamera.ClearBackground();
		} else {
			this.gameplayCamera.DoNotClearBackground();
		}
		
		Resources.UnloadUnusedAssets ();
		
		// The map manager is switched on before setupGame, so the chosen map can be brought up
		// while the game is set up.
		this.mapManager.gameObject.SetActive(true);
		
		universalGameController.setupGame();
		
		
		if(!this.microButtonManager.anyBigButtonsInUse()){
			this.noTouchscreenBackgroundManager.activate();
			this.noTouchscreenBackgroundManager.InitializeForNewGame();
		} else {
			this.noTouchscreenBackgroundManager.deactivate();
		}

		// This signal ends both the new-game and the restart path; the loading screen start button
		// is only accepted after it.
		descriptionLoadingAnimationController.gameOrMenuLoadingCompleted();
		
	}
	
	


	
	
	/// <summary>
	/// Maps the menu selection to GlobalData.GameMode. For example, Practice with Rain gives
	/// RainPractice, and Play with ArenaTeam gives ArenaTeamPlay. A pairing without a branch, such
	/// as Practice with ArenaTeam, leaves GlobalData.GameMode as it was.
	/// </summary>
	private void setupGameMode(){
		if(this.generalMode == GeneralModeMenu.Practice){
			if(this.gameMode == GameModeMenu.Arena){
				GlobalData.GameMode = GameMode.ArenaPractice;
			} else if(this.gameMode.Equals(GameModeMenu.Trails)){
				GlobalData.GameMode = GameMode.TrailsPractice;
			} else if(this.gameMode.Equals(GameModeMenu.Rain)){
				GlobalData.GameMode = GameMode.RainPractice;
			} else if(this.gameMode.Equals(GameModeMenu.Goal)){
				GlobalData.GameMode = GameMode.GoalPractice;
			} else if(this.gameMode.Equals(GameModeMenu.Tutorial)){
				GlobalData.GameMode = GameMode.Tutorial;
			}
		} else if(generalMode == GeneralModeMenu.Play){
			if(this.gameMode == GameModeMenu.Arena){
				GlobalData.GameMode = GameMode.ArenaPlay;
			} else if(this.gameMode.Equals(GameModeMenu.Trails)){
				GlobalData.GameMode = GameMode.TrailsPlay;
			} else if(this.gameMode.Equals(GameModeMenu.ArenaTeam)){
				GlobalData.GameMode = GameMode.ArenaTeamPlay;
			} else if(this.gameMode.Equals(GameModeMenu.TrailsTeam)){
				GlobalData.GameMode = GameMode.TrailsTeamPlay;
			}else if(this.gameMode.Equals(GameModeMenu.Rain)){
				GlobalData.GameMode = GameMode.RainPlay;
			}else if(this.gameMode.Equals(GameModeMenu.Goal)){
				GlobalData.GameMode = GameMode.GoalPlay;
			}
		}
	}
	
	
	#region goto specific things
	
	///////////-------------
	/// Button to / from pause menu
	
	
	private void goto_GamePauseMain_From_Game(){ 
		// Hiding the pause button first also marks the game as not pausable, so repeated pause
		// inputs do nothing while the pause menu opens.
		pauseButton.SetActive(false);
		
		GlobalData.pauseGame();
		PauseGui.SetActive(true);
		if(currentGuardian != null){
			currentGuardian.deactivate();
		}
		currentGuardian = GamePauseMainGuardian;
		currentGuardian.prepareForActivation();
		// A mouse user gets a free cursor in the pause menu; DisableMouseDuringGame locks it again
		// on resume.
		if(MainMenuController.CurrentControlMethod == ControlMethod.mouse && Screen.lockCursor){
			MainMenuController.LockMouseCursor(false);
		}

		GamePauseMainAnimationController.appearOverTime(-1);

	}
	
	/// <summary>
	/// Passing null as successor sends menuScreenDisappeared into its resume branch, which
	/// continues the game instead of showing a screen.
	/// </summary>
	private void goto_Game_From_GamePauseMain(){
		currentGuardian.deactivate();
		currentGuardian = null;
		GamePauseMainAnimationController.disappearOverTime(null);
	}
	
	
	
	
	//////////
	////////////////////
	
	
	private void goto_StartScreen_From_ModeSelection(){ 
		// Each goto_ method follows the same order: show the target screen's parent, deactivate
		// the old guardian, set and prepare the new one, and start the old screen's disappear
		// animation toward the target. The new guardian is activated later, when the target has
		// appeared.
		FirstScreenParent.SetActive(true);
		
		currentGuardian.deactivate();
		currentGuardian = FirstScreenGuardian;
		currentGuardian.prepareForActivation();
		modeSelectAnimationController.disappearOverTime(firstMenuAnimationController);
		
	}

    private void goto_StartScreen_From_RemoveAdsFromiOS()
    {
        FirstScreenParent.SetActive(true);

        currentGuardian.deactivate();
        currentGuardian = FirstScreenGuardian;
        currentGuardian.prepareForActivation();
        RemoveAdsOniOSAnimationController.disappearOverTime(firstMenuAnimationController);
    }

    private void goto_StartScreen_From_TutorialSpecialOffer()
    {
        FirstScreenParent.SetActive(true);

        currentGuardian.deactivate();
        currentGuardian = FirstScreenGuardian;
        currentGuardian.prepareForActivation();
        TutorialSpecialOfferAnimationController.disappearOverTime(firstMenuAnimationController);
    }

    private void goto_StartScreen_From_ModeTrainingSelection(){ 
		FirstScreenParent.SetActive(true);
		
		currentGuardian.deactivate();
		currentGuardian = FirstScreenGuardian;
		currentGuardian.prepareForActivation();
		modeSelectTrainingAnimationController.disappearOverTime(firstMenuAnimationController);
	}
	
	private void goto_StartScreen_From_Options(){ 
		FirstScreenParent.SetActive(true);
		
		currentGuardian.deactivate();
		currentGuardian = FirstScreenGuardian;
		currentGuardian.prepareForActivation();
		optionsMainAnimationController.disappearOverTime(firstMenuAnimationController);
		
	}
	
	
	
	/// <summary>
	/// Enter the game from the loading screen. gameRestartSheduled is reset to none so that later
	/// fade and pause transitions are not taken for a restart.
	/// </summary>
	private void goto_Game_From_DescriptonLoading(){ 
		AudioManager.Instance.UserRequestedGameStart_LeaveMenu();
		
		gameRestartSheduled = GameRestartSheduled.none;
		descriptionLoadingAnimationController.disappearOverTime(fadeInAndOutOfGameAnimationController);
		currentGuardian.deactivate();
		currentGuardian = null;
	}
	
	/// <summary>
	/// Player choices are written to global data and locked before the loading screen appears and
	/// loads the level with them.
	/// </summary>
	private void goto_LoadingDescriptionScreen_From_PlayerSelection(){ 
		playerSelector.updateGlobalPlayerDataAndStopAcceptingChanges(false);
		
		playerSelectAnimationController.disappearOverTime(descriptionLoadingAnimationController);
		currentGuardian.deactivate();
		currentGuardian = DescriptionLoadingGuardian;
		currentGuardian.prepareForActivation();
	}
	
	
	
	
	/// <summary>
	/// The map, player and options transitions below use the same order as the start screen
	/// transitions; only the source and target screens differ.
	/// </summary>
	private void goto_MapSelect_From_ModeSelection(){ 
		LevelSelectScreenParent.SetActive(true);
		
		modeSelectAnimationController.disappearOverTime(mapSelectAnimationController);
		currentGuardian.deactivate();
		currentGuardian = MapSelectionGuardian;
		currentGuardian.prepareForActivation();
	}
	
private void goto_MapSelect_From_ModeSelectionTraining(){ 
		LevelSelectScreenParent.SetActive(true);
		
		modeSelectTrainingAnimationController.disappearOverTime(mapSelectAnimationController);
		currentGuardian.deactivate();
		currentGuardian = MapSelectionGuardian;
		currentGuardian.prepareForActivation();
	}
	
	/// <summary>
	/// Used for the tutorial from the practice screen, so the training mode screen is the one that
	/// disappears; the player selector is reactivated before its guardian is prepared.
	/// </summary>
	private void goto_PlayerSelect_From_ModeSelection(){ 
		PlayerSelectScreenParent.SetActive(true);
		currentGuardian.deactivate();
		currentGuardian = PlayerSelectionGuardian;
		this.playerSelector.reactivate();
		currentGuardian.prepareForActivation();
		
		modeSelectTrainingAnimationController.disappearOverTime(playerSelectAnimationController);
		microButtonManager.resetPressedState();
	}

    private void goto_PlayerSelect_From_TutorialSpecialOffer()
    {
        PlayerSelectScreenParent.SetActive(true);
        currentGuardian.deactivate();
        currentGuardian = PlayerSelectionGuardian;
        this.playerSelector.reactivate();
        currentGuardian.prepareForActivation();

        TutorialSpecialOfferAnimationController.disappearOverTime(playerSelectAnimationController);
        microButtonManager.resetPressedState();
    }

    private void goto_ModeTrainingSelection_From_PlayerSelection(){ 
		playerSelector.updateGlobalPlayerDataAndStopAcceptingChanges(false);
		playerSelector.gameObject.SetActive(false);
		
		currentGuardian.deactivate();
		ModeSelectionTrainingScreenParent.SetActive(true);
		currentGuardian = ModeSelectionTrainingGuardian;
		currentGuardian.prepareForActivation();
		
		playerSelectAnimationController.disappearOverTime(modeSelectTrainingAnimationController);
	}
	private void goto_StartScreen_From_PlayerSelection(){ 
		playerSelector.updateGlobalPlayerDataAndStopAcceptingChanges(false);
		playerSelector.gameObject.SetActive(false);
		
		currentGuardian.deactivate();
		FirstScreenParent.SetActive(true);
		currentGuardian = FirstScreenGuardian;
		currentGuardian.prepareForActivation();
		
		playerSelectAnimationController.disappearOverTime(firstMenuAnimationController);
	}
	private void goto_MapSelect_From_PlayerSelection(){ 
		LevelSelectScreenParent.SetActive(true);
		
		playerSelector.updateGlobalPlayerDataAndStopAcceptingChanges(false);
		
		playerSelectAnimationController.disappearOverTime(mapSelectAnimationController);
		currentGuardian.deactivate();
		currentGuardian = MapSelectionGuardian;
		currentGuardian.prepareForActivation();
		
		playerSelector.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// All four per-mode options back buttons lead here; the options screen always returns to map
	/// selection.
	/// </summary>
	private void goto_MapSelect_From_Options(){ 
		LevelSelectScreenParent.SetActive(true);
		
		optionsMainAnimationController.disappearOverTime(mapSelectAnimationController);
		currentGuardian.deactivate();
		currentGuardian = MapSelectionGuardian;
		currentGuardian.prepareForActivation();
	}
	
	private void goto_ModeSelection_From_FirstScreen(){ 
		
		ModeSelectionScreenParent.SetActive(true);
		
		firstMenuAnimationController.disappearOverTime(modeSelectAnimationController);
		currentGuardian.deactivate();
		currentGuardian = ModeSelectionGuardian;
		currentGuardian.prepareForActivation();
	}

    private void goto_ModeSelection_From_TutorialSpecialOffer()
    {
        ModeSelectionScreenParent.SetActive(true);

        TutorialSpecialOfferAnimationController.disappearOverTime(modeSelectAnimationController);
        currentGuardian.deactivate();
        currentGuardian = ModeSelectionGuardian;
        currentGuardian.prepareForActivation();
    }

    private void goto_TutorialSpecialOffer_From_FirstScreen()
    {
        TutorialSpecialOfferScreenParent.SetActive(true);

        firstMenuAnimationController.disappearOverTime(TutorialSpecialOfferAnimationController);
        currentGuardian.deactivate();
        currentGuardian = TutorialSpecialOfferGuardian;
        currentGuardian.prepareForActivation();
    }

    private void goto_ModeTrainingSelection_From_FirstScreen(){ 
		
		ModeSelectionTrainingScreenParent.SetActive(true);
		
		firstMenuAnimationController.disappearOverTime(modeSelectTrainingAnimationController);
		currentGuardian.deactivate();
		currentGuardian = ModeSelectionTrainingGuardian;
		currentGuardian.prepareForActivation();
		
	}
	
	
	
	private void goto_RemoveAdsFromiOS_From_FirstScreen(){ 
		
		RemoveAdsOniOSScreenParent.SetActive(true);
		
		firstMenuAnimationController.disappearOverTime(RemoveAdsOniOSAnimationController);
		currentGuardian.deactivate();
		currentGuardian = RemoveAdsOniOSGuardian;
		currentGuardian.prepareForActivation();
		
	}

	private void goto_RemoveAdsFromiOS_From_ModeSelection(){ 
		
		RemoveAdsOniOSScreenParent.SetActive(true);
		
		modeSelectAnimationController.disappearOverTime(RemoveAdsOniOSAnimationController);
		currentGuardian.deactivate();
		currentGuardian = RemoveAdsOniOSGuardian;
		currentGuardian.prepareForActivation();
		
	}
	
	/// <summary>
	/// From the main screen the main options guardian is used. From map selection the options type
	/// follows gameMode: team modes share their solo type, and any other mode, such as Goal, falls
	/// back to the Goal options.
	/// </summary>
	private void goto_Options_Menu(bool calledFromMapSelect){
		FocusGuardianNormal newFocusGuardian;
		
		if(calledFromMapSelect){
			if(gameMode == GameModeMenu.Arena || gameMode == GameModeMenu.ArenaTeam ){
				newFocusGuardian = optionMenuSelector.selectMenuType(OptionsMenuSelector.OptionsMenuType.Arena) as FocusGuardianNormal; 
			} else if(gameMode == GameModeMenu.Trails || gameMode == GameModeMenu.TrailsTeam){
				newFocusGuardian = optionMenuSelector.selectMenuType(OptionsMenuSelector.OptionsMenuType.Trails) as FocusGuardianNormal; 
			} else if(gameMode == GameModeMenu.Rain){
				newFocusGuardian = optionMenuSelector.selectMenuType(OptionsMenuSelector.OptionsMenuType.Rain) as FocusGuardianNormal; 
			} else {
				newFocusGuardian = optionMenuSelector.selectMenuType(OptionsMenuSelector.OptionsMenuType.Goal) as FocusGuardianNormal; 
			}
		} else {
			newFocusGuardian = optionMenuSelector.selectMenuType(OptionsMenuSelector.OptionsMenuType.MainMenu) as FocusGuardianNormal; 
		}
		
		OptionsScreenParent.SetActive(true);
		
		if(calledFromMapSelect){
			mapSelectAnimationController.disappearOverTime(optionsMainAnimationController);
		} else {
			firstMenuAnimationController.disappearOverTime(optionsMainAnimationController);
		}
		
		currentGuardian.deactivate();
		currentGuardian = newFocusGuardian;
		currentGuardian.prepareForActivation();
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Map selection has a single back target chosen by generalMode, because the same map screen
	/// serves both the play and the training mode screens.
	/// </summary>
	private void goto_ModeSelection_From_MapSelection(){ 
		currentGuardian.deactivate();
		if(generalMode == GeneralModeMenu.Play){
			ModeSelectionScreenParent.SetActive(true);
			currentGuardian = ModeSelectionGuardian;
			currentGuardian.prepareForActivation();
			mapSelectAnimationController.disappearOverTime(modeSelectAnimationController);
			
		} else {
			ModeSelectionTrainingScreenParent.SetActive(true);
			currentGuardian = ModeSelectionTrainingGuardian;
			currentGuardian.prepareForActivation();
			mapSelectAnimationController.disappearOverTime(modeSelectTrainingAnimationController);
		}
		
	}
	
	
	
	
	///////////-------------
	/// Button to / from pause menu
	
	
	private void goto_ModeSelection_From_GamePauseMain(){
		// Quitting from pause to the play mode screen. gameRestartSheduled none makes the pause
		// branch of menuScreenDisappeared reset the game instead of restarting it.
		AudioManager.Instance.UserRequestedGameQuit_LeaveGame();
		
		currentGuardian.deactivate();
		currentGuardian = null;
		
		gameRestartSheduled = GameRestartSheduled.none;
		
		// The two bool arguments are passed differently for quitting (true, false) and for
		// restarting (false, true) from the pause screen.
		GamePauseMainAnimationController.disappearOverTime(modeSelectAnimationController, true, false);
		
		
		pauseButton.SetActive(false);
	}
	
	/// <summary>
	/// Called during a game's countdown phase to restart without the pause menu; the fade
	/// controller disappears and the restart branch loads the next game.
	/// </summary>
	public void goto_GameRestart_From_GameCountdown(){
		pauseButton.SetActive(false);
		if(currentGuardian != null){
			currentGuardian.deactivate();
		}
		currentGuardian = null;
		gameRestartSheduled = GameRestartSheduled.normal; //important - to be treatet as windows quickly changing and not going to ModeSelection
		fadeInAndOutOfGameAnimationController.disappearOverTime(modeSelectAnimationController, false, true);
		
		AudioManager.Instance.GameRestart_LeaveLastGame();
	}
	
	
	
	
	
	/// <summary>
	/// Both pause restarts pass modeSelectAnimationController only nominally; with randomMap or
	/// sameMap set, menuScreenDisappeared calls restartGame instead of showing that screen.
	/// </summary>
	private void goto_GameRestartRandomMap_From_GamePauseMain(){
		
		
		currentGuardian.deactivate();
		currentGuardian = null;
		
		gameRestartSheduled = GameRestartSheduled.randomMap;
		GamePauseMainAnimationController.disappearOverTime(modeSelectAnimationController, false, true);
		
		
		pauseButton.SetActive(false);
		
		AudioManager.Instance.GameRestart_LeaveLastGame();
	}
	private void goto_GameRestartSameMap_From_GamePauseMain(){
		
		
		currentGuardian.deactivate();
		currentGuardian = null;
		
		gameRestartSheduled = GameRestartSheduled.sameMap;
		GamePauseMainAnimationController.disappearOverTime(modeSelectAnimationController, false, true);
		
		
		pauseButton.SetActive(false);
		
		AudioManager.Instance.GameRestart_LeaveLastGame();
	}
	
	
	private void goto_ModeTrainingSelection_From_GamePauseMain(){
		
		AudioManager.Instance.UserRequestedGameQuit_LeaveGame();
		
		
		currentGuardian.deactivate();
		currentGuardian = null;
		
		gameRestartSheduled = GameRestartSheduled.none;
		
		// The training screen is not named here: the pause branch of menuScreenDisappeared sees
		// generalMode Practice and shows the training mode screen.
		GamePauseMainAnimationController.disappearOverTime(modeSelectAnimationController, true, false);
		
		
		pauseButton.SetActive(false);
	}
	
	
	/// <summary>
	/// Entering player selection from the map screen; the micro buttons' pressed state is reset so
	/// no press from an earlier screen carries over.
	/// </summary>
	private void goto_PlayerSelect_From_MapSelect(){ 
		PlayerSelectScreenParent.SetActive(true);
		currentGuardian.deactivate();
		currentGuardian = PlayerSelectionGuardian;
		this.playerSelector.reactivate();
		currentGuardian.prepareForActivation();
		
		mapSelectAnimationController.disappearOverTime(playerSelectAnimationController);
		microButtonManager.resetPressedState();
	}
	
	
	///////////-------------
	/// Button to / from pause menu
	
	
	private void goto_PlayerSelectButtonRemap_From_GamePauseMain(){
		// Set before the pause screen disappears, so menuScreenDisappeared takes the remap branch
		// and later returns to the pause menu instead of the normal flow.
		playerSelectRemapButtonsCalledFromInGameMenu = true;
		
		
		currentGuardian.deactivate();
		currentGuardian = null;
		gameRestartSheduled = GameRestartSheduled.none;
		// Unlike the other pause transitions, this one passes a third true, and so does the return
		// from the remap screen.
		GamePauseMainAnimationController.disappearOverTime(playerSelectAnimationController, false, false, true);
		
		
		PlayerSelectScreenParent.SetActive(true);
		
		this.playerSelector.reactivate();
		currentGuardian = PlayerSelectionGuardian;
		currentGuardian.prepareForActivation();
	}
	
	
	
	/// <summary>
	/// Returning from remap to the pause menu. The pause guardian is prepared now, but the flag,
	/// the cameras and the micro buttons are restored only when the player select screen has
	/// disappeared.
	/// </summary>
	private void goto_GamePauseMain_From_PlayerSelectRemapButtons(){
		currentGuardian.deactivate();
		currentGuardian = null;
		playerSelectAnimationController.disappearOverTime(GamePauseMainAnimationController, false, false, true);
		
		currentGuardian = GamePauseMainGuardian;
		currentGuardian.prepareForActivation();



		// Passes true here, unlike the menu paths that pass false, as the remap screen hands its
		// mappings back to the running game.
		this.playerSelector.updateGlobalPlayerDataAndStopAcceptingChanges(true);
	}
	#endregion 
	#endregion 
	#endregion

	#region UserInputManagement
	
	/// <summary>
	/// While a game is running, any start or pause input presses the pause button. In a menu, a
	/// pause-only trigger is ignored; otherwise the guardian's escape action runs, and when it
	/// returns false the guardian's menu escape runs instead.
	/// </summary>
	private void startUserInputAction(bool byGamepad, bool onlyGamePauseTrigger){
		if(pauseButton.activeSelf){
			shouldPauseNextFrameDueToFocusLoss = false; //not needed anyway, of course this would not be spotted anyway
			ButtonPressed(pauseButton);
		} else if(currentGuardian != null && !onlyGamePauseTrigger){
			bool pauseActionRequested = currentGuardian.userEscapeAction(byGamepad);
			if(!pauseActionRequested){
				currentGuardian.userRequestedMenuEscapeByKeyOrButton(byGamepad);
			}
		}
	}
	private void acceptKeyboardUserInputAction(){
		if(currentGuardian != null){
			currentGuardian.userAcceptAction(false);
		}
	}
	
	/// <summary>
	/// Escape is never reported on Android, iPhone or WP8 players.
	/// </summary>
	public static bool KeyboardUserStartInput(){
		if(Application.platform  == RuntimePlatform.Android
		   || Application.platform == RuntimePlatform.IPhonePlayer
		   || Application.platform == RuntimePlatform.WP8Player){
			return false;
		}
		return(Input.GetKeyDown(MainMenuController.keyboardStartKeyCode));
	}
	
	/// <summary>
	/// Space also accepts until the first screen has fully appeared once, after which only Return
	/// does.
	/// </summary>
	public static bool KeyboardUserAcceptInput(){
		return(Input.GetKeyDown(MainMenuController.keyboardAcceptKeyCode) || (!enteredFirstMenuAtLeastOnce && Input.GetKeyDown(KeyCode.Space)));
	}
	
	public const KeyCode keyboardStartKeyCode = KeyCode.Escape;
	public const KeyCode keyboardAcceptKeyCode = KeyCode.Return;
	
	#endregion
	
	/*
	 * 
	 * Misc Screen functions:
	 * 
	 */
	
	#region Misc
	
	
	#region fast fix
	public const string CameraRotatedSaveKey = "CameraRotatedKey";
	
	
	/// <summary>
	/// Returns false when the key was never saved, so the camera is unrotated by default.
	/// </summary>
	public static bool ShouldCameraBeRotated(){
		if(PlayerPrefsWrapper.HasKey(CameraRotatedSaveKey)){
			return PlayerPrefsX.GetBool(CameraRotatedSaveKey);
		} else {
			return false;
		}
	}
	#endregion

	
	
	#endregion
	
	
	
	/// <summary>
	/// Set by every transition that leaves the game or the pause menu, and read when the pause or
	/// fade controller disappears and when a restart loads its level; the default none means "back
	/// to the menu".
	/// </summary>
	private GameRestartSheduled gameRestartSheduled;
	
	public List<Camera> allCameras;
	
	/// <summary>
	/// Static, so it stays true for the rest of the run once the first screen has appeared.
	/// </summary>
	private static bool enteredFirstMenuAtLeastOnce = false;
	private bool startedMainMenuMusicFirstTime = false;
	
	
	#region MouseHandling
	
	/// <summary>
	/// Called when resuming from the pause menu; it does nothing in demo mode or the editor.
	/// </summary>
	internal void DisableMouseDuringGame(){
		LockMouseCursor(true);
	}
	/// <summary>
	/// The cursor lock is never changed in demo mode or in the editor, whatever the control method.
	/// </summary>
	private static void LockMouseCursor(bool locked){
		if(!DemoMode.DemoModeActivated() && !PlatformHelper.IsEditor()){
			Screen.lockCursor = locked;
		}
	}
	#endregion
}
