/*
 * Animates the menu background's stretch between full size and a smaller player-select size in a
 * fixed number of physics steps. zoomIn and zoomOut only set the direction. FixedUpdate then works
 * out the size from currentZoomPhase, applies it to the stretcher, sizes the black border to
 * match, and moves the phase one step. The animation stops once the phase has passed either end of
 * its range.
 */
using UnityEngine;

public class BackgroundPanelMainMenu : MonoBehaviour {
	public UIStretch BackgroundStretcher;
	public GameObject BackgroundBlackBorder;

	public enum BackgroundPanelZoomState {
		zoomingIn, zoomingOut, done
	}
	
	const int totalZoomDuration = 5;
	int currentZoomPhase = 0;
	const float backgroundBorderWidth = 0.04f;

	float maximumZoom = 1f;
	float zoomForPlayerSelectScreen = 0.8f;

	public BackgroundPanelZoomState zoomState = BackgroundPanelZoomState.done;

	public void zoomIn() {
		zoomState = BackgroundPanelZoomState.zoomingIn;
	}

	public void zoomOut() {
		zoomState = BackgroundPanelZoomState.zoomingOut;
	}

	void FixedUpdate() {
		if (zoomState == BackgroundPanelZoomState.done) {
			return;
		}
		// Phase 0 gives 0 (zoom 1), phase 5 gives 1 (zoom 0.8), and phase 2 gives 0.4 (zoom 0.92).
		// After a finished run the phase rests at -1 or 6, and Mathf.Lerp clamps these to the end
		// values.
		float percentage = currentZoomPhase / (float)totalZoomDuration;
		float targetZoom = Mathf.Lerp (maximumZoom, zoomForPlayerSelectScreen, percentage);
		BackgroundStretcher.relativeSize.x = targetZoom;
		BackgroundStretcher.relativeSize.y = targetZoom;
		// Reads the stretcher's current localScale rather than targetZoom, and adds the fixed
		// border width on both axes.
		BackgroundBlackBorder.transform.localScale = new Vector3(BackgroundStretcher.transform.localScale.x + backgroundBorderWidth, 
		                                                         BackgroundStretcher.transform.localScale.y + backgroundBorderWidth,
		                                                         0);

		if (zoomState == BackgroundPanelZoomState.zoomingOut) {
			currentZoomPhase--;
			if(currentZoomPhase < 0) {
				zoomState = BackgroundPanelZoomState.done;
			}
		}
		else if (zoomState == BackgroundPanelZoomState.zoomingIn) {
			currentZoomPhase++;
			if(currentZoomPhase > totalZoomDuration) {
				zoomState = BackgroundPanelZoomState.done;
			}
		}
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
