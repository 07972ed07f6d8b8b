using UnityEngine;

/// <summary>
/// The menu avatar's trail: parts put on the positions and angles that CircleAvatar works out for
/// them. The parts share the avatar's parent, so they use the same local coordinates.
/// </summary>
public class CircleAvatarTrailController : MonoBehaviour {

	public CircleAvatar circleAvatar;
	public RageSpline[] trailParts;

	private int numberOfParts = 0;
	private Vector3[] lastPositions = new Vector3[0];

	/// <summary>
	/// The delays are CircleAvatar's own; it already spaces the positions it hands out by them.
	/// </summary>
	public void initialize(Color32 color, int delayBeforeFirstComponent, int delayBetweenComponents, int numberOfComponents) {
		numberOfParts = Mathf.Min(numberOfComponents, trailParts.Length);
		lastPositions = new Vector3[numberOfParts];
		for (int i = 0; i < numberOfParts; i++) {
			trailParts[i].SetFillColor1(color);
			trailParts[i].RefreshMesh();
		}
	}

	public void takeInitialPositions() {
		updateMovementsAndRotationStart(true);
		stopMoving();
	}

	public void updateMovementsAndRotationStart(bool duringStart) {
		for (int i = 0; i < numberOfParts; i++) {
			Transform part = trailParts[i].transform;
			Vector3 position = circleAvatar.getTrailPosition(i);
			part.localPosition = new Vector3(position.x, position.y, part.localPosition.z);
			part.eulerAngles = circleAvatar.getTrailAngle(i);
		}
	}

	/// <summary>
	/// Keeps where the parts stopped, the base for adjustDistanceToCenter.
	/// </summary>
	public void stopMoving() {
		for (int i = 0; i < numberOfParts; i++) {
			lastPositions[i] = trailParts[i].transform.localPosition;
		}
	}

	public void adjustDistanceToCenter(float factor) {
		for (int i = 0; i < numberOfParts; i++) {
			Transform part = trailParts[i].transform;
			part.localPosition = new Vector3(lastPositions[i].x * factor, lastPositions[i].y * factor, part.localPosition.z);
		}
	}
}
