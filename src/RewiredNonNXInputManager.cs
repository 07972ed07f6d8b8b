using UnityEngine;
using Rewired;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class RewiredNonNXinputManager : MonoBehaviour
{

    private static RewiredNonNXinputManager instance = null;
    public static RewiredNonNXinputManager GetInstance()
    {
        return instance;
    }
    public static bool Initialized()
    {
        return instance != null;
    }

    public void CustomStart()
    {
        instance = this;
        if (PlatformHelper.IsLiveNXPlatform())
        {
            this.gameObject.SetActive(false);
        }
    }

    public Vector2 GetCurrentMenuStickDirection()
    {
        Vector2 direction = Vector2.zero;
        //all players are really useful, any number of players is accepted
        if (ReInput.players.allPlayerCount>0)
        {      
            for (int i=0;i<ReInput.players.AllPlayers.Count;i++)
            {
                    Player player=ReInput.players.AllPlayers[i];
                   for (int j = 0; j < player.controllers.joystickCount; ++j)
                   {
                       float x = player.GetAxis(RewiredConsts.Action.AxisX);
                       float y = player.GetAxis(RewiredConsts.Action.AxisY);
                       if (Mathf.Abs(direction.x) < Mathf.Abs(x))
                       {
                           direction.x = x;
                       }
                       if (Mathf.Abs(direction.y)<Mathf.Abs(y))
                       {
                           direction.y = y;
                       }
                   }
            }
        }


        return direction;
    }

    public bool MenuAcceptanceButtonDown()
    {
        //all players are really useful, any number of players is accepted
        if (ReInput.players.allPlayerCount > 0)
        {
            for (int i = 0; i < ReInput.players.AllPlayers.Count; i++)
            {
                Player player = ReInput.players.AllPlayers[i];
                for (int j = 0; j < player.controllers.joystickCount; ++j)
                {
                    if (player.GetButtonDown(RewiredConsts.Action.Desktop_Menu_Accept))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool MenuBackButtonDown()
    {
        //all players are really useful, any number of players is accepted
        if (ReInput.players.allPlayerCount > 0)
        {
            for (int i = 0; i < ReInput.players.AllPlayers.Count; i++)
            {
                Player player = ReInput.players.AllPlayers[i];
                for (int j = 0; j < player.controllers.joystickCount; ++j)
                {
                    if (player.GetButtonDown(RewiredConsts.Action.Desktop_Menu_Back))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool MenuPauseButtonDown()
    {
        //all players are really useful, any number of players is accepted
        if (ReInput.players.allPlayerCount > 0)
        {
            for (int i = 0; i < ReInput.players.AllPlayers.Count; i++)
            {
                Player player = ReInput.players.AllPlayers[i];
                for (int j = 0; j < player.controllers.joystickCount; ++j)
                {
                    if (player.GetButtonDown(RewiredConsts.Action.Desktop_Menu_Pause))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool MenuPauseButtonPressed_ThisFrame()
    {
        
        //all players are really useful, any number of players is accepted
        if (ReInput.players.allPlayerCount > 0)
        {
            for (int i = 0; i < ReInput.players.AllPlayers.Count; i++)
            {
                Player player = ReInput.players.AllPlayers[i];
                for (int j = 0; j < player.controllers.joystickCount; ++j)
                {
                    if (player.GetButtonDown(RewiredConsts.Action.Desktop_Menu_Pause))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
