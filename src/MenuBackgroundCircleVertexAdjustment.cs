using UnityEngine;

/// <summary>
/// Sets density and anti-aliasing width of a large menu background circle for the current screen.
/// </summary>
public class MenuBackgroundCircleVertexAdjustment : MonoBehaviour {

	private RageSpline spline;

	/// <summary>
	/// Must run before updateMeshes, which uses spline.
	/// </summary>
	public void CustomStart(){
		spline = GetComponent<RageSpline>();
	}

	/// <summary>
	/// The circle's size on screen is its scale times the screen height in pixels.
	/// </summary>
	public void updateMeshes(){
		DensityAndAliasingChooser chooser = DensityAndAliasingChooser.getMenuBackgroundCircleChooser();
		DensityAndAliasingData data = chooser.getBestDensityAndAliasingDataFor(spline.transform.lossyScale.x * ScreenSimulator.GetScreenHeight());
		spline.VertexDensity = data.VertexDensity;
		spline.SetAntialiasingWidth(data.AliasingWidth);
		spline.RefreshMesh();
	}
}
