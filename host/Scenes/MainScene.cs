/*
 * Builds the menu half of "PreloadingScene" from code, with no prefabs. Managers are created first
 * and handed to MainMenuController. Then each screen is built as a child of TheWholeMenu, with its
 * own animation controller, focus guardian and buttons. Screens are built in dependency order,
 * because later ones read objects that earlier ones stored on MainMenuController. After
 * GameScene.Build adds the map manager and the game controller, the menu's map and rule displays
 * are linked to them, so those assignments must follow that call. Non-public fields are set by
 * reflection, so a renamed field makes GetField return null and the following SetValue throw.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using static SceneKit;

/// <summary>
/// "PreloadingScene", menu side: every screen, guardian, button, option row and manager that
/// MainMenuController's startup chain and the menu jobs use. GameScene.Build adds the game side.
/// Objects are created in the order their Awake has to run (DemoMode and OneSwitchManager before
/// MainMenuController).
/// </summary>
public static class MainScene
{
	public static void Build()
	{
		// DemoMode is created in every build; only a demo build changes its fields.
		var demo = Add<DemoMode>("DemoMode");
		if (GameHost.Current.Demo) {
			// As a demo build's scene: demo mode on, no Quit button, and three keys the game reads for nothing else.
			Demo(demo, "demoModeActive", true);
			Demo(demo, "hideQuitButton", true);
			Demo(demo, "inputForSimulatedInput", KeyCode.LeftWindows);
			Demo(demo, "inputForDeathAllowed", KeyCode.LeftAlt);
			Demo(demo, "inputForForceCircleStay", KeyCode.RightWindows);
		}
		var oneSwitch = OneSwitch();
		// The audio manager is also created before MainMenuController, which receives it just
		// below.
		var audio = Audio();
		var m = Add<MainMenuController>("MainMenu");
		m.oneSwitchManager = oneSwitch;
		m.audioManager = audio;

		m.rewiredNonNXinputManager = Add<RewiredNonNXinputManager>("RewiredNonNXinputManager");
		m.nxInputManager = Add<NXinputManager>("NXinputManager");
		m.nxHelper = Add<NXhelper>("NXhelper");
		m.platformSimulator = Add<PlatformSimulator>("PlatformSimulator");
		// The purchase manager object is deactivated right after creation, so Unity does not run
		// its Awake. MainMenuController keeps it as a prefab reference.
		var iap = Add<InAppPurchaseManager>("InAppPurchaseManagerPrefab");
		iap.gameObject.SetActive(false);
		m.inAppPurchaseManagerPrefab = iap;
		m.practiceScorePersistanceManager = Add<PracticeScorePersistanceManager>("PracticeScores");
		m.globalVariablesSetter = Globals();
		m.playerSelectStickVisualizerStart = Obj("StickHintStart");
		m.playerSelectStickVisualizerBack = Obj("StickHintBack");

		// An orthographic size of 540 means the camera sees 1080 units from bottom to top. The
		// culling mask draws every layer except GameScene's gameplay layers.
		var cam = Add<Camera>("MenuBackgroundCamera");
		cam.orthographicSize = 540;
		cam.cullingMask = ~GameScene.GameplayLayers;
		m.menuBackgroundCamera = cam.gameObject.AddComponent<MenuBackgroundCamera>();
		m.menuBackgroundCamera.backgroundCamera = cam;
		// The UICamera sits on the same object as the background camera, so one camera serves both
		// menu drawing and UI input.
		cam.gameObject.AddComponent<UICamera>();

		m.theWholeMenu = Obj("TheWholeMenu");
		m.GeneralOpticsParent = Obj("GeneralOptics", m.theWholeMenu);
		// The order of these calls matters. PlayerSelect must run before Options, which hands the
		// player selector and its guardian to the one-switch manager. It must also run before
		// Touch, which needs the player select screen, the selector and the menu camera.
		// FirstScreen must run before the next assignment.
		FirstScreen(m);
		ModeScreens(m);
		MapScreen(m);
		PlayerSelect(m);
		Options(m, oneSwitch);
		DescriptionScreen(m);
		SmallScreens(m);
		Touch(m);
		oneSwitch.firstMenuAnimationController = m.firstMenuAnimationController;

		// The component type NoTochscreenBackground is used under its own name. Its two side
		// panels are splines on child objects.
		var noTouch = m.noTouchscreenBackgroundManager = Add<NoTochscreenBackground>("NoTouchscreenBackground");
		noTouch.leftPanel = Add<RageSpline>("LeftPanel", noTouch.gameObject);
		noTouch.rightPanel = Add<RageSpline>("RightPanel", noTouch.gameObject);
		// GameScene.Build creates mapManager and universalGameController, which the lines after it
		// read. The presenter's map manager and the rule display's option circlers can only be set
		// here.
		GameScene.Build(m);
		m.mapPresenter.mapManager = m.mapManager;
		var rules = m.mapSelectAnimationController.modifierDisplay;
		rules.arenaOptionCirclers = m.universalGameController.arenaOptionCirclers;
		rules.trailsOptionCirclers = m.universalGameController.trailsOptionCirclers;
		rules.rainOptionCirclers = m.universalGameController.rainOptionCirclers;
		// Goal mode's rule display reads the game controller's multiball circlers; no circlers
		// named after goal are used.
		rules.goalOptionCirclers = m.universalGameController.multiballOptionCirclers;
		// The centre cells of the touch ring press the pause button, shown only while a game runs.
		m.pauseButton.SetActive(false);
		// An existing PauseButton component on the pause button object is reused; otherwise one is
		// added.
		m.microButtonManager.pauseButton = m.pauseButton.GetComponent<PauseButton>() ?? m.pauseButton.AddComponent<PauseButton>();
		// More than five maps per mode, so the random pick (which skips the last five) finds one;
		// choosing the first means a random map, and the last one is only available in the paid version.
		m.mapManager.allMaps[0].RepresentsRandomMap = true;
		// The paid map is the last entry, index Count - 1. With twelve maps that is index 11. An
		// empty list would throw here.
		var paid = m.mapManager.allMaps[m.mapManager.allMaps.Count - 1];
		// isOnlyAvailableInPaid is a non-public instance field, so it is set by reflection.
		typeof(Map).GetField("isOnlyAvailableInPaid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(paid, true);
		// The watches and the platform parts come last, because they read objects from every part
		// built above.
		Watch(m);
		PlatformParts.Add(m);
	}

	static void Demo(DemoMode demo, string field, object value)
	{
		// GetField returns null for a misspelled or public field name, and SetValue then throws a
		// NullReferenceException. A value of the wrong type makes SetValue throw an
		// ArgumentException.
		typeof(DemoMode).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(demo, value);
	}

	/// <summary>What a run prints: the screen whose guardian takes input, the focus, and the values the game reads.</summary>
	static void Watch(MainMenuController m)
	{
		// The lambdas below run later, each time the Reporter reads them, so they see the values
		// current at that moment, not the values at build time.
		var map = m.mapSelectAnimationController;
		// Most getters return null while their object is hidden or their screen's guardian is
		// inactive. The screen watch names the guardian's parent object, which is the screen or,
		// on the options screen, the page. The sound volume is a non-public AudioManager field,
		// read by reflection.
		m.gameObject.AddComponent<Reporter>()
			.Watch("screen", () => m.currentGuardian != null && m.currentGuardian.activated ? m.currentGuardian.transform.parent.name : null)
			.Watch("focus", () => m.currentGuardian.currentFocusHolder.name)
			.Watch("first screen buttons", () => string.Join(" ", m.FirstScreenGuardian.possibleFocusHolders.FindAll(b => b.IsActive).ConvertAll(b => b.name)))
			.Watch("control", () => MainMenuController.CurrentControlMethod)
			.Watch("language", () => I2.Loc.LocalizationManager.CurrentLanguage)
			.Watch("text", () => m.Main_Play_Button.GetComponent<ButtonNormal>().dynamicLabel.text)
			.Watch("music volume", () => AudioManager.musicVolume)
			.Watch("sound volume", () => typeof(AudioManager).GetField("soundVolume", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m.audioManager))
			.Watch("game mode", () => GlobalData.GameMode)
			.Watch("map", () => m.mapPresenter.getCurrentMapIdentifier())
			.Watch("map name", () => Shown(m.MapSelectionGuardian, map.mapNameDisplayNormal.mapNameText) ?? Shown(m.MapSelectionGuardian, map.mapNameDisplayPractice.mapNameText))
			.Watch("rules shown", () => Shown(m.MapSelectionGuardian, map.modifierDisplay.modifierText))
			.Watch("best scores", () => m.MapSelectionGuardian.activated && map.mapSelectScoreTables.gameObject.activeInHierarchy ? string.Join(" ", map.mapSelectScoreTables.scoresPerPlayerCount.ConvertAll(t => t.text)) : null)
			.Watch("mode description", () => DescriptionShown(m.ModeSelectionGuardian) ?? DescriptionShown(m.ModeSelectionTrainingGuardian))
			.Watch("arena rules", () => string.Join(" ", ArenaSphereQuantityDataController.SphereQuantity, ArenaSphereSpawnPositionDataController.SpawnPosition, ArenaBlastFrequencyDataController.BlastFrequency, ArenaPlayfieldsizeDataController.PlayfieldSize, ArenaDodgeDataController.DodgeBehavior))
			.Watch("trails rules", () => string.Join(" ", TrailsSphereQuantityDataController.SphereQuantity, TrailsSphereSpawnPositionDataController.SpawnPosition, TrailsBlastFrequencyDataController.BlastFrequency, TrailsPlayfieldSizeDataController.PlayfieldSize, TrailsDodgeDataController.DodgeBehavior))
			.Watch("rain rules", () => string.Join(" ", RainSphereQuantityDataController.SphereQuantity, RainCenterWallDataController.RainWallModification, RainGoldenGoalDataController.GoldenGoalModifier, RainPlayfieldsizeDataController.PlayfieldSize, RainDodgeDataController.DodgeBehavior))
			.Watch("goal rules", () => string.Join(" ", GoalSphereQuantityDataController.SphereQuantity, GoalZentralBlastDataController.BlastFrequency, GoalGoldenGoalDataController.GoldenGoalModifier, GoalPlayfieldsizeDataController.PlayfieldSize, GoalDodgeDataController.DodgeBehavior))
			.Watch("border", () => GlobalData.getGuiBorderPercentageSetByUser())
			.Watch("colour-blind", () => GlobalData.IsColorblindModeActivated())
			.Watch("one-switch", () => m.oneSwitchManager.getScanningSpeed() + " s scan, " + m.oneSwitchManager.getForcedInputDelay() + " s delay")
			.Watch("players", () => PlayerSelectScreen.NumberOfSelectedPlayersInTeam1 + " + " + PlayerSelectScreen.NumberOfSelectedPlayersInTeam2)
			.Watch("requirement", () => RequirementShown(m.playerSelector))
			.Watch("players in game", () => string.Join(", ", GlobalData.getPlayers().ConvertAll(p => LocalizationManager.GetTermTranslation(p.Color.GetTranslationTerm()) + " (" + p.Input.getDescription() + ", " + p.Team.TeamNumber + ")")));
	}

	/// <summary>A text while it is shown on the screen whose guardian takes input.</summary>
	static string Shown(FocusGuardianNormal screen, DynamicText text)
	{
		// Both conditions must hold: the screen's guardian takes input, and the text's object is
		// active in the hierarchy.
		return screen.activated && text.gameObject.activeInHierarchy ? text.text : null;
	}

	/// <summary>The texts of the description that the slider has come to rest on.</summary>
	static string DescriptionShown(FocusGuardianNormal screen)
	{
		// Only the screen whose guardian takes input reports a description.
		if (!screen.activated) {
			return null;
		}
		var c = screen.modeDescriptionController;
		// A description is at rest when its local y plus the slider's local y is exactly 0. For
		// example, the third description at y -1000 counts when the slider stands at +1000.
		// Because the comparison is exact, a slide still in progress yields null.
		foreach (var d in c.DescriptionSlider.GetComponentsInChildren<ModeDescription>()) {
			if (d.transform.localPosition.y + c.DescriptionSlider.transform.localPosition.y == 0) {
				// All DynamicTexts of the resting description are joined with " / ", in the order
				// GetComponentsInChildren returns them.
				return string.Join(" / ", System.Array.ConvertAll(d.GetComponentsInChildren<DynamicText>(), t => t.text));
			}
		}
		return null;
	}

	static string RequirementShown(PlayerSelectScreen p)
	{
		// Returns the first active child message. The children were created by PlayerSelect in
		// this order: versus, team 1, team 2, both teams, practice, tutorial.
		foreach (Transform t in p.playerRequirenmentMessages.transform) {
			if (t.gameObject.activeInHierarchy) {
				return t.GetComponent<DynamicText>().text;
			}
		}
		return null;
	}

	static OneSwitchManager OneSwitch()
	{
		// The message bar and its labels are children of the manager's object.
		var o = Add<OneSwitchManager>("OneSwitchManager");
		o.textBackground = Add<RageSpline>("TextBackground", o.gameObject);
		o.messageBarMover = Add<MoveInPlaceWithCurve>("MessageBar", o.gameObject);
		// The bar moves along a straight 0-to-1 curve over 0.3 of the curve's time units.
		o.messageBarMover.movementCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		o.messageBarMover.appearingDuration = 0.3f;
		// The labels hang under the mover, so they move with the bar; the bar is also the UI
		// parent.
		o.topLeftLabel = Text(o.messageBarMover.gameObject, "TopLeft");
		o.topRightLabel = Text(o.messageBarMover.gameObject, "TopRight");
		o.UIParent = o.messageBarMover.gameObject;
		var space = Add<SingleKeyPressManager>("Space", o.gameObject);
		// "space" is a non-public field, so it is set by reflection, with the same failure on a
		// wrong name as Demo.
		typeof(OneSwitchManager).GetField("space", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o, space);
		o.OneSwitchEdition = Term(o.gameObject, "OneSwitch/Edition");
		o.PressToActivate = Term(o.gameObject, "OneSwitch/PressToActivate");
		o.ModeActive_OnlyModeActive = Term(o.gameObject, "OneSwitch/ModeActive");
		o.ModeActive_KeepPressedToDisable = Term(o.gameObject, "OneSwitch/KeepPressedToDisable");
		o.ModeActive_KeepPressedToPauseOnMenuEntry = Term(o.gameObject, "OneSwitch/KeepPressedToPause");
		o.ModeActive_PlayerSelectAdvice = Term(o.gameObject, "OneSwitch/PlayerSelectAdvice");
		o.ModeActive_PauseGameAdvice = Term(o.gameObject, "OneSwitch/PauseGameAdvice");
		return o;
	}

	static AudioManager Audio()
	{
		// Music and sound effects both start switched on.
		var a = Add<AudioManager>("AudioManager");
		a.musicActive = true;
		a.soundEffectsActive = true;
		a.sfxEventParent = Obj("SFX", a.gameObject);
		// One SFXEvent object is created for each SFXEventType value, named after the value and
		// given an empty AudioClip. The music loop does the same for each MusicEventType, so every
		// event type has an object to trigger.
		foreach (SFXEventType t in System.Enum.GetValues(typeof(SFXEventType))) {
			var e = Add<SFXEvent>(t.ToString(), a.sfxEventParent);
			e.triggerEvent = t;
			e.audioClip = new AudioClip();
		}
		a.musicEventParent = Obj("Music", a.gameObject);
		foreach (MusicEventType t in System.Enum.GetValues(typeof(MusicEventType))) {
			var e = Add<MusicEvent>(t.ToString(), a.musicEventParent);
			e.triggerEvent = t;
			e.music.Add(new AudioClip());
		}
		return a;
	}

	static GlobalVariablesSetter Globals()
	{
		var g = Add<GlobalVariablesSetter>("GlobalVariables");
		var o = g.gameObject;
		g.GeneralTeamNamePrefix = Term(o, "Team/Prefix");
		// Both prefix fields hold the same Localize instance.
		g.teamNamePrefix = g.GeneralTeamNamePrefix;
		// Brown is the one colour kept in a list, with a single entry. Below, brown is set to that
		// same entry rather than to a second Localize.
		g.brownLocalizations = new List<I2.Loc.Localize> { Term(o, "Color/Brown") };
		g.cyan = Term(o, "Color/Cyan");
		g.darkGreen = Term(o, "Color/DarkGreen");
		g.darkRed = Term(o, "Color/DarkRed");
		g.gold = Term(o, "Color/Gold");
		g.indigo = Term(o, "Color/Indigo");
		g.lightBlue = Term(o, "Color/LightBlue");
		g.lightGreen = Term(o, "Color/LightGreen");
		g.orange = Term(o, "Color/Orange");
		g.pink = Term(o, "Color/Pink");
		g.vermilion = Term(o, "Color/Vermilion");
		g.violet = Term(o, "Color/Violet");
		g.brown = g.brownLocalizations[0];
		g.teamRed = Term(o, "Color/TeamRed");
		g.teamBlue = Term(o, "Color/TeamBlue");
		g.teamWhite = Term(o, "Color/TeamWhite");
		g.teamBlack = Term(o, "Color/TeamBlack");
		g.teamPink = Term(o, "Color/TeamPink");
		g.teamGreen = Term(o, "Color/TeamGreen");
		// The blast curves and the points to win are the game part's (GameScene).
		g.optionCirclerButtonCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		// Each name must match a public instance field "colorblind_" + name on
		// GlobalVariablesSetter, because GetField(string) finds only public fields. A missing
		// field makes the SetValue below throw.
		foreach (var name in new[] { "cross", "triangle", "line", "dowser", "dot", "halfMoon" }) {
			// A colour-blind symbol prefab: a spline with its ColorblindSymbol offsets.
			var symbol = Obj("colorblind_" + name, o);
			symbol.AddComponent<RageSpline>();
			symbol.AddComponent<ColorblindSymbol>();
			// The symbols stay inactive, as templates the game copies.
			symbol.SetActive(false);
			typeof(GlobalVariablesSetter).GetField("colorblind_" + name).SetValue(g, symbol);
		}
		return g;
	}

	static GameObject Screen(MainMenuController m, string name)
	{
		// Every screen is a direct child of TheWholeMenu.
		return Obj(name, m.theWholeMenu);
	}

	static void FirstScreen(MainMenuController m)
	{
		var s = m.FirstScreenParent = Screen(m, "FirstScreen");
		var a = m.firstMenuAnimationController = Anim(m.theWholeMenu, "AnimationControllerFirst", s);
		a.isMainMenuFirstScreen = true;
		var g = m.FirstScreenGuardian = Guardian(s, "FirstScreenGuardian", a);
		// The y values run from top to bottom: ManageControllers 120, Play 72, Practice -22,
		// Options -92, Quit -162. Chain receives the buttons in that same top-to-bottom order.
		var play = Button(s, "Play", "Main/Play", g, 72);
		var practice = Button(s, "Practice", "Main/Practice", g, -22);
		var options = Button(s, "Options", "Main/Options", g, -92);
		var nx = Button(s, "ManageControllers", "Main/ManageControllers", g, 120);
		var quit = Button(s, "Quit", "Main/Quit", g, -162);
		// RemoveAds takes Quit's y of -162, so only one of the two is meant to be visible at a
		// time.
		var removeAds = Button(s, "RemoveAds", "Main/RemoveAds", g, -162);
		removeAds.isRemoveAdsButton = true;
		removeAds.ThankYouForAddFreeBuylocalizationTerm = Term(removeAds.gameObject, "Main/ThankYou");
		// Button puts each button among the guardian's focus holders. RemoveAds is taken out again
		// and hidden, so focus cannot reach it until it is shown.
		g.possibleFocusHolders.Remove(removeAds);
		removeAds.gameObject.SetActive(false);
		Chain(nx, play, practice, options, quit);
		// Its links are set by hand because it is not passed to Chain. When shown in Quit's place,
		// up leads to Options and down to ManageControllers.
		removeAds.selectOnUp = options;
		removeAds.selectOnDown = nx;
		g.initialFocusHolder = play;
		g.quitButton = quit;
		g.purchaseAdFreeButton = removeAds;
		m.Main_Play_Button = play.gameObject;
		m.Main_Practice_Button = practice.gameObject;
		m.Main_Options_Button = options.gameObject;
		m.Main_Quit_Button = quit.gameObject;
		m.Main_Quit_Button_Button = quit;
		m.Main_NX_manage_Controllers = nx.gameObject;
		m.Main_NX_manage_Controllers_Button = nx;
		m.Main_RemoveAdsButton = removeAds.gameObject;
		m.Main_RemoveAdsButton_Button = removeAds;
		a.circleAvatar = MenuAvatar(s);
		// The between-rounds remove-ads button; GameScene puts it on the score board.
		var betweenRounds = Add<ButtonNormal>("BetweenRoundsRemoveAds", m.theWholeMenu);
		betweenRounds.FocusGuardian = g;
		betweenRounds.isRemoveAdsBetweenRoundsButton = true;
		m.BetweenRounds_RemoveAdsButton = betweenRounds.gameObject;
		m.BetweenRounds_RemoveAdsButton_Button = betweenRounds;
	}

	/// <summary>
	/// The first screen's circling avatar. It follows its circler (which turns about circleMaster)
	/// through its Rigidbody, and its trail parts share its parent, the screen at the origin.
	/// </summary>
	static CircleAvatar MenuAvatar(GameObject screen)
	{
		// The avatar, its circles and its trail parts are all children of the first screen.
		var c = Add<CircleAvatar>("CircleAvatar", screen);
		// NoCollisionsAtAll (src/layers.txt): the collider meets nothing, but the UI camera sees it.
		c.gameObject.layer = 23;
		// The Rigidbody and the collider give the avatar physics. A radius of 30 makes a diameter
		// of 60, the same figure as MainCircle's scale.
		c.gameObject.AddComponent<Rigidbody>();
		c.gameObject.AddComponent<SphereCollider>().radius = 30;
		c.gameObject.AddComponent<MenuAvatarReport>();
		c.center = Add<RageSpline>("Center", c.gameObject);
		c.center.SetFillColor1(Color.white);
		c.arrow = Add<RageSpline>("Arrow", c.gameObject);
		c.mainCircle = Obj("MainCircle", screen);
		c.mainCircle.transform.localScale = new Vector3(60, 60, 1);
		c.circleMaster = Obj("CircleMaster", screen);
		// The orbit and the collider stay outside the buttons (x within 150, y from -186 to 144).
		c.distanceToGrindingRail = 260;
		// The circler starts on the orbit, 260 straight above the screen origin, which is above
		// the top button's y of 144.
		c.circler = Obj("Circler", screen, 0, c.distanceToGrindingRail);
		// The circler looks along the path with its up toward the camera; the arrow lies flat, its up along the path.
		c.circlerArrow = Obj("CirclerArrow", c.circler);
		// A 90° turn about x lays the arrow flat; this is the arrow that the existing comment says
		// lies flat.
		c.circlerArrow.transform.localEulerAngles = new Vector3(90, 0, 0);
		c.delayBeforeFirstTrailComponent = 10;
		c.delayBetweenTrailComponents = 5;
		var trail = c.trailController = Add<CircleAvatarTrailController>("CircleAvatarTrail", screen);
		trail.circleAvatar = c;
		// There are three trail parts, created directly under the screen rather than under the
		// avatar, so they do not follow the avatar's transform.
		trail.trailParts = new RageSpline[3];
		for (int i = 0; i < trail.trailParts.Length; i++) {
			trail.trailParts[i] = Add<RageSpline>("TrailPart" + i, screen);
		}
		return c;
	}

	static void ModeScreens(MainMenuController m)
	{
		var s = m.ModeSelectionScreenParent = Screen(m, "ModeSelectionScreen");
		var a = m.modeSelectAnimationController = Anim(m.theWholeMenu, "AnimationControllerModeSelect", s);
		var g = m.ModeSelectionGuardian = Guardian(s, "ModeSelectionGuardian", a);
		// The six mode buttons are 50 apart, from y 150 down to -100. Back sits lower at -170,
		// leaving a gap.
		var arena = Button(s, "Arena", "Mode/Arena", g, 150);
		var trails = Button(s, "Trails", "Mode/Trails", g, 100);
		var arenaTeam = Button(s, "ArenaTeam", "Mode/ArenaTeam", g, 50);
		var trailsTeam = Button(s, "TrailsTeam", "Mode/TrailsTeam", g, 0);
		var rain = Button(s, "Rain", "Mode/Rain", g, -50);
		var goal = Button(s, "Goal", "Mode/Goal", g, -100);
		var back = Button(s, "Back", "Menu/Back", g, -170);
		Chain(arena, trails, arenaTeam, trailsTeam, rain, goal, back);
		g.initialFocusHolder = arena;
		// With this flag, returning to the screen can land on the last focused mode instead of
		// Arena.
		g.rememberLastFocusHolder = true;
		g.backButton = back.gameObject;
		g.reactToUserBackAction = true;
		m.Mode_Arena_Button = arena.gameObject;
		m.Mode_Trails_Button = trails.gameObject;
		m.Mode_ArenaTeam_Button = arenaTeam.gameObject;
		m.Mode_TrailsTeam_Button = trailsTeam.gameObject;
		m.Mode_Rain_Button = rain.gameObject;
		m.Mode_Goal_Button = goal.gameObject;
		m.Mode_Back_Button = back.gameObject;
		// The button object names given here become reflection field names in Descriptions.
		// ModeDescriptionController must therefore have fields such as ArenaTeamDescription,
		// ArenaTeamButton and arenaTeamHeight.
		Descriptions(s, g, true, arena, trails, arenaTeam, trailsTeam, rain, goal);

		// The locals are reused for the practice screen. The Play screen's objects are already
		// stored on m, so reassigning the locals does not touch them.
		s = m.ModeSelectionTrainingScreenParent = Screen(m, "ModeSelectionTrainingScreen");
		a = m.modeSelectTrainingAnimationController = Anim(m.theWholeMenu, "AnimationControllerModeSelectTraining", s);
		g = m.ModeSelectionTrainingGuardian = Guardian(s, "ModeSelectionTrainingGuardian", a);
		var tutorial = Button(s, "Tutorial", "Mode/Tutorial", g, 150);
		arena = Button(s, "Arena", "Mode/Arena", g, 100);
		trails = Button(s, "Trails", "Mode/Trails", g, 50);
		rain = Button(s, "Rain", "Mode/Rain", g, 0);
		back = Button(s, "Back", "Menu/Back", g, -170);
		Chain(tutorial, arena, trails, rain, back);
		g.initialFocusHolder = tutorial;
		g.rememberLastFocusHolder = true;
		g.backButton = back.gameObject;
		g.reactToUserBackAction = true;
		m.ModeTraining_Tutorial_Button = tutorial.gameObject;
		m.ModeTraining_Arena_Button = arena.gameObject;
		m.ModeTraining_Trails_Button = trails.gameObject;
		m.ModeTraining_Rain_Button = rain.gameObject;
		m.ModeTraining_Back_Button = back.gameObject;
		// Passing false gives this screen's descriptions the "Practice" term prefix, and no
		// blocked texts.
		Descriptions(s, g, false, tutorial, arena, trails, rain);
	}

	/// <summary>
	/// The panel beside a mode screen's buttons: its slider holds a description per mode, 500 apart in
	/// the buttons' order, and slides to the highlighted one; a press on the panel chooses that mode.
	/// On Play the team modes also have a blocked text for an ad-supported game.
	/// </summary>
	static void Descriptions(GameObject screen, FocusGuardianNormal g, bool play, params ButtonNormal[] modes)
	{
		var c = g.modeDescriptionController = Add<ModeDescriptionController>("ModeDescriptions", screen);
		c.isPlayModeSelectionScreen = play;
		c.DescriptionSlider = Obj("DescriptionSlider", c.gameObject);
		c.RainPreview = Obj("RainPreview", c.gameObject);
		// Behind the mode buttons (larger z), so where the two overlap a press goes to the button.
		var choose = Add<ChooseModeButton>("ChooseModeButton", c.gameObject);
		choose.transform.localPosition = new Vector3(0, 0, 10);
		// The 400 by 400 collider is the area where a press on the panel chooses the mode.
		choose.gameObject.AddComponent<BoxCollider>().size = new Vector3(400, 400, 1);
		choose.focusGuardian = g;
		c.playButtons = new List<ChooseModeButton> { choose };
		var type = typeof(ModeDescriptionController);
		for (int i = 0; i < modes.Length; i++) {
			string mode = modes[i].name;
			// Description i sits at y -500·i, and its height field is 500·i. For example,
			// ArenaTeam at index 2 sits at -1000 and is at rest when the slider is at +1000, which
			// is the case DescriptionShown detects.
			var d = Add<ModeDescription>(mode + "Description", c.DescriptionSlider, 0, -500 * i);
			// Gives "ModeDescription/Rain" on Play and "ModeDescription/PracticeRain" on Practice.
			d.normalTextDescription = Label(d.gameObject, "Text", "ModeDescription/" + (play ? "" : "Practice") + mode);
			// Only ArenaTeam and TrailsTeam on the Play screen end in "Team", so only those two
			// get the blocked texts.
			if (play && mode.EndsWith("Team")) {
				d.blockedModeTextDescription = Label(d.gameObject, "BlockedText", "ModeDescription/Blocked");
				d.normalTextFallbackButton = Label(d.gameObject, "FallbackButton", "ModeDescription/Choose");
				d.blockedModeTextFallbackButton = Label(d.gameObject, "BlockedFallbackButton", "ModeDescription/Unlock");
			}
			// Only the first letter is lowered for the height field, so "ArenaTeam" becomes
			// "arenaTeamHeight". The value is a float, so the field must be a float; any missing
			// name throws.
			type.GetField(mode + "Description").SetValue(c, d);
			type.GetField(mode + "Button").SetValue(c, modes[i].gameObject);
			type.GetField(char.ToLower(mode[0]) + mode.Substring(1) + "Height").SetValue(c, 500f * i);
		}
	}

	/// <summary>Map select; GameScene builds the MapManager and the maps.</summary>
	static void MapScreen(MainMenuController m)
	{
		var s = m.LevelSelectScreenParent = Screen(m, "MapSelectScreen");
		var a = m.mapSelectAnimationController = Anim(m.theWholeMenu, "AnimationControllerMapSelect", s);
		var g = m.MapSelectionGuardian = Guardian(s, "MapSelectionGuardian", a);
		// The presenter is not a Button, so it is added to the focus holders by hand and placed
		// first in Chain, above Next, Modifier and Back.
		var presenter = m.mapPresenter = Add<MapPresenter>("MapPresenter", s, 0, 60);
		presenter.focusGuardian = g;
		presenter.buttonLeft = Arrow(presenter.gameObject, true);
		presenter.buttonLeft.mapPresenter = presenter;
		presenter.buttonRight = Arrow(presenter.gameObject, false);
		presenter.buttonRight.mapPresenter = presenter;
		g.possibleFocusHolders.Add(presenter);
		g.mapPresenter = presenter;
		var next = Button(s, "Next", "MapSelect/Next", g, -100);
		var modifier = Button(s, "Modifier", "MapSelect/Modifier", g, -150);
		var back = Button(s, "Back", "Menu/Back", g, -200);
		Chain(presenter, next, modifier, back);
		g.initialFocusHolder = presenter;
		g.backButton = back.gameObject;
		g.reactToUserBackAction = true;
		g.isMapSelectScreen = true;
		g.modifierButton = modifier;
		// Next starts at its standard y of -100. The practice position moves it 25 lower, to -125.
		g.nextButtonMover = next.gameObject;
		g.nextButtonMoverStandardPosition = new Vector3(0, -100, 0);
		g.nextButtonMoverPracticePosition = new Vector3(0, -125, 0);
		g.finishMapSelectButton = next;
		g.enterModificationMenu = modifier;
		// The two covers are children of the buttons they cover, so they move with them.
		g.finishMapSelectButtonCover = Add<SimpleTurnerGeneral>("NextCover", next.gameObject);
		g.enterModificationMenuCover = Add<SimpleTurnerGeneral>("ModifierCover", modifier.gameObject);
		m.MapSelect_Next_Button = next.gameObject;
		m.MapSelect_Modifier_Button = modifier.gameObject;
		m.MapSelect_Back_Button = back.gameObject;

		// Above the presenter: in Play the map's name and, below it, standard or modified rules; in
		// Practice the name and the best score for each player count. The rule rows come with GameScene.
		var shown = a.mapAndModifierDisplay = Add<MapAndModifierDisplay>("MapAndModifierDisplay", s, 0, 160);
		// The same MapNameDisplay instance is both the display's name part and the animation
		// controller's normal name display.
		shown.mapNameDisplay = a.mapNameDisplayNormal = Add<MapNameDisplay>("MapName", shown.gameObject);
		a.mapNameDisplayNormal.mapNameText = a.mapNameDisplayNormal.gameObject.AddComponent<DynamicText>();
		shown.modifierDisplay = a.modifierDisplay = Add<ModifierDisplay>("Rules", shown.gameObject, 0, -30);
		a.modifierDisplay.modifierText = a.modifierDisplay.gameObject.AddComponent<DynamicText>();
		a.modifierDisplay.standardRulesTerm = Term(a.modifierDisplay.gameObject, "MapSelect/StandardRules");
		a.modifierDisplay.modifiedRulesTerm = Term(a.modifierDisplay.gameObject, "MapSelect/ModifiedRules");
		// The practice name is placed under the screen at the same y of 160 as the display,
		// outside MapAndModifierDisplay.
		a.mapNameDisplayPractice = Add<MapNameDisplay>("PracticeMapName", s, 0, 160);
		a.mapNameDisplayPractice.mapNameText = a.mapNameDisplayPractice.gameObject.AddComponent<DynamicText>();
		a.mapSelectScoreTables = Add<MapSelectScoreTables>("ScoreTables", s, 300, 60);
		// There are twelve score rows, named Players1 to Players12, so entry i belongs to i + 1
		// players. The best scores watch joins them in that order.
		for (int i = 0; i < 12; i++) {
			a.mapSelectScoreTables.scoresPerPlayerCount.Add(Text(a.mapSelectScoreTables.gameObject, "Players" + (i + 1)));
		}
	}

	static void PlayerSelect(MainMenuController m)
	{
		var s = m.PlayerSelectScreenParent = Screen(m, "PlayerSelectScreen");
		var a = m.playerSelectAnimationController = Anim(m.theWholeMenu, "AnimationControllerPlayerSelect", s);
		var g = m.PlayerSelectionGuardian = Guardian(s, "PlayerSelectionGuardian", a);
		var p = m.playerSelector = Add<PlayerSelectScreen>("PlayerSelector", s);
		// Start and Back are given a sixth argument of 300, which the other screens' buttons do
		// not get.
		var start = Button(s, "Start", "PlayerSelect/Start", g, -100, 300);
		var back = Button(s, "Back", "Menu/Back", g, -170, 300);
		Chain(start, back);
		g.initialFocusHolder = start;
		g.startButton = start;
		g.backButton = back.gameObject;
		g.reactToUserBackAction = true;
		g.playerSelectController = p;
		m.PlayerSelect_StartGame_Button = start.gameObject;
		m.PlayerSelect_Back_Button = back.gameObject;

		p.focusGuardian = g;
		p.GameStartButton = start;
		p.GameStartButtonCover = Add<SimpleTurnerGeneral>("StartCover", start.gameObject);
		p.playerSelectScreenParent = s;
		p.normalScreenHeight = 500;
		p.overlayZoom = 1;
		p.playerIndicatorParent = Obj("PlayerIndicators", s);
		// The indicator prefab has one SimpleTurner part. That part is both its turning part and
		// its coloured spline, and it is flagged as the indicator's last part.
		var prefab = Add<PlayerIndicator2>("PlayerIndicatorPrefab", s);
		prefab.colorNameLabel = Text(prefab.gameObject, "ColorName");
		prefab.inputLabel = Text(prefab.gameObject, "Input");
		var part = Add<SimpleTurner>("Part", prefab.gameObject);
		part.spline = part.gameObject.AddComponent<RageSpline>();
		part.isLastPartOfIndicator = true;
		part.playerIndicator = prefab;
		prefab.turningParts.Add(part);
		prefab.coloredParts.Add(part.spline);
		p.PlayerIndicatorPrefab = prefab.gameObject;
		p.team1Label = Obj("Team1Label", s);
		// Each team label object gets a text with a DynamicTextAddon on the same object.
		p.team1LabelText = Text(p.team1Label).gameObject.AddComponent<DynamicTextAddon>();
		p.team2Label = Obj("Team2Label", s);
		p.team2LabelText = Text(p.team2Label).gameObject.AddComponent<DynamicTextAddon>();
		p.playerSelectLabel = Obj("PlayerSelectLabel", s);
		p.buttonRemapLabel = Obj("ButtonRemapLabel", s);
		p.upperBorderFadeLine = Obj("UpperFadeLine", s);
		p.bottomBorderFadeLine = Obj("BottomFadeLine", s);
		p.playerRequirenmentMessages = Obj("RequirementMessages", s);
		var r = p.playerRequirenmentMessages;
		// Fade names each object after its term. Practice and tutorial share
		// "PlayerSelect/NeedOnePlayer", so two sibling objects have the same name. The order of
		// these lines is the order RequirementShown checks them in.
		p.versusPlayRequirenmentMessage = Fade(r, "PlayerSelect/NeedTwoPlayers");
		p.team1PlayRequirenmentMessage = Fade(r, "PlayerSelect/NeedTeam1");
		p.team2PlayRequirenmentMessage = Fade(r, "PlayerSelect/NeedTeam2");
		p.teamCenterPlayRequirenmentMessage = Fade(r, "PlayerSelect/NeedBothTeams");
		p.practiceRequirenmentMessage = Fade(r, "PlayerSelect/NeedOnePlayer");
		p.tutorialRequirenmentMessage = Fade(r, "PlayerSelect/NeedOnePlayer");
		p.tutorialOneButtonMessage = Fade(s, "Tutorial/OneButton");
		p.tutorialHowToJoinMessagePC = Fade(s, "Tutorial/HowToJoinPC");
		p.tutorialHowToJoinMessageMobile = Fade(s, "Tutorial/HowToJoinMobile");
		// Both Switch join messages use the PC term.
		p.tutorialHowToJoinMessageNX = Fade(s, "Tutorial/HowToJoinPC");
		p.tutorialHowToJoinMessageNXDocked = Fade(s, "Tutorial/HowToJoinPC");
		p.allTutorialHowToJoinMessages = new List<FadeDynamicText> { p.tutorialHowToJoinMessagePC, p.tutorialHowToJoinMessageMobile, p.tutorialHowToJoinMessageNX, p.tutorialHowToJoinMessageNXDocked };
		var info = p.playerSelectInfoText = Add<PlayerSelectInfoText>("InfoText", s);
		// Every public instance field of type TextCircler gets a new child object named after the
		// field; every DynamicText field gets a Text of that name. Fields of other types are left
		// unset.
		foreach (var f in typeof(PlayerSelectInfoText).GetFields()) {
			if (f.FieldType == typeof(TextCircler)) {
				f.SetValue(info, Add<TextCircler>(f.Name, info.gameObject));
			} else if (f.FieldType == typeof(DynamicText)) {
				f.SetValue(info, Text(info.gameObject, f.Name));
			}
		}
		a.playerSelectInfoText = info;
		// Overlay runs after Start and Back exist, because it hangs backgrounds and spreaders
		// under them and reads their colliders.
		Overlay(a, start, back);
		// The one-switch selector sits at y -50 and starts hidden. Down leads to Start and up to
		// Back.
		p.oneSwitchSpacePlayerSelector = Add<OneSwitchSpacePlayerSelector>("OneSwitchSpace", s, 0, -50);
		p.oneSwitchSpacePlayerSelector.highlight = p.oneSwitchSpacePlayerSelector.gameObject.AddComponent<RageSpline>();
		p.oneSwitchSpacePlayerSelector.gameObject.SetActive(false);
		p.oneSwitchSpacePlayerSelector.selectOnDown = start;
		p.oneSwitchSpacePlayerSelector.selectOnUp = back;
	}

	/// <summary>The player select overlay that its animation controller lays out for the screen size.</summary>
	static void Overlay(MenuAnimationControllerUniversal a, ButtonNormal start, ButtonNormal back)
	{
		var s = a.ScreenParent;
		a.adjustOverlayZoomGraphicToScreenSize = true;
		a.overlayZoomGraphicScreenShareNormal = 0.8f;
		a.overlayZoomGraphicLocalScaleScaleFactor = 20;
		a.OverlayZoomGraphic = Obj("Overlay", s);
		a.OverlayZoomGraphicManipulator = Shape(a.OverlayZoomGraphic, "Shape");
		a.blackBorderManipulator = Shape(s, "BlackBorder");
		a.fadeLines.Add(Obj("FadeLineTop", s));
		a.fadeLines.Add(Obj("FadeLineBottom", s));
		a.playerSelectNextButton = start;
		a.playerSelectBackButton = back;
		a.playerSelectNextButtonBackground = Shape(start.gameObject, "Background");
		a.playerSelectNextButtonSpreader = Obj("Spreader", start.gameObject);
		// Each collider field gets the BoxCollider already on the button's own object, or null if
		// there is none.
		a.playerSelectNextButtonBackgroundCollider = start.GetComponent<BoxCollider>();
		a.playerSelectBackButtonBackground = Shape(back.gameObject, "Background");
		a.playerSelectBackButtonSpreader = Obj("Spreader", back.gameObject);
		a.playerSelectBackButtonBackgroundCollider = back.GetComponent<BoxCollider>();
		// The grey start button and the orange start and back buttons are added as plain
		// ButtonNormal objects. They are not put among the guardian's focus holders here.
		a.playerSelectNextGreyButton = Add<ButtonNormal>("StartGrey", s);
		a.playerSelectNextGreyButtonBackground = Shape(a.playerSelectNextGreyButton.gameObject, "Background");
		a.playerSelectNextGreyButtonSpreader = Obj("Spreader", a.playerSelectNextGreyButton.gameObject);
		a.playerSelectNextOrangeButton = Add<ButtonNormal>("StartOrange", s);
		a.playerSelectNextOrangeButtonSpreader = Obj("Spreader", a.playerSelectNextOrangeButton.gameObject);
		a.playerSelectStartButtonOverlayGrower = Add<PlayerSelectBackButtonOverlayGrower>("Grower", a.playerSelectNextOrangeButton.gameObject);
		a.playerSelectStartButtonOverlayGrower.shape = Shape(a.playerSelectStartButtonOverlayGrower.gameObject, "Shape");
		a.playerSelectBackOrangeButton = Add<ButtonNormal>("BackOrange", s);
		a.playerSelectBackOrangeButtonSpreader = Obj("Spreader", a.playerSelectBackOrangeButton.gameObject);
		a.playerSelectBackButtonOverlayGrower = Add<PlayerSelectBackButtonOverlayGrower>("Grower", a.playerSelectBackOrangeButton.gameObject);
		a.playerSelectBackButtonOverlayGrower.shape = Shape(a.playerSelectBackButtonOverlayGrower.gameObject, "Shape");
		a.blockingColliderButtons = Add<BoxCollider>("ButtonBlocker", s);
	}

	static RageSplineManipulator Shape(GameObject parent, string name)
	{
		var m = Add<RageSplineManipulator>(name, parent);
		// The manipulator and the spline it controls share one object.
		m.spline = m.gameObject.AddComponent<RageSpline>();
		return m;
	}

	/// <summary>A text that shows its term in the current language.</summary>
	static GameObject Label(GameObject parent, string name, string term)
	{
		var go = Obj(name, parent);
		go.AddComponent<DynamicText>();
		// The Localize component with this term supplies the text in the current language.
		go.AddComponent<I2.Loc.Localize>().Term = term;
		return go;
	}

	static FadeDynamicText Fade(GameObject parent, string term)
	{
		// The object is named after the term, slashes included. It starts inactive until the game
		// shows it.
		var f = Label(parent, term, term).AddComponent<FadeDynamicText>();
		f.text = f.GetComponent<DynamicText>();
		f.gameObject.SetActive(false);
		return f;
	}

	static void Options(MainMenuController m, OneSwitchManager oneSwitch)
	{
		var s = m.OptionsScreenParent = Screen(m, "OptionsScreen");
		var a = m.optionsMainAnimationController = Anim(m.theWholeMenu, "AnimationControllerOptions", s);
		// Leaving the options screen completely triggers the PlayerPrefs save.
		a.shouldTriggerPlayerPrefsSaveUponCompletelyDisappearing = true;
		var sel = m.optionMenuSelector = Add<OptionsMenuSelector>("OptionsMenuSelector", s);

		// Main options
		var page = Obj("MainOptions", s);
		var g = m.OptionsMainGuardian = Guardian(page, "OptionsMainGuardian", a);
		g.isMainOptionsMenu = true;
		// The rows are 50 apart, from Language at 150 down to colour-blind mode at -50. The two
		// language terms are in the same order as languageOptions.
		var language = Row<LanguageDataController>(page, "Language", g, 150, "Language/English", "Language/German");
		language.isLanguageSelectionSpinner = true;
		((LanguageDataController)language.dataController).languageOptions = new List<LocalizationHelper.RailsLanguage> { LocalizationHelper.RailsLanguage.English, LocalizationHelper.RailsLanguage.German };
		var music = Row<MusicVolumeDataController>(page, "MusicVolume", g, 100, Terms("Volume/", 11));
		((MusicVolumeDataController)music.dataController).audioManager = m.audioManager;
		var sound = Row<SoundVolumeDataController>(page, "SoundVolume", g, 50, Terms("Volume/", 11));
		((SoundVolumeDataController)sound.dataController).audioManager = m.audioManager;
		var border = Row<ButtonBorderWidthDataController>(page, "BorderWidth", g, 0, Terms("Border/", 6));
		var colorBlind = Row<ColorblindModeDataController>(page, "ColorBlindMode", g, -50, "Option/Off", "Option/On");
		var back = Button(page, "Back", "Menu/Back", g, -200);
		// The one-switch rows, at -100 and -150, are hidden and removed from the focus holders.
		// AxisAsInput shares -150 with InputDelay. Their up and down links are set by hand, since
		// Chain skips them.
		var scanning = Row<OneSwitchScanningSpeedController>(page, "ScanningSpeed", g, -100, Terms("Speed/", 7));
		((OneSwitchScanningSpeedController)scanning.dataController).oneSwitchManager = oneSwitch;
		var delay = Row<OneSwitchInputDelayDataController>(page, "InputDelay", g, -150, Terms("Delay/", 7));
		((OneSwitchInputDelayDataController)delay.dataController).oneSwitchManager = oneSwitch;
		var axis = Row<AxisAsInputDataController>(page, "AxisAsInput", g, -150, "Option/Off", "Option/On");
		foreach (var hidden in new[] { scanning, delay, axis }) {
			g.possibleFocusHolders.Remove(hidden);
			hidden.gameObject.SetActive(false);
		}
		Chain(language, music, sound, border, colorBlind, back);
		scanning.selectOnUp = sound;
		delay.selectOnDown = colorBlind;
		g.initialFocusHolder = language;
		g.backButton = back.gameObject;
		g.reactToUserBackAction = true;
		g.LanguageSpinner = language;
		g.MusicVolumeSpinner = music;
		g.SoundVolumeSpinner = sound;
		g.BorderWidthSpinner = border;
		g.ColorBlindModeSpinner = colorBlind;
		g.OSE_ScanningSpeedSpinner = scanning;
		g.OSE_InputDelaySpinner = delay;
		// Without one-switch, five spinner positions are listed; with it, a sixth at -100 is added
		// for the scanning row.
		g.mainSpinnerPositionsNotOneSwitch = new List<float> { 150, 100, 50, 0, -50 };
		g.mainSpinnerPositionsOneSwitch = new List<float> { 150, 100, 50, 0, -50, -100 };
		// The one-switch manager receives the options guardian, the border and one-switch rows,
		// and the player select objects. This is why PlayerSelect must run before Options.
		oneSwitch.optionsMenuFocusGuardian = g;
		oneSwitch.BorderWidthSpinner = border;
		oneSwitch.OSE_ScanningSpeedSpinner = scanning;
		oneSwitch.OSE_InputDelaySpinner = delay;
		oneSwitch.AxisInputSpinner = axis;
		oneSwitch.oneSwitchSpacePlayerSelector = m.playerSelector.oneSwitchSpacePlayerSelector;
		oneSwitch.playerSelectionFocusGuardian = m.PlayerSelectionGuardian;
		m.Options_Back_Button = back.gameObject;
		sel.pages.Add(page);
		sel.guardians.Add(g);

		// Per-mode rule pages
		m.Options_Back_ButtonArena = RulePage(s, a, sel, OptionsMenuSelector.OptionsMenuType.Arena, (page2, g2) => {
			var preset = Row<ArenaPresetDataController>(page2, "ArenaPreset", g2, 150, Terms("Preset/", 11));
			var p = (ArenaPresetDataController)preset.dataController;
			// The preset's data controller keeps its own row, that row's choice text and every
			// rule row, so one object holds the whole page.
			p.ownOptionCircler = preset;
			p.choiceText = preset.choiceText;
			// EnumRow hands the row's enum options to the data controller through the setter
			// lambda. Only the playfield size row passes Sizes as an explicit order.
			p.sphereQuantity = EnumRow<ArenaSphereQuantityDataController, SphereQuantityModification>(page2, "SphereQuantity", g2, 100, (d, o) => d.options = o);
			p.sphereSpawnPosition = EnumRow<ArenaSphereSpawnPositionDataController, SphereSpawnPositionModification>(page2, "SphereSpawnPosition", g2, 50, (d, o) => d.options = o);
			p.blastFrequency = EnumRow<ArenaBlastFrequencyDataController, BlastFrequencyModification>(page2, "BlastFrequency", g2, 0, (d, o) => d.options = o);
			p.playfieldSize = EnumRow<ArenaPlayfieldsizeDataController, PlayfieldSizeModifier>(page2, "PlayfieldSize", g2, -50, (d, o) => d.options = o, Sizes);
			// The number of dodge choices differs by mode: two in Arena, four in Trails, three in
			// Rain and Goal.
			p.dodge = Row<ArenaDodgeDataController>(page2, "Dodge", g2, -100, "Dodge/Standard", "Dodge/Off");
			return new[] { preset, p.sphereQuantity, p.sphereSpawnPosition, p.blastFrequency, p.playfieldSize, p.dodge };
		});
		m.Options_Back_ButtonTrails = RulePage(s, a, sel, OptionsMenuSelector.OptionsMenuType.Trails, (page2, g2) => {
			var preset = Row<TrailsPresetDataController>(page2, "TrailsPreset", g2, 150, Terms("Preset/", 11));
			var p = (TrailsPresetDataController)preset.dataController;
			p.ownOptionCircler = preset;
			p.choiceText = preset.choiceText;
			p.sphereQuantity = EnumRow<TrailsSphereQuantityDataController, SphereQuantityModification>(page2, "SphereQuantity", g2, 100, (d, o) => d.options = o);
			p.sphereSpawnPosition = EnumRow<TrailsSphereSpawnPositionDataController, SphereSpawnPositionModification>(page2, "SphereSpawnPosition", g2, 50, (d, o) => d.options = o);
			p.blastFrequency = EnumRow<TrailsBlastFrequencyDataController, BlastFrequencyModification>(page2, "BlastFrequency", g2, 0, (d, o) => d.options = o);
			p.playfieldSize = EnumRow<TrailsPlayfieldSizeDataController, PlayfieldSizeModifier>(page2, "PlayfieldSize", g2, -50, (d, o) => d.options = o, Sizes);
			p.dodge = Row<TrailsDodgeDataController>(page2, "Dodge", g2, -100, "Dodge/Standard", "Dodge/NoShots", "Dodge/OnlyShots", "Dodge/Off");
			return new[] { preset, p.sphereQuantity, p.sphereSpawnPosition, p.blastFrequency, p.playfieldSize, p.dodge };
		});
		m.Options_Back_ButtonRain = RulePage(s, a, sel, OptionsMenuSelector.OptionsMenuType.Rain, (page2, g2) => {
			var preset = Row<RainPresetDataController>(page2, "RainPreset", g2, 150, Terms("Preset/", 11));
			var p = (RainPresetDataController)preset.dataController;
			p.ownOptionCircler = preset;
			p.choiceText = preset.choiceText;
			p.sphereQuantity = EnumRow<RainSphereQuantityDataController, SphereQuantityModification>(page2, "SphereQuantity", g2, 100, (d, o) => d.options = o);
			p.centerWall = EnumRow<RainCenterWallDataController, RainWallModification>(page2, "CenterWall", g2, 50, (d, o) => d.options = o);
			p.goldenGoal = EnumRow<RainGoldenGoalDataController, GoldenGoalModification>(page2, "GoldenGoal", g2, 0, (d, o) => d.options = o);
			p.playfieldSize = EnumRow<RainPlayfieldsizeDataController, PlayfieldSizeModifier>(page2, "PlayfieldSize", g2, -50, (d, o) => d.options = o, Sizes);
			p.dodge = Row<RainDodgeDataController>(page2, "Dodge", g2, -100, "Dodge/Standard", "Dodge/Fly", "Dodge/Off");
			return new[] { preset, p.sphereQuantity, p.centerWall, p.goldenGoal, p.playfieldSize, p.dodge };
		});
		m.Options_Back_ButtonGoal = RulePage(s, a, sel, OptionsMenuSelector.OptionsMenuType.Goal, (page2, g2) => {
			var preset = Row<GoalPresetDataController>(page2, "GoalPreset", g2, 150, Terms("Preset/", 11));
			var p = (GoalPresetDataController)preset.dataController;
			p.ownOptionCircler = preset;
			p.choiceText = preset.choiceText;
			p.sphereQuantity = EnumRow<GoalSphereQuantityDataController, SphereQuantityModification>(page2, "SphereQuantity", g2, 100, (d, o) => d.options = o);
			// Goal's central blast row reuses the blast frequency enum.
			p.zentralBlast = EnumRow<GoalZentralBlastDataController, BlastFrequencyModification>(page2, "ZentralBlast", g2, 50, (d, o) => d.options = o);
			p.goldenGoal = EnumRow<GoalGoldenGoalDataController, GoldenGoalModification>(page2, "GoldenGoal", g2, 0, (d, o) => d.options = o);
			p.playfieldSize = EnumRow<GoalPlayfieldsizeDataController, PlayfieldSizeModifier>(page2, "PlayfieldSize", g2, -50, (d, o) => d.options = o, Sizes);
			p.dodge = Row<GoalDodgeDataController>(page2, "Dodge", g2, -100, "Dodge/Standard", "Dodge/Fly", "Dodge/Off");
			return new[] { preset, p.sphereQuantity, p.zentralBlast, p.goldenGoal, p.playfieldSize, p.dodge };
		});
	}

	/// <summary>Playfield sizes, standard first, then in the order the game maps them to a zoom.</summary>
	static readonly PlayfieldSizeModifier[] Sizes = { PlayfieldSizeModifier.standard, PlayfieldSizeModifier.big, PlayfieldSizeModifier.huge, PlayfieldSizeModifier.small, PlayfieldSizeModifier.tiny };

	/// <summary>A rules page: its rows (the preset first, saved through it) and a back button.</summary>
	static GameObject RulePage(GameObject screen, MenuAnimationControllerUniversal a, OptionsMenuSelector sel, OptionsMenuSelector.OptionsMenuType type, System.Func<GameObject, FocusGuardianNormal, OptionCircler[]> rows)
	{
		// Pages and guardians are named after the mode, such as "ArenaOptions" and
		// "ArenaOptionsGuardian". All rule pages share the options screen's animation controller.
		var page = Obj(type + "Options", screen);
		var g = Guardian(page, type + "OptionsGuardian", a);
		var list = new List<MenuItemInterface>(rows(page, g));
		// The first row must be the preset, and its data controller must be a
		// SavingDataController, or the casts throw. Every other row and the guardian save through
		// it.
		var preset = (SavingDataController)((OptionCircler)list[0]).dataController;
		g.savingDataController = preset;
		for (int i = 1; i < list.Count; i++) {
			((OptionCircler)list[i]).savingDataController = preset;
		}
		var back = Button(page, "Back", "Menu/Back", g, -200);
		// Back is appended last, so Chain runs from the preset through every rule row to Back.
		list.Add(back);
		Chain(list.ToArray());
		g.initialFocusHolder = list[0];
		g.backButton = back.gameObject;
		g.reactToUserBackAction = true;
		// Pages and guardians are added in the same order, so index i pairs them: main, then
		// Arena, Trails, Rain and Goal.
		sel.pages.Add(page);
		sel.guardians.Add(g);
		return back.gameObject;
	}

	static void DescriptionScreen(MainMenuController m)
	{
		var s = m.DescriptionLoadingScreenParent = Screen(m, "DescriptionLoadingScreen");
		var a = m.descriptionLoadingAnimationController = Anim(m.theWholeMenu, "AnimationControllerDescriptionLoading", s);
		// The settings match the loading screen built in LoadingScene, without the main loading
		// screen flag.
		a.isLoadingDescriptionScreen = true;
		a.waitForLoadingAnimationDuration = 0.2f;
		a.onlyRightMovingObject = Obj("RightMover", s);
		a.onlyUpMovingObject = Obj("UpMover", s);
		a.objectsMovingUpMoveDistances.Add(400);
		var d = a.loadingDescriptionController = Add<LoadingDescriptionScreenController>("DescriptionController", s);
		// For each GameModeMenu name, one play label and one practice label are created, both with
		// the term "Mode/" + name, so the two lists are in enum order.
		foreach (var mode in System.Enum.GetNames(typeof(MainMenuController.GameModeMenu))) {
			d.playDescriptions.Add(Label(d.gameObject, "Play " + mode, "Mode/" + mode));
			d.practiceDescriptions.Add(Label(d.gameObject, "Practice " + mode, "Mode/" + mode));
		}
		var g = m.DescriptionLoadingGuardian = Guardian(s, "DescriptionLoadingGuardian", a);
		var start = Button(s, "Start", "Description/Start", g, -150);
		g.initialFocusHolder = start;
		// As on the loading screen, a press always activates Start.
		g.alwaysActivateInitialFocusHolderOnPress = true;
		a.loadingDescriptionButton = Combiner(s, start);
		m.DescripionLoading_Start_Button = start.gameObject;
	}

	/// <summary>
	/// Public, because LoadingScene.Build uses it for its own start button.
	/// </summary>
	public static LoadingDescriptionButtonCombiner Combiner(GameObject screen, ButtonNormal start)
	{
		var c = Add<LoadingDescriptionButtonCombiner>("StartButtonCombiner", screen);
		c.startButton = start.gameObject;
		// The placeholder is a hidden "Loading/Message" text on the screen, returned as its
		// object.
		c.loadingPlaceholder = Fade(screen, "Loading/Message").gameObject;
		return c;
	}

	static void SmallScreens(MainMenuController m)
	{
		var s = m.RemoveAdsOniOSScreenParent = Screen(m, "RemoveAdsOniOSScreen");
		var a = m.RemoveAdsOniOSAnimationController = Anim(m.theWholeMenu, "AnimationControllerRemoveAds", s);
		var g = m.RemoveAdsOniOSGuardian = Guardian(s, "RemoveAdsOniOSGuardian", a);
		var remove = Button(s, "RemoveAds", "Main/RemoveAds", g, 50);
		var restore = Button(s, "Restore", "RemoveAds/Restore", g, 0);
		var back = Button(s, "Back", "Menu/Back", g, -100);
		// Only this Back button carries the flag for the remove-ads screen.
		back.isBackButtonOnRemoveAdsiOSScreen = true;
		Chain(remove, restore, back);
		g.initialFocusHolder = remove;
		g.backButton = back.gameObject;
		g.reactToUserBackAction = true;
		m.RemoveAdsOniOS_RemoveAds_Button = remove.gameObject;
		m.RemoveAdsOniOS_RestorePurchase_Button = restore.gameObject;
		m.RemoveAdsOniOS_Back_Button = back.gameObject;

		// The locals are reused for the tutorial offer screen; the remove-ads objects already sit
		// on m.
		s = m.TutorialSpecialOfferScreenParent = Screen(m, "TutorialSpecialOfferScreen");
		a = m.TutorialSpecialOfferAnimationController = Anim(m.theWholeMenu, "AnimationControllerTutorialOffer", s);
		g = m.TutorialSpecialOfferGuardian = Guardian(s, "TutorialSpecialOfferGuardian", a);
		var tutorial = Button(s, "Tutorial", "Mode/Tutorial", g, 50);
		var play = Button(s, "Play", "Main/Play", g, 0);
		back = Button(s, "Back", "Menu/Back", g, -100);
		Chain(tutorial, play, back);
		g.initialFocusHolder = tutorial;
		g.backButton = back.gameObject;
		g.reactToUserBackAction = true;
		m.TutorialSpecialOffer_Tutorial_Button = tutorial.gameObject;
		m.TutorialSpecialOffer_Play_Button = play.gameObject;
		m.TutorialSpecialOffer_Back_Button = back.gameObject;
	}

	/// <summary>The touch ring: a cell and a big-button original that MicroButtonManager copies.</summary>
	static void Touch(MainMenuController m)
	{
		var t = m.microButtonManager = Add<MicroButtonManager>("MicroButtonManager");
		t.useBlackBorder = false;
		t.MicroButtonsParent = Obj("MicroButtons", t.gameObject);
		t.BigTouchButtonsParent = Obj("BigTouchButtons", t.gameObject);
		// The cell and the big button are inactive templates. The cell's background hangs under
		// its mover.
		var cell = t.MicroTouchButtonOriginal = Add<MicroButton>("MicroButtonOriginal", t.gameObject);
		cell.mover = Obj("Mover", cell.gameObject);
		cell.background = Add<RageSpline>("Background", cell.mover);
		cell.gameObject.SetActive(false);
		var big = t.bigTouchButtonOriginal = Add<BigTouchButton>("BigTouchButtonOriginal", t.gameObject);
		big.bigBackground = Add<RageSpline>("Background", big.gameObject);
		big.gameObject.SetActive(false);
		// The touch ring uses the menu background camera on the player select screen. Touch
		// therefore runs after the camera and PlayerSelect exist.
		t.playerSelectCamera = m.menuBackgroundCamera.backgroundCamera;
		// A 200 by 150 blocking collider is placed on the player select screen at 300, -135.
		t.playerSelectButtonBlocker = Add<BoxCollider>("PlayerSelectButtonBlocker", m.PlayerSelectScreenParent, 300, -135);
		t.playerSelectButtonBlocker.size = new Vector3(200, 150, 1);
		t.playerSelectScreen = m.playerSelector;
		// The link runs both ways: the manager knows the player selector, and the selector knows
		// the manager.
		m.playerSelector.touchButtonManager = t;
	}
}
