/*
 * Shows one game mode's description panel and colours its RageSpline backgrounds.
 * BlockUntilAdsUnlocked swaps in the blocked text and fallback button and paints the backgrounds
 * with the given colour. UnblockUntilAdsUnlocked restores the normal ones. While the mode is
 * blocked, Update polls the advertisement manager and unblocks it once the game is no longer
 * ad-supported. Because it runs in edit mode, colour changes made in the editor are applied right
 * away.
 */
using System;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.SceneManagement;



[ExecuteInEditMode]
public class ModeDescription : MonoBehaviour
{
    public Color32 BackgroundColors;
    Color32 lastSetColor;
    public List<RageSpline> ragesplinesToSetColorFor = new List<RageSpline>();

    [Header("Only for store iOS build")]
    public GameObject normalTextDescription;
    public GameObject blockedModeTextDescription;
    public GameObject normalTextFallbackButton;
    public GameObject blockedModeTextFallbackButton;
    bool modeIsBlockedUntilAdsRemoved;
    Color32 modeIsBlockedBackgroundColor = Color.grey;


    // Update is called once per frame
    void Update()
    {
        // lastSetColor remembers the colour last applied, so in the editor the backgrounds are
        // recoloured only when BackgroundColors changes, not every frame.
        if (Application.isEditor && !lastSetColor.Equals(BackgroundColors))
        {
            lastSetColor = BackgroundColors;
            ColorAllBackgrounds();
        }

        
        if (modeIsBlockedUntilAdsRemoved && !AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported())
        {
            UnblockUntilAdsUnlocked(); // only happens in the iOS build
        }
    }

    void ColorAllBackgrounds()
    {
        Color32 actualColor = BackgroundColors;
        // While the mode is blocked, the block colour takes precedence over BackgroundColors, so
        // every recolour, including editor ones, keeps the blocked look.
        if (modeIsBlockedUntilAdsRemoved)
        {
            actualColor = modeIsBlockedBackgroundColor;
        }

        for (int j = 0; j < ragesplinesToSetColorFor.Count; j++)
        {
            var spline = ragesplinesToSetColorFor[j];
            spline.SetFillColor1(actualColor);
            spline.RefreshMesh(false, false, false);
        }
    }

    public void BlockUntilAdsUnlocked(Color32 backgroundColorForBlockedPaidModes)
    {
        modeIsBlockedUntilAdsRemoved = true;

        normalTextDescription.SetActive(false);
        blockedModeTextDescription.SetActive(true);
        normalTextFallbackButton.SetActive(false);
        blockedModeTextFallbackButton.SetActive(true);

        // The colour is stored before recolouring because ColorAllBackgrounds reads it from the
        // field.
        modeIsBlockedBackgroundColor = backgroundColorForBlockedPaidModes;
        ColorAllBackgrounds();
    }

    public void UnblockUntilAdsUnlocked()
    {
        modeIsBlockedUntilAdsRemoved = false;

        normalTextDescription.SetActive(true);
        blockedModeTextDescription.SetActive(false);
        normalTextFallbackButton.SetActive(true);
        blockedModeTextFallbackButton.SetActive(false);

        ColorAllBackgrounds();
        
    }

    public void appear()
    {
        this.gameObject.SetActive(true);
    }

    public void disappear()
    {
        this.gameObject.SetActive(false);
    }
}
