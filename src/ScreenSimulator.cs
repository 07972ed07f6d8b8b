using UnityEngine;

/// <summary>
/// The screen size the game lays itself out for, from Screen. The simulated full-HD figures are
/// the screen scaled to a height of 1080 at the same aspect ratio.
/// </summary>
public static class ScreenSimulator {

	private const float fullHDHeight = 1080f;

	public static int GetScreenWidth() {
		return Screen.width;
	}

	public static int GetScreenHeight() {
		return Screen.height;
	}

	public static int GetScreenWidthDefinitelyReal() {
		return Screen.width;
	}

	public static int GetScreenHeightDefinitelyReal() {
		return Screen.height;
	}

	public static int GetScreenHeightForUIBackgroundCutoffs() {
		return GetScreenHeight ();
	}

	public static float GetScreenWidthForSimulatedFullHD() {
		return fullHDHeight * GetAspectRatio ();
	}

	public static float GetScreenHeightForSimulatedFullHD() {
		return fullHDHeight;
	}

	public static float GetAspectRatio() {
		return (float)GetScreenWidth () / GetScreenHeight ();
	}
}
