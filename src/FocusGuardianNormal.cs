/*
 * Tracks which item on one menu screen holds focus and turns mouse hover, keyboard keys, analogue
 * sticks, gamepad buttons and one-switch scanning into focus moves and button presses. Each frame,
 * Update reads the platform's input and routes it into HandleOnKey or userAcceptAction. Those move
 * focus along the items' selectOnUp/selectOnDown links or pass the pressed object through the
 * NotifyMenuOfButtonAction overloads to MainMenuController or the loading screen controller.
 * currentFocusHolder and lastNormalFocusHolder are the shared state: focusNowOn sets them and
 * focusGoneForAll clears the first. CustomStart runs once, then prepareForActivation runs before
 * activate, and deactivate runs on leaving; most handlers do nothing while not activated.
 */
using UnityEngine;
using System.Collections.Generic;

public class FocusGuardianNormal : MonoBehaviour, FocusGuardInterface {

	/// <summary>
	/// When true, any press that passes the filters calls
	/// loadingScreenController.StartButtonPressed instead of messaging MainMenuController.
	/// </summary>
	public bool isMainLoadingScreen;
	public LoadingScreenMenuController loadingScreenController;
	public MenuAnimationControllerUniversal animationController;
	
	public ModeDescriptionController modeDescriptionController;
	/// <summary>
	/// Cached in CustomStart from whether modeDescriptionController is assigned; guards every later
	/// call to that controller.
	/// </summary>
	private bool modeDescriptionPresent;

	/// <summary>
	/// Every item that focusNowOn unfocuses and focusGoneForAll clears; ReplaceMenuItem,
	/// AddMenuItem and RemoveMenuItem relink neighbours only among these entries.
	/// </summary>
	public List<MenuItemInterface> possibleFocusHolders = new List<MenuItemInterface>();
	/// <summary>
	/// Presses on these objects are dropped while AdvertisementManager reports the game as ad
	/// supported, unless the caller asks to ignore ad-support restrictions.
	/// </summary>
	public List<GameObject> ignoreButtonIfAdSupported = new List<GameObject>();
	/// <summary>
	/// Items that can take focus but are never stored as lastNormalFocusHolder, so they are not
	/// restored when the screen reappears.
	/// </summary>
	public List<MenuItemInterface> possibleFocusHoldersButNoKeepers = new List<MenuItemInterface>();

	/// <summary>
	/// Keeps focus when the mouse leaves an item, and makes prepareForActivation place focus even
	/// under mouse or touch control.
	/// </summary>
	public bool alwaysKeepFocusOnOne;
	/// <summary>
	/// With this set, a click on an unfocused item only focuses it, and a second click on the now
	/// focused item triggers it; see OnPress(bool, source).
	/// </summary>
	public bool onlyActivateIfAlreadyInFocus;
	/// <summary>
	/// Null means nothing is focused; the next directional key then focuses initialFocusHolder
	/// instead of moving.
	/// </summary>
	public MenuItemInterface currentFocusHolder;
	public MenuItemInterface initialFocusHolder;
	
	/// <summary>
	/// Restored by prepareForActivation when rememberLastFocusHolder is set and one-switch mode is
	/// off; set to null when the back button is pressed through an accept action.
	/// </summary>
	public MenuItemInterface lastNormalFocusHolder;
	public bool rememberLastFocusHolder;
	public bool rememberLastSelectionNotFocus;
	public bool startWithInitialFocusHolderInFocus;
	/// <summary>
	/// Makes focusGoneForAll return without doing anything, so the current highlight never clears.
	/// </summary>
	public bool oneButtonOutAllTheTime;
	
	/// <summary>
	/// In Scan, focus steps down the list on a timer. In CircleThroughOptions, the focused
	/// OptionCircler or MapPresenter is pressed on each tick instead.
	/// </summary>
	private enum SwitchScanState {
		Scan, 
		CircleThroughOptions
	}
	/// <summary>
	/// Unscaled time of the last scan step or accepted switch release; the next step happens once
	/// more than getScanningSpeed() seconds have passed since then.
	/// </summary>
	private float lastSwitchScanningActionTime;
	private SwitchScanState switchScanState = SwitchScanState.Scan;
	/// <summary>
	/// False after activate until a frame sees the switch not pressed; switch releases are ignored
	/// until then.
	/// </summary>
	private bool spaceWasDownAtLeastOnce;
	public GameObject backButton;
	/// <summary>
	/// Used only when backButton is null: back input then focuses this button if it is active.
	/// </summary>
	public ButtonNormal quitButton;

	public ButtonNormal purchaseAdFreeButton;
	
	/// <summary>
	/// Gates userEscapeAction only; userRequestedMenuEscapeByKeyOrButton does not check it.
	/// </summary>
	public bool reactToUserBackAction;
	public bool activated;

	/// <summary>
	/// Set by the first mouseMoved call after activation; together with
	/// waitForAnimationEndBeforeMouseHighlighting it defers mouse hover highlighting until then.
	/// </summary>
	public bool mouseMovedSinceActivation;

	public bool waitForAnimationEndBeforeMouseHighlighting;
	
	/// <summary>
	/// Makes every accept press trigger initialFocusHolder, whatever is focused.
	/// </summary>
	public bool alwaysActivateInitialFocusHolderOnPress;

	// map select controller only ------------------------------
	public bool isMapSelectScreen;
	public MapPresenter mapPresenter;
	public ButtonNormal modifierButton;
	
	/// <summary>
	/// Placed at the standard or practice position in prepareForActivation, depending on
	/// MainMenuController's GeneralMode.
	/// </summary>
	public GameObject nextButtonMover;
	public Vector3 nextButtonMoverStandardPosition;
	public Vector3 nextButtonMoverPracticePosition;
	/// <summary>
	/// Pressing this checks playerSelectController.gameCouldBeStarted, so playerSelectController
	/// must be assigned whenever this is.
	/// </summary>
	public MenuItemInterface startButton; 
	public PlayerSelectScreen playerSelectController; 
	public SavingDataController savingDataController; 
	public ButtonNormal finishMapSelectButton;
	public ButtonNormal enterModificationMenu;
	/// <summary>
	/// These covers are shown or hidden by CheckIfMapCouldBePlayed according to mapCouldBePlayed.
	/// </summary>
	public SimpleTurnerGeneral finishMapSelectButtonCover;
	public SimpleTurnerGeneral enterModificationMenuCover;

