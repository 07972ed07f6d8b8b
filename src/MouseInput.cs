/*
 * Presents one mouse button, by index, as a SingleButtonInput. Both press queries use
 * GetMouseButtonDown, and holding uses GetMouseButton. Two MouseInputs are equal when their
 * indexes match. The description is "Mouse Button " followed by the index, as in "Mouse Button 0".
 */
using UnityEngine;
using System;
public class MouseInput : SingleButtonInput
{
	private int buttonID;
	private float timeOfCreation;
	
	public MouseInput(int buttonID)
	{
		this.buttonID=buttonID;	
		this.timeOfCreation = Time.unscaledTime;
	}
	public float TimeOfCreation()
	{
		return timeOfCreation;
	}
	bool SingleButtonInput.GetAndResetWasPressedThisFrame()
	{
		return Input.GetMouseButtonDown(buttonID);
	}
	public bool wasPressedForRestartCounter()
	{
		// Reads the same button-down state as GetAndResetWasPressedThisFrame, so both calls in one
		// frame see the press.
		return Input.GetMouseButtonDown(buttonID);
	}
	public bool ControllerIsCurrentlyConnectedForInGameVisualizationPurposes()
	{
		return true;
	}
	
	string SingleButtonInput.getDescription()
	{
		return "Mouse Button "+buttonID;
	}
	
	bool SingleButtonInput.equalInput(SingleButtonInput otherInput)
	{
		if (otherInput is MouseInput)
		{
			MouseInput mouseInput = (MouseInput)otherInput;
			
			return mouseInput.buttonID.Equals(buttonID); 
		}
		return false;
	}

    public bool seriouslyDudeIsSomeonePushingYouRightNow()
	{
		return Input.GetMouseButton(buttonID);
	}
    public bool CanBeUsedAtTheSameTimeOrIsTheSame(SingleButtonInput otherInput)
    {
        return true;
    }
}
