using UnityEngine;

/// <summary>
/// Fits the pause menu to the mode being played: the tutorial has no random map to restart on.
/// </summary>
public class GamePauseController : MonoBehaviour {

	public FocusGuardianNormal pauseGuardian;
	public ButtonNormal restartRandomMapButton;

	/// <summary>
	/// Nothing to prepare at start; the buttons are fitted for each new game.
	/// </summary>
	public void CustomStart(){
	}

	public void InitializeForCurrentGameMode(){
		if (GlobalData.GameModeIsTutorialMode()){
			pauseGuardian.deactivateButton(restartRandomMapButton);
		} else {
			pauseGuardian.reactivateButton(restartRandomMapButton);
		}
	}
}
