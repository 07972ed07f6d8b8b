/*
 * Presents one Rewired action of one Rewired player as a SingleButtonInput. Each press or hold
 * query looks the player up through ReInput and returns false while that player has no joystick
 * assigned. Both press queries share the same GetButtonDown state. The description and the action
 * symbol are both the action's descriptive name from the Rewired mapping. Equality needs the same
 * player ID and action ID. A last-seen timestamp for the player-select screen is stored here as
 * the current unscaled time plus an offset.
 */
using UnityEngine;
using Rewired;

public class NXbuttonInput : SingleButtonInput
{
    private int rewiredPlayerID;
    private int rewiredConstantActionID;

    private string originalLEDSymbol;
    private string originalPadSymbol;
    private bool isHandheldButton;
    private float timeOfCreation;

    //to let preview screen know that pad is connected
    //second timer & constant are for player select screen, to keep pads in list for a constant time after they've been last seen
    private float timeOfPadLastSeenConnectedInPlayerSelectScreen = 0;
    private const float timeToWaitUntilRemovalInPlayerSelectScreen=8;

    public NXbuttonInput(int rewiredPlayerID, int rewiredConstantActionID)
    {
        this.rewiredPlayerID = rewiredPlayerID;
        this.rewiredConstantActionID = rewiredConstantActionID;
        this.timeOfCreation = Time.unscaledTime;
    }
    public int GetRewiredPlayerID()
    {
        return rewiredPlayerID;
    }

	public float TimeOfCreation()
	{
		return timeOfCreation;
	}

    public bool GetAndResetWasPressedThisFrame()
    {
        return wasActionButtonPressed();
    }

    public bool wasPressedForRestartCounter()
    {
        return wasActionButtonPressed();
    }

    /// <summary>
    /// Serves both press queries. Because joystickCount is checked first, a player with no joystick
    /// assigned reports no press, whatever else is mapped to the action.
    /// </summary>
    private bool wasActionButtonPressed()
    {
        Player thisPlayer = ReInput.players.GetPlayer(rewiredPlayerID);

        if (thisPlayer.controllers.joystickCount > 0)
        {
            return thisPlayer.GetButtonDown(rewiredConstantActionID);
        }
        else
        {
            return false;
        }
    }

    public string getDescription()
    {
        // Looks the action up by ID in the Rewired mapping on every call.
        return Rewired.ReInput.mapping.GetAction(rewiredConstantActionID).descriptiveName;
    }

    public string getActionSymbol()
    {
        return Rewired.ReInput.mapping.GetAction(rewiredConstantActionID).descriptiveName;
    }

    public string getPadSymbol()
    {
        return originalPadSymbol;
    }

    public string getLEDSymbol()
    {
        return originalLEDSymbol;
    }

	public bool IsHandheldButton()
	{
		return this.isHandheldButton;
	}

    public bool equalInput(SingleButtonInput otherInput)
    {
        if (otherInput is NXbuttonInput)
        {
            NXbuttonInput buttonInput = (NXbuttonInput)otherInput;

            return (buttonInput.rewiredPlayerID.Equals(rewiredPlayerID) && buttonInput.rewiredConstantActionID.Equals(rewiredConstantActionID));
        }
        return false;
    }

    /// <summary>
    /// Uses the same joystick guard as the press queries, but with GetButton, so it stays true for
    /// as long as the action is held.
    /// </summary>
    public bool seriouslyDudeIsSomeonePushingYouRightNow()
    {
        Player thisPlayer = ReInput.players.GetPlayer(rewiredPlayerID);

        if (thisPlayer.controllers.joystickCount > 0)
        {
            return thisPlayer.GetButton(rewiredConstantActionID);
        }
        return false;
    }

    public bool NXpadHasBeenDisconnectedLongEnoughToRemove()
    {
        return false;
    }

    public bool IsCurrentlyConnected()
    {
        return true;
    }

    /// <summary>
    /// Follows IsCurrentlyConnected, which returns true here.
    /// </summary>
    public bool ControllerIsCurrentlyConnectedForInGameVisualizationPurposes()
    {
        return IsCurrentlyConnected();
    }

    /// <summary>
    /// Stores the current unscaled time plus the argument. For example, at 30 s an argument of 8
    /// stores 38.
    /// </summary>
    internal void ResetLastSeenConnectedTimer(float addThisToCurrentTime)
    {
        this.timeOfPadLastSeenConnectedInPlayerSelectScreen = Time.unscaledTime+addThisToCurrentTime;
    }

    public float TimeOfPadLastSeenConnectedInPlayerSelectScreen()
    {
        return this.timeOfPadLastSeenConnectedInPlayerSelectScreen;
    }

    public bool InputSuitableForSummoningControllerAppletInPlayerSelect()
    {
        // Needs NXinputManager.CustomStart to have run, because before that GetInstance returns
        // null. The manager accepts only the Plus and Minus actions.
        return NXinputManager.GetInstance().ActionSuitableForSummoningControllerAppletInPlayerSelect(this.rewiredConstantActionID);
    }

    public bool CanBeUsedAtTheSameTimeOrIsTheSame(SingleButtonInput otherInput)
    {
        // The check runs on the other input's equalInput, so that input's type decides equality.
        // Any input equal to this one is accepted as usable alongside it.
        if (otherInput.equalInput(this))
        {
            return true;
        }
        if (otherInput is NXbuttonInput)
        {
            NXbuttonInput otherButtonInput = (NXbuttonInput)otherInput;
            bool samePlayer = otherButtonInput.rewiredPlayerID == this.rewiredPlayerID;

            bool oppositeDpadDirectionsExcludeEachOther = false;
            if (samePlayer && oppositeDpadDirectionsExcludeEachOther)
            {
                if (this.rewiredConstantActionID == RewiredConsts.Action.DpadLeft
                && otherButtonInput.rewiredConstantActionID == RewiredConsts.Action.DpadRight)
                {
                    return false;
                }
                if (this.rewiredConstantActionID == RewiredConsts.Action.DpadRight
                && otherButtonInput.rewiredConstantActionID == RewiredConsts.Action.DpadLeft)
                {
                    return false;
                }

                if (this.rewiredConstantActionID == RewiredConsts.Action.DpadUp
                && otherButtonInput.rewiredConstantActionID == RewiredConsts.Action.DpadDown)
                {
                    return false;
                }
                if (this.rewiredConstantActionID == RewiredConsts.Action.DpadDown
                && otherButtonInput.rewiredConstantActionID == RewiredConsts.Action.DpadUp)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