	/// <summary>
	/// Recomputed every frame by CheckIfMapCouldBePlayed; false while the selected map is
	/// unavailable because of ad support.
	/// </summary>
	public bool mapCouldBePlayed;
	
	// console controls
	private float lastTimeConsoleDirectionExecuted = -999f;
	/// <summary>
	/// True while the stick was outside the release zone on the previous frame; this separates a
	/// fresh tilt, which fires at once, from a held one, which repeats.
	/// </summary>
	private bool consoleMenuDirectionPressedLastFrame;
	/// <summary>
	/// A stick axis beyond ±0.5 counts as a direction.
	/// </summary>
	private const float consoleMenuDeadzone = 0.5f;
	/// <summary>
	/// The stick must fall below 0.5 − 0.02 = 0.48 on both axes before it counts as released, so
	/// noise near 0.5 does not retrigger moves.
	/// </summary>
	private const float consoleMenuDeadzoneMarginReturnTo0 = 0.02f;
	
	/// <summary>
	/// Repeat interval while a stick is held: 1/3 s, so about three moves per second.
	/// </summary>
	private float delayBetweenConsoleMenuMovementsWhilePressed = 1f/3f;
	public NXstickSymbolVisualizer nxStartStickLabel;
	public NXstickSymbolVisualizer nxBackStickLabel;
	
	// Main Options Menu Switch Access ----------
	public bool isMainOptionsMenu;
	public OptionCircler LanguageSpinner;
	public OptionCircler MusicVolumeSpinner;
	public OptionCircler SoundVolumeSpinner;
	public OptionCircler BorderWidthSpinner;
	public OptionCircler ColorBlindModeSpinner;
	public OptionCircler OSE_ScanningSpeedSpinner;
	public OptionCircler OSE_InputDelaySpinner;
	
	/// <summary>
	/// Local Y positions for the option spinners in layout order; the one-switch list needs at
	/// least six entries and the other list at least five.
	/// </summary>
	public List<float> mainSpinnerPositionsNotOneSwitch = new List<float>();
	public List<float> mainSpinnerPositionsOneSwitch = new List<float>();
	
	/// <summary>
	/// True between prepareForActivation and activate, so hovers during that gap are still
	/// accepted.
	/// </summary>
	private bool waitingForActivation;
	/// <summary>
	/// Hover that arrived before the first mouse move; mouseMoved replays it.
	/// </summary>
	private MenuItemInterface lastHoveredMouseButtonBeforeMouseMove;

	/// <summary>
	/// One-time setup, called before the screen is first prepared. The closing
	/// CheckIfMapCouldBePlayed(true) sets the map button covers immediately, with no animation.
	/// </summary>
	public void CustomStart(){
		ResetLastTimesOfConsoleMenuMovement();
		modeDescriptionPresent = modeDescriptionController != null;
		if (modeDescriptionPresent){
			modeDescriptionController.CustomStart();
		}
		for (var i = 0; i < possibleFocusHolders.Count; i++) {
			//To prevent a mapPresenter being activated by mistake via the FocusGuardianNormal's script MapPresenter handles its own initialization
			if (possibleFocusHolders[i] != mapPresenter) {
				possibleFocusHolders[i].CustomStart();
			}
		}
		CheckIfMapCouldBePlayed(true);
	}
	
	/// <summary>
	/// -999 puts the last move far in the past, so the first stick tilt after a reset fires without
	/// waiting.
	/// </summary>
	private void ResetLastTimesOfConsoleMenuMovement(){
		lastTimeConsoleDirectionExecuted = -999;
		consoleMenuDirectionPressedLastFrame = false;
	}

	/// <summary>
	/// Input is read before switch scanning in each frame, so a key or stick move changes focus
	/// before that frame's scan step.
	/// </summary>
	void Update(){
		UpdateNXmenuControls();
		UpdateDesktopGamepadControls();
		CheckIfMapCouldBePlayed(false);
		UICamera.selectedObject = gameObject; // this fixes bugs when the mouse first is used too late with the menu
		UpdateSwitchScanning();
	}
	
	
	/// <summary>
	/// Runs only off NX and while activated. Accept is checked before back, so if both fire in one
	/// frame only accept is handled.
	/// </summary>
	private void UpdateDesktopGamepadControls(){
		if (!PlatformHelper.IsLiveNXPlatform() && activated){
			var desktopGamepadAxis = RewiredNonNXinputManager.GetInstance().GetCurrentMenuStickDirection();
			DealWithAnalogueStickMenuControls(desktopGamepadAxis);
			if (RewiredNonNXinputManager.GetInstance().MenuAcceptanceButtonDown()){
				userAcceptAction(true);
			} else if (RewiredNonNXinputManager.GetInstance().MenuBackButtonDown()){
				userRequestedMenuEscapeByKeyOrButton(true);
			}
		}
	}

	/// <summary>
	/// Same flow as the desktop path, but it also waits until NXinputManager is initialized.
	/// </summary>
	private void UpdateNXmenuControls(){
		if (PlatformHelper.IsLiveNXPlatform() && activated && NXinputManager.Initialized()){
			var nxPlayerInput = NXinputManager.GetInstance().GetCurrentMenuStickDirection();
			DealWithAnalogueStickMenuControls(nxPlayerInput);
			if (NXinputManager.GetInstance().MenuAcceptanceButtonDown()){
				userAcceptAction(true);
			} else if (NXinputManager.GetInstance().MenuBackButtonDown()){
				userRequestedMenuEscapeByKeyOrButton(true);
			}
		}
	}
	
