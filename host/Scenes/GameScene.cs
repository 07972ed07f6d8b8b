/*
 * Builds in code the game half of the main scene and wires it into the MainMenuController it is
 * given. Build creates a top-level Game object, fills the GlobalVariablesSetter with the avatar,
 * droplet and blast prefabs, builds the maps only when the menu has no MapManager, then the game
 * controller, spawn handlers, spawn circles, countdown, wall managers, score board, tutorial
 * markers, pause screen, cameras, option rows and last a GameReport. Objects are linked by
 * assigning each other's public fields, and private serialized fields through Set by reflection.
 * The controller, maps, wall managers, score board and the three physics prefabs are left
 * inactive. Tables by player count have 13 entries, for 0 to 12 players.
 */
using System.Collections.Generic;
using System.Reflection;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The game part of the main scene ("PreloadingScene"), built in code: the game controller and every
/// object it reaches, the prefabs handed to GlobalPrefabManager through GlobalVariablesSetter, and the
/// maps. MainScene builds the menus and the MainMenuController, then calls Build, which sets the
/// game-side fields of the MainMenuController. Positions inside maps and wall managers are in map
/// units (the playfield is -40..40 by -20..20); those parents are scaled by the map zoom.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Handed to the GlobalVariablesSetter as pointsPerPlayerToWinRound.
	/// </summary>
	public const int PointsPerPlayerToWin = 3;
	// Layers as the game's layer table (src/layers.txt) names them.
	public const int WallLayer = 8, DodgingPlayerLayer = 9, PlayerLayer = 10, DropletLayer = 11, DropletWallBumperLayer = 12, ShotDropletLayer = 13, RailLayer = 14, RailDetectorLayer = 15, BlastLayer = 16, FadeToDeathLayer = 17, Team1Layer = 20, Team2Layer = 22, GoalWallLayer = 26, Team2WallLayer = 28;
	// Every layer of the table but Default and NoCollisionsAtAll (the menu avatar's): the gameplay camera's, which the menu camera leaves out.
	public const int GameplayLayers = 1 << WallLayer | 1 << DodgingPlayerLayer | 1 << PlayerLayer | 1 << DropletLayer | 1 << DropletWallBumperLayer | 1 << ShotDropletLayer | 1 << RailLayer
		| 1 << RailDetectorLayer | 1 << BlastLayer | 1 << FadeToDeathLayer | 1 << Team1Layer | 1 << Team2Layer | 1 << GoalWallLayer | 1 << Team2WallLayer;

	/// <summary>
	/// The Game object of the latest Build; every Build makes a new one and replaces this
	/// reference.
	/// </summary>
	public static GameObject Root;

	public static void Build(MainMenuController menu)
	{
		// No parent, so Game sits at the scene's top level and its children's offsets are in world
		// units.
		Root = Obj("Game", null);
		Transform root = Root.transform;

		FillGlobalVariablesSetter(menu.globalVariablesSetter);

		// When the menu already holds a MapManager, its maps are kept and only the game side is
		// built here.
		if (menu.mapManager == null)
		{
			MapManager mapManager = Obj("MapManager", root).AddComponent<MapManager>();
			BuildMaps(mapManager);
			menu.mapManager = mapManager;
		}

		UniversalGameController game = Obj("UniversalGameController", root).AddComponent<UniversalGameController>();
		// Starts inactive; GameReport prints only the pause hint until this object is switched on.
		game.gameObject.SetActive(false);
		menu.universalGameController = game;

		SteamStatsAndAchievements steam = Obj("SteamStatsAndAchievements", root).AddComponent<SteamStatsAndAchievements>();
		steam.universalGameController = game;
		game.steamStatsAndAchievements = steam;

		// Spawn handlers.
		InkDroppletSpawnHandler droplets = Obj("InkDroppletSpawnHandler", root).AddComponent<InkDroppletSpawnHandler>();
		BlastSpawnHandler blasts = Obj("BlastSpawnHandler", root).AddComponent<BlastSpawnHandler>();
		InkDroppletCircleLeader dropletCircle = Obj("InkDroppletCircleLeader", root).AddComponent<InkDroppletCircleLeader>();
		dropletCircle.spawnHandler = droplets;
		droplets.gameController = game;
		droplets.circleLeader = dropletCircle;
		droplets.blastSpawnHandler = blasts;
		droplets.mapManager = menu.mapManager;
		// ByPlayers turns each formula into a list indexed by player count, e.g. arena with 3
		// players gets 2 * 3 + 2 = 8 droplets, trails 2 * 3 + 4 = 10, rain 3 + 3 = 6.
		droplets.numberOfDroppletsPlayArena = ByPlayers(n => 2 * n + 2);
		droplets.numberOfDroppletsPlayTrails = ByPlayers(n => 2 * n + 4);
		droplets.numberOfDroppletsPlayRain = ByPlayers(n => n + 3);
		droplets.numberOfDroppletsPracticeRain = ByPlayers(n => n + 4);
		droplets.numberOfDroppletsInArenaTrainingModeStartingAtZeroPlayers = ByPlayers(n => n + 3);
		droplets.numberOfDroppletsInTrailsTrainingModeStartingAtZeroPlayers = ByPlayers(n => n + 4);
		blasts.gameController = game;
		// Blast points by player count: 3 at zero players, 5 with two.
		blasts.pointsUntilSpawnDuringTraining = ByPlayers(n => 3 + n);
		game.inkDroppletSpawnHandler = droplets;
		game.blastSpawnHandler = blasts;
		// Every trail starts at length 0, whatever the player count.
		game.startLengthsOfTrailsStartingAtZeroPlayers = ByPlayers(n => 0);

		// Spawn circles: centre for one field, left and right for the two sides in rain.
		game.avatarCircleLeaderCenter = Obj("AvatarCircleCenter", root).AddComponent<CircleLeader>();
		// The side circles sit 400 units either side of the centre, under the Game root rather
		// than a map.
		game.avatarCircleLeaderLeft = Obj("AvatarCircleLeft", root, -400, 0).AddComponent<CircleLeader>();
		game.avatarCircleLeaderRight = Obj("AvatarCircleRight", root, 400, 0).AddComponent<CircleLeader>();

		// Order matters: BuildScoreBoard needs blasts, BuildTutorial needs menu.mapManager set
		// above, and the later pause screen reads menu.universalGameController.
		BuildCountdown(game, root);
		BuildWalls(game, root);
		BuildScoreBoard(menu, game, blasts, root);
		BuildTutorial(menu.mapManager, game, droplets, root);

		// Pause: the in-game pause button and the pause GUI that the pause screen shows.
		menu.PauseGui = Obj("PauseGui", root);
		// Both menu and controller get the same pause objects, so they act on one GUI and one
		// button.
		menu.pauseButton = Obj("PauseButton", root);
		menu.pauseButton.AddComponent<PauseButton>();
		game.PauseGui = menu.PauseGui;
		game.pauseButton = menu.pauseButton;
		BuildCameras(menu, root);
		// Each call reads the options page the menu has already built, so the menus must exist
		// before Build runs.
		game.arenaOptionCirclers = Circlers(menu, "ArenaOptions", root);
		game.trailsOptionCirclers = Circlers(menu, "TrailsOptions", root);
		game.rainOptionCirclers = Circlers(menu, "RainOptions", root);
		game.multiballOptionCirclers = Circlers(menu, "GoalOptions", root);

		TeachPlayerToPauseByTouch teach = Obj("TeachPlayerToPauseByTouch", root).AddComponent<TeachPlayerToPauseByTouch>();
		teach.fullMessage = Obj("FullMessage", teach.transform).AddComponent<MoveInPlaceWithCurve>();
		teach.fullMessage.movementCurve = Linear();
		// The hint slides in over 0.3 s from 2000 units below along a straight curve.
		teach.fullMessage.appearingDuration = 0.3f;
		teach.fullMessage.invisiblePosition = new Vector3(0, -2000, 0);
		// The hint is hidden until a game shows it, and switches off once it has slid out.
		teach.fullMessage.parentToSetActiveStatusTo = teach.fullMessage.gameObject;
		teach.fullMessage.gameObject.SetActive(false);
		game.teachPlayerToPauseByTouch = teach;
		// Needs teach and menu.universalGameController set first; the pause animation is given
		// both.
		BuildPauseScreen(menu, teach, root);
		game.noTouchscreenBackground = menu.noTouchscreenBackgroundManager;

		// The label goes under the map manager's practiceScoreLabelParent, which BuildMaps makes
		// when missing; GameReport reads the first entry of practiceScoreLabels.
		DynamicText practiceLabel = Obj("PracticeScoreLabel", menu.mapManager.practiceScoreLabelParent.transform).AddComponent<DynamicText>();
		game.practiceScoreLabels.Add(practiceLabel);

		// Added last, after every field its LateUpdate reads has been set.
		Obj("GameReport", root).AddComponent<GameReport>().game = game;
	}

	/// <summary>
	/// The maps with their rails and walls, the two tutorial maps and the playfield objects MapManager
	/// switches during play. MainScene calls this when it builds the MapManager itself.
	/// </summary>
	public static void BuildMaps(MapManager mapManager)
	{
		Transform parent = mapManager.transform;
		// Each rail is x, y, radius in map units; the seven layouts become map01 to map07.
		float[][][] layouts =
		{
			new[] { R(-20, 0, 4), R(20, 0, 4) },
			new[] { R(-24, 8, 3), R(24, 8, 3), R(-24, -8, 3), R(24, -8, 3) },
			new[] { R(0, 0, 6) },
			new[] { R(-28, 0, 3), R(0, 10, 3), R(0, -10, 3), R(28, 0, 3) },
			new[] { R(-16, 6, 3.5f), R(16, -6, 3.5f) },
			new[] { R(-30, 10, 2.5f), R(-10, -10, 2.5f), R(10, 10, 2.5f), R(30, -10, 2.5f) },
			new[] { R(-20, 0, 5), R(20, 0, 5), R(0, 0, 2) },
		};
		for (int i = 0; i < layouts.Length; i++)
		{
			// ToString("00") pads the number, so index 0 gives "map01".
			Map map = BuildMap(parent, "map" + (i + 1).ToString("00"), layouts[i]);
			// Every mode's order is the list index, so the maps come in the same order in all
			// modes.
			map.arenaOrder = map.trailsOrder = map.rainOrder = map.goalOrder = i;
			mapManager.allMaps.Add(map);
		}
		// The tutorial maps are in the list too (MapManager switches only listed maps on) but suit no
		// mode; they go after the first map, as MainScene takes the first and the last for its own.
		mapManager.tutorialMap_01 = BuildMap(parent, "tutorial01", new[] { R(-20, 0, 5), R(20, 0, 5) });
		// An empty rail array gives a map with only its four walls.
		mapManager.tutorialMap_02 = BuildMap(parent, "tutorial02", new float[0][]);
		// Inserting tutorial02 at 1, then tutorial01 at 1, gives map01, tutorial01, tutorial02,
		// map02 to map07; the last entry stays map07.
		foreach (Map tutorial in new[] { mapManager.tutorialMap_02, mapManager.tutorialMap_01 })
		{
			tutorial.suitableForArenaPlay = tutorial.suitableForTrailsPlay = tutorial.suitableForRainPlay = tutorial.suitableForGoalPlay = false;
			tutorial.suitableForArenaPractice = tutorial.suitableForTrailsPractice = tutorial.suitableForRainPractice = false;
			mapManager.allMaps.Insert(1, tutorial);
		}

		// Each playfield object is made only when its field is empty, so objects MainScene has
		// already set are kept.
		Transform playfield = parent;
		if (mapManager.PlayfieldBackground == null)
		{
			mapManager.PlayfieldBackground = Obj("PlayfieldBackground", playfield);
		}
		if (mapManager.PlayfieldBackgroundBorder == null)
		{
			mapManager.PlayfieldBackgroundBorder = Obj("PlayfieldBackgroundBorder", playfield);
		}
		if (mapManager.LevelBackgroundGraphic == null)
		{
			mapManager.LevelBackgroundGraphic = Obj("LevelBackground", mapManager.PlayfieldBackground.transform).AddComponent<RageSpline>();
		}
		if (mapManager.blackBorder == null)
		{
			mapManager.blackBorder = Obj("BlackBorder", playfield).AddComponent<BlackBorder>();
		}
		if (mapManager.practiceScoreLabelParent == null)
		{
			mapManager.practiceScoreLabelParent = Obj("PracticeScoreLabels", playfield);
		}
		// The rain objects are made together and only when rainStuff is empty; if it is already
		// set, the border, triangle and spawn fields stay as they are.
		if (mapManager.rainStuff == null)
		{
			mapManager.rainStuff = Obj("RainStuff", playfield);
			Transform rain = mapManager.rainStuff.transform;
			mapManager.RainBorder = Obj("RainBorder", rain);
			mapManager.RainBorderSpline = Obj("RainBorderSpline", mapManager.RainBorder.transform).AddComponent<RageSpline>();
			mapManager.RainTriangles = Obj("RainTriangles", rain);
			Transform t = mapManager.RainTriangles.transform;
			mapManager.RainTriangleTop1 = Obj("Top1", t).AddComponent<RageSpline>();
			mapManager.RainTriangleTop2 = Obj("Top2", t).AddComponent<RageSpline>();
			mapManager.RainTriangleTop3 = Obj("Top3", t).AddComponent<RageSpline>();
			mapManager.RainTriangleTop4 = Obj("Top4", t).AddComponent<RageSpline>();
			mapManager.RainTriangleBottom1 = Obj("Bottom1", t).AddComponent<RageSpline>();
			mapManager.RainTriangleBottom2 = Obj("Bottom2", t).AddComponent<RageSpline>();
			mapManager.RainTriangleBottom3 = Obj("Bottom3", t).AddComponent<RageSpline>();
			mapManager.RainTriangleBottom4 = Obj("Bottom4", t).AddComponent<RageSpline>();
			mapManager.RainTriangleTopGrey = Obj("TopGrey", t).AddComponent<RageSpline>();
			mapManager.RainTriangleTopOverlay = Obj("TopOverlay", t).AddComponent<RageSpline>();
			mapManager.RainTriangleBottomGrey = Obj("BottomGrey", t).AddComponent<RageSpline>();
			// The rain droplet spawn point is 500 units above the rain objects' origin.
			mapManager.rainDroppletSpawnPosition = Obj("RainSpawn", rain, 0, 500).transform;
		}
	}

	static float[] R(float x, float y, float radius)
	{
		return new[] { x, y, radius };
	}

	static Map BuildMap(Transform parent, string id, float[][] rails)
	{
		GameObject go = Obj(id, parent);
		Map map = go.AddComponent<Map>();
		go.AddComponent<sizeControllerRainbowArena>();
		map.nameIdentifier = id;
		// The map name is a localization term, e.g. "Maps/map01".
		map.mapName = Term(go, "Maps/" + id);
		map.suitableForArenaPlay = map.suitableForTrailsPlay = map.suitableForRainPlay = map.suitableForGoalPlay = true;
		map.suitableForArenaPractice = map.suitableForTrailsPractice = map.suitableForRainPractice = true;
		map.rails = Obj("rails", go.transform);
		for (int i = 0; i < rails.Length; i++)
		{
			GameObject rail = Obj("rail" + i, map.rails.transform, rails[i][0], rails[i][1]);
			// x and y are scaled by the radius, so the unit trigger sphere below spans the rail,
			// e.g. radius 6 for R(0, 0, 6).
			rail.transform.localScale = new Vector3(rails[i][2], rails[i][2], 1);
			rail.tag = RailScript.IdentifierTag;
			rail.layer = RailLayer;
			rail.AddComponent<RailScript>();
			Sphere(rail, 1f, true);
			GameObject center = Obj("center", rail.transform);
			center.AddComponent<RageSpline>();
			center.AddComponent<RailCenterGraphics>();
			GameObject main = Obj("main", rail.transform);
			main.AddComponent<RageSpline>();
			main.AddComponent<RailMaingraphics>();
		}
		// The playfield's four walls.
		Wall(go.transform, "wallTop", 0, 21, 84, 2);
		// Each wall is 2 thick and centred 1 outside the playfield edge, so its inner face lies on
		// the edge: top at 21 - 1 = 20, left at -41 + 1 = -40; lengths 84 and 44 run past the
		// corners so they overlap there.
		Wall(go.transform, "wallBottom", 0, -21, 84, 2);
		Wall(go.transform, "wallLeft", -41, 0, 2, 44);
		Wall(go.transform, "wallRight", 41, 0, 2, 44);
		// Maps are built inactive.
		go.SetActive(false);
		return map;
	}

	static void Wall(Transform parent, string name, float x, float y, float width, float height)
	{
		GameObject wall = Obj(name, parent, x, y);
		wall.tag = "Wall";
		wall.layer = WallLayer;
		BoxCollider box = wall.AddComponent<BoxCollider>();
		// 10 deep in z, so the wall is solid across the playfield's depth.
		box.size = new Vector3(width, height, 10);
	}

	/// <summary>The pause screen with its five buttons, and the fade in and out of the game.</summary>
	static void BuildPauseScreen(MainMenuController m, TeachPlayerToPauseByTouch teach, Transform root)
	{
		GameObject s = m.GamePauseMainParent = Obj("GamePauseScreen", root);
		MenuAnimationControllerUniversal a = m.GamePauseMainAnimationController = Anim(root, "AnimationControllerGamePause", s);
		FocusGuardianNormal g = m.GamePauseMainGuardian = Obj("GamePauseGuardian", s.transform).AddComponent<FocusGuardianNormal>();
		g.animationController = a;
		// This order fixes the indices used below: 0 is Resume, 2 is RestartRandomMap, 4 is Quit.
		string[] names = { "Resume", "RestartSameMap", "RestartRandomMap", "RemapButtons", "Quit" };
		ButtonNormal[] buttons = new ButtonNormal[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			// Buttons stack downward 50 apart, from y 100 for Resume to y -100 for Quit.
			ButtonNormal b = buttons[i] = Obj(names[i], s.transform, 0, 100 - 50 * i).AddComponent<ButtonNormal>();
			b.FocusGuardian = g;
			b.dynamicLabel = Obj("Label", b.transform).AddComponent<DynamicText>();
			b.localizationTerm = Term(b.gameObject, "Pause/" + names[i]);
			b.gameObject.AddComponent<BoxCollider>().size = new Vector3(300, 48, 1);
			g.possibleFocusHolders.Add(b);
			// Links each button to the one above, so up and down move one step.
			if (i > 0)
			{
				buttons[i - 1].selectOnDown = b;
				b.selectOnUp = buttons[i - 1];
			}
		}
		// Closes the ring so down from Quit reaches Resume and up from Resume reaches Quit.
		buttons[names.Length - 1].selectOnDown = buttons[0];
		buttons[0].selectOnUp = buttons[names.Length - 1];
		g.initialFocusHolder = buttons[0];
		g.backButton = buttons[0].gameObject;
		g.reactToUserBackAction = true;
		m.GamePause_Resume_Button = buttons[0].gameObject;
		m.GamePause_RestartSameMap_Button = buttons[1].gameObject;
		m.GamePause_RestartRandomMap_Button = buttons[2].gameObject;
		m.GamePause_RemapButtons_Button = buttons[3].gameObject;
		m.GamePause_Quit_Button = buttons[4].gameObject;
		m.gamePauseController = s.AddComponent<GamePauseController>();
		m.gamePauseController.pauseGuardian = g;
		m.gamePauseController.restartRandomMapButton = buttons[2];
		// Marks this controller as the pause screen's and gives it the game controller and the
		// pause hint.
		a.gamePauseScreenAnimationController = true;
		a.gameController = m.universalGameController;
		a.teachPlayerToPauseByTouch = teach;

		m.fadeInAndOutOfGameParent = Obj("FadeInAndOutOfGame", root);
		m.fadeInAndOutOfGameAnimationController = Anim(root, "AnimationControllerFadeInAndOutOfGame", m.fadeInAndOutOfGameParent);
		// The fade gets its own animation object under the Game root, flagged as the
		// fade-in-and-out controller.
		m.fadeInAndOutOfGameAnimationController.isFadeInAndOutOfGameController = true;
	}

	/// <summary>A menu animation outside the menu, so it runs while the game is on.</summary>
	static MenuAnimationControllerUniversal Anim(Transform root, string name, GameObject screen)
	{
		MenuAnimationControllerUniversal a = Obj(name, root).AddComponent<MenuAnimationControllerUniversal>();
		a.ScreenParent = screen;
		a.useBlackBorder = false;
		// Normal appear and disappear take 0.2 s and the longer variants 0.4 s.
		a.animationDurationAppearTotal = a.animationDurationDisappearTotal = a.onlyPauseMoveRightDisappearContinueDuration = 0.2f;
		a.longerAnimationDurationAppearTotal = a.longerAnimationDurationDisappearTotal = 0.4f;
		// objectsMovingRight and objectsMovingRightMoveDistances are parallel lists: the Slider at
		// index 0 moves 800 units.
		a.objectsMovingRight.Add(Obj("Slider", screen.transform));
		a.objectsMovingRightMoveDistances.Add(800);
		a.OverlayZoomGraphic = Obj("OverlayZoom", a.objectsMovingRight[0].transform);
		// The zoom overlay is a child of the Slider, so it moves with it.
		a.overlayZoomGraphicLocalScaleScaleFactor = 20;
		return a;
	}

	static void BuildCameras(MainMenuController m, Transform root)
	{
		GameObject cameras = Obj("GameplayCameras", root);
		m.gameplayCamera = cameras.AddComponent<GameplayCamera>();
		// The same Camera goes to both the GameplayCamera component and the menu's cameraGameplay.
		m.gameplayCamera.gameplayCamera = m.cameraGameplay = Obj("GameplayCamera", cameras.transform).AddComponent<Camera>();
		m.cameraGameplayTouchCullingMaskCopy = Obj("GameplayCameraTouchMask", cameras.transform).AddComponent<Camera>();
		// The menu camera is made here only if the menu has none.
		if (m.cameraMenuNotText == null)
		{
			m.cameraMenuNotText = Obj("MenuCameraNotText", cameras.transform).AddComponent<Camera>();
		}
	}

	/// <summary>A mode's rule rows (without the preset) from the options page the menu built, for the modification check.</summary>
	static OptionCirclerCollection Circlers(MainMenuController m, string page, Transform root)
	{
		OptionCirclerCollection collection = Obj(page + "Circlers", root).AddComponent<OptionCirclerCollection>();
		foreach (OptionCircler circler in m.OptionsScreenParent.GetComponentsInChildren<OptionCircler>(true))
		{
			// A row joins only if its direct parent is named after the page and its data
			// controller isn't a SavingDataController; the search includes inactive rows.
			if (circler.transform.parent.name == page && !(circler.dataController is SavingDataController))
			{
				collection.circlers.Add(circler);
			}
		}
		return collection;
	}

	static void BuildCountdown(UniversalGameController game, Transform root)
	{
		// The label's parent is Countdowns, which GameReport searches for StartCounterDynamic
		// components, so this counter is found there.
		GameObject label = Obj("StartCountdownLabel", Obj("Countdowns", root).transform);
		game.startCountdownLabel = label.AddComponent<DynamicText>();
		game.startCountdownLabelAddon = label.AddComponent<DynamicTextAddon>();
		game.startCountdownScript = label.AddComponent<StartCounterDynamic>();
	}

	static void BuildWalls(UniversalGameController game, Transform root)
	{
		// Rain: five point walls down the left edge for team 1 (whose avatars start on the left); the
		// manager clones them turned 180° for team 2 on the right. Droplets fall down the middle.
		RainPointWallManager rain = Obj("RainPointWallManager", root).AddComponent<RainPointWallManager>();
		rain.Team1WallParent = Obj("Team1Walls", rain.transform).transform;
		rain.originalTeam1Walls = new List<RainPointWall>();
		for (int i = 0; i < 5; i++)
		{
			// Walls sit at x -39.5 and y -16, -8, 0, 8, 16; the golden wall is the middle one at y
			// 0.
			GameObject w = Obj("RainPointWall" + i, rain.Team1WallParent, -39.5f, -16 + 8 * i);
			// A kinematic body lets the wall move by script without physics pushing it.
			w.AddComponent<Rigidbody>().isKinematic = true;
			RainPointWall wall = w.AddComponent<RainPointWall>();
			wall.isGoldenGoalWall = i == 2;
			wall.graphics = Obj("graphics", w.transform).AddComponent<RageSpline>();
			wall.wallCollider = Obj("collider", w.transform);
			wall.wallCollider.tag = "Wall";
			// Each collider is 8 tall, so the five walls tile y -20 to 20 without gaps.
			wall.wallCollider.AddComponent<BoxCollider>().size = new Vector3(1, 8, 10);
			rain.originalTeam1Walls.Add(wall);
		}
		// The manager is built inactive.
		rain.gameObject.SetActive(false);
		game.rainPointWallManager = rain;

		// Goal: three goals covering the left edge for team 1; the manager clones them turned 180° for team 2.
		GoalWallManager goal = Obj("GoalWallManager", root).AddComponent<GoalWallManager>();
		goal.Team1WallParent = Obj("Team1Goals", goal.transform).transform;
		goal.team1Walls = new List<GoalWall>();
		for (int i = 0; i < 3; i++)
		{
			// Goals sit at y -13.3, 0 and 13.3; radius 6.6 spheres reach about 19.9 either way,
			// and the golden goal is the bottom one.
			GameObject w = Obj("GoalWall" + i, goal.Team1WallParent, -40, -13.3f + 13.3f * i);
			w.tag = "Wall";
			w.layer = GoalWallLayer;
			w.AddComponent<Rigidbody>().isKinematic = true;
			Sphere(w, 6.6f, false);
			GoalWall wall = w.AddComponent<GoalWall>();
			wall.isGoldenGoalWall = i == 0;
			wall.maxFadingZoom = 2f;
			wall.normalGraphics = Obj("normal", w.transform).AddComponent<RageSpline>();
			wall.graphicsWithOutline = Obj("outline", w.transform).AddComponent<RageSpline>();
			goal.team1Walls.Add(wall);
		}
		// The manager is built inactive.
		goal.gameObject.SetActive(false);
		game.goalWallManager = goal;
	}

	static void BuildScoreBoard(MainMenuController menu, UniversalGameController game, BlastSpawnHandler blasts, Transform root)
	{
		GameObject boardObject = Obj("ScoreBoard", root);
		ScoreBoard board = boardObject.AddComponent<ScoreBoard>();
		// Two cameras live under the board object, so they are on only while the board object is
		// active.
		board.cameranormal = Obj("ScoreboardCamera", boardObject.transform).AddComponent<Camera>();
		board.cameraNotText = Obj("ScoreboardCameraNotText", boardObject.transform).AddComponent<Camera>();
		menu.cameraScoreboard = board.cameranormal;
		menu.cameraScoreboardNotText = board.cameraNotText;
		// MainScene's between-rounds remove-ads button rides on the board's camera, whose object is on
		// exactly while the board shows; at the bottom, in front of the game.
		ButtonNormal removeAds = menu.BetweenRounds_RemoveAdsButton_Button;
		removeAds.transform.parent = board.cameranormal.transform;
		removeAds.transform.localPosition = new Vector3(0, -440, -1);
		removeAds.dynamicLabel = Obj("Label", removeAds.transform).AddComponent<DynamicText>();
		removeAds.localizationTerm = Term(removeAds.gameObject, "ScoreBoard/RemoveAds");
		removeAds.gameObject.AddComponent<BoxCollider>().size = new Vector3(300, 48, 1);
		// The labels controller is given the game controller and the menu's no-touchscreen
		// background panel.
		ScoreBoardScoreLabels labels = Obj("Labels", boardObject.transform).AddComponent<ScoreBoardScoreLabels>();
		board.labelParent = labels;
		labels.gameController = game;
		labels.scoreLabelBackgroundWidth = 60;
		labels.backgroundPanel = menu.noTouchscreenBackgroundManager;

		ScoreBoardColumn left = Obj("LeftColumn", labels.transform).AddComponent<ScoreBoardColumn>();
		left.controller = labels;
		left.appearingDuration = 0.4f;
		left.appearingCurve = Linear();
		// Set writes non-public fields, so each name here must match a field of the component
		// exactly.
		Set(labels, "leftColumn", left);
		GameObject columnBackground = Obj("ColumnBackground", labels.transform);
		columnBackground.AddComponent<RageSpline>();
		// The column background and the score label are templates for the labels controller; the
		// label is built under the left column.
		Set(labels, "scoreColumnBackgroundPrefab", columnBackground);
		Set(labels, "freeForAllScoreLabelPrefab", BuildScoreLabel(left.transform, labels));

		// The final message links back to the labels controller and the blast handler, and every
		// line it shows is a localization term under Terms.
		ScoreBoardFinalMessage final = Obj("FinalMessage", labels.transform).AddComponent<ScoreBoardFinalMessage>();
		final.controller = labels;
		final.blastSpawnHandler = blasts;
		final.winnerName = Obj("WinnerName", final.transform).AddComponent<DynamicText>();
		final.secondLine = Obj("SecondLine", final.transform).AddComponent<DynamicText>();
		final.winnerBackground = Obj("WinnerBackground", final.transform).AddComponent<RageSpline>();
		final.winnerParent = Obj("WinnerParent", final.transform).AddComponent<RotateInPlaceWithCurve>();
		final.winnerParent.appearingDuration = 0.3f;
		final.winnerParent.rotationCurve = Linear();
		final.bonusMessageParent = Obj("BonusMessage", final.transform).AddComponent<MoveInPlaceWithCurve>();
		final.bonusMessageParent.appearingDuration = 0.3f;
		final.bonusMessageParent.movementCurve = Linear();
		final.bonusMessageParent.invisiblePosition = new Vector3(0, -2000, 0);
		GameObject terms = Obj("Terms", final.transform);
		final.team1Name = Term(terms, "Teams/Team1");
		final.team2Name = Term(terms, "Teams/Team2");
		// One message each for team and versus wins.
		final.teamWinnerMessages = new List<Localize> { Term(terms, "ScoreBoard/TeamWins") };
		final.versusWinnerMessages = new List<Localize> { Term(terms, "ScoreBoard/Wins") };
		final.practiceScoreMessageSinglePlayer = Term(terms, "ScoreBoard/PracticeScoreSingle");
		final.practiceScoreMessageSinglePlayerSinglePoint = Term(terms, "ScoreBoard/PracticeScoreSingleOnePoint");
		final.practiceScoreMessageMultiPlayer = Term(terms, "ScoreBoard/PracticeScoreMulti");
		final.practiceScoreMessageMultiPlayerSinglePoint = Term(terms, "ScoreBoard/PracticeScoreMultiOnePoint");
		final.practiceOnlyOneMoreForTheRecord = Term(terms, "ScoreBoard/PracticeNearlyRecord");
		final.practiceNoRecordSinglePlayer = Term(terms, "ScoreBoard/PracticeNoRecordSingle");
		final.practiceNoRecordMultiPlayer = Term(terms, "ScoreBoard/PracticeNoRecordMulti");
		final.practiceNewRecord = Term(terms, "ScoreBoard/PracticeNewRecord");
		final.tutorialWellDone = Term(terms, "Tutorial/WellDone");
		final.tutorialTimeToPlay = Term(terms, "Tutorial/TimeToPlay");
		final.tutorialSkipCountdown = Term(terms, "Tutorial/SkipCountdown");
		labels.finalMessage = final;

		// The restart message has a touch-menu message and a countdown label with both
		// DynamicTextAddon and DynamicText on one object.
		ScoreBoardPauseMessage restart = Obj("FinalRestartMessage", labels.transform).AddComponent<ScoreBoardPauseMessage>();
		restart.touchMenuMessage = Obj("TouchMenuMessage", restart.transform);
		restart.restartCountdownLabel = Obj("RestartCountdown", restart.transform).AddComponent<DynamicTextAddon>();
		restart.restartCountdownLabel.gameObject.AddComponent<DynamicText>();
		labels.finalRestartMessage = restart;

		PointsToWinBarMessage points = Obj("PointsToWin", labels.transform).AddComponent<PointsToWinBarMessage>();
		points.controller = labels;
		points.rotateInPlaceEverything = Obj("Rotate", points.transform).AddComponent<RotateInPlaceWithCurve>();
		points.rotateInPlaceEverything.appearingDuration = 0.3f;
		points.rotateInPlaceEverything.rotationCurve = Linear();
		points.message = Obj("Message", points.rotateInPlaceEverything.transform).AddComponent<DynamicTextAddon>();
		points.message.gameObject.AddComponent<DynamicText>();
		// Three terms for the points-to-win bar: the normal count, one point left, and too close
		// to call.
		points.normalMessageTerm = Term(points.gameObject, "ScoreBoard/PointsToWin");
		points.onlyOneLeftTerm = Term(points.gameObject, "ScoreBoard/OnePointToWin");
		points.tooCloseTooCallMessageTerm = Term(points.gameObject, "ScoreBoard/TooCloseToCall");
		labels.pointsToWinMessage = points;

		// The board starts inactive, and with it the cameras and the remove-ads button under them.
		boardObject.SetActive(false);
		game.scoreBoard = board;
		menu.ScoreBoardVersus = board;
	}

	static FreeForAllScoreLabel BuildScoreLabel(Transform parent, ScoreBoardScoreLabels labels)
	{
		GameObject go = Obj("ScoreLabel", parent);
		FreeForAllScoreLabel label = go.AddComponent<FreeForAllScoreLabel>();
		GameObject everything = Obj("Everything", go.transform);
		label.everything = everything.transform;
		GameObject bonus = Obj("Bonus", everything.transform);
		GameObject current = Obj("Current", everything.transform);
		// Bonus and current scores each get a parent object and a text object under it.
		label.bonusScoreDynamicTextParent = Obj("BonusText", bonus.transform).transform;
		label.normalScoreDynamicTextParent = Obj("CurrentText", current.transform).transform;
		Set(label, "BonusScoreLabelParent", bonus);
		Set(label, "CurrentScoreLabelParent", current);
		Set(label, "BonusScoreNewPointsLabel", label.bonusScoreDynamicTextParent.gameObject.AddComponent<DynamicText>());
		Set(label, "CurrentScoreDynamicText", label.normalScoreDynamicTextParent.gameObject.AddComponent<DynamicText>());
		// The addon field is public, so it is assigned directly rather than through Set.
		label.CurrentScoreDynamicTextAddon = label.normalScoreDynamicTextParent.gameObject.AddComponent<DynamicTextAddon>();
		Set(label, "background", Obj("Background", everything.transform).AddComponent<RageSpline>());
		Set(label, "rotationCurve", Linear());
		Set(label, "movementCurve", Linear());
		Set(label, "controller", labels);
		// Rotation and movement each take 0.5 s along a straight curve.
		Set(label, "rotationDuration", 0.5f);
		Set(label, "movementDuration", 0.5f);
		// GameReport counts this object's children as the colour-blind symbols.
		label.colorblindSymbolParent = Obj("ColorblindSymbol", everything.transform).transform;
		label.plusLabel = Obj("Plus", bonus.transform);
		label.colorblindSymbolZoom = Vector3.one;
		return label;
	}

	static void BuildTutorial(MapManager maps, UniversalGameController game, InkDroppletSpawnHandler droplets, Transform root)
	{
		Transform texts = Obj("TutorialTexts", root).transform;
		// GameReport checks these five objects in this order, and it reports only in the Tutorial
		// mode.
		game.TutorialTextAutomaticVictory = Obj("TutorialAutomaticVictory", texts);
		game.TutorialTextOnlyJumps = Obj("TutorialOnlyJumps", texts);
		game.TutorialTextOnlyCircles = Obj("TutorialOnlyCircles", texts);
		game.TutorialTextCirclesAndJumps01 = Obj("TutorialCirclesAndJumps01", texts);
		game.TutorialTextCirclesAndJumps02 = Obj("TutorialCirclesAndJumps02", texts);
		// Only the last stage's text has a fader, and the fader drives the DynamicText on the same
		// object.
		game.TutorialTextCirclesAndJumps02Fader = game.TutorialTextCirclesAndJumps02.AddComponent<FadeDynamicText>();
		game.TutorialTextCirclesAndJumps02Fader.text = game.TutorialTextCirclesAndJumps02.AddComponent<DynamicText>();

		// Markers for the side start (map 02): the avatars start on the left, their droplets wait on the right.
		Transform side = maps.tutorialMap_02.transform;
		// Phases 1 and 2 share the markers: starts at x -34 and y 16 and -16, targets mirrored at
		// x 34.
		game.tutorialPhase1TopStartPosition = game.tutorialPhase2TopStartPosition = Obj("StartTop", side, -34, 16).transform;
		game.tutorialPhase1BottomStartPosition = game.tutorialPhase2BottomStartPosition = Obj("StartBottom", side, -34, -16).transform;
		droplets.tutorialPhase1TopStartPosition = droplets.tutorialPhase2TopStartPosition = Obj("TargetTop", side, 34, 16).transform;
		droplets.tutorialPhase1BottomStartPosition = droplets.tutorialPhase2BottomStartPosition = Obj("TargetBottom", side, 34, -16).transform;
		droplets.tutorialSpawnPoint11 = Obj("Spawn11", side, -6, 0).transform;
		droplets.tutorialSpawnPoint13 = Obj("Spawn13", side, 6, 0).transform;

		// Rail stages (map 01): the rows run from 4.2 down to -4.2 on column one, 2 left of the left rail's
		// centre; column two (Spawn04), 2 right of it, holds them bottom up, so a player's second droplet is
		// on the mirrored row. Each avatar starts on column one just outside its own row and heads for it; an
		// orbit of the left rail through the two rows takes it to the second. In circlesAndJumps02 (one
		// droplet a player, on column two) the avatars start on column two.
		Transform rails = maps.tutorialMap_01.transform;
		// tutorial01's left rail is R(-20, 0, 5), so -22 and -18 are 2 on either side of its
		// centre.
		droplets.tutorialSpawnPoint01 = Obj("Spawn01", rails, -22, 4.2f).transform;
		droplets.tutorialSpawnPoint02 = Obj("Spawn02", rails, -22, -4.2f).transform;
		droplets.tutorialSpawnPoint04 = Obj("Spawn04", rails, -18, 0).transform;
		droplets.tutorialPhaseCirclesAndJumps02BlackSpawnLinePosition = Obj("BlackLine", rails, 10, 0).transform;
		// Two black spawn points, 8 above and 8 below the middle at x 0.
		droplets.tutorialPhaseCirclesAndJumps01BlackSpawnPositons = new List<Transform>
		{
			Obj("Black0", rails, 0, 8).transform,
			Obj("Black1", rails, 0, -8).transform,
		};
		// Two players: above the top row and below the bottom one; three: the middle one above the middle
		// row; more players further out along the column.
		float[] even = { 6.3f, -6.3f, 8.6f, -8.6f, 10.9f, -10.9f, 13.2f, -13.2f, 15.5f, -15.5f, 17.8f, -17.8f };
		float[] uneven = { 6.3f, 2.1f, -6.3f, 8.6f, -8.6f, 10.9f, -10.9f, 13.2f, -13.2f, 15.5f, -15.5f, 17.8f };
		// Each list gets 12 entries, entry k for the k-th avatar; rows beyond the first ones step
		// out by 2.3, e.g. 6.3, 8.6, 10.9.
		for (int i = 0; i < 12; i++)
		{
			game.tutorialCirclesOnlyStartPositionsEven.Add(Obj("CirclesEven" + i, rails, -22, even[i]).transform);
			game.tutorialCirclesOnlyStartPositionsUneven.Add(Obj("CirclesUneven" + i, rails, -22, uneven[i]).transform);
			game.tutorialCircles02StartPositionsEven.Add(Obj("Circles02Even" + i, rails, -18, even[i]).transform);
			game.tutorialCircles02StartPositionsUneven.Add(Obj("Circles02Uneven" + i, rails, -18, uneven[i]).transform);
		}
		// Nine positions along y 16 from x -32 to 32, 8 apart.
		for (int i = 0; i < 9; i++)
		{
			game.tutorialPhase3StartPositions.Add(Obj("Phase3_" + i, rails, -32 + 8 * i, 16).transform);
		}
	}

	static void FillGlobalVariablesSetter(GlobalVariablesSetter setter)
	{
		GameObject go = setter.gameObject;
		// The round target comes from PointsPerPlayerToWin.
		setter.pointsPerPlayerToWinRound = PointsPerPlayerToWin;
		setter.blastGrowingCurve = Linear();
		setter.blastColorFadeCurve = Linear();
		setter.blastDisappearInTrainingCurve = Linear();
		// The prefabs hang under the setter's own object.
		Transform prefabs = Obj("Prefabs", go.transform).transform;
		setter.playerAvatarPrefab = BuildAvatarPrefab(prefabs);
		setter.inkDroppletPrefab = BuildDropletPrefab(prefabs);
		setter.blastPrefab = BuildBlastPrefab(prefabs);
		setter.touchInputBorderPrefab = Obj("TouchInputBorder", prefabs);
		// The touch border is not deactivated, unlike the avatar, droplet and blast prefabs.
		setter.touchInputBorderPrefab.AddComponent<TouchInputBorder>();
	}

	/// <summary>The avatar: a 40-unit body with PlayerBody and PlayerAvatarScript, its graphics, trail, rail detector and death fade.</summary>
	static GameObject BuildAvatarPrefab(Transform parent)
	{
		GameObject go = Obj("PlayerAvatar", parent);
		go.tag = PlayerBody.IdentifierTag;
		go.layer = PlayerLayer;
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		// The main collider is solid, radius 20, so the body is 40 across.
		SphereCollider main = Sphere(go, 20f, false);
		PlayerBody player = go.AddComponent<PlayerBody>();
		PlayerAvatarScript avatar = go.AddComponent<PlayerAvatarScript>();
		// PlayerBody and PlayerAvatarScript point at each other.
		player.owner = avatar;
		player.mainCollider = main;
		GameObject rotator = Obj("GraphicalBodyRotator", go.transform);
		player.GraphicalBodyRotator = rotator.transform;
		GameObject graphics = Obj("GraphicalBody", rotator.transform);
		player.GraphicalBody = graphics.AddComponent<GraphicsPlayerBody>();
		player.GraphicalBody.bodyCenter = Obj("BodyCenter", graphics.transform).AddComponent<RageSpline>();
		// The indicator sits 20 up, on the body's edge.
		player.GraphicalBody.indicator = Obj("Indicator", graphics.transform, 0, 20).transform;
		avatar.playerBody = player;
		OpticalFollowingTrailController trail = Obj("Trail", go.transform).AddComponent<OpticalFollowingTrailController>();
		trail.followedAvatar = go.transform;
		// Four trail parts, each a RageSpline child of the trail.
		trail.trailParts = new RageSpline[4];
		for (int i = 0; i < trail.trailParts.Length; i++)
		{
			trail.trailParts[i] = Obj("TrailPart" + i, trail.transform).AddComponent<RageSpline>();
		}
		player.opticalTrailController = trail;
		GameObject fade = Obj("FadeToDeathTrigger", go.transform);
		fade.tag = DeathFadeTrigger.IdentifierTag;
		fade.layer = FadeToDeathLayer;
		// The death fade trigger matches the main body's radius of 20.
		player.fadeToDeathTrigger = Sphere(fade, 20f, true);
		fade.AddComponent<DeathFadeTrigger>().owner = avatar;
		player.deathFadeGraphics = Obj("DeathFadeGraphics", go.transform);
		GameObject detector = Obj("RailDetector", go.transform);
		detector.layer = RailDetectorLayer;
		// A radius 1 trigger on the rail detector layer; railDetector reports to the PlayerBody.
		Sphere(detector, 1f, true);
		detector.AddComponent<railDetector>().parentScript = player;
		go.SetActive(false);
		return go;
	}

	/// <summary>The droplet: InkDropletScript on a rigid body with a general and two team colliders, its sphere graphics and a wall collider for trails.</summary>
	static GameObject BuildDropletPrefab(Transform parent)
	{
		GameObject go = Obj("InkDropplet", parent);
		go.tag = InkDroppletScript.IdentifierTag;
		go.layer = DropletLayer;
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		InkDroppletScript droplet = go.AddComponent<InkDroppletScript>();
		droplet.allColliders = Obj("Colliders", go.transform);
		// Three radius 8 colliders on the general, team 1 and team 2 layers.
		droplet.generalCollider = DropletCollider(droplet, "General", DropletLayer, 8f);
		droplet.team1Collider = DropletCollider(droplet, "Team1", Team1Layer, 8f);
		droplet.team2Collider = DropletCollider(droplet, "Team2", Team2Layer, 8f);
		droplet.graphicsParent = Obj("Graphics", go.transform).transform;
		droplet.WallColliderForTrailsMode = Obj("WallColliderForTrails", go.transform);
		droplet.WallColliderForTrailsMode.layer = DropletWallBumperLayer;
		// A solid radius 4 sphere on the wall bumper layer, for trails mode.
		Sphere(droplet.WallColliderForTrailsMode, 4f, false);
		// The sphere graphic is made under the prefabs parent beside the droplet, not inside it,
		// and starts inactive.
		GameObject sphere = Obj("InkDroppletSphere", parent);
		InkDroppletSphereScript sphereScript = sphere.AddComponent<InkDroppletSphereScript>();
		sphereScript.rageSpline = sphere.AddComponent<RageSpline>();
		sphere.SetActive(false);
		droplet.inkDroppletSphere = sphere;
		go.SetActive(false);
		return go;
	}

	static InkDroppletCollider DropletCollider(InkDroppletScript droplet, string name, int layer, float radius)
	{
		GameObject go = Obj(name, droplet.allColliders.transform);
		go.tag = InkDroppletScript.IdentifierTag;
		go.layer = layer;
		InkDroppletCollider collider = go.AddComponent<InkDroppletCollider>();
		collider.inkDroppletScript = droplet;
		collider.ownGameObject = go;
		collider.ownCollider = Sphere(go, radius, false);
		return collider;
	}

	static GameObject BuildBlastPrefab(Transform parent)
	{
		GameObject go = Obj("Blast", parent);
		go.tag = "Blast";
		go.layer = BlastLayer;
		go.AddComponent<Rigidbody>().isKinematic = true;
		// A radius 15 trigger on a kinematic body, so blasts overlap but don't push.
		Sphere(go, 15f, true);
		go.AddComponent<BlastScript>().graphics = Obj("Graphics", go.transform).AddComponent<RageSpline>();
		go.SetActive(false);
		return go;
	}

	// ---- helpers ----

	public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// Setting the parent first makes the x, y below local to it; with no parent the
			// position is in world units.
			go.transform.parent = parent;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static SphereCollider Sphere(GameObject go, float radius, bool trigger)
	{
		SphereCollider collider = go.AddComponent<SphereCollider>();
		collider.radius = radius;
		// trigger chooses between an overlap-only sphere and a solid one.
		collider.isTrigger = trigger;
		return collider;
	}

	static Localize Term(GameObject go, string term)
	{
		Localize localize = go.AddComponent<Localize>();
		localize.Term = term;
		return localize;
	}

	static AnimationCurve Linear()
	{
		// A straight curve from (0, 0) to (1, 1), so time maps to the same value.
		return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	}

	static List<int> ByPlayers(System.Func<int, int> value)
	{
		List<int> list = new List<int>();
		// n runs 0 to 12 inclusive, so the list has 13 entries and index n is the value for n
		// players.
		for (int n = 0; n <= 12; n++)
		{
			list.Add(value(n));
		}
		return list;
	}

	/// <summary>Sets a serialized private field, as the scene file would.</summary>
	static void Set(object target, string field, object value)
	{
		// The name must match a field declared on the target's own runtime type; inherited private
		// fields aren't found, GetField then returns null and the call throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
