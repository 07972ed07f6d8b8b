/*
 * Drives the mode-selection panel. Whenever the simulated screen changes, it fits the panel, the
 * previews and the play-button colliders to the screen width. It also slides DescriptionSlider
 * vertically so the description of the highlighted mode comes into view: newHighlightingEvent maps
 * a button to a target height, and Update moves the slider toward it each frame at a speed that
 * grows with the remaining distance. On the play-mode selection screen, prepareForVisibility
 * blocks or unblocks the two team modes depending on whether the game is ad-supported, then puts
 * the slider straight at its target.
 */
using System.Collections.Generic;

using Rewired;

using UnityEngine;

using UnityEngine.EventSystems;



[ExecuteInEditMode]
public class ModeDescriptionController : MonoBehaviour
{
    public System.Collections.Generic.List<ChooseModeButton> playButtons;

    public GameObject DescriptionSlider;

    public ModeDescription TutorialDescription;
    public ModeDescription ArenaDescription;
    public ModeDescription TrailsDescription;
    public ModeDescription ArenaTeamDescription;
    public ModeDescription TrailsTeamDescription;
    public ModeDescription RainDescription;
    public ModeDescription GoalDescription;

    public GameObject RainPreview;
    public GameObject GoalPreview;

    public float tutorialHeight;
    public float arenaHeight;
    public float trailsHeight = 500f;
    public float arenaTeamHeight = 1000f;
    public float trailsTeamHeight = 1500f;
    public float rainHeight = 2000f;
    public float goalHeight = 2500f;

    /// <summary>
    /// The height the slider moves toward; it is set only by newHighlightingEvent.
    /// </summary>
    private float targetHeight;
    public float maximumSliderSpeedPerSecond = 5000f;
    public float minimumSliderSpeedPerSecond = 500f;
    public float sliderSpeedLerpMultiplyer = 1.5f;
    /// <summary>
    /// The distance at which the speed lerp parameter would reach 1, before
    /// sliderSpeedLerpMultiplyer scales it.
    /// </summary>
    private float maximumDistance = 1500f;

    List<ModeDescription> allDescriptions;

    public GameObject TutorialButton;
    public GameObject ArenaButton;
    public GameObject TrailsButton;
    public GameObject ArenaTeamButton;
    public GameObject TrailsTeamButton;
    public GameObject RainButton;
    public GameObject GoalButton;

    public GameObject lastHighlightedButton;

    /// <summary>
    /// The screen size and panel x the layout was last computed for; a change in any of them runs
    /// the layout again in Update.
    /// </summary>
    int screenHeight;
    int screenWidth;
    int screenPosition;

    /// <summary>
    /// The visible screen height in world units; the visible width is derived from it and the
    /// aspect ratio.
    /// </summary>
    const float screenHeightInWorldUnits = 500f;
    public int minimumXDistanceFromBorders = 100;

    public bool isPlayModeSelectionScreen;

    public bool isRemoveAdsFromiOSController;
    public bool isTutorialSpecialOfferController;

    [Header("Only for store iOS build")]
    public Color32 backgroundColorForBlockedPaidModes = Color.grey;
    