	/// <summary>
	/// Fires on the first frame of a tilt and repeats every
	/// delayBetweenConsoleMenuMovementsWhilePressed while the stick is held. Example: pushing up at
	/// t=10.0 moves at once; still held, the next move is at t≈10.333. At y=0.49 the direction is
	/// None, so nothing moves, but the flag stays true because 0.49 ≥ 0.48.
	/// </summary>
	private void DealWithAnalogueStickMenuControls(Vector2 axis){
		KeyCode direction = GetKeycodeDirectionFromAxis(axis);
		if (!consoleMenuDirectionPressedLastFrame){
			ExecuteAnalogueStickMenuControls(direction);
		} else if (lastTimeConsoleDirectionExecuted + delayBetweenConsoleMenuMovementsWhilePressed <= Time.unscaledTime) {
			ExecuteAnalogueStickMenuControls(direction);
		}
		 
		if (Mathf.Abs(axis.x) < consoleMenuDeadzone - consoleMenuDeadzoneMarginReturnTo0 && Mathf.Abs(axis.y) < (consoleMenuDeadzone - consoleMenuDeadzoneMarginReturnTo0)){ // allow some small witth-off for easier button reassertion
			consoleMenuDirectionPressedLastFrame = false;
		} else {
			consoleMenuDirectionPressedLastFrame = true;
		}
	}
	
	/// <summary>
	/// KeyCode.None is ignored. All four arrows mark the gamepad as the last movement input because
	/// left/right are included here even on player select.
	/// </summary>
	private void ExecuteAnalogueStickMenuControls(KeyCode direction){
		if (direction != KeyCode.None){
			if (IsDirectionalKey(direction, true)){
				MainMenuController.LastUsedMenuMovementControllerInput = ControllerInputMethod.gamepad;
			}
			lastTimeConsoleDirectionExecuted = Time.unscaledTime;
			HandleOnKey(direction, true);
		}
	}
	
	/// <summary>
	/// Vertical is checked first, so a diagonal such as (0.7, 0.7) yields UpArrow and never
	/// RightArrow.
	/// </summary>
	private KeyCode GetKeycodeDirectionFromAxis(Vector2 axis){
		if (axis.y > consoleMenuDeadzone){
			return KeyCode.UpArrow;
		}
		
		if (axis.y < -consoleMenuDeadzone){
			return KeyCode.DownArrow; 
		}

		if (axis.x > consoleMenuDeadzone){
			return KeyCode.RightArrow;
		} 
		if (axis.x < -consoleMenuDeadzone){
			return KeyCode.LeftArrow;
		}
		return KeyCode.None;
	}

	/// <summary>
	/// One-switch mode: a release shorter than maximumSecondsUntilPressIsNotUsed counts as a press.
	/// In Scan, a press enters CircleThroughOptions on an OptionCircler or MapPresenter, accepts a
	/// ButtonNormal, or forwards Space to the player selector; in CircleThroughOptions, a press
	/// returns to Scan. Between presses, a timer steps focus or cycles options.
	/// </summary>
	private void UpdateSwitchScanning() {
		if (OneSwitchManager.Instance != null && OneSwitchManager.Instance.oneSwitchModeActive) {
			// Presses held at or beyond the maximum duration are ignored entirely.
			if (OneSwitchManager.Instance.Space.PressEndedThisFrame() && OneSwitchManager.Instance.Space.DurationOfLastPressEvent() < OneSwitchManager.Instance.maximumSecondsUntilPressIsNotUsed) {
				if (spaceWasDownAtLeastOnce) {
					if (switchScanState == SwitchScanState.Scan) {
						if (currentFocusHolder is OptionCircler) {
							switchScanState = SwitchScanState.CircleThroughOptions;
							((OptionCircler)currentFocusHolder).ButtonPressed(false);
						} else if (currentFocusHolder is MapPresenter) {
							switchScanState = SwitchScanState.CircleThroughOptions;
							((MapPresenter)currentFocusHolder).ButtonPressed(false);
						} else if (currentFocusHolder is ButtonNormal) {
							userAcceptAction(false);
						} else if (currentFocusHolder is OneSwitchSpacePlayerSelector) {
							playerSelectController.ComputeKeyboardInput(KeyCode.Space);
						}
					} else if (switchScanState == SwitchScanState.CircleThroughOptions) {
						switchScanState = SwitchScanState.Scan;
					}
					// Resetting the timer after a press makes the next automatic step wait a full
					// scanning interval.
					lastSwitchScanningActionTime = Time.unscaledTime;
				}
			}  else if (OneSwitchManager.Instance.Space.IsPressed()) {
				lastSwitchScanningActionTime = Time.unscaledTime; // don't scan while pressing
			}
			if (!OneSwitchManager.Instance.Space.IsPressed()) {
				spaceWasDownAtLeastOnce = true; // We can't start before seeing the press event, because otherwise some space might leak from the options menu and directly activate a choice
			}
			if (Time.unscaledTime - lastSwitchScanningActionTime > OneSwitchManager.Instance.getScanningSpeed()) {
				if (currentFocusHolder == null) { // this happens in the levels where the player_X_Joined button triggers the focusing
					focusNowOn(initialFocusHolder);//If player 1 does not join we are stuck without any selection, because only the initial selection has selecteOnUp interactions set, not the lower bound
				} else if (initialFocusHolder != null) {
					if (switchScanState == SwitchScanState.Scan) {
						if (currentFocusHolder.selectOnDown != null) { // this works even if we have two things distributed like a grid, because we can just scan two steps at once, as we treat up/down and left/right the same
							if (currentFocusHolder.selectOnDown.IsActive) {
								focusNowOn(currentFocusHolder.selectOnDown);
							} else if (currentFocusHolder.selectOnDown.selectOnDown != null && currentFocusHolder.selectOnDown.selectOnDown.IsActive) {
								focusNowOn(currentFocusHolder.selectOnDown.selectOnDown);
							}
						}
					} else if (switchScanState == SwitchScanState.CircleThroughOptions) {
						if (currentFocusHolder is OptionCircler) {
							((OptionCircler)currentFocusHolder).ButtonPressed(false);
						} else if (currentFocusHolder is MapPresenter) {
							((MapPresenter)currentFocusHolder).ButtonPressed(false);
						} else {
							focusNowOn(initialFocusHolder);
							switchScanState = SwitchScanState.Scan;
						}
						
					}
				}
				// The timer restarts even when no step was possible, so checks keep the scanning
				// pace.
				lastSwitchScanningActionTime = Time.unscaledTime;
			}
		}
	}

