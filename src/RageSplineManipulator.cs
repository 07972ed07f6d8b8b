/*
 * Turns a point list into a closed RageSpline outline: the spline's point count is trimmed or
 * padded to match, then every point is set with control vectors toward its neighbours before the
 * mesh is rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

public class RageSplineManipulator : MonoBehaviour {

    public RageSpline spline;


    public void setMeshPoints(List<Vector3> points)
    {
        while (spline.GetPointCount() > points.Count)
        {
            spline.RemovePoint(spline.GetPointCount() - 1);
        }
        while (spline.GetPointCount() < points.Count)
        {
            spline.AddPoint(0, Vector3.one);
        }
        for (int i = 0; i < points.Count; i++)
        {
            // Neighbours wrap around, so the first and last points link to each other.
            Vector3 next = points.Count > i + 1 ? points[i + 1] : points[0];
            Vector3 prev = i > 0 ? points[i - 1] : points[points.Count - 1];
            spline.SetPoint(i, points[i], prev - points[i], next - points[i], false);
        }
        spline.RefreshMesh();
    }

}
