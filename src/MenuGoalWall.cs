using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuGoalWall : MonoBehaviour {

	private RageSpline spline;

	/// <summary>
	/// Must run before updateMeshes, which uses spline.
	/// </summary>
	public void CustomStart(){
		spline = GetComponent<RageSpline> ();
	}

	public void updateMeshes(){
		DensityAndAliasingChooser chooser = DensityAndAliasingChooser.GetGoalChooser ();
		float ll = spline.transform.lossyScale.x;
		// Screen height over 500 estimates pixels per world unit. Unlike GoalWall, the density is
		// not doubled.
		float pp = ScreenSimulator.GetScreenHeight()/500f;
		float lll = ll * pp;
		DensityAndAliasingData data = chooser.getBestDensityAndAliasingDataFor (lll);
		spline.VertexDensity = data.VertexDensity;
		spline.SetAntialiasingWidth (data.AliasingWidth);
		spline.RefreshMesh ();
	}

}
