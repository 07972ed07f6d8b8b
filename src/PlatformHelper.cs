using UnityEngine;

/// <summary>
/// What the platform the game runs on offers, from Application.platform and Application.isEditor.
/// </summary>
public static class PlatformHelper {

	public static bool IsEditor() {
		return Application.isEditor;
	}

	public static bool IsLiveNXPlatform() {
		return Application.platform == RuntimePlatform.Switch && !Application.isEditor;
	}

	public static bool IsEditorOrLiveNXPlatform() {
		return IsEditor () || IsLiveNXPlatform ();
	}

	public static bool IsIOSPlattform() {
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static bool IsMobilePlattform() {
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.WP8Player;
	}

	public static bool IsMobilePlattformWithTouchSupport() {
		return IsMobilePlattform ();
	}

	public static bool IsPlattformWithSplashScreen() {
		return IsMobilePlattform () || IsLiveNXPlatform ();
	}

	/// <summary>
	/// Desktops and the editor; Steam runs on none of the others.
	/// </summary>
	public static bool IsSteamCompatiblePlatform() {
		return PlatformCouldHaveMouse ();
	}

	public static bool PlatformCouldHaveMouse() {
		return !IsMobilePlattform () && Application.platform != RuntimePlatform.Switch;
	}

	public static bool PlatformHasNoQuit() {
		return IsMobilePlattform () || IsLiveNXPlatform ();
	}

	public static bool PlatformUsesControllerApplet() {
		return IsLiveNXPlatform ();
	}

	public static bool ShouldUseAdditionalMenuAnimationDelayToAvoidStuttering() {
		return IsMobilePlattform () || IsLiveNXPlatform ();
	}

	/// <summary>
	/// Whether the primary mouse button is down or was released this frame, on a platform with a mouse.
	/// </summary>
	public static bool primaryMouseButtonPressed() {
		return PlatformCouldHaveMouse () && (Input.GetMouseButton (0) || Input.GetMouseButtonUp (0));
	}
}
