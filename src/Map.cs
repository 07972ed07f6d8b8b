/*
 * Holds one play field: its rails, its mode suitability flags and sort orders, and its rail mesh
 * quality. customStart fills the rail arrays and must run before either vertex density method,
 * which tunes each rail spline from its size on screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Map : MonoBehaviour {

	public GameObject rails;
	private RageSpline[] allRailGraphics;
	private RailScript[] allRails;

	public string nameIdentifier;

	public bool suitableForArenaPlay;
	public bool suitableForTrailsPlay;
	public bool suitableForRainPlay;
	public bool suitableForGoalPlay;

	public bool suitableForArenaPractice;
	public bool suitableForTrailsPractice;
	public bool suitableForRainPractice;

	/// <summary>
	/// Sort keys for listing this map within each mode.
	/// </summary>
	public float arenaOrder;
	public float trailsOrder;
	public float rainOrder;
	public float goalOrder;

	public bool RepresentsRandomMap;

	public I2.Loc.Localize mapName;

	[SerializeField]
	private bool isOnlyAvailableInPaid=false;

	public bool IsOnlyAvailableInPaid(){
		return isOnlyAvailableInPaid;
	}

	/// <summary>
	/// Collects rail splines and scripts from the rails object, inactive ones included, and starts
	/// each rail.
	/// </summary>
	public void customStart(bool adjustRailDepth){
		allRailGraphics=rails.GetComponentsInChildren<RageSpline> (true);
		allRails = rails.GetComponentsInChildren<RailScript> (true);
		for (int i = 0; i < allRails.Length; i++) {
			allRails [i].customStart (adjustRailDepth);
		}
	}

	public void setScale(float scale){
		transform.localScale = new Vector3 (scale, scale, 1);
	}

	/// <summary>
	/// For each rail, pixels per unit is lossyScale.x times the global value. Aliasing width is
	/// then multiplied by the map zoom modifier. On editor or the listed platform density is
	/// multiplied by 1.5 and truncated, so 10 becomes 15.
	/// </summary>
	public void setupVertexDensity(){
		DensityAndAliasingChooser chooser = DensityAndAliasingChooser.getRailChooser ();
		for (int i = 0; i < allRailGraphics.Length; i++) {
			float railScale = allRailGraphics[i].transform.lossyScale.x;
			float pixelPerWorldUnit = GlobalData.getPixelPerWorldUnit ();
			float railPixelPerWorldUnit = railScale * pixelPerWorldUnit;
			DensityAndAliasingData data = chooser.getBestDensityAndAliasingDataFor (railPixelPerWorldUnit);
			float aliasingWidth = data.AliasingWidth;
			aliasingWidth *= GlobalData.getMapZoomModificator();
			int vertexDensity = data.VertexDensity;
			if (PlatformHelper.IsEditorOrLiveNXPlatform()) {
				vertexDensity = (int)(vertexDensity * 1.5f);
			}
			allRailGraphics[i].VertexDensity = vertexDensity;
			allRailGraphics[i].SetAntialiasingWidth (aliasingWidth);
			allRailGraphics[i].RefreshMesh ();
		}
	}

	/// <summary>
	/// Sizes rails for a preview. A 1050 screen at 0.4 height gives 420 / 1400 = 0.3, so a rail of
	/// scale 2 is tuned for 0.6 pixels per unit.
	/// </summary>
	public void setupVertexDensityForPresenter(float percentageOfHeight){
		float operatingHeight = 1400;
		float screenHeight=ScreenSimulator.GetScreenHeight ();
		float occupiedHeightInDP = screenHeight * percentageOfHeight;
		float zoomFactor = occupiedHeightInDP / operatingHeight;
		DensityAndAliasingChooser chooser = DensityAndAliasingChooser.getRailChooser ();
		for (int i = 0; i < allRailGraphics.Length; i++) {
			float railScale = allRailGraphics[i].transform.lossyScale.x;
			float railPixelPerWorldUnit = railScale * zoomFactor;
			DensityAndAliasingData data = chooser.getBestDensityAndAliasingDataFor (railPixelPerWorldUnit);
			allRailGraphics[i].VertexDensity = data.VertexDensity;
			allRailGraphics[i].SetAntialiasingWidth (data.AliasingWidth);
			allRailGraphics[i].RefreshMesh ();
		}
	}
}
