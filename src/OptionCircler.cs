/*
 * A spinner menu item that cycles through localized options with left and right buttons or arrow
 * keys, shows the chosen entry and reports each change to a DataController. currentSelectionIndex
 * holds the chosen position and currentSelection holds its Localize entry; the two are always
 * updated together. CustomStart runs once: it reads the initial selection from the data
 * controller, shows it and subscribes to language changes. Focus changes are forwarded to both
 * buttons and can trigger a focus sound.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class OptionCircler : MenuItemInterface
{

    private bool isActive = true;
    public FocusGuardianNormal focusGuardian;
    public OptionCirclerButon buttonLeft;
    public OptionCirclerButon buttonRight;
    public bool isLanguageSelectionSpinner = false;
    public DynamicText descriptiveText;
    public ChangeFontSizeBasedOnLanguage descriptiveTextFontSizeChanger;
    public Localize descriptiveTextLocalization;
    public DynamicText choiceText;
    public Localize currentSelection;
    /// <summary>
    /// Position in optionLocalizations. It is kept in step with currentSelection.
    /// </summary>
    int currentSelectionIndex;
    [Header("")]
    public Font descriptiveTextFont;
    public float descriptiveTextFontSize;
    [Space]
    public Font choiceTextFont;
    public float choiceTextFontSize;
    [Space]
    public bool useItalicForNonstandardFonts;
    public bool useBoldForNonstandardFonts;
    [Space]
    public List<Localize> optionLocalizations = new List<Localize>();
    public DataController dataController;
    /// <summary>
    /// Optional. When set, its SaveData runs before every button-driven change.
    /// </summary>
    public SavingDataController savingDataController;
    /// <summary>
    /// Index 0 counts as the standard option. Any other index gets
    /// highlightNonStandardSelectionColor while this flag is on.
    /// </summary>
    public bool highlightNonStandardSelection = true;
    public static readonly Color32 highlightNonStandardSelectionColor = new Color32(35, 127, 154, 255);
    /// <summary>
    /// Number of Updates that must pass after focus is lost before regaining focus plays a sound.
    /// The counter starts at this value, so the first focus can play a sound.
    /// </summary>
    const int updatesBetweenFocusLostAndFocusGainedAudioEvent = 1;
    int updatesSinceLastFocusLost = updatesBetweenFocusLostAndFocusGainedAudioEvent;
    bool customStartAlreadyExecuted;
    public int CurrentSelectionIndex => currentSelectionIndex;

    /// <summary>
    /// Runs in the editor when values change. Fonts and sizes are applied only when a font, a
    /// positive size and the target text are all set.
    /// </summary>
    void OnValidate()
    {
        if(descriptiveTextFont != null && descriptiveTextFontSize > 0 && descriptiveText != null)
        {
            descriptiveText.font = FontHelper.GetFontForCurrentLanguage(
                descriptiveTextFont, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
            descriptiveText.size = descriptiveTextFontSize;
        }
        if(choiceTextFont != null && choiceTextFontSize > 0 && choiceText != null)
        {
            choiceText.font = FontHelper.GetFontForCurrentLanguage(
                choiceTextFont, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
            choiceText.size = choiceTextFontSize;
        }
    }

    public override void OnHover(bool isOver)
    {
        if (isOver)
        {
            focusGuardian.hoverStartOnMenuItem_Call(this);
        }
        else
        {
            focusGuardian.hoverEndOnMenuItem_Call(this);
        }
    }
    public override void getFocus(bool duringPreperation)
    {
        // The sound plays only on the change from unfocused to focused. The buttons are refocused
        // on every call.
        if(!hasFocus)
        {
            NotifyAudioManagerOfFocusGain();
        }
        buttonLeft.getFocus();
        buttonRight.getFocus();
        hasFocus = true;
    }

    public override void looseFocus()
    {
        buttonLeft.looseFocus();
        buttonRight.looseFocus();
        hasFocus = false;
        // Restarts the count that NotifyAudioManagerOfFocusGain checks.
        updatesSinceLastFocusLost = 0;
    }

    public override void CustomStart()
    {
        // This guard lets CustomStart be called more than once while the event subscription and
        // layout happen only once.
        if(!customStartAlreadyExecuted)
        {
            LocalizationManager.OnLocalizeEvent += CustomLocalization;
            // The data controller is started before its initial selection is read.
            dataController.CustomStart();
            buttonLeft.CustomStart();
            buttonRight.CustomStart();
            currentSelectionIndex = dataController.getInitialSelection();
            currentSelection = optionLocalizations[currentSelectionIndex];
            // Only the text is shown here. Neither reactToSelection nor the highlight colour is
            // applied for the initial selection.
            DisplaySelection();

            //eliminate black borders in corners at 845 aspect ratio:
            const float ratioTripleTexturePixelPerfectScaling = 250f;
            // Example: 1920 by 1080 gives 1920/1080*250, about 444.4, so this item moves to x ≈
            // 222.2 and the descriptive text to x ≈ -222.2.
            float hWidth = (float)ScreenSimulator.GetScreenWidth() / (float)ScreenSimulator.GetScreenHeight()
                * ratioTripleTexturePixelPerfectScaling;
            transform.localPosition = new Vector3(hWidth / 2.0f, transform.localPosition.y, transform.localPosition.z);
            descriptiveText.transform.localPosition = new Vector3(-hWidth / 2.0f, descriptiveText.transform.localPosition.y, descriptiveText.transform.localPosition.z);

            customStartAlreadyExecuted = true;
        }
    }

    /// <summary>
    /// Handler for LocalizationManager.OnLocalizeEvent. It translates both texts again from their
    /// terms and reapplies the fonts for the current language.
    /// </summary>
    public void CustomLocalization()
    {
        var localizedDescriptiveText = LocalizationManager.GetTermTranslation(descriptiveTextLocalization.Term);
        if (descriptiveTextFontSizeChanger != null)
        {
            descriptiveTextFontSizeChanger.UpdateFromScript();
        }
        descriptiveText.SetText(localizedDescriptiveText);
        choiceText.SetText(LocalizationManager.GetTermTranslation(currentSelection.Term));
        descriptiveText.font = FontHelper.GetFontForCurrentLanguage(
            descriptiveTextFont, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
        choiceText.font = FontHelper.GetFontForCurrentLanguage(
            choiceTextFont, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
    }

    public override bool IsActive
    {
        get { return isActive; }
    }

    public void ButtonPressed(bool isLeftButton)
    {
        // Input is ignored while the focus guardian is not activated.
        if (focusGuardian.activated)
        {
            if(savingDataController != null)
            {
                // Saving happens before the selection moves, so the saving controller sees the
                // state from before the switch.
                savingDataController.SaveData();
            }
            if (isLeftButton)
            {
                buttonLeft.Activated();
                selectPreviousOption();
            }
            else
            {
                buttonRight.Activated();
               SelectNextOption();
            }
            UpdateSelection();
            AudioManager.Instance.SpinnerButtonActivated(gameObject);
        }
    }

    public bool SelectedOptionIsNotStandard()
    {
        return currentSelectionIndex != 0;
    }
    /// <summary>
    /// The order is: show the text, inform the data controller, recolour, then refresh choiceText.
    /// </summary>
    void UpdateSelection()
    {
        if(!isLanguageSelectionSpinner)
        {
            DisplaySelection();
        }

        // IndexOf returns the first match. This equals currentSelectionIndex only if each Localize
        // appears once in the list.
        dataController.reactToSelection(currentSelection, optionLocalizations.IndexOf(currentSelection));

        if(highlightNonStandardSelection)
        {
            if (currentSelectionIndex != 0)
            {
                choiceText.color = highlightNonStandardSelectionColor;
            }
            else
            {
                choiceText.color = Color.white;
            }
        }
        choiceText.Update();
    }

    void Update()
    {
        updatesSinceLastFocusLost++;
    }

    /// <summary>
    /// Wraps around. With 3 options, index 2 moves to 0.
    /// </summary>
    void SelectNextOption()
    {
        currentSelectionIndex++;
        if (currentSelectionIndex >= optionLocalizations.Count)
        {
            currentSelectionIndex = 0;
        }
        currentSelection = optionLocalizations[currentSelectionIndex];
    }

    /// <summary>
    /// Wraps around. From 0 it moves to the last option, for example 2 with 3 options.
    /// </summary>
    void selectPreviousOption()
    {
        currentSelectionIndex--;
        if (currentSelectionIndex < 0)
        {
            currentSelectionIndex = optionLocalizations.Count - 1;
        }
        currentSelection = optionLocalizations[currentSelectionIndex];
    }

    /// <summary>
    /// The preset controllers use this to set their sub-spinners. An index at or past the end falls
    /// back to 0. Unlike ButtonPressed, it calls no SaveData and plays no button animation or
    /// sound.
    /// </summary>
    public void selectOptionByIndex(int index)
    {
        if(optionLocalizations.Count > index)
        {
            currentSelectionIndex = index;
        }
        else
        {
            currentSelectionIndex = 0;
        }
        currentSelection = optionLocalizations[currentSelectionIndex];
        UpdateSelection();
    }

    void DisplaySelection()
    {
        choiceText.SetText(LocalizationManager.GetTermTranslation(currentSelection.Term));
    }

    /// <summary>
    /// Right arrow selects the next option and left arrow the previous one. Other keys do nothing.
    /// </summary>
    public override void handleKeyCodeInput(KeyCode key)
    {
        switch (key)
        {
            case KeyCode.RightArrow:
                ButtonPressed(false);
                break;
            case KeyCode.LeftArrow:
                ButtonPressed(true);
                break;
        }
    }

    void NotifyAudioManagerOfFocusGain()
    {
        // The sound plays only when the guardian's menu animation is done, the guardian is
        // activated and at least one Update has run since focus was last lost. Losing and
        // regaining focus within the same frame therefore stays silent.
        if ((focusGuardian.animationController.animationState == MenuAnimationControllerUniversal.AnimationState.done)
            && focusGuardian.activated
            && updatesBetweenFocusLostAndFocusGainedAudioEvent <= updatesSinceLastFocusLost)
        {
            AudioManager.Instance.ButtonGainingFocus(this);
        }
    }
}
