/*
 * Colours a rail's main spline and sets its depth, as world z when adjustRailDepth is true and as
 * local z otherwise. The RageSpline component is fetched on first use and cached.
 */
using UnityEngine;

public class RailMaingraphics : MonoBehaviour {

	RageSpline mainSpline;
	float zoom;

	public void setupColorAndDepth(Color32 color, float depth, bool adjustRailDepth)
	{
		if(mainSpline == null)
		{
			mainSpline = GetComponent<RageSpline>();
		}
		mainSpline.SetFillColor1(color);
		mainSpline.RefreshMesh(false,false,false);

		if (adjustRailDepth)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, depth);
		}
		else
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, depth);
		}
	}
	
	void Start () {
	}
}
