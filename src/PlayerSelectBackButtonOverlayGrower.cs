using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The orange overlay of a player select button. It covers the button from its spreader at fromX to
/// toX between bottomY and topY; further x/y pairs are extra corners (the back button's bevel)
/// that replace the lower right corner.
/// </summary>
public class PlayerSelectBackButtonOverlayGrower : MonoBehaviour {

	public RageSplineManipulator shape;

	public void SetupCorners(float fromX, float toX, float bottomY, float topY, params float[] extraCorners){
		List<Vector3> points = new List<Vector3>();
		points.Add(new Vector3(fromX, topY, 0f));
		points.Add(new Vector3(toX, topY, 0f));
		if (extraCorners.Length == 0){
			points.Add(new Vector3(toX, bottomY, 0f));
		}
		for (int i = 0; i + 1 < extraCorners.Length; i += 2){
			points.Add(new Vector3(extraCorners[i], extraCorners[i + 1], 0f));
		}
		points.Add(new Vector3(fromX, bottomY, 0f));
		shape.setMeshPoints(points);
	}
}
