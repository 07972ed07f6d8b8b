/*
 * Manages the hint text on the player-selection screen. initialize registers every TextCircler in
 * one list and sets the panel's x position. prepareForShow hides them all, shows the single hint
 * that fits the situation and remembers it in currentTextCircler. Each of the three countdowns
 * pairs a label TextCircler with a DynamicText number; showing one hides the current hint and the
 * other two countdowns. HideAllCountdownsAndShowNormalMessages brings the hint back.
 * prepareForShow must run before any countdown or restore call, because those calls use
 * currentTextCircler.
 */
using System.Collections.Generic;

using UnityEngine;



public class PlayerSelectInfoText : MonoBehaviour
{
    public float normalScreenHeight = 500f;
    public TextCircler versusDesktop;
    public TextCircler versusMobile;
    public TextCircler versusNX;
    public TextCircler versusNXdocked;

    public TextCircler teamDesktop;
    public TextCircler teamMobile;
    public TextCircler teamNX;
    public TextCircler teamNXdocked;

    public TextCircler remapDesktop;
    public TextCircler remapMobile;
    public TextCircler remapNX;

    /// <summary>
    /// Every TextCircler the screen can show, so prepareForShow can hide them all at once; it is
    /// filled by initialize.
    /// </summary>
    List<TextCircler> textCirclers = new List<TextCircler>();

    public TextCircler countdownPlayerRemoveText;
    public DynamicText countdownPlayerRemove;

    public TextCircler countdownInputsRemapRemoveText;
    public DynamicText countdownInputsRemapRemove;

    public TextCircler countdownControllersReconnectText;
    public DynamicText countdownControllersReconnect;

    /// <summary>
    /// The hint chosen by the last prepareForShow; countdowns hide it, and
    /// HideAllCountdownsAndShowNormalMessages shows it again.
    /// </summary>
    TextCircler currentTextCircler;



    public void initialize(float overlayZoom, float xPosition)
    {
        textCirclers.Add(versusDesktop);
        textCirclers.Add(versusMobile);
        textCirclers.Add(versusNX);
        textCirclers.Add(versusNXdocked);

        textCirclers.Add(teamDesktop);
        textCirclers.Add(teamMobile);
        textCirclers.Add(teamNX);
        textCirclers.Add(teamNXdocked);

        textCirclers.Add(remapDesktop);
        textCirclers.Add(remapMobile);
        textCirclers.Add(remapNX);

        // Countdown labels are registered too, so prepareForShow also hides any countdown left
        // showing from before.
        textCirclers.Add(countdownPlayerRemoveText);
        textCirclers.Add(countdownControllersReconnectText);
        textCirclers.Add(countdownInputsRemapRemoveText);

        this.transform.localPosition = new Vector3(xPosition, this.transform.localPosition.y, this.transform.localPosition.z);
    }

    public void prepareForShow()
    {
        // The countdown numbers are DynamicTexts outside textCirclers, so they have to be turned
        // off here separately.
        countdownPlayerRemove.gameObject.SetActive(false);
        countdownInputsRemapRemove.gameObject.SetActive(false);
        countdownControllersReconnect.gameObject.SetActive(false);

        foreach (TextCircler textCircler in textCirclers)
        {
            textCircler.Hide();
        }

        // The hint is chosen in two steps. The first is the situation: remapping called from the
        // in-game menu, a competitive team mode, or otherwise versus. The second is the platform:
        // touch mobile, editor or live NX, or else desktop. For example, a team mode on NX in
        // docked mode shows teamNXdocked.
        if (MainMenuController.PlayerSelectRemapButtonsCalledFromInGameMenu())
        {
            // Touch mobile is checked before NX, so a platform that passes both checks gets the
            // mobile hint.
            if (PlatformHelper.IsMobilePlattformWithTouchSupport())
            {
                currentTextCircler = remapMobile;
                currentTextCircler.Show(false);
            }
            else if (PlatformHelper.IsEditorOrLiveNXPlatform())
            {
                // The remap hints have no docked variant, so NX shows remapNX whether docked or
                // not.
                currentTextCircler = remapNX;
                currentTextCircler.Show(false);
            }
            else
            {
                currentTextCircler = remapDesktop;
                currentTextCircler.Show(false);
            }
        }
        else
        {
            if (GlobalData.CurrentModeIsCompetitiveTeamMode()) // wichtig
            {
                if (PlatformHelper.IsMobilePlattformWithTouchSupport())
                {
                    currentTextCircler = teamMobile;
                    currentTextCircler.Show(false);
                }
                else if (PlatformHelper.IsEditorOrLiveNXPlatform())
                {
                    // In the team and versus branches, NX picks between a docked and an undocked
                    // hint.
                    if (NXhelper.GetInstance().IsInNXdockedMode())
                    {
                        currentTextCircler = teamNXdocked;
                        currentTextCircler.Show(false);
                    }
                    else
                    {
                        currentTextCircler = teamNX;
                        currentTextCircler.Show(false);
                    }
                }
                else
                {
                    currentTextCircler = teamDesktop;
                    currentTextCircler.Show(false);
                }
            }
            else
            {
                if (PlatformHelper.IsMobilePlattformWithTouchSupport())
                {
                    currentTextCircler = versusMobile;
                    currentTextCircler.Show(false);
                }
                else if (PlatformHelper.IsEditorOrLiveNXPlatform())
                {
                    if (NXhelper.GetInstance().IsInNXdockedMode())
                    {
                        currentTextCircler = versusNXdocked;
                        currentTextCircler.Show(false);
                    }
                    else
                    {
                        currentTextCircler = versusNX;
                        currentTextCircler.Show(false);
                    }
                }
                else
                {
                    currentTextCircler = versusDesktop;
                    currentTextCircler.Show(false);
                }
            }
        }
    }

