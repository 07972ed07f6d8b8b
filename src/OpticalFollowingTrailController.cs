using UnityEngine;

/// <summary>
/// The avatar's trail outside the trails modes: parts that follow the avatar's recorded path, one
/// physics step per entry and stepsBetweenParts entries apart, each turned towards the one ahead.
/// </summary>
public class OpticalFollowingTrailController : MonoBehaviour {

	public Transform followedAvatar;
	public RageSpline[] trailParts;
	public int stepsBetweenParts = 3;

	private Vector3[] positionsPathRecorder = new Vector3[1];
	private int addingIndexPathRecorder = 0;
	private float z;

	public void setColor(Color color) {
		for (int i = 0; i < trailParts.Length; i++) {
			trailParts[i].SetFillColor1(color);
			trailParts[i].RefreshMesh();
		}
	}

	public void reset(Vector3 position) {
		positionsPathRecorder = new Vector3[trailParts.Length * stepsBetweenParts + 1];
		for (int i = 0; i < positionsPathRecorder.Length; i++) {
			positionsPathRecorder[i] = position;
		}
		addingIndexPathRecorder = 0;
		placeParts();
	}

	public void moveToStandardOpticalLayer() {
		moveToOpticalLayer(GlobalOpticalLayers.getNextAvatarLayer());
	}

	public void moveToOpticalLayer(float newZ) {
		z = newZ;
		placeParts();
	}

	/// <summary>
	/// Once per physics step: records the avatar's position and moves the parts along.
	/// </summary>
	public void updateMovementsAndRotationStart() {
		positionsPathRecorder[addingIndexPathRecorder] = followedAvatar.position;
		addingIndexPathRecorder = (addingIndexPathRecorder + 1) % positionsPathRecorder.Length;
		placeParts();
	}

	public void updateRotation() {
		Vector3 ahead = followedAvatar.position;
		for (int i = 0; i < trailParts.Length; i++) {
			Transform part = trailParts[i].transform;
			Vector3 direction = ahead - part.position;
			if (direction.x != 0f || direction.y != 0f) {
				// 0° points along +y, like the avatar's body.
				part.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f);
			}
			ahead = part.position;
		}
	}

	public void SetTrailVisible(bool visible) {
		for (int i = 0; i < trailParts.Length; i++) {
			trailParts[i].gameObject.SetActive(visible);
		}
	}

	private void placeParts() {
		int length = positionsPathRecorder.Length;
		for (int i = 0; i < trailParts.Length; i++) {
			// The newest entry sits just before the adding index.
			Vector3 recorded = positionsPathRecorder[((addingIndexPathRecorder - 1 - (i + 1) * stepsBetweenParts) % length + length) % length];
			trailParts[i].transform.position = new Vector3(recorded.x, recorded.y, z);
		}
	}
}
