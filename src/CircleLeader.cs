using UnityEngine;

/// <summary>
/// The spawn circle of a round start, like InkDroppletCircleLeader but for avatars: each follower
/// rides on one of equally spaced places of a circle round this object until it is released.
/// </summary>
public class CircleLeader : MonoBehaviour {

	/// <summary>
	/// Units per second along the circle.
	/// </summary>
	public float speed = 100f;

	private circleFollower[] followers = new circleFollower[0];
	private float radius = 60f;
	private float angle = 0f;
	private int angleDirection = 1;

	public void newGame(int numberOfFollowers) {
		followers = new circleFollower[numberOfFollowers];
		// 60 units of arc per avatar, at least 60 across: 12 avatars get a radius of about 115.
		radius = Mathf.Max(60f, numberOfFollowers * 60f / (2f * Mathf.PI));
		angle = 0f;
	}

	/// <summary>
	/// Empties the circle; direction is +1 or -1.
	/// </summary>
	public void reset(int direction) {
		angleDirection = direction;
		for (int i = 0; i < followers.Length; i++) {
			followers[i] = null;
		}
	}

	/// <summary>
	/// Once per physics step.
	/// </summary>
	public void updatePosition() {
		angle += angleDirection * speed * Time.fixedDeltaTime * 180f / (radius * Mathf.PI);
		for (int i = 0; i < followers.Length; i++) {
			if (followers[i] != null) {
				followers[i].followInCircle(getPlacePosition(i));
			}
		}
	}

	/// <summary>
	/// Takes the first free place; without one the body stays where it is.
	/// </summary>
	public void followInCircle(PlayerBody body) {
		for (int i = 0; i < followers.Length; i++) {
			if (followers[i] == null) {
				followers[i] = body;
				body.startToFollowInCircle(this);
				body.goToPositionInCircleImmediately(getPlacePosition(i));
				return;
			}
		}
	}

	public void removeFromCircle(PlayerBody body) {
		for (int i = 0; i < followers.Length; i++) {
			if (followers[i] == (circleFollower)body) {
				followers[i] = null;
			}
		}
	}

	private Vector3 getPlacePosition(int place) {
		float radians = (angle + place * 360f / followers.Length) * Mathf.Deg2Rad;
		return transform.position + new Vector3(Mathf.Sin(radians), Mathf.Cos(radians), 0f) * radius;
	}
}
