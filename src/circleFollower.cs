using UnityEngine;

/// <summary>
/// Something that a circle leader moves along its circle until the game starts.
/// </summary>
public interface circleFollower {
	void followInCircle(Vector3 goalPosition);
	void goToPositionInCircleImmediately(Vector3 newPosition);
}
