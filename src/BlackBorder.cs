using UnityEngine;

/// <summary>
/// The black frame behind the playfield background. It follows the map zoom and is a little wider
/// on low screens, so it stays visible there.
/// </summary>
public class BlackBorder : MonoBehaviour {

	public float borderWidthAt480;
	public float borderWidthAt1080;

	public void AdjustToScreenHeight(){
		float width = NoTochscreenBackground.LerpBlackBorderWithRegardToScreenHeight(borderWidthAt480, borderWidthAt1080);
		transform.localScale = new Vector3(GlobalData.getMapZoom() + width, GlobalData.getMapZoom() + width, 1f);
	}
}