    public void ShowPlayerRemoveCountdown(int countdownValue)
    {
        // The current hint and the other two countdowns are hidden first, so only this label and
        // its number are visible. countdownValue is shown as plain text, so 3 shows "3".
        currentTextCircler.Hide();
        HideAllCountdownsButThisOne(countdownPlayerRemoveText);
        countdownPlayerRemoveText.Show(false);
        countdownPlayerRemove.SetText(countdownValue.ToString());
        countdownPlayerRemove.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the label and the number but leaves the hint hidden;
    /// HideAllCountdownsAndShowNormalMessages brings the hint back.
    /// </summary>
    public void HidePlayerRemoveCountdown()
    {
        countdownPlayerRemoveText.Hide();
        countdownPlayerRemove.gameObject.SetActive(false);
    }

    public void ShowInputsRemoveCountdown(int countdownValue)
    {
        // Follows the same order as the player-remove countdown, here for the inputs-remap
        // countdown.
        currentTextCircler.Hide();
        HideAllCountdownsButThisOne(countdownInputsRemapRemoveText);
        countdownInputsRemapRemoveText.Show(false);
        countdownInputsRemapRemove.SetText(countdownValue.ToString());
        countdownInputsRemapRemove.gameObject.SetActive(true);
    }

    public void HideInputsRemoveCountdown()
    {
        countdownInputsRemapRemoveText.Hide();
        countdownInputsRemapRemove.gameObject.SetActive(false);
    }
    public void ShowControllersReconnectCountdown(int countdownValue)
    {
        // Follows the same order as the player-remove countdown, here for the
        // controllers-reconnect countdown.
        currentTextCircler.Hide();
        HideAllCountdownsButThisOne(countdownControllersReconnectText);
        countdownControllersReconnectText.Show(false);
        countdownControllersReconnect.SetText(countdownValue.ToString());
        countdownControllersReconnect.gameObject.SetActive(true);
    }

    public void HideControllersReconnectCountdown()
    {
        countdownControllersReconnectText.Hide();
        countdownControllersReconnect.gameObject.SetActive(false);

    }

    public void HideAllCountdownsAndShowNormalMessages()
    {
        HideControllersReconnectCountdown();
        HidePlayerRemoveCountdown();
        HideInputsRemoveCountdown();

        // Show is called on the hint only when its IsInUse returns false.
        if (!currentTextCircler.IsInUse())
        {
            currentTextCircler.Show(false);
        }
    }


    /// <summary>
    /// Hides the two countdowns other than the given label. An argument that is none of the three
    /// countdown labels hides nothing.
    /// </summary>
    public void HideAllCountdownsButThisOne(TextCircler allButThisOne)
    {
        if (allButThisOne == countdownControllersReconnectText)
        {
            HidePlayerRemoveCountdown();
            HideInputsRemoveCountdown();
        }
        else if (allButThisOne == countdownPlayerRemoveText)
        {
            HideControllersReconnectCountdown();
            HideInputsRemoveCountdown();
        }
        else if (allButThisOne == countdownInputsRemapRemoveText)
        {
            HideControllersReconnectCountdown();
            HidePlayerRemoveCountdown();
        }
    }
}
