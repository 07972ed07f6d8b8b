/*
 * Fades chosen labels of a player slot on the player-select screen, repeating each second, based
 * on when its BigTouchButton pad was last seen connected. It runs only where
 * PlatformHelper.IsEditorOrLiveNXPlatform returns true.
 */
using UnityEngine;

public class TouchPlayerSelectIndicator : MonoBehaviour
{
    public PlayerIndicator2 playerIndicator;

    private Color32 visibleColor = Color.white;
    private Color32 invisibleColor = new Color32(197, 197, 197, 255);
    private float flashDuration = 1f;
    private float lastTimeConnected;
    public System.Collections.Generic.List<RageSpline> labelsToFlashWhenDisconnected;

    private void Start()
    {
        lastTimeConnected = Time.unscaledTime;
    }

    private void LateUpdate()
    {
        if (PlatformHelper.IsEditorOrLiveNXPlatform())
        {
            FlashLabelIfInNXDockedMode();
        }
    }

    private void FlashLabelIfInNXDockedMode()
    {
        if (playerIndicator != null)
        {
            var singleButtonInput = playerIndicator.GetInput();
            if (singleButtonInput is BigTouchButton)
            {
                var bigTouchButton = singleButtonInput as BigTouchButton;
                lastTimeConnected = bigTouchButton.TimeOfPadLastSeenConnectedInPlayerSelectScreen();

                var timeAfterPadLastSeenConnected = Time.unscaledTime - lastTimeConnected;
                // Alpha drops from 255 to 0 within each one-second cycle. For example, 2.25 s
                // after the pad was last seen gives 0.25 and an alpha of 191. A last-seen time
                // that keeps updating holds the alpha near 255.
                var timeWithinBlink = timeAfterPadLastSeenConnected % flashDuration;
                foreach (var label in labelsToFlashWhenDisconnected)
                {
                    // Only alpha changes; RefreshMesh rebuilds the spline so the new colour shows.
                    var color = (Color32) label.fillColor1;
                    color.a = (byte) Mathf.Lerp(255, 0, timeWithinBlink);
                    label.fillColor1 = color;
                    label.RefreshMesh();
                }
            }
        }
    }
}
