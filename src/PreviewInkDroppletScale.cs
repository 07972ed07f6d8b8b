using UnityEngine;

/// <summary>
/// Sets density and anti-aliasing width of an ink droplet shown in the menus for the current screen.
/// </summary>
public class PreviewInkDroppletScale : MonoBehaviour {

	private RageSpline spline;

	/// <summary>
	/// Must run before updateMeshes, which uses spline.
	/// </summary>
	public void CustomStart(){
		spline = GetComponent<RageSpline>();
	}

	/// <summary>
	/// Screen height over 500 estimates pixels per world unit.
	/// </summary>
	public void updateMeshes(){
		DensityAndAliasingChooser chooser = DensityAndAliasingChooser.getInkDroppletChooser();
		DensityAndAliasingData data = chooser.getBestDensityAndAliasingDataFor(spline.transform.lossyScale.x * ScreenSimulator.GetScreenHeight() / 500f);
		spline.VertexDensity = data.VertexDensity;
		spline.SetAntialiasingWidth(data.AliasingWidth);
		spline.RefreshMesh();
	}
}