    private void Update()
    {
        if (screenHeight != ScreenSimulator.GetScreenHeight() || screenWidth != ScreenSimulator.GetScreenWidth() || screenPosition != this.transform.localPosition.x)
        {
        
                // Half the visible width in world units: at 1920x1080, 1920 / 1080 * 500 / 2 is
                // about 444.4.
                float maxXWithBorder = ((float)ScreenSimulator.GetScreenWidth()) / ((float)ScreenSimulator.GetScreenHeight()) * ModeDescriptionController.screenHeightInWorldUnits / 2;
                // The cast happens before the division, so this is integer division: (int)(-444.4)
                // is -444, and screenPosition becomes -222.
                screenPosition = (int)( - maxXWithBorder) / 2;
                this.transform.localPosition = new Vector3(screenPosition, this.transform.localPosition.y, this.transform.localPosition.z);

                if (! (isRemoveAdsFromiOSController || isTutorialSpecialOfferController))
                {
                    // Places the previews at the left screen edge in this panel's local space:
                    // with the numbers above, -444.4 - (-222) is about -222.4.
                    RainPreview.transform.localPosition = new Vector3( -maxXWithBorder - screenPosition, RainPreview.transform.localPosition.y, RainPreview.transform.localPosition.z);
                    if (GoalPreview != null)
                    {
                        GoalPreview.transform.localPosition = new Vector3( -maxXWithBorder - screenPosition, GoalPreview.transform.localPosition.y, GoalPreview.transform.localPosition.z);
                    }
                }

                foreach (var playButton in playButtons)
                {
                    // Each play button's collider is set to the new half width.
                    playButton.setColliderWidth(maxXWithBorder);
                }

                // The size is stored only after the layout has run, so the next frame sees no
                // change and skips the block.
                screenHeight = ScreenSimulator.GetScreenHeight();
                screenWidth = ScreenSimulator.GetScreenWidth();
            
        }

        float currentPosition = DescriptionSlider.transform.localPosition.y;
        if (currentPosition != targetHeight)
        {
            float difference = (targetHeight - currentPosition);
            float absDifference = Mathf.Abs(difference);
            // Mathf.Lerp clamps its parameter to 0..1, so with the defaults full speed (5000) is
            // reached at 1000 units of distance, since 1.5 * 1000 / 1500 = 1. At 500 units the
            // speed is 500 + 0.5 * 4500 = 2750 units per second.
            float unitsPerSecond = Mathf.Lerp(minimumSliderSpeedPerSecond, maximumSliderSpeedPerSecond, sliderSpeedLerpMultiplyer * (absDifference / maximumDistance));
            float movementForThisFrame = Time.deltaTime * unitsPerSecond;
            // When this frame's step would overshoot, the slider snaps onto the target, so the
            // movement ends exactly at targetHeight.
            if (absDifference < movementForThisFrame)
            {
                DescriptionSlider.transform.localPosition = new Vector3(DescriptionSlider.transform.localPosition.x, targetHeight, DescriptionSlider.transform.localPosition.z);
            }
            else
            {
                // The sign of the difference sets the direction, so the slider moves up or down by
                // this frame's step.
                float sign = Mathf.Sign(difference);
                float finalPosition = currentPosition + sign * movementForThisFrame;
                DescriptionSlider.transform.localPosition = new Vector3(DescriptionSlider.transform.localPosition.x, finalPosition, DescriptionSlider.transform.localPosition.z);
            }
        }
    }


    internal void CustomStart()
    {
        // The remove-ads controller does not build the description list.
        if (! isRemoveAdsFromiOSController)
        {
            allDescriptions = new List<ModeDescription>();
            allDescriptions.Add(ArenaDescription);
            allDescriptions.Add(TrailsDescription);
            allDescriptions.Add(ArenaTeamDescription);
            allDescriptions.Add(TrailsTeamDescription);
            allDescriptions.Add(RainDescription);
            allDescriptions.Add(GoalDescription);
            allDescriptions.Add(TutorialDescription);
        }
       
    }

    //for mouse events
    public void newHighlightingEvent(GameObject highlightedObject)
    {

        // Buttons are compared by reference. Any object not listed leaves targetHeight unchanged,
        // so the slider keeps heading to the last highlighted mode.
        if (highlightedObject == ArenaButton)
        {
            targetHeight = arenaHeight;
        }
        else if (highlightedObject == TrailsButton)
        {
            targetHeight = trailsHeight;
        }
        else if (highlightedObject == ArenaTeamButton)
        {
            targetHeight = arenaTeamHeight;
        }
        else if (highlightedObject == TrailsTeamButton)
        {
            targetHeight = trailsTeamHeight;
        }
        else if (highlightedObject == RainButton)
        {
            targetHeight = rainHeight;
        }
        else if (highlightedObject == GoalButton)
        {
            targetHeight = goalHeight;
        }
        else if (highlightedObject == TutorialButton)
        {
            targetHeight = tutorialHeight;
        }
        else
        {
            return;
        }
    }

    public void prepareForVisibility()
    {
        if(isPlayModeSelectionScreen)
        {
            // While the game is ad-supported, only the two team modes are blocked; otherwise they
            // are unblocked.
            if (AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported())
                BlockAdditionalPaidModes();
            else
                UnblockAdditionalPaidModes();
        }

        // The slider jumps straight to the target instead of sliding, so the panel opens already
        // showing the last highlighted description.
        DescriptionSlider.transform.localPosition = new Vector3(DescriptionSlider.transform.localPosition.x, targetHeight, DescriptionSlider.transform.localPosition.z);
    }


    void BlockAdditionalPaidModes()
    {
        TrailsTeamDescription.BlockUntilAdsUnlocked(backgroundColorForBlockedPaidModes);
        ArenaTeamDescription.BlockUntilAdsUnlocked(backgroundColorForBlockedPaidModes);
    }

    void UnblockAdditionalPaidModes()
    {
        TrailsTeamDescription.UnblockUntilAdsUnlocked();
        ArenaTeamDescription.UnblockUntilAdsUnlocked();
    }


}
