/*
 * Rotates an object between invisible and visible Euler angles with separate appear and disappear
 * durations, and lets either direction be reversed midway from the current angle. Callers schedule
 * a direction or snap with the Immediately methods, then poll IsFullyVisible or IsFullyInvisible.
 * Update sets the state to appeared or disappeared once a turn completes.
 */
using UnityEngine;

public class SimpleTurnerGeneral : MonoBehaviour 
{
	
	private float startTime;
	public Vector3 visibleAngles;
	public Vector3 invisibleAngles;
	public float turningAppearDuration = 0.35f;
	public float turningDisappearDuration = 0.07f;
	public State state = State.idle;
	
	public void sheduleAppear()
	{
		// Scheduling the direction already under way or already finished is ignored.
		if(state == State.appearing || state == State.appeared)
		{
			return;
		}
		if(state == State.idle || state == State.disappeared)
		{
			this.state = State.appearing;

			startTime = Time.time;
			
			transform.localEulerAngles = invisibleAngles;
		}
		else if(state == State.disappearing)
		{
			state = State.appearing;
			// Mirrors the progress: with 0.014 of 0.07 s of disappearing done, 0.8 remains, so the
			// appear clock starts 0.28 s back and the lerp resumes at the same angle.
			float timePassed = Time.time - startTime;
			if(timePassed < 0)
			{
				timePassed = 0;
			}
			float percentageAppearingFinished = 1-(timePassed / turningDisappearDuration);
			float percentageDisappearingFinished = (percentageAppearingFinished) * turningAppearDuration;
			startTime = Time.time - percentageDisappearingFinished;
		}
	}
	
	public void sheduleDisappear()
	{
		if(state == State.disappearing || state == State.disappeared)
		{
			return;
		}
		if(state == State.idle || state == State.appeared)
		{
			state = State.disappearing;
			
			startTime = Time.time;
			
			transform.localEulerAngles = visibleAngles;
		}
		else if(state == State.appearing)
		{
			state = State.disappearing;
			float timePassed = Time.time - startTime;
			if(timePassed < 0)
			{
				timePassed = 0;
			}
			// Same conversion in reverse, scaling the remaining appear fraction by the disappear
			// duration.
			float percentageAppearingFinished = 1-(timePassed / turningAppearDuration);
			float percentageDisappearingFinished = (percentageAppearingFinished) * turningDisappearDuration;
			startTime = Time.time - percentageDisappearingFinished;
		}
	}
	
	void Update ()
	{
		if(state == State.appearing || state == State.planningToDisappear)
		{
			float timePassed = Time.time - startTime;
			transform.localEulerAngles = Vector3.Lerp(invisibleAngles, visibleAngles,timePassed / turningAppearDuration);
			this.transform.localScale = this.transform.localScale; //???????? ERGER why does this cahnge anything???????????????????
			if(timePassed > turningAppearDuration)
			{
				if(state == State.planningToDisappear)
				{
					state = State.disappearing;
					// Overshoot past the appear duration is carried into the disappearing clock.
					startTime = Time.time + turningAppearDuration - timePassed;
				}
				else
				{
					state = State.appeared;
				}
			}	
		}
		else if(state == State.disappearing)
		{
			float timePassed = Time.time - startTime;
			transform.localEulerAngles = Vector3.Lerp(visibleAngles, invisibleAngles, timePassed / turningDisappearDuration);
			if(timePassed > turningDisappearDuration)
			{
				state = State.disappeared;
			}
		}
		
	}
	
	public void setAppearedImmediately()
	{
		state = State.appeared;
		
		transform.localEulerAngles = visibleAngles;
	}
	
	public void setDisappearedImmediately()
	{
		state = State.disappeared;
		
		transform.localEulerAngles = invisibleAngles;
	}
	
	public bool IsFullyVisible ()
	{
		return state == State.appeared;
	}
	
	/// <summary>
	/// A turner that was never scheduled (idle) also counts as invisible.
	/// </summary>
	public bool IsFullyInvisible ()
	{
		return state == State.disappeared || state == State.idle;
	}
	
	public enum State{ appearing, disappearing, planningToDisappear, idle, disappeared, appeared}
}