	/// <summary>
	/// Resets all per-activation input state. Setting the scan time to now makes the first scan
	/// step wait a full interval.
	/// </summary>
	public void activate(){
		gameObject.SetActive(true);
		activated = true;
		waitingForActivation = false;
		mouseMovedSinceActivation = false;
		spaceWasDownAtLeastOnce = false;
		ResetLastTimesOfConsoleMenuMovement();
		lastSwitchScanningActionTime = Time.unscaledTime;
		switchScanState = SwitchScanState.Scan;
	}
	
	/// <summary>
	/// Must run before activate. It configures the screen variant, then picks focus: placed when
	/// not under mouse/touch, or with alwaysKeepFocusOnOne, or in one-switch mode, and cleared
	/// otherwise. One-switch mode always starts at initialFocusHolder; an inactive initial holder
	/// falls back one step to its selectOnDown.
	/// </summary>
	public void prepareForActivation(){
		if (purchaseAdFreeButton != null){
			purchaseAdFreeButton.DeactivateIfNoLongerUseful();
		}
		if (nxStartStickLabel != null){
			nxStartStickLabel.ResetStateForScreenAppearance();
		}
		if (nxBackStickLabel != null){
			nxBackStickLabel.ResetStateForScreenAppearance();
		}
		if (isMapSelectScreen){
			// Play mode shows the modifier button and uses the standard position; any other mode
			// hides it and uses the practice position.
			if (MainMenuController.Instance.GeneralMode == MainMenuController.GeneralModeMenu.Play){
				modifierButton.Activate();
				nextButtonMover.transform.localPosition = nextButtonMoverStandardPosition;
			} else {
				modifierButton.Deactivate_canNOTbeCalledOnTwoButtonsNextToEachOtherWithoutTesting();
				nextButtonMover.transform.localPosition = nextButtonMoverPracticePosition;
			}
		}

		// On player select screens, start and back are relocalized each time the screen is
		// prepared.
		if (IsPlayerSelectFocusGuardian()){
			((ButtonNormal)startButton).CustomLocalization();
			backButton.GetComponent<ButtonNormal>().CustomLocalization();
		}
		
		if (mapPresenter != null) {
			mapPresenter.initializeForCurrentMode();
		}
		
		// Opens the hover window before activate and drops any deferred hover from the previous
		// visit.
		waitingForActivation = true;
		mouseMovedSinceActivation = false;
		lastHoveredMouseButtonBeforeMouseMove = null;
		if ((MainMenuController.CurrentControlMethod != ControlMethod.mouse && MainMenuController.CurrentControlMethod != ControlMethod.touch)
		    || (alwaysKeepFocusOnOne 
		    	|| OneSwitchManager.Instance != null && OneSwitchManager.Instance.oneSwitchModeActive 
		    	)
		){
			if (!(OneSwitchManager.Instance != null && OneSwitchManager.Instance.oneSwitchModeActive) && rememberLastFocusHolder && lastNormalFocusHolder != null) {
				focusNowOn(lastNormalFocusHolder, true);
			} else {
				if (initialFocusHolder.IsActive){
					focusNowOn(initialFocusHolder, true);
				} else {
					focusNowOn(initialFocusHolder.selectOnDown, true);
				}
			}
		} else {
			focusGoneForAll();
		}
		if (modeDescriptionPresent){
			modeDescriptionController.prepareForVisibility();
		}
	}

	/// <summary>
	/// Persists data through savingDataController, when one is assigned, each time the screen
	/// closes.
	/// </summary>
	public void deactivate(){
		gameObject.SetActive(false);
		activated = false;
		mouseMovedSinceActivation = false;
		lastHoveredMouseButtonBeforeMouseMove = null;
		if (savingDataController != null){
			savingDataController.SaveData();
		}
	}
	
	/// <summary>
	/// Accepted while activated or waiting for activation. With
	/// waitForAnimationEndBeforeMouseHighlighting, hovers before the first mouse move are only
	/// remembered for mouseMoved. Hovers under non-mouse control are ignored.
	/// </summary>
	public void hoverStartOnMenuItem_Call(MenuItemInterface button){
		if (!activated && ! waitingForActivation){
			return;
		}
		
		if (waitForAnimationEndBeforeMouseHighlighting && ! mouseMovedSinceActivation && MainMenuController.CurrentControlMethod == ControlMethod.mouse) 
		{
			lastHoveredMouseButtonBeforeMouseMove = button;
			return;
		}
		
		if (MainMenuController.CurrentControlMethod != ControlMethod.mouse){
			return;
		}

		focusNowOn(button);
	}

	/// <summary>
	/// Leaving an item clears all focus unless alwaysKeepFocusOnOne is set; focusGoneForAll itself
	/// does nothing when oneButtonOutAllTheTime is set.
	/// </summary>
	public void hoverEndOnMenuItem_Call(MenuItemInterface button){
		if (!activated){
			return;
		}
		
		if (MainMenuController.CurrentControlMethod != ControlMethod.mouse){
			return;
		}
		
		if (!alwaysKeepFocusOnOne) {
			focusGoneForAll();
		}
	}
	
	/// <summary>
	/// On player select screens with gamepad input dominant, or in the editor or on NX, focus is
	/// cleared instead of moved. Otherwise every other holder loses focus, button gains it, and it
	/// becomes currentFocusHolder and, unless it is a no-keeper, lastNormalFocusHolder. button is
	/// dereferenced, so it must not be null.
	/// </summary>
	private void focusNowOn(MenuItemInterface button, bool duringPreperation = false){
		if (IsPlayerSelectFocusGuardian() && ((MainMenuController.DominantMenuInputIsCurrentlyGamepad() || PlatformHelper.IsEditorOrLiveNXPlatform()))){
			focusGoneForAll();
			return;
		}
		
		if (modeDescriptionPresent){
			modeDescriptionController.newHighlightingEvent (button.gameObject);
		}
		for (int i = 0; i < possibleFocusHolders.Count; i++){
			if (! possibleFocusHolders[i].Equals(button)){
				possibleFocusHolders[i].looseFocus();
			}
		}
		
		button.getFocus(duringPreperation);
		currentFocusHolder = button;

		if (! possibleFocusHoldersButNoKeepers.Contains(currentFocusHolder)){
			lastNormalFocusHolder = currentFocusHolder;
		}
	}
	
