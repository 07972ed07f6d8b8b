/*
 * Switches the camera on this object between clearing each frame to solid white and not clearing
 * at all.
 */
using UnityEngine;

public class MenuBackgroundCamera : MonoBehaviour {

	public Camera backgroundCamera;

	public void clearBackgroundWhite(){
        GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        GetComponent<Camera> ().backgroundColor = Color.white;
	}

    public void doNotClear()
    {
        GetComponent<Camera>().clearFlags = CameraClearFlags.Nothing;
    }
}
