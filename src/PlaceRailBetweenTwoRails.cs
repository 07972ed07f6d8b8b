/*
 * Editor helper: whenever OnValidate runs, it places centerRail midway between rail1 and rail2,
 * after pulling each end inward along the line by 10 times that rail's x scale. For example, rail1
 * at (0,0) with scale 1 and rail2 at (100,0) with scale 2 give ends (10,0) and (80,0), so
 * centerRail moves to (45,0) and keeps its own z.
 */
using UnityEngine;

public class PlaceRailBetweenTwoRails : MonoBehaviour {

	public bool validate;

	public Transform rail1;
	public Transform rail2;
	public Transform centerRail;
	
	void OnValidate()
	{
		if(rail1 != null && rail2 != null && centerRail != null)
		{
			Vector2 point1 = rail1.localPosition;
			Vector2 point2 = rail2.localPosition;
			Vector2 direction = point2 - point1;
			float shorter1 = 10 * rail1.localScale.x;
			float shorter2 = 10 * rail2.localScale.x;
			Vector2 point1_2 = point1 + direction.normalized * shorter1;
			Vector2 point2_2 = point2 - direction.normalized * shorter2;

			Debug.Log(Vector2.Distance(point1, point1_2));
			Debug.Log(Vector2.Distance(point2, point2_2));

			Vector2 directionCenter = point2_2 - point1_2;
			Vector2 centerPoint = point1_2 + directionCenter / 2;

			centerRail.localPosition = new Vector3(centerPoint.x,centerPoint.y,centerRail.localPosition.z);

		}
	}
}