	/// <summary>
	/// Every holder is told to lose focus and currentFocusHolder becomes null, unless
	/// oneButtonOutAllTheTime blocks the whole call.
	/// </summary>
	private void focusGoneForAll(){
		if (oneButtonOutAllTheTime){
			return;
		}
		for (int i = 0; i < possibleFocusHolders.Count; i++){
			possibleFocusHolders[i].looseFocus();
		}
		currentFocusHolder = null;
	}

	/// <summary>
	/// On player select screens with the flag false, only Up and Down count as directional;
	/// everywhere else all four arrows do.
	/// </summary>
	private bool IsDirectionalKey(KeyCode key, bool includeLeftRightEvenInPlayerSelect){
		if (IsPlayerSelectFocusGuardian() && ! includeLeftRightEvenInPlayerSelect) {
			return key == KeyCode.UpArrow || key == KeyCode.DownArrow;
		}
		
		return key == KeyCode.UpArrow || key == KeyCode.DownArrow || key == KeyCode.LeftArrow || key == KeyCode.RightArrow;
	}

	/// <summary>
	/// A screen counts as player select exactly when playerSelectController is assigned.
	/// </summary>
	private bool IsPlayerSelectFocusGuardian(){
		return playerSelectController != null;
	}

	/// <summary>
	/// Keyboard entry point; directional keys mark the keyboard as the last movement input before
	/// the shared handling.
	/// </summary>
	public void OnKey(KeyCode key) {
		if (IsDirectionalKey(key, false)){
			MainMenuController.LastUsedMenuMovementControllerInput = ControllerInputMethod.keyboard;
		}
		HandleOnKey(key, false);
	}
	
	/// <summary>
	/// Steps run in this order: activation check, control-method switch, player-select shortcut,
	/// no-focus case, key forwarded to the focused item, then the focus move. Only Up and Down move
	/// focus; Left and Right reach only the focused item's handleKeyCodeInput. Example: with
	/// A→B(inactive)→C, Down on A focuses C.
	/// </summary>
	private void HandleOnKey(KeyCode key, bool calledByGamepadInput) {
		if (!activated){
			return;
		}

		if (IsDirectionalKey(key, calledByGamepadInput)){
			MainMenuController.CurrentControlMethod = ControlMethod.controller;
		}
		
		// on NX remove focus on main select screen when player select
		if (IsPlayerSelectFocusGuardian()){
			if ((PlatformHelper.IsEditorOrLiveNXPlatform()) || (MainMenuController.DominantMenuInputIsCurrentlyGamepad() && calledByGamepadInput)){
				if (IsDirectionalKey(key, true)){
					focusGoneForAll();
				}
				return;
			}
		}
		
		// With nothing focused, a directional key only places focus on initialFocusHolder; it does
		// not also move.
		if (currentFocusHolder == null){
			if (IsDirectionalKey(key, false)){
				focusNowOn(initialFocusHolder);
			}
			return;
		}
		
		// The key is forwarded before focus moves, so the item that had focus is the one that sees
		// it.
		currentFocusHolder.handleKeyCodeInput(key);

		switch (key) {
			case KeyCode.UpArrow:
				if (currentFocusHolder.selectOnUp != null) {
					if (currentFocusHolder.selectOnUp.IsActive){
						focusNowOn(currentFocusHolder.selectOnUp);
					} else if (currentFocusHolder.selectOnUp.selectOnUp != null && currentFocusHolder.selectOnUp.selectOnUp.IsActive){
						focusNowOn(currentFocusHolder.selectOnUp.selectOnUp);
					}
				}
				break;
			case KeyCode.DownArrow:
				if (currentFocusHolder.selectOnDown != null) {
					if (currentFocusHolder.selectOnDown.IsActive){
						focusNowOn(currentFocusHolder.selectOnDown);
					} else if (currentFocusHolder.selectOnDown.selectOnDown != null && currentFocusHolder.selectOnDown.selectOnDown.IsActive){
						focusNowOn(currentFocusHolder.selectOnDown.selectOnDown);
					}
				}
				break;
		}
	}
	
	public void OnPress(bool isPressed){
	}

	/// <summary>
	/// Switches to controller mode. On player select under NX or gamepad input, it only animates
	/// the start stick label. Otherwise it presses the initial holder if configured, else the
	/// focused item, unless that item carries an OptionCircler.
	/// </summary>
	public void userAcceptAction(bool calledByGamepad){
		if (!activated){
			return;
		}
		MainMenuController.CurrentControlMethod = ControlMethod.controller;
		
		if (IsPlayerSelectFocusGuardian()){
			if (PlatformHelper.IsLiveNXPlatform() || calledByGamepad){
				if (nxStartStickLabel != null){
					nxStartStickLabel.TriggerMovement();
				}
				return;
			}
		}
		if (alwaysActivateInitialFocusHolderOnPress){
			NotifyMenuOfButtonAction(initialFocusHolder.gameObject, calledByGamepad, true);
		} else if (currentFocusHolder != null && currentFocusHolder.GetComponent<OptionCircler>() == null){
			NotifyMenuOfButtonAction(currentFocusHolder.gameObject, calledByGamepad, true);
		}
	}
	
	/// <summary>
	/// Returns whether a back press was sent; only gamepad calls change the control method.
	/// </summary>
	public bool userEscapeAction(bool byGamepad){
		if (!activated){
			return false;
		}
		if (byGamepad){
			MainMenuController.CurrentControlMethod = ControlMethod.controller;
		}
		if (reactToUserBackAction && backButton != null){
			NotifyMenuOfButtonAction (backButton, byGamepad);
			return true;
		} 
		return false;
	}

	
	/// <summary>
	/// With a back button, it presses it, except for keyboard input on the remap screen opened from
	/// the in-game menu. Without one, it focuses an active quit button.
	/// </summary>
	public void userRequestedMenuEscapeByKeyOrButton(bool calledByGamepad){
		if (!activated){
			return;
		}
		MainMenuController.CurrentControlMethod = ControlMethod.controller;
		
		if (backButton != null){
			if (calledByGamepad || ! IsCurrentlyButtonRemapScreenGuardian()){
				NotifyMenuOfButtonAction(backButton, calledByGamepad, false);
			}
		} else if (quitButton != null && quitButton.IsActive){
			focusNowOn(quitButton); // could be nice on ipad for clarity
		}
	}

