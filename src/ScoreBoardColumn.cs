/*
 * Slides one scoreboard column from an off-screen position to a visible position set by its
 * controller. The slide clock pauses while the controller reports score labels still updating, and
 * the column reports back to the controller once it is in place.
 */
using UnityEngine;

public class ScoreBoardColumn : MonoBehaviour
{
	private enum MovementState
	{
		idle,
		appearing
	}

	public ScoreBoardScoreLabels controller;

	/// <summary>
	/// Assigned only through setVisiblePosition, so it must be set before moveIntoScreen or
	/// setIntoScreen is called.
	/// </summary>
	private Vector3 visiblePosition;

	public Vector3 invisiblePosition;

	private MovementState state;

	public float appearingDuration;

	public AnimationCurve appearingCurve;

	private float appearingTimePassed;

	public void moveIntoScreen()
	{
		base.gameObject.SetActive(true);
		base.transform.localPosition = invisiblePosition;
		state = MovementState.appearing;
		appearingTimePassed = 0f;
	}

	internal void setIntoScreen()
	{
		base.gameObject.SetActive(true);
		base.transform.localPosition = visiblePosition;
		state = MovementState.idle;
	}

	public void hide()
	{
		base.transform.localPosition = invisiblePosition;
		state = MovementState.idle;
	}

	private void Update()
	{
		if (state == MovementState.appearing)
		{
			// Time only accumulates once every label is up to date, so until then the column holds
			// at the curve's starting point.
			if (controller.AllScoreLabelsAreUpToDate())
			{
				appearingTimePassed += Time.deltaTime;
			}
			base.transform.localPosition = Vector3.Lerp(invisiblePosition, visiblePosition, appearingCurve.Evaluate(appearingTimePassed / appearingDuration));
			// Finishes on the first frame past the duration and notifies the controller once,
			// because the state drops to idle.
			if (appearingTimePassed > appearingDuration)
			{
				state = MovementState.idle;
				controller.ScoreBoardColumnMovedIntoPosition(this);
			}
		}
	}

	internal void setVisiblePosition(Vector3 visiblePosition)
	{
		this.visiblePosition = visiblePosition;
	}
}
