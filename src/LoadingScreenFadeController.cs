/*
 * Fades out a spline overlay and then hands off to the loading screen. StartFade arms the timer.
 * Update advances it, lowers the fill alpha only on splash-screen platforms, and finishes once the
 * duration has passed and at least five frames have gone by. Finishing calls ShowLoadingScreen and
 * deactivates the object. A fadeTimePassed of -1 means idle.
 */
using UnityEngine;

public class LoadingScreenFadeController : MonoBehaviour {
	public RageSpline spline;
	public LoadingScreenMenuController loadingController;

	public float fadeDuration = 0.5f;
	public float durationNoFade = 0.5f;
	float chosenFadeDuration;

	float fadeTimePassed = -1;

	int minimumFramesToWaitBeforeFinishing = -1;

	bool fadeNeeded = false;

	// Use this for initialization
	public void StartFade() {
		fadeTimePassed = 0;
		gameObject.SetActive(true);
		minimumFramesToWaitBeforeFinishing = 5;

		if (PlatformHelper.IsPlattformWithSplashScreen() == false) {
			chosenFadeDuration = durationNoFade;
			fadeNeeded = false;
			spline.Visible = false;
		}
		else {
			chosenFadeDuration = fadeDuration;
			fadeNeeded = true;
			spline.Visible = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (fadeTimePassed >= 0) {
			fadeTimePassed += Time.deltaTime;
			// Clamping lets the final frame reach exactly alpha 0 instead of going negative before
			// the byte cast.
			fadeTimePassed = Mathf.Min(fadeTimePassed, chosenFadeDuration);
			if (fadeNeeded) {
				// Example: at 0.25 of 0.5 seconds the value is 255 - 127.5 = 127.5, which
				// truncates to 127.
				byte currentAlphaValue = (byte)(255 - 255 * (fadeTimePassed / chosenFadeDuration));
				Color32 spriteColor = spline.GetFillColor1();
				spriteColor.a = currentAlphaValue;
				spline.SetFillColor1(spriteColor);
				
				spline.RefreshMesh (false, false, false);
			}

			if (fadeTimePassed >= chosenFadeDuration && minimumFramesToWaitBeforeFinishing <= 0) {
				loadingController.ShowLoadingScreen();

				gameObject.SetActive(false);	
				
				fadeTimePassed = -1;
			}
		}

		// Keeps counting down even when idle; only whether it is 0 or less matters.
		minimumFramesToWaitBeforeFinishing--;
	}
}