	/// <summary>
	/// True only on player select screens while MainMenuController reports button remapping opened
	/// from the in-game menu.
	/// </summary>
	private bool IsCurrentlyButtonRemapScreenGuardian(){
		return playerSelectController != null && MainMenuController.PlayerSelectRemapButtonsCalledFromInGameMenu();
	}
	
	/// <summary>
	/// The three overloads differ by parameter order. This one passes false for the player-select
	/// override; the next one's leading bool is that override, and the last one's leading bool
	/// skips the ad-support list check.
	/// </summary>
	private void NotifyMenuOfButtonAction(GameObject button, bool calledByGamepad, bool triggeredByPlayerAcceptAction = false){
		NotifyMenuOfButtonAction(false, button, calledByGamepad, triggeredByPlayerAcceptAction);
	}
	
	// some dirty overriting issue
	private void NotifyMenuOfButtonAction(bool overridePlayerSelectGamepadRestrictions, GameObject button, bool calledByGamepad, bool triggeredByPlayerAcceptAction = false){
		// When blocked here, the back stick label still animates if back was the pressed button;
		// nothing else runs.
		if (!overridePlayerSelectGamepadRestrictions && IsPlayerSelectFocusGuardian()){ // on NX remove focus on main select screen when player select
			if (PlatformHelper.IsLiveNXPlatform() || calledByGamepad){
				if (button == backButton && nxBackStickLabel != null){
					nxBackStickLabel.TriggerMovement();
				}
				return;
			}
		}
		// This chain always passes false, so ad-support restrictions are checked on every path
		// through it.
		NotifyMenuOfButtonAction(false, calledByGamepad, button, triggeredByPlayerAcceptAction);
	}
	
	// this another dirty one
	private void NotifyMenuOfButtonAction(bool ignoreAdSupportRestrictions, bool calledByGamepad, GameObject button, bool triggeredByPlayerAcceptAction = false){
		
		if (!ignoreAdSupportRestrictions && AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported() &&(ignoreButtonIfAdSupported.Contains(button))){
			return; // special case ad supported game
		}
		// On map select screens, finish and modification presses are dropped while the selected
		// map is unavailable because of ad support; both buttons must be assigned there.
		if (isMapSelectScreen){
			if (button == finishMapSelectButton.gameObject || button == enterModificationMenu.gameObject){
				if (AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported() && mapPresenter.CurrentlySelectedMapIsNotAvailableBecauseOfAdSupport()){
					return; // special case ad supported game
				}
			}
		}
		// Forgetting the last holder makes the next prepareForActivation fall back to
		// initialFocusHolder.
		if (triggeredByPlayerAcceptAction && button == backButton){
			lastNormalFocusHolder = null;
		} else {
			// information to back has been set otherwise
			if (! possibleFocusHoldersButNoKeepers.Contains(currentFocusHolder)){

				// The pressed ButtonNormal becomes lastNormalFocusHolder only when neither the
				// current holder nor the button is a no-keeper.
				ButtonNormal potentialNormalButton = button.GetComponent<ButtonNormal>();
				// we also dont set complex button objects as focus holders, their children will call us
				if (potentialNormalButton != null && ! possibleFocusHoldersButNoKeepers.Contains(potentialNormalButton)){
					lastNormalFocusHolder = potentialNormalButton;
				}
			}
		}
		
		// Start proceeds only when playerSelectController says the game could be started.
		// Otherwise the requirement message flashes and both stick labels have their triggered
		// state reset.
		if (startButton != null && button == startButton.gameObject){
			if (playerSelectController.gameCouldBeStarted){

				if (isMainLoadingScreen){				
					loadingScreenController.StartButtonPressed();
				} else {
					SendButtonPressedMessageToMainMenuController(button);
				}
			} else {
				playerSelectController.flashPlayerRequirenmentMessage();
				if (nxBackStickLabel != null){
					nxBackStickLabel.ResetActionTriggered();
				}
				if (nxStartStickLabel != null){
					nxStartStickLabel.ResetActionTriggered();
				}
			}
		} else if (isMainLoadingScreen){
			loadingScreenController.StartButtonPressed();
		} else {
			SendButtonPressedMessageToMainMenuController(button);
		}
	}

	private void SendButtonPressedMessageToMainMenuController(GameObject button){
		MainMenuController.Instance.ButtonPressed(button);
	}

	/// <summary>
	/// Direct click path. It always passes the player-select override, so gamepad/NX restrictions
	/// never block clicks. Example with onlyActivateIfAlreadyInFocus: focus on A, click B → B gains
	/// focus; click B again → B fires. No-keeper sources fire on the first click.
	/// </summary>
	public void OnPress(bool isPressed, MenuItemInterface source){
		if (!activated){
			return;
		}

		if (activated) {
			if (onlyActivateIfAlreadyInFocus){
				if (currentFocusHolder == source){
					NotifyMenuOfButtonAction(true, source.gameObject, false);
				} else {
					if (! possibleFocusHoldersButNoKeepers.Contains(source)){
						focusNowOn(source);
						lastNormalFocusHolder = source;
					} else {
						NotifyMenuOfButtonAction(true, source.gameObject, false);
					}
				}
			} else {
				// Clicked items are recorded as the last holder before the press is sent, even if
				// they never had focus.
				if (possibleFocusHolders.Contains(source) && ! possibleFocusHoldersButNoKeepers.Contains(source)){
					// overwrite, wee let buttons directly call us and overrite around if this has been set to
					// itself earlier thru an animation
					lastNormalFocusHolder = source; 
				}
				NotifyMenuOfButtonAction(true, source.gameObject, false);
			}
		}
	}
	
