/*
 * Acts as a SingleButtonInput that never reports a press or hold and has an empty description. It
 * counts as equal to any other DummyInput and accepts every input as usable alongside it.
 */
using UnityEngine;

public class DummyInput : SingleButtonInput {

    private float timeOfCreation;
    public DummyInput()
    {
        this.timeOfCreation = Time.unscaledTime;
    }

    public bool CanBeUsedAtTheSameTimeOrIsTheSame(SingleButtonInput otherInput)
    {
        return true;
    }

    public bool ControllerIsCurrentlyConnectedForInGameVisualizationPurposes()
    {
        // Only in the editor, holding D makes this report disconnected. Otherwise it always
        // reports connected.
        if (Application.isEditor && Input.GetKey(KeyCode.D))
        {
            return false;
        }
        return true;
    }

	public bool equalInput(SingleButtonInput otherInput)
    {
        if (otherInput is DummyInput)
            return true;
        return false;
    }
	
	public string getDescription()
	{
		return string.Empty;
	}
	
    public bool seriouslyDudeIsSomeonePushingYouRightNow()
	{
		return false;
	}

	public float TimeOfCreation()
	{
		return timeOfCreation;
	}
    public bool GetAndResetWasPressedThisFrame()
	{
		return false;
	}
	public bool wasPressedForRestartCounter()
	{
		return false;
	}
}
