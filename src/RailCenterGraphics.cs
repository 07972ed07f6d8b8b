/*
 * Colours a rail's center spline and sets its depth. With adjustRailDepth it sets world z to the
 * given depth; otherwise it sets local z to depth minus 2. The RageSpline is looked up once and
 * cached.
 */
using UnityEngine;

public class RailCenterGraphics : MonoBehaviour
{
	RageSpline centerSpline;
	public void setupColorAndDepth(Color32 color, float depth, bool adjustRailDepth)
	{
		if (centerSpline == null)
		{
			centerSpline = GetComponent<RageSpline>();
		}
		centerSpline.SetFillColor1(color);
		centerSpline.RefreshMesh(false, false, false);

		if (adjustRailDepth)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, depth);
		}
		else
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, depth - 2);
		}
	}
}
