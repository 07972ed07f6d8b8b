using UnityEngine;

/// <summary>
/// One 3-2-1 countdown label of the round start, on the same object as its DynamicTextAddon: in
/// the centre, or over the left or right half of the map for the two rain sides.
/// </summary>
public class StartCounterDynamic : MonoBehaviour {

	public enum CountdownPosition {left, right, center};

	public CountdownPosition position = CountdownPosition.center;

	/// <summary>
	/// The centre label stays where the scene put it; the side labels go to the middle of their
	/// half of the current map.
	/// </summary>
	public void initializeForNewGame() {
		if (position != CountdownPosition.center) {
			Bounds bounds = GlobalData.getCurrentMapBounds();
			float side = position == CountdownPosition.left ? -1f : 1f;
			transform.position = new Vector3(bounds.center.x + side * bounds.extents.x / 2f, transform.position.y, transform.position.z);
		}
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public bool IsHidden() {
		return !gameObject.activeSelf;
	}
}
