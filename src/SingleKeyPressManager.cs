/*
 * Tracks one key frame by frame with unscaled time, so measurements ignore Time.timeScale. It must
 * be driven by its owner calling UpdateCustom each frame, and it reads OneSwitchManager.Instance
 * for the forced input delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Rewired;
using DynamicTextForUnity;
using Rewired.UI.ControlMapper;
using Rewired.Integration.UnityUI;
using UnityEngine.SceneManagement;

public class SingleKeyPressManager : MonoBehaviour {
	public KeyCode key = KeyCode.Space;
	//how long between time of releasing key and time of new press
	public float minDelayBetweenPresses = 0.25f;

	private bool pressedInLastFrame;
	private float pressedForXSeconds = -1f;

	private float timeOfLastPressEnd = -1f;

	private bool pressEndedThisFrame;

	internal void Reset() {
		pressedInLastFrame = false;
		pressedForXSeconds = -1f;
		pressEndedThisFrame = false;
		timeOfLastPressEnd = -1f;
	}

	/// <summary>
	/// A release counts only if more than the forced delay has passed since the last accepted
	/// release. Example: with a 0.3 s delay and a release at 10.0 s, a release at 10.2 s is
	/// ignored. Starting timeOfLastPressEnd at -1 lets the first release pass.
	/// </summary>
	public void UpdateCustom() {
		pressEndedThisFrame = false;
		if (Input.GetKey (key)) {
			if (pressedInLastFrame) {
				pressedForXSeconds += Time.unscaledDeltaTime;
			} else {
				pressedInLastFrame = true;
				pressedForXSeconds = Time.unscaledDeltaTime;
			}
		} else {
			if (pressedInLastFrame) {
				pressedInLastFrame = false;
				if (Time.unscaledTime - timeOfLastPressEnd > OneSwitchManager.Instance.getForcedInputDelay ()) {
					pressEndedThisFrame = true;
					timeOfLastPressEnd = Time.unscaledTime;
					durationOfLastPressEvent = pressedForXSeconds;
				}
			}
		}
	}

	private float durationOfLastPressEvent;

	public bool IsPressed() {
		return Input.GetKey (key);
	}

	/// <summary>
	/// Returns 0 whenever the key is up, even though the stored hold time is kept until the next
	/// press.
	/// </summary>
	public float PressedForXSeconds() {
		if (!IsPressed ()) {
			return 0f;
		}
		return pressedForXSeconds;
	}

	public float DurationOfLastPressEvent() {
		return durationOfLastPressEvent;
	}

	public bool PressEndedThisFrame() {
		return pressEndedThisFrame;
	}

}
