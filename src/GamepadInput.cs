/*
 * Presents a named button as a SingleButtonInput. Both press queries use Input.GetKeyDown and the
 * hold query uses Input.GetKey. Two GamepadInputs are equal when their button strings match. The
 * description, such as "Pad 1 Button 5", is built once from the pad and key numbers, which are not
 * stored.
 */
using UnityEngine;
using System;
using System.Text;

public class GamepadInput : SingleButtonInput 
{
	private string buttonString;
	private string description;
	private float timeOfCreation;
	
	public GamepadInput(string inputString, int pad, int key)
	{
		this.buttonString = inputString;
		StringBuilder builder = new StringBuilder();
		
		builder.Append("Pad ");
		builder.Append(pad);
		builder.Append(" Button ");
		builder.Append(key);
		description = builder.ToString();
		
		this.timeOfCreation = Time.unscaledTime;
	}
	public float TimeOfCreation()
	{
		return timeOfCreation;
	}
	bool SingleButtonInput.GetAndResetWasPressedThisFrame()
	{
		return Input.GetKeyDown(buttonString);
	}
	/// <summary>
	/// Reads the same key-down state as GetAndResetWasPressedThisFrame, so both see a press in the
	/// same frame.
	/// </summary>
	public bool wasPressedForRestartCounter()
	{
		return Input.GetKeyDown(buttonString);
	}
	public bool ControllerIsCurrentlyConnectedForInGameVisualizationPurposes()
	{
		return true;
	}

	string SingleButtonInput.getDescription()
	{
		return description;
	}
	
	bool SingleButtonInput.equalInput(SingleButtonInput otherInput)
	{
		if (otherInput is GamepadInput)
		{
			GamepadInput gamepadInput=(GamepadInput)otherInput;
			return gamepadInput.buttonString.Equals(buttonString);
		}
		return false;
	}

    public bool seriouslyDudeIsSomeonePushingYouRightNow()
	{
		return Input.GetKey(buttonString);
	}

    public bool CanBeUsedAtTheSameTimeOrIsTheSame(SingleButtonInput otherInput)
    {
        return true;
    }
}
