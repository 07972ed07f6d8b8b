using UnityEngine;

/// <summary>
/// Shown on the score board after the final message: first the hint that the pause button leads
/// to the menu, then a restart countdown. At zero the game restarts, or after the tutorial goes
/// back to the start screen. It runs on game time, so pausing holds it.
/// </summary>
public class ScoreBoardPauseMessage : MonoBehaviour {

	public GameObject touchMenuMessage;
	public DynamicTextAddon restartCountdownLabel;
	public int restartCountdownSeconds = 10;

	private float timeUntilTouchMenuMessage;
	private float timeUntilRestartCountdown;
	private float timePassed;
	private int countdownValue;
	private bool counting = false;

	public void show(float timeUntilRestartCountdown, float timeUntilTouchMenuMessage, ScoreBoardFinalMessage.FinalAnimationType finalAnimationType) {
		this.timeUntilRestartCountdown = timeUntilRestartCountdown;
		this.timeUntilTouchMenuMessage = timeUntilTouchMenuMessage;
		timePassed = 0f;
		countdownValue = restartCountdownSeconds + 1;
		counting = true;
		touchMenuMessage.SetActive(false);
		restartCountdownLabel.gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	public void hide() {
		counting = false;
		gameObject.SetActive(false);
	}

	private void Update() {
		if (!counting) {
			return;
		}
		timePassed += Time.deltaTime;
		if (timePassed > timeUntilTouchMenuMessage) {
			touchMenuMessage.SetActive(true);
		}
		if (timePassed > timeUntilRestartCountdown) {
			// Whole seconds left, e.g. 10 right at the start of the countdown and 9 one second later.
			int newValue = restartCountdownSeconds - (int)(timePassed - timeUntilRestartCountdown);
			if (newValue < countdownValue) {
				countdownValue = newValue;
				if (countdownValue <= 0) {
					counting = false;
					AudioManager.Instance.GameRestartCountdownUpdated(0, true);
					if (GlobalData.GameModeIsTutorialMode()) {
						MainMenuController.Instance.goto_StartScreen_From_TutorialEndSequence();
					} else {
						MainMenuController.Instance.goto_GameRestart_From_GameCountdown();
					}
				} else {
					restartCountdownLabel.gameObject.SetActive(true);
					restartCountdownLabel.setText(countdownValue.ToString(), false);
					AudioManager.Instance.GameRestartCountdownUpdated(countdownValue, false);
				}
			}
		}
	}
}
