/*
 * Slides an object between two local positions along an animation curve, using a small state
 * machine that an owner advances by calling CustomUpdate each frame rather than through Unity's
 * own Update. moveToVisiblePosition and moveToInvisiblePosition only set the state and a time
 * counter. CustomUpdate accumulates time, switches from the delay wait to appearing, interpolates
 * the position, and on completion returns to idle and raises MovementStoppedEventHandler. While
 * waiting or hidden, the object is shown as hidden by turning it to an offset rotation, and an
 * optional parent object is activated or deactivated alongside it.
 */
using UnityEngine;

public class MoveInPlaceWithCurve : MonoBehaviour
{
	public enum MovementState
	{
		idle,
		waitingForDelayBeforeAppearing,
		appearing,
		disappearing
	}

	public Vector3 visiblePosition;

	public Vector3 invisiblePosition;

	/// <summary>
	/// Added to the captured visible rotation to get the hidden rotation; e.g. a visible rotation
	/// of (0,0,0) gives a hidden one of (90,0,0).
	/// </summary>
	public Vector3 invisibleRotationOffest = new Vector3(90f, 0f, 0f);

	private Vector3 visibleRotation;

	private Vector3 invisibleRotation;

	public MovementState state;

	public float appearingDuration;

	/// <summary>
	/// Seconds since the current movement started. It is negative while a delay is still running,
	/// because moveToVisiblePosition starts it at minus the delay.
	/// </summary>
	public float animationTimePassed;

	public AnimationCurve movementCurve;

	public GameObject parentToSetActiveStatusTo;

	public bool shouldMoveWhenGameIsPaused;

	private bool initialized;

	public event MoveInPlaceDoneEventHandler MovementStoppedEventHandler;

	/// <summary>
	/// The body runs only once. It activates this object and records its current local rotation as
	/// the visible rotation, so whatever rotation the object has at the first call to
	/// moveToVisiblePosition, putAtVisiblePositionImmediately, moveToInvisiblePosition or Hide is
	/// what counts as visible from then on.
	/// </summary>
	private void Initialize()
	{
		if (!initialized)
		{
			base.gameObject.SetActive(true);
			visibleRotation = base.transform.localEulerAngles;
			invisibleRotation = visibleRotation + invisibleRotationOffest;
			initialized = true;
		}
	}

	public void moveToVisiblePosition(float delay)
	{
		Initialize();
		if (parentToSetActiveStatusTo != null)
		{
			parentToSetActiveStatusTo.SetActive(true);
		}
		// With a delay, the object stays at the hidden rotation until CustomUpdate sees the
		// counter pass zero; e.g. a delay of 0.5 starts the counter at -0.5.
		if (delay > 0f)
		{
			state = MovementState.waitingForDelayBeforeAppearing;
			base.transform.localEulerAngles = invisibleRotation;
		}
		else
		{
			state = MovementState.appearing;
			makeVisibleBeforeAppearing();
		}
		animationTimePassed = -delay;
	}

	public void putAtVisiblePositionImmediately()
	{
		Initialize();
		if (parentToSetActiveStatusTo != null)
		{
			parentToSetActiveStatusTo.SetActive(true);
		}
		base.transform.localPosition = visiblePosition;
		base.transform.localEulerAngles = visibleRotation;
		state = MovementState.idle;
	}

	public void moveToInvisiblePosition()
	{
		Initialize();
		// An inactive object is left as is, so no disappearing animation runs and no stop event is
		// raised for it.
		if (base.gameObject.activeSelf)
		{
			state = MovementState.disappearing;
			animationTimePassed = 0f;
		}
	}

	/// <summary>
	/// Puts the object at the hidden position but with the visible rotation, so the slide in from
	/// invisiblePosition can be seen.
	/// </summary>
	private void makeVisibleBeforeAppearing()
	{
		Initialize();
		if (parentToSetActiveStatusTo != null)
		{
			parentToSetActiveStatusTo.SetActive(true);
		}
		base.transform.localPosition = invisiblePosition;
		base.transform.localEulerAngles = visibleRotation;
	}

	/// <summary>
	/// The owner must call this once per frame. Time only advances while not idle; with
	/// shouldMoveWhenGameIsPaused it uses unscaled time, so the motion continues while the time
	/// scale is zero.
	/// </summary>
	public void CustomUpdate()
	{
		if (state != MovementState.idle)
		{
			if (shouldMoveWhenGameIsPaused)
			{
				animationTimePassed += Time.unscaledDeltaTime;
			}
			else
			{
				animationTimePassed += Time.deltaTime;
			}
		}
		// The wait check and the appearing check run one after the other in the same call, so the
		// first frame past the delay already interpolates.
		if (state == MovementState.waitingForDelayBeforeAppearing && animationTimePassed > 0f)
		{
			makeVisibleBeforeAppearing();
			state = MovementState.appearing;
		}
		if (state == MovementState.appearing)
		{
			// The curve is sampled at elapsed time over duration. The movement ends on the first
			// frame past the duration, so the last sample can be a little above 1, e.g. 1.02 for
			// 0.51 s of a 0.5 s duration.
			float t = animationTimePassed / appearingDuration;
			base.transform.localPosition = Vector3.Lerp(invisiblePosition, visiblePosition, movementCurve.Evaluate(t));
			if (animationTimePassed > appearingDuration)
			{
				state = MovementState.idle;
				MovementStoppedEventHandler?.Invoke();
			}
		}
		else if (state == MovementState.disappearing)
		{
			// Disappearing reuses appearingDuration and the same curve, with the two positions
			// swapped.
			float t = animationTimePassed / appearingDuration;
			base.transform.localPosition = Vector3.Lerp(visiblePosition, invisiblePosition, movementCurve.Evaluate(t));
			if (animationTimePassed > appearingDuration)
			{
				// On finishing, the object is turned to the hidden rotation and the optional
				// parent is deactivated before listeners are told.
				state = MovementState.idle;
				base.transform.localEulerAngles = invisibleRotation;
				if (parentToSetActiveStatusTo != null)
				{
					parentToSetActiveStatusTo.SetActive(false);
				}
				MovementStoppedEventHandler?.Invoke();
			}
		}
	}

	/// <summary>
	/// Jumps straight to the hidden state, with no animation and no stop event.
	/// </summary>
	public void Hide()
	{
		Initialize();
		base.transform.localEulerAngles = invisibleRotation;
		state = MovementState.idle;
		if (parentToSetActiveStatusTo != null)
		{
			parentToSetActiveStatusTo.SetActive(false);
		}
	}

	/// <summary>
	/// Visibility is judged only by rotation: the result is true when the local euler angles
	/// exactly equal the captured visible rotation, whatever the position.
	/// </summary>
	public bool IsVisible()
	{
		return base.transform.localEulerAngles.Equals(visibleRotation);
	}

	public bool IsDisappearing()
	{
		return state == MovementState.disappearing;
	}
}
