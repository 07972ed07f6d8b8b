/*
 * Rotates an object from a hidden rotation to a visible one along an animation curve after an
 * optional delay, advancing only when an owner calls CustomUpdate. rotateToVisibility stores the
 * record flags and starts the delay timer. When the delay ends, CustomUpdate plays the
 * winner-message sound with those flags and enters the appearing phase, which returns to idle
 * after the duration without raising any event.
 */
using UnityEngine;

public class RotateInPlaceWithCurve : MonoBehaviour
{
	private enum RotationState
	{
		idle,
		waitingForDelay,
		appearing
	}

	public Vector3 visibleRotation;

	public Vector3 invisibleRotation;

	private RotationState state;

	public float appearingDuration;

	private float appearingTimePassed;

	public AnimationCurve rotationCurve;

	private bool newRecord;

	private bool nearlyNewRecord;

	public void rotateToVisibility(float delay, bool nearlyNewRecord, bool newRecord)
	{
		this.newRecord = newRecord;
		this.nearlyNewRecord = nearlyNewRecord;
		if (delay > 0f)
		{
			state = RotationState.waitingForDelay;
			base.transform.localEulerAngles = invisibleRotation;
		}
		else
		{
			state = RotationState.appearing;
			makeVisible();
		}
		// The negative start counts the delay down; e.g. a delay of 1 starts at -1, and appearing
		// begins once the counter is above 0.
		appearingTimePassed = -delay;
	}

	private void makeVisible()
	{
		base.transform.localEulerAngles = invisibleRotation;
	}

	public void CustomUpdate()
	{
		if (state != RotationState.idle)
		{
			// Uses scaled time, so the animation halts while the time scale is zero.
			appearingTimePassed += Time.deltaTime;
		}
		if (state == RotationState.waitingForDelay && appearingTimePassed > 0f)
		{
			makeVisible();
			state = RotationState.appearing;
			// The sound plays only after a positive delay; a zero delay goes straight to appearing
			// and never reaches this branch.
			AudioManager.Instance.WinnerMessageAppearing(nearlyNewRecord, newRecord);
		}
		if (state == RotationState.appearing)
		{
			float t = appearingTimePassed / appearingDuration;
			base.transform.localEulerAngles = Vector3.Lerp(invisibleRotation, visibleRotation, rotationCurve.Evaluate(t));
			if (appearingTimePassed > appearingDuration)
			{
				state = RotationState.idle;
			}
		}
	}

	/// <summary>
	/// Resets to the hidden rotation and stops any running animation.
	/// </summary>
	public void Hide()
	{
		base.transform.localEulerAngles = invisibleRotation;
		state = RotationState.idle;
	}
}
