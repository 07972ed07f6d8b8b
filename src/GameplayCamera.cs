using UnityEngine;

/// <summary>
/// The camera that draws the playfield. init fits it to the game about to start.
/// </summary>
public class GameplayCamera : MonoBehaviour {

	public Camera gameplayCamera;

	public void activateCamera(){
		gameplayCamera.enabled = true;
	}

	public void deactivateCamera(){
		gameplayCamera.enabled = false;
	}

	public void init(){
		gameplayCamera.orthographicSize = GlobalData.getOrthographicCameraSize();
		gameplayCamera.backgroundColor = GlobalColors.LevelBackgroundColor.Color;
	}

	public void ClearBackground(){
		gameplayCamera.clearFlags = CameraClearFlags.SolidColor;
	}

	/// <summary>
	/// Whatever was drawn before stays, so the no-touchscreen background shows through.
	/// </summary>
	public void DoNotClearBackground(){
		gameplayCamera.clearFlags = CameraClearFlags.Depth;
	}
}
