/*
 * Turns per-frame touch reports into a single press. ButtonPressed fires only on the first frame a
 * finger is reported, and only while enabled and active. SetFingerOnTopThisFrame must come before
 * ExecuteFingerOnTopThisFrame in each frame, because Execute clears the flag.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	bool fingerOnTopLastFrame = false;
	bool fingerOnTopThisFrame = false;

	internal void SetFingerOnTopThisFrame() {
		this.fingerOnTopThisFrame = true;
	}
		   
	internal void ExecuteFingerOnTopThisFrame() {
		if (fingerOnTopThisFrame
		    && fingerOnTopLastFrame == false
		    && enabled
		    && gameObject.activeInHierarchy) {
			MainMenuController.Instance.ButtonPressed(gameObject);
		}

		fingerOnTopLastFrame = fingerOnTopThisFrame;
		fingerOnTopThisFrame = false;
	}
}
