/*
 * Switches a scene between trailer and game presentation from the inspector. When
 * activateAutomaticSwitching is on, each inspector change moves every listed camera to local x -70
 * for Trailer or 0 for Game, keeping y and z. It also sets the background camera's matching color
 * and shows the trailer icons only in Trailer mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailerCredits : MonoBehaviour {

	[Multiline]
	public string notes;
	public List<Camera> cameras = new List<Camera>();

	public Camera backgroundCamera;
	public Color32 trailerBackgroundColor;
	public Color32 gameBackgroundColor;

	public enum TrailerSwitchType
	{
		Trailer = 0,
		Game = 1
	}

	public TrailerSwitchType switchTo = TrailerSwitchType.Game;

	public GameObject trailerIcons;

	public bool activateAutomaticSwitching;

	void OnValidate()
	{
		if (activateAutomaticSwitching) {
			foreach (var cam in cameras) {
				var x = 0.0f;
				if (switchTo == TrailerSwitchType.Trailer) {
					x = -70f;
				}
				cam.transform.localPosition = new Vector3 (x, cam.transform.localPosition.y, cam.transform.localPosition.z);
			}
			if (switchTo == TrailerSwitchType.Game) {
				backgroundCamera.backgroundColor = gameBackgroundColor;
			} else {
				backgroundCamera.backgroundColor = trailerBackgroundColor;
			}

			if (switchTo == TrailerSwitchType.Game) {
				trailerIcons.SetActive (false);
			} else {
				trailerIcons.SetActive (true);
			}
		}
	}
}
