/*
 * Builds the objects of build index 1 in one of two forms: a lone StartMainMenuScene, or a loading
 * screen. For the loading screen, one parent holds a controller, an animation controller, a focus
 * guardian, a start button, a fade controller and the main menu music, all linked to each other. A
 * Reporter on the parent prints the screen's state.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// Build index 1: the loading screen, or for the route without a loading screen StartMainMenuScene,
/// which loads "PreloadingScene" on its third update. Everything that must outlive the load of "PreloadingScene"
/// hangs under LoadingScreenParent, which LoadingScreenMenuController keeps.
/// </summary>
public static class LoadingScene
{
	public static void BuildWithoutLoadingScreen()
	{
		new GameObject("StartMainMenuScene").AddComponent<StartMainMenuScene>();
	}

	public static void Build()
	{
		// Every object below is created under this parent, and the controller gets the parent
		// itself as LoadingScreenParent.
		var parent = Obj("LoadingScreenParent");
		var c = Add<LoadingScreenMenuController>("LoadingScreenMenuController", parent);
		c.LoadingScreenParent = parent;
		var screen = Obj("LoadingScreen", parent);
		// These are the same animation settings MainScene.DescriptionScreen gives the description
		// screen, plus the main loading screen flag.
		var a = c.LoadingScreenAnimationController = Anim(parent, "AnimationControllerDescriptionLoading", screen);
		a.isMainLoadingScreen = true;
		a.isLoadingDescriptionScreen = true;
		a.loadingScreenMenuController = c;
		a.waitForLoadingAnimationDuration = 0.2f;
		a.onlyRightMovingObject = Obj("RightMover", screen);
		a.onlyUpMovingObject = Obj("UpMover", screen);
		a.objectsMovingUpMoveDistances.Add(400);
		var g = c.LoadingScreenForusGuardian = Guardian(screen, "LoadingScreenGuardian", a);
		g.isMainLoadingScreen = true;
		g.loadingScreenController = c;
		var start = Button(screen, "Start", "Loading/PressStart", g, -150);
		g.initialFocusHolder = start;
		g.alwaysActivateInitialFocusHolderOnPress = true;
		// The start button is also the back button, so with reactToUserBackAction the user's back
		// action goes to the screen's only button.
		g.backButton = start.gameObject;
		g.reactToUserBackAction = true;
		c.LoadingScreen_Start_Button = start.gameObject;
		// MainScene.Combiner pairs the start button with a hidden "Loading/Message" text, and the
		// controller and the animation controller share that one instance.
		c.startButtonCombiner = a.loadingDescriptionButton = MainScene.Combiner(screen, start);
		var fade = c.fadeController = Add<LoadingScreenFadeController>("FadeController", parent);
		fade.spline = Add<RageSpline>("Spline", fade.gameObject);
		fade.loadingController = c;
		c.fadeInCover = Obj("FadeInCover", parent);
		var music = c.mainMenuMusicEvent = Add<MusicEvent>("MainMenuMusic", parent);
		music.triggerEvent = MusicEventType.MainMenu;
		music.music.Add(new AudioClip());
		music.fadeTimeWithinEvent = 1f;
		// Each getter returns null when there is nothing to report. For the loading screen that is
		// "takes input" once the guardian is active, nothing once the animation is done, and the
		// animation state's name otherwise.
		parent.AddComponent<Reporter>()
			.Watch("loading screen", () => g.activated ? "takes input" : a.animationState == MenuAnimationControllerUniversal.AnimationState.done ? null : a.animationState.ToString())
			.Watch("loading message", () => c.startButtonCombiner.loadingPlaceholder.activeInHierarchy ? "shown" : null)
			.Watch("start button", () => start.gameObject.activeInHierarchy ? "shown" : null);
	}
}
