/*
 * Picks an antialiasing width for a RageSpline from the current background-cutoff screen height
 * and rebuilds its mesh. CustomStart must run before updateMeshes when graphic is unassigned.
 */
using UnityEngine;

public class BackgroundCircleCutoff : MonoBehaviour
{

    public RageSpline graphic;
    public int screenHeight;

    float screenHeightInWorldUnits = 500.0f;
    float smoothingFactor = 0.5f;

    public void CustomStart()
    {
        if (graphic == null)
        {
            graphic = GetComponent<RageSpline>();
        }
    }

    public void updateMeshes()
    {
        DensityAndAliasingChooser chooser = DensityAndAliasingChooser.getPlayerAvatarChooser();
        // The requested scale is 0.5 × height / 500, so a height of 1000 asks for scale 1.0.
        DensityAndAliasingData dataSmoothing = chooser.getBestDensityAndAliasingDataFor(smoothingFactor * ScreenSimulator.GetScreenHeightForUIBackgroundCutoffs() / screenHeightInWorldUnits);

        graphic.SetAntialiasingWidth(dataSmoothing.AliasingWidth);
        graphic.RefreshMesh();

        screenHeight = ScreenSimulator.GetScreenHeightForUIBackgroundCutoffs();
    }
}
