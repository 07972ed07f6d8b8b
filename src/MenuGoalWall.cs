/*
 * Sets up a goal wall spline shown in menus. CustomStart must run first to cache the spline;
 * updateMeshes then picks vertex density and antialiasing from its size on screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuGoalWall : MonoBehaviour {

	private RageSpline spline;

	public void CustomStart(){
		spline = GetComponent<RageSpline> ();
	}

	public void updateMeshes(){
		DensityAndAliasingChooser chooser = DensityAndAliasingChooser.GetGoalChooser ();
		float worldScale = spline.transform.lossyScale.x;
		// The screen height divided by 500 gives the pixels per world unit used here.
		float pixelPerWorldUnit = ScreenSimulator.GetScreenHeight()/500f;
		float scaledPixelPerWorldUnit = worldScale * pixelPerWorldUnit;
		DensityAndAliasingData data = chooser.getBestDensityAndAliasingDataFor (scaledPixelPerWorldUnit);
		spline.VertexDensity = data.VertexDensity;
		spline.SetAntialiasingWidth (data.AliasingWidth);
		spline.RefreshMesh ();
	}

}
