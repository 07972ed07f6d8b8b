/*
 * Turns an object about X between an edge-on angle and its visible angles. Appearing takes 0.35 s
 * after an optional delay and disappearing takes 0.07 s. A disappear called mid-appearance
 * continues from the current angle. The part marked isLastPartOfIndicator reports to its
 * PlayerIndicator2 once it has finished disappearing.
 */
using UnityEngine;

public class SimpleTurner : MonoBehaviour
{
	private float startTime;
	public Vector3 visibleAngles;
	public Vector3 invisibleAngles;
	private bool anglesInitialized = false;
	public bool isLastPartOfIndicator;
	public PlayerIndicator2 playerIndicator;
	public RageSpline spline;
	private float turningDuration = 0.35f;
	private float turningDisappearDuration = 0.07f;
	private State state = State.idle;
	public Transform touchPositionIndicator;

	public void appear(float inXSeconds)
	{
		// On first use, the visible angles come from the current rotation with x cleared, and the
		// hidden angles tilt x to 90. setupTurningDirectionForTouchButton sets the flag
		// beforehand, which skips this.
		if(!anglesInitialized)
		{
			visibleAngles = transform.localEulerAngles;
			visibleAngles.x = 0;
			invisibleAngles = visibleAngles;
			invisibleAngles.x = 90;
			
			anglesInitialized = true;
			if(spline != null)
			{
				spline.RefreshMesh(false,false,false);
			}
		}
		state = State.appearing;
		// Vector3.Lerp clamps its factor, so during the delay the negative elapsed time holds the
		// hidden angles.
		startTime = Time.time + inXSeconds;
		
		this.transform.localEulerAngles = invisibleAngles;
	}
	
	public void disappear(float inXSeconds)
	{
		if(state == State.idle)
		{
			state = State.disappearing;
			startTime = Time.time + inXSeconds;
		}
		else if(state == State.appearing)
		{
			state = State.disappearing;
			// Converts appearing progress into an equivalent disappearing start time. After 0.07
			// of 0.35 s of appearing, 0.8 remains, so disappearing starts as if 0.056 s had passed
			// and resumes at the same angle.
			float timePassed = Time.time - startTime;
			if(timePassed < 0)
			{
				timePassed = 0;
			}
			float percentageAppearingFinished = 1-(timePassed / turningDuration);
			float percentageDisappearingFinished = (percentageAppearingFinished) * turningDisappearDuration;
			startTime = Time.time - percentageDisappearingFinished;
		}
	}
	
	void Update ()
	{
		if(state == State.appearing || state == State.planningToDisappear)
		{
			float timePassed = Time.time - startTime;
			transform.localEulerAngles = Vector3.Lerp(invisibleAngles, visibleAngles,timePassed / turningDuration);
			this.transform.localScale = this.transform.localScale; //???????? ERGER why does this cahnge anything???????????????????
			if(touchPositionIndicator != null)
			{
				touchPositionIndicator.localScale = touchPositionIndicator.localScale;
			}
			if(timePassed > turningDuration)
			{
				// Any time past the end of appearing is carried into the disappearing clock.
				if(state == State.planningToDisappear)
				{
					state = State.disappearing;
					startTime = Time.time + turningDuration - timePassed;
				}
				else
				{
					state = State.idle;
				}
			}	
		}
		else if(state == State.disappearing)
		{
			float timePassed = Time.time - startTime;
			transform.localEulerAngles = Vector3.Lerp(visibleAngles, invisibleAngles, timePassed / turningDisappearDuration);
			if(timePassed > turningDisappearDuration)
			{
				state = State.idle;
				if(isLastPartOfIndicator)
				{
					playerIndicator.lastPartDisappeared();
				}
			}
		}
	}
	
	internal void setupTurningDirectionForTouchButton (int touchButtonID)
	{
		// IDs below 6 turn in from -90 degrees and the others from +90; both end at zero.
		if(touchButtonID < 6)
		{
			visibleAngles = Vector3.zero;
			invisibleAngles = Vector3.zero;
			invisibleAngles.x = -90;
		}
		else
		{
			visibleAngles = Vector3.zero;
			invisibleAngles = Vector3.zero;
			invisibleAngles.x = 90;
		}
		anglesInitialized = true;
	}
	
	enum State{ appearing, disappearing, planningToDisappear, idle}
}
