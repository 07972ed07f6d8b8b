/*
 * A menu button that passes presses and clicks on to its focus guardian, shows localized label
 * text, and slides along X when it gains or loses focus. getFocus and looseFocus set a four-state
 * animation that Update advances each frame over totalFocusAnimationTime. When spreader objects
 * are assigned, they move apart instead of the button. Dummy buttons forward input to dummyFor,
 * and focus and activation changes repeat down buttonsThatMimicThisOne. Update also watches the
 * remove-ads purchase and reacts to it once, either by swapping the label or by notifying the
 * focus guardian.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonNormal : MenuItemInterface
{
    public bool isDummyButton = false;
    /// <summary>
    /// Runs in the editor when inspector values change, so the label preview gets the chosen font
    /// and size. It is skipped unless a font is set, the size is positive and a label is assigned.
    /// </summary>
    private void OnValidate()
    {
        if (font != null && fontSize > 0 && dynamicLabel != null)
        {
            dynamicLabel.font = FontHelper.GetFontForCurrentLanguage(font, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
            dynamicLabel.size = fontSize;
        }
    }


    /// <summary>
    /// Length of one focus transition, in the same units that GlobalData.getRealTimePassed adds up
    /// each frame.
    /// </summary>
    private const float totalFocusAnimationTime = 0.1f;
    public float focusAnimationTimePassed = 0;

    public float moveInXdirectionWhenHighlighted = 0;
    public float spreadInXDirectionWhenHighlighted = 0;
    public GameObject leftSpreader;
    public GameObject rightSpreader;
    public enum FocusAnimationState
    {
        infocus = 0,
        gainingFocus = 1,
        loosingFocus = 2,
        outOfFocus = 3
    }
    /// <summary>
    /// Only gainingFocus and loosingFocus are animated; infocus and outOfFocus are resting states
    /// that Update leaves alone.
    /// </summary>
    public FocusAnimationState focusAnimationState = FocusAnimationState.outOfFocus;
    /// <summary>
    /// Captured by initialize; the highlighted positions are the rest positions shifted by the X
    /// offsets above.
    /// </summary>
    private Vector3 localPositionStandard;
    private Vector3 localPositionHighlighted;
    private Vector3 leftSpreadLocalPositionStandard;
    private Vector3 leftSpreadLocalPositionHighlighted;
    private Vector3 rightSpreadLocalPositionStandard;
    private Vector3 rightSpreadLocalPositionHighlighted;

    /// <summary>
    /// If either spreader is present, Update moves only the spreaders and never the button itself.
    /// </summary>
    bool leftSpreaderPresent = false;
    bool rightSpreaderPresent = false;
    private bool initialized = false;

    //localizationTerm is the text that appears on the menu item

    public I2.Loc.Localize localizationTerm;
    public I2.Loc.Localize localizationTermTutorialAlternative;
    public I2.Loc.Localize localizationTermAcceptButtonMapping;
    public I2.Loc.Localize localizationTermResetButtonMapping;
    public DynamicText dynamicLabel;
    public Font font;
    public float fontSize = 29;

    public I2.Loc.Localize ThankYouForAddFreeBuylocalizationTerm;
    public bool addStringForNXifNotRTLlanguage = false;
    public I2.Loc.Localize stringToAddForNXifNotRTLlanguage;
    public bool useItalicForNonstandardFonts = true;
    public bool useBoldForNonstandardFonts = false;

    public enum Trigger
    {
        OnClick = 0,
        OnPress = 1
    }

    public Trigger mouseTrigger = Trigger.OnPress;
    public bool isRemoveAdsButton = false;
    bool saidThankYouAfterAdsRemoved = false;

    public bool isRemoveAdsBetweenRoundsButton = false;

    public List<ButtonNormal> buttonsThatMimicThisOne = new List<ButtonNormal>();

    public ButtonNormal dummyFor = null;

    public FocusGuardianNormal FocusGuardian;

    public bool isBackButtonOnRemoveAdsiOSScreen = false;

    void OnMouseDown()
    {
        if (isRemoveAdsBetweenRoundsButton)
        {
            MainMenuController.Instance.ButtonPressed(gameObject);
        }
    }

    public void OnPress(bool isPressed)
    {
        // Input with touch IDs -2 and -3 is dropped here, before it is forwarded to dummyFor.
        if (UICamera.currentTouchID == -2 || UICamera.currentTouchID == -3) { return; }
        // A dummy forwards the press and then still runs its own trigger check below, so a dummy
        // needs both dummyFor and FocusGuardian assigned.
        if (isDummyButton)
            dummyFor.OnPress(isPressed);

        // Only the press-down edge counts; the release (isPressed false) never notifies the
        // guardian.
        if (enabled == true && isPressed == true)
        {
            if (mouseTrigger == Trigger.OnPress)
            {
                notifyFocusGuardian();
            }
        }
    }

    public void OnClick()
    {
        if (UICamera.currentTouchID == -2 || UICamera.currentTouchID == -3) { return; }
        if (isDummyButton)
            dummyFor.OnClick();

        if (enabled == true)
        {
            if (mouseTrigger == Trigger.OnClick)
            {
                notifyFocusGuardian();
            }
        }
    }

    public void notifyFocusGuardian()
    {
        FocusGuardian.OnPress(true, this);
    }

    public override void CustomStart()
    {
        initialize(false);
        // Subscribing after initialize makes the label refresh whenever the localization manager
        // raises its localize event, for example on a language change.
        I2.Loc.LocalizationManager.OnLocalizeEvent += CustomLocalization;
    }

    public void CustomLocalization()
    {
        if (localizationTerm != null)
        {
            // The appended-suffix path is used only for left-to-right languages; in it the
            // tutorial alternative term is never consulted.
            if (addStringForNXifNotRTLlanguage && !I2.Loc.LocalizationManager.IsRight2Left)
            {
                string textToSet = I2.Loc.LocalizationManager.GetTermTranslation(localizationTerm.Term);
                // When the remap screen was opened from the in-game menu, a mapping term replaces
                // the base text, and the accept term wins if both are set.
                if (localizationTermAcceptButtonMapping != null && MainMenuController.PlayerSelectRemapButtonsCalledFromInGameMenu())
                {
                        textToSet = I2.Loc.LocalizationManager.GetTermTranslation(localizationTermAcceptButtonMapping.Term);
                }
                else if (localizationTermResetButtonMapping != null && MainMenuController.PlayerSelectRemapButtonsCalledFromInGameMenu())
                {
                        textToSet = I2.Loc.LocalizationManager.GetTermTranslation(localizationTermResetButtonMapping.Term);
                }

                // The suffix is appended only on the editor or live NX platform, so elsewhere this
                // branch shows the base or mapping text alone.
                if (!I2.Loc.LocalizationManager.IsRight2Left && PlatformHelper.IsEditorOrLiveNXPlatform())
                {
                    textToSet += I2.Loc.LocalizationManager.GetTermTranslation(stringToAddForNXifNotRTLlanguage.Term);
                }

                dynamicLabel.SetText(textToSet);
                dynamicLabel.font = FontHelper.GetFontForCurrentLanguage(font, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
                dynamicLabel.Update();
            }
            else
            {
                if (GlobalData.GameModeIsTutorialMode() && localizationTermTutorialAlternative != null)
                {
                    dynamicLabel.SetText(I2.Loc.LocalizationManager.GetTermTranslation(localizationTermTutorialAlternative.Term));
                }
                else
                {
                    dynamicLabel.SetText(I2.Loc.LocalizationManager.GetTermTranslation(localizationTerm.Term));
                }
                dynamicLabel.font = FontHelper.GetFontForCurrentLanguage(font, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
                dynamicLabel.Update();
            }
        }
    }

    /// <summary>
    /// The current transform is taken as the rest pose, so a call made after the button has moved
    /// bakes that offset in. Example: rest x 100 with moveInXdirectionWhenHighlighted 20 gives
    /// highlighted x 120. Without forced, only the first call does anything.
    /// </summary>
    public void initialize(bool forced)
    {
        if (!initialized || forced)
        {
            localPositionStandard = transform.localPosition;
            localPositionHighlighted = localPositionStandard + new Vector3(moveInXdirectionWhenHighlighted, 0, 0);
            if (leftSpreader != null)
            {

                leftSpreaderPresent = true;
                leftSpreadLocalPositionStandard = leftSpreader.transform.localPosition;
                // The left spreader moves by a negative X offset and the right one by a positive
                // offset, so a spread of 10 pushes them 20 apart in total.
                leftSpreadLocalPositionHighlighted = leftSpreadLocalPositionStandard + new Vector3(-spreadInXDirectionWhenHighlighted, 0, 0);
            }
            if (rightSpreader != null)
            {
                rightSpreaderPresent = true;
                rightSpreadLocalPositionStandard = rightSpreader.transform.localPosition;
                rightSpreadLocalPositionHighlighted = rightSpreadLocalPositionStandard + new Vector3(spreadInXDirectionWhenHighlighted, 0, 0);
            }
            initialized = true;
        }
    }

    /// <summary>
    /// looseFocus resets this to 0 and each Update adds 1. The focus-gain sound needs at least 2,
    /// so focus that comes back within one frame of being lost makes no sound. The start value of 1
    /// reaches 2 after the first Update.
    /// </summary>
    private int updatesSinceLastFocusLost = 1;
    private const int updatesBetweenFocusLostAndFocusGainedAudioEvent = 2;
    private bool isActive = true;

    private void Update()
    {
        updatesSinceLastFocusLost++;

        // Runs once after the purchase is seen; the shared flag also marks the button for
        // DeactivateIfNoLongerUseful.
        if (isRemoveAdsButton)
        {
            if (!saidThankYouAfterAdsRemoved)
            {
                if (InAppPurchaseManager.GetInstance().GetRemoveAllAdsPurchased())
                {
                    if (ThankYouForAddFreeBuylocalizationTerm != null)
                    {
                        // The thank-you term replaces localizationTerm for good, so later language
                        // changes also show it.
                        localizationTerm = ThankYouForAddFreeBuylocalizationTerm;
                        CustomLocalization();
                    }
                    saidThankYouAfterAdsRemoved = true;
                }
            }
        }

        if (isBackButtonOnRemoveAdsiOSScreen)
        {
            if (!saidThankYouAfterAdsRemoved)
            {
                if (InAppPurchaseManager.GetInstance().GetRemoveAllAdsPurchased())
                {
                    // Acts as if the back button were pressed as soon as the purchase completes.
                    notifyFocusGuardian();
                    saidThankYouAfterAdsRemoved = true;
                }
            }
        }

        if (focusAnimationState != FocusAnimationState.infocus && focusAnimationState != FocusAnimationState.outOfFocus)
        {

            focusAnimationTimePassed += GlobalData.getRealTimePassed();
            // This can go above 1 on the last frame; Vector3.Lerp clamps t to 0..1, so the pose
            // lands exactly on its target. Example: 0.05 elapsed of 0.1 gives 0.5, which is
            // halfway.
            float lerpValue = focusAnimationTimePassed / totalFocusAnimationTime;
            if (focusAnimationState == FocusAnimationState.gainingFocus)
            {
                if (leftSpreaderPresent || rightSpreaderPresent)
                {
                    if (leftSpreaderPresent)
                    {
                        leftSpreader.transform.localPosition = Vector3.Lerp(leftSpreadLocalPositionStandard, leftSpreadLocalPositionHighlighted, lerpValue);
                    }
                    if (rightSpreaderPresent)
                    {
                        rightSpreader.transform.localPosition = Vector3.Lerp(rightSpreadLocalPositionStandard, rightSpreadLocalPositionHighlighted, lerpValue);
                    }
                }
                else
                {
                    transform.localPosition = Vector3.Lerp(localPositionStandard, localPositionHighlighted, lerpValue);
                }
                // The state only changes after the time passes strictly beyond the duration, which
                // guarantees one clamped frame at the end pose.
                if (focusAnimationTimePassed > totalFocusAnimationTime)
                {
                    focusAnimationState = FocusAnimationState.infocus;
                }
            }
            else if (focusAnimationState == FocusAnimationState.loosingFocus)
            {
                if (leftSpreaderPresent || rightSpreaderPresent)
                {
                    if (leftSpreaderPresent)
                    {
                        leftSpreader.transform.localPosition = Vector3.Lerp(leftSpreadLocalPositionHighlighted, leftSpreadLocalPositionStandard, lerpValue);
                    }
                    if (rightSpreaderPresent)
                    {
                        rightSpreader.transform.localPosition = Vector3.Lerp(rightSpreadLocalPositionHighlighted, rightSpreadLocalPositionStandard, lerpValue);
                    }
                }
                else
                {
                    transform.localPosition = Vector3.Lerp(localPositionHighlighted, localPositionStandard, lerpValue);
                }

                if (focusAnimationTimePassed > totalFocusAnimationTime)
                {
                    focusAnimationState = FocusAnimationState.outOfFocus;
                }
            }
        }
    }

    public override void OnHover(bool isOver)
    {
        if (isDummyButton)
            dummyFor.OnHover(isOver);

        // Initializing lazily here captures the rest positions even if a hover arrives before
        // CustomStart.
        initialize(false);

        if (isOver)
        {
            FocusGuardian.hoverStartOnMenuItem_Call(this);
        }
        else
        {
            FocusGuardian.hoverEndOnMenuItem_Call(this);
        }
    }

    public override void getFocus(bool duringPreperation)
    {
        if (focusAnimationState == FocusAnimationState.infocus)
        {
            //do nothing!
        }
        else if (focusAnimationState == FocusAnimationState.outOfFocus)
        {
            focusAnimationState = FocusAnimationState.gainingFocus;
            focusAnimationTimePassed = 0;

            // The focus sound is skipped for dummies and during preparation, but the animation
            // still starts.
            if (!isDummyButton)
            {
            if (!duringPreperation)
            {
                NotifyAudioManagerOfFocusGain();
            }
            }
        }
        else if (focusAnimationState == FocusAnimationState.gainingFocus)
        {
            //do nothing!
        }
        else if (focusAnimationState == FocusAnimationState.loosingFocus)
        {
            focusAnimationState = FocusAnimationState.gainingFocus;
            // Reversing mirrors the elapsed time, so the motion continues from the current pose.
            // Example: 0.03 into losing focus puts the button 70% of the way toward highlighted; a
            // restart at 0.07 gives lerp 0.7, the same pose.
            focusAnimationTimePassed = totalFocusAnimationTime - focusAnimationTimePassed;
            if (!isDummyButton)
                {
            if (!duringPreperation)
            {
                NotifyAudioManagerOfFocusGain();
                    }
                }
        }
        // hasFocus is set in every state, including when nothing was animated.
        hasFocus = true;

        // Mimicking buttons get the same call and flag, so they animate in step; a button in its
        // own mimic list would recurse without end.
        for (int i = 0; i < buttonsThatMimicThisOne.Count; i++)
        {
            buttonsThatMimicThisOne[i].getFocus(duringPreperation);
        }
    }
    public override void looseFocus()
    {
        if (focusAnimationState == FocusAnimationState.infocus)
        {
            focusAnimationState = FocusAnimationState.loosingFocus;
            focusAnimationTimePassed = 0;
            // The sound-delay counter restarts only when an animation actually begins, not when
            // the button is already leaving or out of focus.
            updatesSinceLastFocusLost = 0;
        }
        else if (focusAnimationState == FocusAnimationState.outOfFocus)
        {
            //do nothing!
        }
        else if (focusAnimationState == FocusAnimationState.gainingFocus)
        {
            focusAnimationState = FocusAnimationState.loosingFocus;
            focusAnimationTimePassed = totalFocusAnimationTime - focusAnimationTimePassed;
            updatesSinceLastFocusLost = 0;
        }
        else if (focusAnimationState == FocusAnimationState.loosingFocus)
        {
            //do nothing!
        }
        hasFocus = false;

        for (int i = 0; i < buttonsThatMimicThisOne.Count; i++)
        {
            buttonsThatMimicThisOne[i].looseFocus();
        }
    }

    private void NotifyAudioManagerOfFocusGain()
    {
        // The sound plays only once the guardian's menu animation is done and the guardian is
        // activated, and then only if enough updates have passed since the last loss of focus.
        if (FocusGuardian.animationController.animationState == MenuAnimationControllerUniversal.AnimationState.done && FocusGuardian.activated)
        {
            if (updatesBetweenFocusLostAndFocusGainedAudioEvent <= updatesSinceLastFocusLost)
            {
                AudioManager.Instance.ButtonGainingFocus(this);
            }
        }
    }

    public override void handleKeyCodeInput(KeyCode key)
    {
    }

    public override bool IsActive
    {
        get { return isActive; }
    }
    internal void Deactivate_canNOTbeCalledOnTwoButtonsNextToEachOtherWithoutTesting()
    {
        // The flag is cleared and the object hidden before focus is released; the same steps then
        // repeat for every mimicking button.
        isActive = false;
        gameObject.SetActive(false);
        looseFocus();
        foreach (var button in buttonsThatMimicThisOne)
        {
            button.Deactivate_canNOTbeCalledOnTwoButtonsNextToEachOtherWithoutTesting();
        }
    }

    /// <summary>
    /// Re-enables this button and its mimics but does not restore focus; that still has to come
    /// through getFocus.
    /// </summary>
    public void Activate()
    {
        isActive = true;
        gameObject.SetActive(true);
        foreach (var button in buttonsThatMimicThisOne)
        {
            button.Activate();
        }
    }

    internal void DeactivateIfNoLongerUseful()
    {
        // True only after Update has seen the remove-ads purchase on a remove-ads or back button.
        if (saidThankYouAfterAdsRemoved)
        {
            Deactivate_canNOTbeCalledOnTwoButtonsNextToEachOtherWithoutTesting();
        }
    }
}
