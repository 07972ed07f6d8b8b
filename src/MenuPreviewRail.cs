using UnityEngine;

/// <summary>
/// Picks vertex density and anti-aliasing width for the two rail circles from their size on screen,
/// and rebuilds the meshes only when the screen height changes.
/// </summary>
public class MenuPreviewRail : MonoBehaviour {
    public RageSpline mainCircle;
    public RageSpline centerCircle;

    private int screenHeight;
    private const float screenHeightInWorldUnits = 500; //this depends on how many cameras are used to render, but that does NOT depend on the menu background camera nor the game camera
    private const float avatarScaleFactor = 1f;

	// Use this for initialization
	void Start () {
        // Forced, so the meshes are built on the first frame whatever the screen height is.
        Update(true);
	}

    void Update()
    {
        this.Update(false);
    }

    private void Update(bool forcedUpdate)
    {
        if(screenHeight != ScreenSimulator.GetScreenHeight() || forcedUpdate)
        {
            DensityAndAliasingChooser chooser = DensityAndAliasingChooser.getRailChooser();
            float circleScale = this.mainCircle.transform.lossyScale.x;
            // Screen units per world unit. Example: a screen 1000 high gives 1000 / 500 = 2.
            float currentArenaScaleInScreenUnits = avatarScaleFactor * (ScreenSimulator.GetScreenHeight() / screenHeightInWorldUnits);
            float screenScale = circleScale * currentArenaScaleInScreenUnits; // the scale at which the circle appears on the screen

            DensityAndAliasingData chosenDensityAndAliasing = chooser.getBestDensityAndAliasingDataFor(screenScale);

            this.mainCircle.VertexDensity = chosenDensityAndAliasing.VertexDensity;
            this.mainCircle.antiAliasingWidth = chosenDensityAndAliasing.AliasingWidth;
            this.mainCircle.RefreshMesh();

            circleScale = this.centerCircle.transform.lossyScale.x;
            screenScale = circleScale * currentArenaScaleInScreenUnits;
            chosenDensityAndAliasing = chooser.getBestDensityAndAliasingDataFor(screenScale);

            this.centerCircle.VertexDensity = chosenDensityAndAliasing.VertexDensity;
            this.centerCircle.antiAliasingWidth = chosenDensityAndAliasing.AliasingWidth;
            this.centerCircle.RefreshMesh();

            // Stored last, so later frames skip the rebuild until the height changes again.
            screenHeight = ScreenSimulator.GetScreenHeight();
        }
    }
}
