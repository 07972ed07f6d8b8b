/*
 * Pauses the game through GlobalData.pauseGame and activates pauseMenu when the chosen trigger
 * event arrives while the component is enabled.
 */
using UnityEngine;

public class tempResetButton : MonoBehaviour
{
    public GameObject touchControls;
    public GameObject pauseMenu;
    public bool pressed;

    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
    }

    // Which event will open the pause menu.
    public Trigger trigger = Trigger.OnPress;


    void OnPress(bool isPressed)
    {
        // && binds tighter than ||, so this fires on press-down for OnPress and on release for
        // OnRelease.
        if (enabled && (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease))
        {
            this.openPauseMenu();
        }
    }



    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
        {
            this.openPauseMenu();
        }
    }

    void openPauseMenu()
    {
        GlobalData.pauseGame();
        this.pauseMenu.SetActive(true);
    }
}
