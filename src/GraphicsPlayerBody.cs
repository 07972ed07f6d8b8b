using UnityEngine;

/// <summary>
/// The avatar's visuals: the coloured body, the direction indicator that a press pushes out and
/// that then returns, and the fade while the avatar dies. Local +y is the heading.
/// </summary>
public class GraphicsPlayerBody : MonoBehaviour {

	/// <summary>
	/// Cleared by the evil avatar manager before it builds its avatars; the first makeEvil sets it.
	/// </summary>
	public static bool EvilColorsHaveBeenSetupForThisPrefabManager = false;

	public RageSpline bodyCenter;
	public Transform indicator;
	public float indicatorPressDistance = 8f;
	public float indicatorPressDistanceGrinding = 14f;
	/// <summary>
	/// Frames the indicator needs to return, e.g. 12 frames are 0.2 s at 60 frames a second.
	/// </summary>
	public int indicatorReturnFrames = 12;

	private Color bodyColor = Color.white;
	private bool initialized = false;
	private Vector3 indicatorStandardPosition;
	private float indicatorDistance;
	private int indicatorFramesLeft = 0;
	private int fadeStagesPassed = 0;

	private void Initialize() {
		if (!initialized) {
			indicatorStandardPosition = indicator.localPosition;
			initialized = true;
		}
	}

	public void setColor(Color newColor) {
		bodyColor = newColor;
		showBodyColor(1f);
	}

	public void resetGraphics(float z) {
		Initialize();
		moveToOpticalLayer(z);
		indicatorFramesLeft = 0;
		indicator.localPosition = indicatorStandardPosition;
		fadeStagesPassed = 0;
		showBodyColor(1f);
	}

	public void startDodge(float z) {
		moveToOpticalLayer(z);
	}

	public void endDodge(float z) {
		moveToOpticalLayer(z);
	}

	public void pressIndicatorOutAndLetReturn(bool grinding, bool pressedByPlayer) {
		Initialize();
		indicatorDistance = grinding ? indicatorPressDistanceGrinding : indicatorPressDistance;
		indicatorFramesLeft = indicatorReturnFrames;
	}

	public void AdvanceIndicator() {
		if (indicatorFramesLeft > 0) {
			indicatorFramesLeft--;
			indicator.localPosition = indicatorStandardPosition + Vector3.up * (indicatorDistance * indicatorFramesLeft / indicatorReturnFrames);
		}
	}

	public void fadeToDeath() {
		fadeStagesPassed = 0;
	}

	/// <summary>
	/// One step of PlayerBody's death fade: the body is gone after all of its growth stages.
	/// </summary>
	public void advanceFadeToDeath() {
		fadeStagesPassed++;
		showBodyColor(1f - fadeStagesPassed / (float)PlayerBody.totalDeathFadeGrowthStages);
	}

	public void makeEvil() {
		bodyColor = GlobalColors.Black.Color;
		showBodyColor(1f);
		EvilColorsHaveBeenSetupForThisPrefabManager = true;
	}

	private void moveToOpticalLayer(float z) {
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
	}

	private void showBodyColor(float alpha) {
		bodyCenter.SetFillColor1(new Color(bodyColor.r, bodyColor.g, bodyColor.b, alpha));
		bodyCenter.RefreshMesh();
	}
}
