/*
 * Watches one key (Space by default) on the main menu and turns a run of short presses into a
 * one-switch control mode, which a long hold turns off again. Each frame Update advances the key
 * tracker, runs the mode state machine in UpdateModeState, rewrites the two corner labels and,
 * while the mode is on, turns a long hold into a pause request. Activating or disabling the mode
 * reconfigures the options and player-selection focus guardians and stores the flag through
 * PlayerPrefsX. The menu controller keeps currentMenuScreen and the counters current through
 * MenuTransitionMiddle/End and MainMenuEntered/Left. Awake publishes the static Instance, which
 * SingleKeyPressManager reads for the forced input delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Rewired;
using DynamicTextForUnity;
using Rewired.UI.ControlMapper;
using Rewired.Integration.UnityUI;
using UnityEngine.SceneManagement;
using ArabicSupport;
using I2.Loc;
using FullSerializer;

public class OneSwitchManager : MonoBehaviour {
	/// <summary>
	/// Seconds the key must be held, while the mode is active, before the disable countdown
	/// appears; the next field is the hold length at which the mode is actually turned off.
	/// </summary>
	private float spacePressedUntilDisableMessage = 1f;
	private float spacePressedUntilModeSwitchDisable = 4f;


	/// <summary>
	/// Accepted releases on the main menu before the activation countdown shows and before the mode
	/// activates, used when isOneSwitchEdition is false.
	/// </summary>
	private int spacePressedTimesUntilMessage = 5;
	private int spacePressedTimesUntilSwitchEnable = 10;

	/// <summary>
	/// The same two thresholds, used when isOneSwitchEdition is true.
	/// </summary>
	private int spacePressedTimesUntilMessageInOSE = 1;
	private int spacePressedTimesUntilSwitchEnableInOSE = 4;

	/// <summary>
	/// Latch cleared whenever the mode is switched, so the key still held from the switching press
	/// is not counted. It becomes true again only after the key is seen released. It starts true so
	/// the very first press counts.
	/// </summary>
	private bool spaceDownSinceOneSwitchModeEnabled = true;

	[SerializeField]
	private SingleKeyPressManager space;

	/// <summary>
	/// Compared against the thresholds above; cleared by Reset and by activation.
	/// </summary>
	private int spacePressesSinceMainMenuEnter;
	/// <summary>
	/// UpdateModeState does nothing until MainMenuEntered has run at least once.
	/// </summary>
	private bool enteredMainMenuAtLeastOnce;
	/// <summary>
	/// Set by MenuTransitionMiddle and MenuTransitionEnd; decides which parts of Update run and
	/// which corner text is built.
	/// </summary>
	MainMenuController.MenuScreenType currentMenuScreen = MainMenuController.MenuScreenType.Main;

	public bool isOneSwitchEdition;
	public bool oneSwitchModeActive;
	private bool showEnableCountdown;
	private bool showDisableCountdown;

	public MoveInPlaceWithCurve messageBarMover;
	public DynamicText topRightLabel;
	public UIAnchor topRightAnchor;
	public DynamicText topLeftLabel;
	public UIAnchor topLeftAnchor;
	public GameObject UIParent;

	public RageSpline textBackground;

	private Font originalFontTopLeft;
	private Font originalFontTopRight;

	public bool useItalicForNonstandardFonts;
	public bool useBoldForNonstandardFonts;

	/// <summary>
	/// Guards Initialize so the fonts captured are the scene's own, before RewriteCornerMessage
	/// starts replacing them.
	/// </summary>
	private bool initialized;

	public Localize OneSwitchEdition, PressToActivate, ModeActive_OnlyModeActive, ModeActive_KeepPressedToDisable, ModeActive_KeepPressedToPauseOnMenuEntry, ModeActive_PlayerSelectAdvice, ModeActive_PauseGameAdvice;

	public MenuAnimationControllerUniversal firstMenuAnimationController;

	/// <summary>
	/// The message bar's visibility is decided once, on the first frame the main menu has started
	/// showing.
	/// </summary>
	private bool checkedForShowingMessageBarInitially;

	public SingleKeyPressManager Space {
		get {
			return space;
		}
	}

	/// <summary>
	/// Clears the press count and both countdowns, re-arms the latch, and resets the key tracker so
	/// a hold already in progress no longer counts.
	/// </summary>
	void Reset() {
		spacePressesSinceMainMenuEnter = 0;
		showEnableCountdown = false;
		showDisableCountdown = false;
		spaceDownSinceOneSwitchModeEnabled = true;
		space.Reset ();
	}

	/// <summary>
	/// Setting the flag after Reset is what lets UpdateModeState start counting presses.
	/// </summary>
	public void MainMenuEntered() {
		Reset ();
		enteredMainMenuAtLeastOnce = true;
		UpdateModeState ();
	}

	public void MainMenuLeft() {
		Reset ();
		UpdateModeState ();
	}

	// Start is called before the first frame update
	void Start () {
		BorderWidthSpinner.CustomStart ();
		AxisInputSpinner.CustomStart ();
		OSE_InputDelaySpinner.CustomStart ();
		OSE_InputDelaySpinner.CustomLocalization ();
		OSE_ScanningSpeedSpinner.CustomStart ();
		OSE_ScanningSpeedSpinner.CustomLocalization ();

		// A saved active mode is re-applied through ActivateOneSwitchMode so the menus are
		// reconfigured; that call saves the same value back.
		LoadState ();

		if (oneSwitchModeActive) {
			ActivateOneSwitchMode ();
		}

		UpdateModeState ();

		// The bar starts hidden; Update shows it once the main menu appears, if the edition or
		// mode calls for it.
		messageBarMover.Hide ();

	}

	void Initialize() {
		if (!initialized) {
			// These captured fonts are the base that FontHelper adapts to the current language on
			// every rewrite.
			originalFontTopLeft = topLeftLabel.font;
			originalFontTopRight = topRightLabel.font;
			
			initialized = true;
		}
	}

	// Awake is called first and only once
	void Awake() {
		textBackground.gameObject.SetActive (true);
		// Assigned in Awake so Instance is set before any Start or Update runs.
		instance = this;
	}
		
	// Update is called once per frame
	void Update () {
		// The key tracker only advances on the main menu or while the mode is active; elsewhere
		// its hold time stays frozen.
		if (currentMenuScreen == MainMenuController.MenuScreenType.Main || oneSwitchModeActive) {
			space.UpdateCustom ();
		}
		if (currentMenuScreen == MainMenuController.MenuScreenType.Main) {
			UpdateModeState ();
		}
		if (currentMenuScreen == MainMenuController.MenuScreenType.Main || isOneSwitchEdition || oneSwitchModeActive) {
			RewriteCornerMessage ();
		}
		if (oneSwitchModeActive) {
			CheckForPauseRequest ();
		}

		if (!checkedForShowingMessageBarInitially && firstMenuAnimationController.hasStartedShowingMainMenuOnce) {
			if (isOneSwitchEdition || oneSwitchModeActive) {
				messageBarMover.moveToVisiblePosition (0f);
			} else {
				messageBarMover.Hide ();
			}
			checkedForShowingMessageBarInitially = true;
		}
		// The mover is advanced every frame, whatever the screen.
		messageBarMover.CustomUpdate ();
	}

	void CheckForPauseRequest() {
		//if one switch mode is active, we only pause the game if participants where already notified of the one switch mode state 
		bool participantsNotified = true;
		// A hold of pressToPauseDuration (1.5 s) pauses when the controller allows it. Resetting
		// the tracker first makes the next frame start a new hold at one frame's length, so the
		// same hold does not pause again.
		if (oneSwitchModeActive && participantsNotified && space.PressedForXSeconds () >= pressToPauseDuration && MainMenuController.Instance.GameCouldBePaused()) {
			space.Reset ();
			MainMenuController.Instance.PauseGameIfPossible ();
		}
	}

	void UpdateModeState() {
		// Worked example for the active branch with the defaults: at a 2.5 s hold the disable
		// countdown shows, and past 4 s the mode turns off. Releasing the key makes
		// PressedForXSeconds return 0, which hides the countdown again.
		if (currentMenuScreen == MainMenuController.MenuScreenType.Main && enteredMainMenuAtLeastOnce) {			
			if (oneSwitchModeActive) {				
				if (spaceDownSinceOneSwitchModeEnabled) {
					if (space.PressedForXSeconds () > spacePressedUntilDisableMessage) {
						showDisableCountdown = true;
						if (space.PressedForXSeconds () > spacePressedUntilModeSwitchDisable) {
							DisableOneSwitchMode ();
						}
					} else {
						showDisableCountdown = false;
					}
				} else { // checks if space was released - only then the switch to one switch can be triggered
					// After a switch, no counting happens until the key has been released once.
					if (!space.IsPressed ()) {
						spaceDownSinceOneSwitchModeEnabled = true;
					}
				} 
			} else if (spaceDownSinceOneSwitchModeEnabled) {
				// Only releases accepted by SingleKeyPressManager are counted, which keeps the
				// forced input delay in effect.
				if (space.PressEndedThisFrame ()) {
					spacePressesSinceMainMenuEnter++;
					// Example: in the normal edition the 5th release shows the countdown and the
					// 10th activates the mode; with isOneSwitchEdition the 1st release shows it
					// and the 4th activates.
					if ((spacePressesSinceMainMenuEnter >= spacePressedTimesUntilMessage && !isOneSwitchEdition) ||
						(spacePressesSinceMainMenuEnter >= spacePressedTimesUntilMessageInOSE && isOneSwitchEdition)) {
						showEnableCountdown = true;
						if (!messageBarMover.IsVisible()) {
							messageBarMover.moveToVisiblePosition (0f);
						}
					}
					if ((spacePressesSinceMainMenuEnter >= spacePressedTimesUntilSwitchEnable && !isOneSwitchEdition) ||
						(spacePressesSinceMainMenuEnter >= spacePressedTimesUntilSwitchEnableInOSE && isOneSwitchEdition)) {
						ActivateOneSwitchMode ();
					}
				}
			} else { // checks if space was released - only then the switch to one switch can be triggered
				if (!space.IsPressed()) {
					spaceDownSinceOneSwitchModeEnabled = true;
				}
			}

		}
	}

	/// <summary>
	/// Hold length, in seconds, that CheckForPauseRequest treats as a pause request.
	/// </summary>
	private float pressToPauseDuration = 1.5f;

	public float maximumSecondsUntilPressIsNotUsed = 1.5f;

	/// <summary>
	/// Clears the latch and the press count so the activating press is not reused, switches the
	/// menu to controller navigation, and adds the space-based player selector. In the normal
	/// edition it also shows the bar, then persists the flag.
	/// </summary>
	private void ActivateOneSwitchMode() {
		Debug.Log ("activating one switch mode, remodeling menu");
		oneSwitchModeActive = true;
		showEnableCountdown = false;
		spaceDownSinceOneSwitchModeEnabled = false;
		spacePressesSinceMainMenuEnter = 0;
		space.Reset ();
		MainMenuController.CurrentControlMethod = ControlMethod.controller;
		optionsMenuFocusGuardian.ActivateOneSwitchModeForMainOptionsMenu ();
		playerSelectionFocusGuardian.AddMenuItem (oneSwitchSpacePlayerSelector);
		if (!isOneSwitchEdition && !messageBarMover.IsVisible ()) {
			messageBarMover.moveToVisiblePosition (0f);
		}
		SaveState ();
	}

	/// <summary>
	/// The delay only applies while the mode is active; returning 0 otherwise lets
	/// SingleKeyPressManager accept every release.
	/// </summary>
	public float getForcedInputDelay() {
		if (oneSwitchModeActive) {
			return forcedInputDelay;
		} else {
			return 0f;
		}
	}

	internal void SetForcedInputDelay(float forcedInputDelay) {
		this.forcedInputDelay = forcedInputDelay;
	}

	[SerializeField]
	private float forcedInputDelay;

	[SerializeField]
	private float scanningSpeed;

	public FocusGuardianNormal optionsMenuFocusGuardian;
	public OptionCircler BorderWidthSpinner;
	public OptionCircler OSE_ScanningSpeedSpinner;
	public OptionCircler AxisInputSpinner;
	public OptionCircler OSE_InputDelaySpinner;

	public OneSwitchSpacePlayerSelector oneSwitchSpacePlayerSelector;

	public FocusGuardianNormal playerSelectionFocusGuardian;

	public UniversalGameController gameController;

	private bool pauseRequestedWithoutPause;

	/// <summary>
	/// Same pattern as getForcedInputDelay: the stored speed is returned only while the mode is
	/// active, otherwise 0.
	/// </summary>
	public float getScanningSpeed() {
		if (oneSwitchModeActive) {
			return scanningSpeed;
		} else {
			return 0f;
		}
	}

	internal void SetScanningSpeed(float scanningSpeed) {
		this.scanningSpeed = scanningSpeed;
	}

	/// <summary>
	/// Mirrors ActivateOneSwitchMode: clears the latch and tracker, undoes both focus-guardian
	/// changes, hides the bar in the normal edition, and saves.
	/// </summary>
	void DisableOneSwitchMode() {
		Debug.Log ("disabling one switch mode, remodeling menu");
		oneSwitchModeActive = false;
		showDisableCountdown = false;
		spaceDownSinceOneSwitchModeEnabled = false;
		space.Reset ();
		optionsMenuFocusGuardian.DisableOneSwitchModeForMainOptionsMenu();
		playerSelectionFocusGuardian.RemoveMenuItem (oneSwitchSpacePlayerSelector);
		if (!isOneSwitchEdition && messageBarMover.IsVisible()) {
			messageBarMover.moveToInvisiblePosition ();
		}
		SaveState ();
	}

	void RewriteCornerMessage() {
		Initialize ();
		// While the bar slides out, the labels keep their last text.
		if (messageBarMover.IsDisappearing ()) {
			return;
		}
		string topRightMessage = string.Empty;
		string topLeftMessage = string.Empty;

		if (oneSwitchModeActive) {
			topLeftMessage += LocalizationManager.GetTermTranslation(ModeActive_OnlyModeActive.Term) + "\n";
		} else if (isOneSwitchEdition) {
			topLeftMessage += LocalizationManager.GetTermTranslation(OneSwitchEdition.Term) + "\n";
		}

		if (currentMenuScreen == MainMenuController.MenuScreenType.Main) {
			if ((isOneSwitchEdition && !oneSwitchModeActive) || showEnableCountdown) {
				topRightMessage += LocalizationManager.GetTermTranslation(PressToActivate.Term);
			}
			if (oneSwitchModeActive && currentMenuScreen == MainMenuController.MenuScreenType.Main) {
				topRightMessage += LocalizationManager.GetTermTranslation(ModeActive_KeepPressedToDisable.Term);
			}

			if (showEnableCountdown) {
				// Shows the remaining releases: in the normal edition after 7 releases this
				// appends "  -  3".
				topRightMessage += "  -  " + ((isOneSwitchEdition ? spacePressedTimesUntilSwitchEnableInOSE : spacePressedTimesUntilSwitchEnable) - spacePressesSinceMainMenuEnter).ToString ();
			}
			if (showDisableCountdown) {
				// Shows whole seconds left, truncated: a 2.3 s hold gives 1 + 4 - 2.3 = 2.7, shown
				// as 2; at 1.1 s it shows 3.
				topRightMessage += "  -  " + ((int)(1f + spacePressedUntilModeSwitchDisable - space.PressedForXSeconds ())).ToString ();
			}
		} else if (currentMenuScreen == MainMenuController.MenuScreenType.ModeSelectPractice || currentMenuScreen == MainMenuController.MenuScreenType.ModeSelectPlay || currentMenuScreen == MainMenuController.MenuScreenType.MapSelect || currentMenuScreen == MainMenuController.MenuScreenType.Options || currentMenuScreen == MainMenuController.MenuScreenType.TutorialSpecialOffer) {
			if (oneSwitchModeActive) {
				topRightMessage += LocalizationManager.GetTermTranslation(ModeActive_KeepPressedToPauseOnMenuEntry.Term);
			}
		} else if (currentMenuScreen == MainMenuController.MenuScreenType.PlayerSelect) {
			if (oneSwitchModeActive) {
				topRightMessage += LocalizationManager.GetTermTranslation(ModeActive_PlayerSelectAdvice.Term);
			}
		} else if (currentMenuScreen == MainMenuController.MenuScreenType.Gameplay) {
			if (oneSwitchModeActive) {
				topRightMessage += LocalizationManager.GetTermTranslation(ModeActive_PauseGameAdvice.Term);
			}
		} 

		// A label is shown only when it has text and the main menu has appeared once; its font is
		// re-picked on every rewrite so it follows language changes.
		if (topLeftMessage != string.Empty && firstMenuAnimationController.hasStartedShowingMainMenuOnce) {
			topLeftLabel.SetText (topLeftMessage);
			topLeftLabel.font = FontHelper.GetFontForCurrentLanguage(originalFontTopLeft, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
			topLeftLabel.gameObject.SetActive (true);
		} else {
			topLeftLabel.gameObject.SetActive (false);
		}
		if (topRightMessage != string.Empty && firstMenuAnimationController.hasStartedShowingMainMenuOnce) {
			topRightLabel.SetText(topRightMessage);
			topRightLabel.font = FontHelper.GetFontForCurrentLanguage(originalFontTopRight, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
			topRightLabel.gameObject.SetActive (true);
		} else {
			topRightLabel.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Outside the edition and the mode the bar is always hidden. Otherwise it is hidden for
	/// LoadingDescription and shown on every other screen.
	/// </summary>
	public void MenuTransitionMiddle(MainMenuController.MenuScreenType oldScreen, MainMenuController.MenuScreenType newScreen) {
		currentMenuScreen = newScreen;

		if (!oneSwitchModeActive && !isOneSwitchEdition) {
			if (messageBarMover.IsVisible ()) {
				messageBarMover.moveToInvisiblePosition ();
			}
		} else {
			if (newScreen == MainMenuController.MenuScreenType.LoadingDescription) {
				messageBarMover.moveToInvisiblePosition ();
			} else if (!messageBarMover.IsVisible()) {
				messageBarMover.moveToVisiblePosition (0f);
			}
		}

	}

	/// <summary>
	/// Sets the screen again at the end of the transition, the same value MenuTransitionMiddle
	/// already stored.
	/// </summary>
	public void MenuTransitionEnd(MainMenuController.MenuScreenType newScreen) {
		currentMenuScreen = newScreen;
	}

	#region save functions

	const string IsOneSwitchModeActivatedKEY = "IsOneSwitchModeActivatedKey";

	void SaveState()
	{
		PlayerPrefsX.SetBool(IsOneSwitchModeActivatedKEY, oneSwitchModeActive);
		PlayerPrefsWrapper.Save();
	}

	void LoadState()
	{
		// A flag that was never saved reads as inactive.
		oneSwitchModeActive = PlayerPrefsX.GetBool(IsOneSwitchModeActivatedKEY, false);
	}
	#endregion

	private static OneSwitchManager instance;

	public static OneSwitchManager Instance {
		get {
			return instance;
		}
	}
}