	/// <summary>
	/// Does nothing unless finishMapSelectButtonCover is assigned; then mapPresenter and
	/// enterModificationMenuCover must be assigned too. During appearance the covers snap to their
	/// state; on the per-frame calls from Update they get scheduled appear or disappear animations
	/// instead.
	/// </summary>
	private void CheckIfMapCouldBePlayed(bool duringAppearing){
		if (finishMapSelectButtonCover != null){
			if (mapPresenter.CurrentlySelectedMapIsNotAvailableBecauseOfAdSupport()){
				mapCouldBePlayed = false;
			} else {
				mapCouldBePlayed = true;
			}
			if (mapCouldBePlayed){
				if (duringAppearing){
					finishMapSelectButtonCover.setAppearedImmediately();
					enterModificationMenuCover.setAppearedImmediately();
				} else {
					finishMapSelectButtonCover.sheduleAppear();
					enterModificationMenuCover.sheduleAppear();
				}
			} else {
				if (duringAppearing){
					finishMapSelectButtonCover.setDisappearedImmediately();
					enterModificationMenuCover.setDisappearedImmediately();
				} else {
					finishMapSelectButtonCover.sheduleDisappear();
					enterModificationMenuCover.sheduleDisappear();
				}
			}
		}

	}

	/// <summary>
	/// Switching to the mouse drops keyboard/controller focus, subject to oneButtonOutAllTheTime.
	/// </summary>
	public void InputChangedToMouse(){
		focusGoneForAll();
	}

	/// <summary>
	/// Presses the last holder through the ad-ignoring overload, which skips both the ad list and
	/// the player-select restriction.
	/// </summary>
	internal void AlternativeChooseModeButtonPressed() {
		if (!activated){
			return;
		}

		if (activated && lastNormalFocusHolder != null){
			NotifyMenuOfButtonAction(true, false, lastNormalFocusHolder.gameObject);
		}
	}

	/// <summary>
	/// Only the first move after activation matters: it replays the deferred hover so the item
	/// under the cursor lights up.
	/// </summary>
	internal void mouseMoved() {
		if (!activated){
			return;
		}
		
		if (activated && !mouseMovedSinceActivation){
			mouseMovedSinceActivation = true;
			if (lastHoveredMouseButtonBeforeMouseMove != null){
				hoverStartOnMenuItem_Call (lastHoveredMouseButtonBeforeMouseMove);
			}
		}
	}
	
	/// <summary>
	/// Activate is called only on an inactive button.
	/// </summary>
	public void reactivateButton(ButtonNormal button){
		if (!button.IsActive){
			button.Activate();
		}
	}
	
	/// <summary>
	/// If the focused button is deactivated under controller input, a Down key moves focus first so
	/// it does not stay on a hidden item; that key is also forwarded to the button's own
	/// handleKeyCodeInput.
	/// </summary>
	public void deactivateButton(ButtonNormal button){
		if (button.IsActive){
			if(currentFocusHolder != null && currentFocusHolder.gameObject == button.gameObject && MainMenuController.CurrentControlMethod == ControlMethod.controller){
				HandleOnKey(KeyCode.DownArrow, false);
			}
			button.Deactivate_canNOTbeCalledOnTwoButtonsNextToEachOtherWithoutTesting();
		}
	}

	/// <summary>
	/// Swaps visibility, initializes newItem, and clears focus if it was on oldItem. Then it
	/// rewrites all four direction links in other listed holders from oldItem to newItem and
	/// replaces oldItem's list entry; newItem's own links stay as they were.
	/// </summary>
	public void ReplaceMenuItem(MenuItemInterface oldItem, MenuItemInterface newItem){
		oldItem.gameObject.SetActive(false);
		newItem.gameObject.SetActive(true);
		newItem.CustomStart();
		
		if (currentFocusHolder == oldItem){
			currentFocusHolder = null;
		}
		for (int i = 0; i < possibleFocusHolders.Count; i++){
			if (possibleFocusHolders[i] != null){
				MenuItemInterface item = possibleFocusHolders[i];
				if (item != oldItem && item != newItem){
					if (item.selectOnDown == oldItem) item.selectOnDown = newItem;
					if (item.selectOnLeft == oldItem) item.selectOnLeft = newItem;
					if (item.selectOnRight == oldItem) item.selectOnRight = newItem;
					if (item.selectOnUp == oldItem) item.selectOnUp = newItem;
				} else if (item == oldItem){
					possibleFocusHolders[i] = newItem;
				}
			}
		}
	}

