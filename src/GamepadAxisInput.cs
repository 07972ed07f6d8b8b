/*
 * Turns one direction of a named input axis into a button. A press counts only on the first frame
 * Input.GetAxis returns exactly the given direction. GetAndResetWasPressedThisFrame and
 * wasPressedForRestartCounter each keep their own latch, so each caller sees that first press
 * once. Equality with another axis input compares the axis name and the direction. The description
 * is built once from the pad and axis numbers, and those numbers are not kept.
 */
using UnityEngine;
using System;
using System.Text;

public class GamepadAxisInput : SingleButtonInput
{
	private string axisString;
	private int direction;
	private string description;
    
	/// <summary>
	/// Set when a press is reported and cleared once the axis leaves the direction value. While it
	/// is set, no further press is reported.
	/// </summary>
	private bool stillPressed;
	private bool stillPressedForRestartCounter;
	
	private float timeOfCreation;

	public GamepadAxisInput(string axisString, int direction, int pad, int axis)
	{
		this.axisString = axisString;
		this.direction = direction;
		StringBuilder builder = new StringBuilder();
		
		builder.Append("Pad ");
		builder.Append(pad);
		builder.Append(" Axis ");
		builder.Append(axis);
		// For example, pad 2, axis 3 and direction -1 give "Pad 2 Axis 3 -". Any direction other
		// than -1 or 1 appends " ???".
		if (direction==-1)
			builder.Append(" -");
		else if (direction==1)
			builder.Append(" +");
		else
			builder.Append(" ???");
		description = builder.ToString();
		
		this.timeOfCreation = Time.unscaledTime;
	}
	public float TimeOfCreation()
	{
		return timeOfCreation;
	}
	bool SingleButtonInput.GetAndResetWasPressedThisFrame()
	{
		if (stillPressed)
		{
			if (Input.GetAxis(axisString) != direction)
			{
				stillPressed=false;
			}
			return false;
		}
		else
		{
			// The comparison is an exact float equality, so a partial deflection such as 0.9 never
			// counts as a press.
			if (Input.GetAxis(axisString) == direction)
			{
				stillPressed=true;
				return true;
			}
			stillPressed=false;
			return false;
		}
	}
    public bool ControllerIsCurrentlyConnectedForInGameVisualizationPurposes()
    {
        return true;
    }

	public bool wasPressedForRestartCounter()
	{
		if (stillPressedForRestartCounter)
		{
			if (Input.GetAxis(axisString) != direction)
			{
				stillPressedForRestartCounter = false;
			}
			return false;	
		}
		else
		{
			if (Input.GetAxis(axisString) == direction)
			{
				stillPressedForRestartCounter=true;
				return true;
			}
			stillPressedForRestartCounter=false;
			return false;
		}
	}
	
	string SingleButtonInput.getDescription()
	{
		return description;
	}
	bool SingleButtonInput.equalInput(SingleButtonInput otherInput)
	{
		if (otherInput is GamepadAxisInput)
		{
			GamepadAxisInput axisInput = (GamepadAxisInput)otherInput;
			return axisInput.axisString.Equals(axisString) && axisInput.direction==direction;
		}
		return false;
	}

    public bool seriouslyDudeIsSomeonePushingYouRightNow()
	{
		return (Input.GetAxis(axisString)==direction);
	}
	
	public bool equalAxis(GamepadAxisInput otherAxis)
	{
		return otherAxis.axisString.Equals(axisString) && otherAxis.direction==direction;
	}

    public bool CanBeUsedAtTheSameTimeOrIsTheSame(SingleButtonInput otherInput)
    {
        return true;
    }
}
