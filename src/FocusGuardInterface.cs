using UnityEngine;

/// <summary>
/// Keeps the focus among the items of one menu screen and takes the keys while the screen is active.
/// </summary>
public interface FocusGuardInterface {
	void CustomStart();
	void prepareForActivation();
	void activate();
	void deactivate();
	void OnKey(KeyCode key);
}
