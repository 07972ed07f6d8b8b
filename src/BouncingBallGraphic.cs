/*
 * Gives the ball's RageSpline a random fill colour from a copy of the player colours, then
 * rebuilds its mesh so the colour shows.
 */
using System.Collections.Generic;

using UnityEngine;



public class BouncingBallGraphic : MonoBehaviour
{
    RageSpline spline;
    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    internal void CustomStart()
    {
        spline = GetComponent<RageSpline>();

        List<ColorContainer> colors = GlobalColors.getPlayerColorsCopy();

        // The integer Range excludes 12, giving indices 0 to 11, so the list needs at least 12
        // entries.
        ColorContainer ballColor = colors[Random.Range(0, 12)];

        spline.SetFillColor1(ballColor.Color);
        spline.RefreshMesh(false, false, false);
    }
}
