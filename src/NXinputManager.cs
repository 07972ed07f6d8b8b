/*
 * A component that CustomStart registers as the static instance returned by GetInstance. It
 * deactivates its own GameObject unless PlatformHelper reports the live NX platform. The menu
 * queries return false or a zero vector. Two lookups sort Rewired action IDs: one for in-game
 * player input, one for calling up the controller applet in player select.
 */
using UnityEngine;

public class NXinputManager : MonoBehaviour {
    private static NXinputManager instance = null;

    private float lastTimeNoNeedToReconnectControllersAutomatically;
    private float waitXsecondsLongerAfterOperationModeChangeToReconnectControllers = 5f;
    private float waitXsecondsInDockedModeUntilReconnectingControllers = 5f;

    private void Update()
    {
        this.ShowControllerAppletIfNoControlsForTooLong();
    }

    private void ShowControllerAppletIfNoControlsForTooLong()
    {
       
    }

    private const int numberOfControllers = 9;

    public static NXinputManager GetInstance()
    {
        return instance;
    }
    public static bool Initialized()
    {
        return instance != null;
    }

    public void CustomStart()
    {
        // Assigned before the platform check, so Initialized reports true even when the object is
        // then deactivated.
        instance = this;
        this.lastTimeNoNeedToReconnectControllersAutomatically = Time.unscaledTime;
        if (PlatformHelper.IsLiveNXPlatform())
        {
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void callControllerApplet()
    {
    }
    
    public bool MenuAcceptanceButtonDown()
    {
        return false;
    }

    public bool MenuBackButtonDown()
    {
        bool anyBackButton=false;
        return anyBackButton;
    }

    public bool PauseMenuTriggerButtonDown()
    {
        return false;
    }

    public Vector2 GetCurrentMenuStickDirection()
    {
        Vector2 direction = Vector2.zero;
        
        return direction;
    }

    /// <summary>
    /// Every action except the two stick axes, Plus and Minus counts as in-game input. For example,
    /// Plus, which is used for pause, is refused.
    /// </summary>
    public bool ActionSuitableAsPlayerInputInGame(int actionID)
    {
        if (actionID == RewiredConsts.Action.AxisX)
            return false;
        if (actionID == RewiredConsts.Action.AxisY)
            return false;
        if (actionID == RewiredConsts.Action.Plus)//pause
            return false;
        //why I hide the controller applet
        if (actionID == RewiredConsts.Action.Minus)
            return false;
        return true;
    }

    internal bool ActionSuitableForSummoningControllerAppletInPlayerSelect(int actionId)
    {
        // Accepts only Plus and Minus, which are exactly the two button actions that
        // ActionSuitableAsPlayerInputInGame refuses.
        if (actionId == RewiredConsts.Action.Plus)//pause
            return true;

        //why I hide the controller applet
        if (actionId == RewiredConsts.Action.Minus)
        {
            return true;
        }
        return false;
    }
}
