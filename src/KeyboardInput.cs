/*
 * Maps one KeyCode to a SingleButtonInput. Equality compares key names, and the description is the
 * KeyCode name. When DemoMode input simulation is enabled, presses may also be simulated. This
 * happens only after 20 seconds of real time without a real press of this key.
 */
using UnityEngine;
using System;
public class KeyboardInput :  SingleButtonInput
{
	private KeyCode keyCode;
    private float timeOfCreation;

    public KeyboardInput(KeyCode code)
	{
        timeOfCreation = Time.unscaledTime;
		this.keyCode=code;	
	}

	public float TimeOfCreation()
	{
		return timeOfCreation;
	}

    public bool ControllerIsCurrentlyConnectedForInGameVisualizationPurposes()
    {
        return true;
    }

 
	/// <summary>
	/// Starts 20 seconds in the past, so simulation is allowed from the start. Every real press
	/// resets it.
	/// </summary>
	float timeOfLastHumanInput = -minimumTimeBetweenHumanToSimulatedInput;
	const float minimumTimeBetweenHumanToSimulatedInput = 20;
	bool SingleButtonInput.GetAndResetWasPressedThisFrame()
	{
		if (DemoMode.InputSimulationEnabled())
		{
			if (Input.GetKeyDown(keyCode))
			{
				timeOfLastHumanInput = Time.realtimeSinceStartup;
				return true;
			}
			else if (Time.realtimeSinceStartup - minimumTimeBetweenHumanToSimulatedInput > timeOfLastHumanInput)
			{
				return DemoMode.ShouldSimulateInput();
			}
			return false;
		}
		else if (Input.GetKeyDown(keyCode))
		{
			timeOfLastHumanInput = Time.realtimeSinceStartup;
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Ignores demo simulation and reports real key-downs only.
	/// </summary>
	public bool wasPressedForRestartCounter()
	{
		return Input.GetKeyDown(keyCode);
	}

	string SingleButtonInput.getDescription()
	{
		return keyCode.ToString();
	}
	
	bool SingleButtonInput.equalInput(SingleButtonInput otherInput)
	{
		if (otherInput is KeyboardInput)
		{
			KeyboardInput keyboardInput = (KeyboardInput)otherInput;
			
			return keyboardInput.keyCode.ToString().Equals(keyCode.ToString());
		}
		return false;
	}

    public bool seriouslyDudeIsSomeonePushingYouRightNow()
	{
		return Input.GetKey(keyCode);
	}

    public bool CanBeUsedAtTheSameTimeOrIsTheSame(SingleButtonInput otherInput)
    {
        return true;
    }
}
