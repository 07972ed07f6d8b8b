/*
 * Drives the startup loading screen. Awake sets frame rates, registers the static instance, keeps
 * LoadingScreenParent alive across scene loads, initialises the menu graphics and starts the fade.
 * When the fade ends, the fade controller calls ShowLoadingScreen. Once menuScreenAppeared is
 * called, Update waits five frames and then loads the preloading scene asynchronously. When that
 * scene loads, the guardian is activated and the animation controller is told. From five frames
 * after the load starts, StartButtonPressed can begin the move to the main menu. Every frame,
 * keyboard, touch and mouse input is passed to the current guardian.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreenMenuController : MonoBehaviour {
	/// <summary>
	/// Used both to start the load and to filter sceneLoaded callbacks.
	/// </summary>
	const string MainSceneName = "PreloadingScene";
	
	public List<MenuBackgroundCircleVertexAdjustment> allMenuBackgroundCircles = new List<MenuBackgroundCircleVertexAdjustment>();
	public List< PreviewInkDroppletScale > allMenuInkDropplets = new List< PreviewInkDroppletScale >();
	public List< PreviewAvatarScale > allMenuPreviewAvatars = new List< PreviewAvatarScale >();
	public List< BackgroundCircleCutoff > allButtonCutoffs = new List< BackgroundCircleCutoff >();

	public GameObject LoadingScreenParent;
	public FocusGuardianNormal LoadingScreenForusGuardian;
	FocusGuardianNormal currentGuardian;

	public MenuAnimationControllerUniversal LoadingScreenAnimationController;

	public GameObject LoadingScreen_Start_Button;
	public LoadingDescriptionButtonCombiner startButtonCombiner;

	public LoadingScreenFadeController fadeController;
	public GameObject fadeInCover;

	public List< Camera > allCameras;
	
	int updatesPassedSinceStartup = 0;

	/// <summary>
	/// -1 means the loading message has not appeared yet. The counter climbs to 10 and stays there,
	/// so the check for 5 triggers the load only once.
	/// </summary>
	int framesPassedSinceLoadingMessageAppeared = -1;
	/// <summary>
	/// Stays at int.MaxValue until the load starts, so frameCount - 5 can never exceed it and the
	/// start button is ignored until then.
	/// </summary>
	int frameOfLoadingFinish = int.MaxValue;

	bool musicStarted = false;
	public MusicEvent mainMenuMusicEvent;

	public static LoadingScreenMenuController instance;

	bool mainMenuTransitionStarted = false;

	void Update() {
		// The music starts on the first Update only. It is not retried if the volume was 0.
		if (musicStarted == false) {
			musicStarted = true;
			MagicallyPlayMainMusic();
		}

		// The start key maps to userEscapeAction(true) and the accept key to
		// userAcceptAction(false). Touch only switches the control method when no key input came
		// this frame.
		if (MainMenuController.KeyboardUserStartInput()) {
			startUserInputAction();
		}
		else if (MainMenuController.KeyboardUserAcceptInput()) {
			//jump vs start
			acceptUserInputAction();
		}
		else if (Input.touchCount > 0 && MainMenuController.currentControlMethod != ControlMethod.touch) {
			MainMenuController.currentControlMethod = ControlMethod.touch;
		}
		
		UpdateMouseStatus ();

		if (framesPassedSinceLoadingMessageAppeared != -1) {
			if (framesPassedSinceLoadingMessageAppeared < 10) {
				framesPassedSinceLoadingMessageAppeared++;
			}
			if (framesPassedSinceLoadingMessageAppeared == 5) {
				LoadMainMenu();
				frameOfLoadingFinish = Time.frameCount;
			}
		}
	}
	
	private void UpdateMouseStatus() {
		if (PlatformHelper.PlatformCouldHaveMouse()) {
			// While changedAwayFromMouseLastFrame is above zero, mouse movement is ignored for
			// that many frames. lastMousePosition is still updated during those frames, so the
			// ignored movement is not picked up later.
			if (MainMenuController.changedAwayFromMouseLastFrame > 0) {
				MainMenuController.changedAwayFromMouseLastFrame--;
			}
			else if (Input.mousePosition.Equals(MainMenuController.lastMousePosition) == false) {
				if (MainMenuController.CurrentControlMethod != ControlMethod.mouse) {
					MainMenuController.CurrentControlMethod = ControlMethod.mouse;
					if(currentGuardian != null)
						currentGuardian.InputChangedToMouse();
				}
				if (currentGuardian != null) {
					currentGuardian.mouseMoved();
				}
			}
			MainMenuController.lastMousePosition = Input.mousePosition;
		}
	}
	//--------------------------------------------------------------------
	//Time for some user actions  
	//--------------------------------------------------------------------
	private void acceptUserInputAction() {
		if (currentGuardian != null) {
			currentGuardian.userAcceptAction(false);
		}
	}

	private void startUserInputAction() {
		if (currentGuardian != null) {
			currentGuardian.userEscapeAction(true);
		}
	}
			
	static public bool loadingSceneWasUsed = false;

	private void Awake() {
		if (PlatformHelper.IsIOSPlattform()) {
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 60;

			QualitySettings.vSyncCount = 0;
		} else if (PlatformHelper.IsMobilePlattform()) {
			Application.targetFrameRate = 60;
		}

		MainMenuController.setScreenOrientationChangeAllowed(true);

		instance = this;
		loadingSceneWasUsed = true;
		// A Single-mode scene load would otherwise unload the loading screen hierarchy.
		DontDestroyOnLoad(LoadingScreenParent);

		// Null entries are skipped. Each graphic gets CustomStart before updateMeshes.
		for (int i = 0; i < allMenuBackgroundCircles.Count; i++) {
			if(allMenuBackgroundCircles[i] == null)
				continue;
			allMenuBackgroundCircles[i].CustomStart();
			allMenuBackgroundCircles[i].updateMeshes ();
		}
		for (int i = 0; i < allMenuInkDropplets.Count; i++) {
			if(allMenuInkDropplets[i] == null)
				continue;
			allMenuInkDropplets[i].CustomStart();
			allMenuInkDropplets[i].updateMeshes ();
		}
		for (int i = 0; i < allMenuPreviewAvatars.Count; i++) {
			if(allMenuPreviewAvatars[i] == null)
				continue;
			allMenuPreviewAvatars[i].CustomStart();
			allMenuPreviewAvatars[i].updateMeshes ();
		}
		for (int i = 0; i < allButtonCutoffs.Count; i++) {
			if(allButtonCutoffs[i] == null)
				continue;
			allButtonCutoffs[i].CustomStart();
			allButtonCutoffs[i].updateMeshes ();
		}

		LoadingScreenForusGuardian.CustomStart ();
		currentGuardian = LoadingScreenForusGuardian;

		LoadingScreenAnimationController.CustomStart ();

		LanguageDataController.ForceLanguageUpdate ();

		fadeInCover.SetActive(true);
		// The cover stays on until the fade controller finishes and calls ShowLoadingScreen, which
		// hides it.
		fadeController.StartFade();
	}
	
	private bool executedLateStart = false;
	
	void LateUpdate() {
		if (executedLateStart == false) {
			LateStart();
			
			executedLateStart = true;
		}
	}
	
	void LateStart() {
	}

	public void ShowLoadingScreen() {
		currentGuardian = LoadingScreenForusGuardian;
		currentGuardian.prepareForActivation();
		LoadingScreenAnimationController.appearOverTime ();
		fadeInCover.SetActive(false);
	}

	public void StartButtonPressed() {
		// Example: if the load started at frame 100, presses count from frame 106. The flag limits
		// the transition to a single run.
		if (Time.frameCount - 5 > frameOfLoadingFinish && mainMenuTransitionStarted == false) {
			goto_MainGame();

			AudioManager.Instance.ButtonActivated();
		}
	}

	private void goto_MainGame() {
		mainMenuTransitionStarted = true;
		
		LoadingScreenAnimationController.disappearOverTime (MainMenuController.Instance.firstMenuAnimationController);

		currentGuardian.deactivate ();
		// With the guardian cleared, the input handlers and the scene-loaded callback skip it.
		currentGuardian = null;
	}

	internal void menuScreenAppeared() {
		framesPassedSinceLoadingMessageAppeared = 0;
	}

	private void LoadMainMenu() {
		// sceneLoaded fires for every scene, so the handler checks the name.
		SceneManager.sceneLoaded += OnMainLevelFinishedLoading;
		
		SceneManager.LoadSceneAsync(MainSceneName, LoadSceneMode.Single);
		
		return;
	}

	private void OnMainLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
		if (scene.name == MainSceneName) {
			if (currentGuardian == null) {
				Debug.Log ("isnull");
			} else {
				currentGuardian.activate ();
			}

			updatesPassedSinceStartup++;

			LoadingScreenAnimationController.gameOrMenuLoadingCompleted();
		}
	}
	
	public void MagicallyPlayMainMusic() {
		AudioManager.musicVolume = MusicVolumeDataController.getCurrentlySetVolume();
		
		// Nothing is created or played when the stored volume is 0.
		if (AudioManager.musicVolume != 0) {
			// The connection name is the trigger event's name with "0" appended.
			var nextConnection = SoundManager.CreateSoundConnection(mainMenuMusicEvent.triggerEvent.ToString() + 0,
			                                                        mainMenuMusicEvent.playMethod,
			                                                        mainMenuMusicEvent.music.ToArray());
			SoundManager.AddSoundConnection(nextConnection);
			
			if (nextConnection != null && nextConnection.soundsToPlay.Count > 0) {
				// The cross duration is set in seconds before each of the three PlayConnection
				// calls: 1.3, then the event fade time, then the within-event fade time. The last
				// one is also stored in AudioManager.nextCrossDuration.
				SoundManager.SetCrossDuration(1.3f); //PlayConnection erwartet Zeit in Sekunden!
				
				SoundManager.SetVolumeMusic(mainMenuMusicEvent.volume * AudioManager.musicVolume);
				SoundManager.PlayConnection(nextConnection, false, 0);
				
				SoundManager.SetCrossDuration(mainMenuMusicEvent.fadeTimeToEvent); //PlayConnection erwartet Zeit in Sekunden!
				SoundManager.PlayConnection(nextConnection, false, 0);
				
				AudioManager.nextCrossDuration = mainMenuMusicEvent.fadeTimeWithinEvent;
				SoundManager.Instance.OnSongEnd = null;
				
				SoundManager.SetCrossDuration(AudioManager.nextCrossDuration); //PlayConnection erwartet Zeit in Sekunden!
				SoundManager.PlayConnection(nextConnection, false, 0);
				
				// Speichern, welche Connection aktuell die Musik-Connection ist
				AudioManager.currentConnection = nextConnection;
			}
		}
	}
}