	/// <summary>
	/// Main options menu only. It hides every holder, swaps the border width spinner for the two
	/// scanning spinners, then reshows and reinitializes each one and clears focus. Position
	/// indices run language, music, sound, scanning speed, input delay, colour blind. The Contains
	/// checks keep the list free of duplicates on repeated calls.
	/// </summary>
	public void ActivateOneSwitchModeForMainOptionsMenu(){
		if (isMainOptionsMenu){
			for (int i = 0; i < possibleFocusHolders.Count; i++){
				possibleFocusHolders[i].gameObject.SetActive(false);
			}
			if (possibleFocusHolders.Contains(BorderWidthSpinner)){
				possibleFocusHolders.Remove(BorderWidthSpinner);
			}
			
			if (!possibleFocusHolders.Contains(OSE_ScanningSpeedSpinner)){
				possibleFocusHolders.Add(OSE_ScanningSpeedSpinner);
			}
			if (!possibleFocusHolders.Contains(OSE_InputDelaySpinner)){
				possibleFocusHolders.Add(OSE_InputDelaySpinner);
			}
			
			for (int i = 0; i < possibleFocusHolders.Count; i++){
				possibleFocusHolders[i].gameObject.SetActive(true);
				possibleFocusHolders[i].CustomStart();
			}
			
			currentFocusHolder = null;
			
			LanguageSpinner.transform.localPosition = new Vector3(LanguageSpinner.transform.localPosition.x, mainSpinnerPositionsOneSwitch[0], LanguageSpinner.transform.localPosition.z);
			MusicVolumeSpinner.transform.localPosition = new Vector3(MusicVolumeSpinner.transform.localPosition.x, mainSpinnerPositionsOneSwitch[1], MusicVolumeSpinner.transform.localPosition.z);
			SoundVolumeSpinner.transform.localPosition = new Vector3(SoundVolumeSpinner.transform.localPosition.x, mainSpinnerPositionsOneSwitch[2], SoundVolumeSpinner.transform.localPosition.z);
			OSE_ScanningSpeedSpinner.transform.localPosition = new Vector3(OSE_ScanningSpeedSpinner.transform.localPosition.x, mainSpinnerPositionsOneSwitch[3], OSE_ScanningSpeedSpinner.transform.localPosition.z);
			OSE_InputDelaySpinner.transform.localPosition = new Vector3(OSE_InputDelaySpinner.transform.localPosition.x, mainSpinnerPositionsOneSwitch[4], OSE_InputDelaySpinner.transform.localPosition.z);
			ColorBlindModeSpinner.transform.localPosition = new Vector3(ColorBlindModeSpinner.transform.localPosition.x, mainSpinnerPositionsOneSwitch[5], ColorBlindModeSpinner.transform.localPosition.z);
			
			// Rechains sound → scanning speed → input delay → colour blind in both directions, so
			// scanning and arrow keys reach the new spinners.
			SoundVolumeSpinner.selectOnDown = OSE_ScanningSpeedSpinner;
			OSE_ScanningSpeedSpinner.selectOnUp = SoundVolumeSpinner;
			OSE_ScanningSpeedSpinner.selectOnDown = OSE_InputDelaySpinner;
			OSE_InputDelaySpinner.selectOnUp = OSE_ScanningSpeedSpinner;
			OSE_InputDelaySpinner.selectOnDown = ColorBlindModeSpinner;
			ColorBlindModeSpinner.selectOnUp = OSE_InputDelaySpinner;
		}
	}

	/// <summary>
	/// Reverses the one-switch layout: border width returns, the scanning spinners leave, and the
	/// five positions run language, music, sound, border width, colour blind.
	/// </summary>
	public void DisableOneSwitchModeForMainOptionsMenu(){
		if (isMainOptionsMenu){
			for (int i = 0; i < possibleFocusHolders.Count; i++){
				possibleFocusHolders[i].gameObject.SetActive(false);
			}
			if (! possibleFocusHolders.Contains(BorderWidthSpinner)){
				possibleFocusHolders.Add(BorderWidthSpinner);
			}
			if (possibleFocusHolders.Contains(OSE_ScanningSpeedSpinner)){
				possibleFocusHolders.Remove(OSE_ScanningSpeedSpinner);
			}
			if (possibleFocusHolders.Contains(OSE_InputDelaySpinner)){
				possibleFocusHolders.Remove(OSE_InputDelaySpinner);
			}
			for (int i = 0; i < possibleFocusHolders.Count; i++){
				possibleFocusHolders[i].gameObject.SetActive(true);
				possibleFocusHolders[i].CustomStart();
			}
			
			currentFocusHolder = null;
			
			LanguageSpinner.transform.localPosition = new Vector3 (LanguageSpinner.transform.localPosition.x, mainSpinnerPositionsNotOneSwitch[0], LanguageSpinner.transform.localPosition.z);
			MusicVolumeSpinner.transform.localPosition = new Vector3 (MusicVolumeSpinner.transform.localPosition.x, mainSpinnerPositionsNotOneSwitch[1], MusicVolumeSpinner.transform.localPosition.z);
			SoundVolumeSpinner.transform.localPosition = new Vector3 (SoundVolumeSpinner.transform.localPosition.x, mainSpinnerPositionsNotOneSwitch[2], SoundVolumeSpinner.transform.localPosition.z);
			BorderWidthSpinner.transform.localPosition = new Vector3 (BorderWidthSpinner.transform.localPosition.x, mainSpinnerPositionsNotOneSwitch[3], BorderWidthSpinner.transform.localPosition.z);
			ColorBlindModeSpinner.transform.localPosition = new Vector3 (ColorBlindModeSpinner.transform.localPosition.x, mainSpinnerPositionsNotOneSwitch[4], ColorBlindModeSpinner.transform.localPosition.z);
			
			SoundVolumeSpinner.selectOnDown = BorderWidthSpinner;
			BorderWidthSpinner.selectOnUp = SoundVolumeSpinner;
			BorderWidthSpinner.selectOnDown = ColorBlindModeSpinner;
			ColorBlindModeSpinner.selectOnUp = BorderWidthSpinner;
		}
	}
	
	/// <summary>
	/// newItem's own selectOnUp/selectOnDown must be set beforehand; only the neighbours' back
	/// links are filled in. Example: N with up=A and down=B sets A.selectOnDown=N and
	/// B.selectOnUp=N. Left/right links are not touched.
	/// </summary>
	public void AddMenuItem(MenuItemInterface newItem){
		newItem.gameObject.SetActive(true);
		newItem.CustomStart();
		
		for (int i = 0; i < possibleFocusHolders.Count; i++){
			if (possibleFocusHolders[i] != null){
				MenuItemInterface item = possibleFocusHolders[i];
				if (newItem.selectOnDown == item) item.selectOnUp = newItem;
				if (newItem.selectOnUp== item) item.selectOnDown = newItem;
			}
		}
		possibleFocusHolders.Add(newItem);
	}
	
	/// <summary>
	/// Bridges the vertical chain around oldItem: A→O→B becomes A→B in both directions. Focus is
	/// not cleared here, so callers should move it off oldItem first.
	/// </summary>
	public void RemoveMenuItem(MenuItemInterface oldItem){
		oldItem.gameObject.SetActive(false);
		for (int i = 0; i < possibleFocusHolders.Count; i++){
			if (possibleFocusHolders[i] != null){
				MenuItemInterface item = possibleFocusHolders[i];
				if (item.selectOnDown == oldItem) item.selectOnDown = oldItem.selectOnDown;
				if (item.selectOnUp== oldItem) item.selectOnUp = oldItem.selectOnUp;
			}
		}
		possibleFocusHolders.Remove(oldItem);
	}
}
