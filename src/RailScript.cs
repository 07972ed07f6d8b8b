/*
 * Colours the first center and main graphics found among the rail's children and assigns their
 * depth. With adjustment, depth comes from the next global rail layer and the center sits 3 below
 * it. Without it, depth is -1, giving local z -1 for the main graphic and -6 for the center.
 */
using UnityEngine;


[SelectionBase]
public class RailScript : MonoBehaviour
{
	public const string IdentifierTag = "Rail";

	public void customStart(bool adjustRailDepth)
	{
		float depth;
		if (adjustRailDepth)
		{
			depth = GlobalOpticalLayers.getNextRailLayer();
		}
		else
		{
			depth = -1;
		}

		GetComponentsInChildren<RailCenterGraphics>(true)[0].setupColorAndDepth(GlobalColors.LevelBackgroundColor.Color, depth - 3, adjustRailDepth);
		GetComponentsInChildren<RailMaingraphics>(true)[0].setupColorAndDepth(GlobalColors.RailColor.Color, depth, adjustRailDepth);
	}
}
