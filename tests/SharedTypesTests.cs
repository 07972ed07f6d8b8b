/*
 * Tests three shared game types: a colour picker that hands out palette entries and takes them
 * back, a density chooser whose lookups are reused, and a purchase manager whose remove-ads flag
 * decides whether the ad manager reports the game as ad-supported.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SharedTypesTests
{
	[Fact]
	public void ColourPickerNeverHandsOutAColourTwiceAndTakesAReturnedOneBack()
	{
		var palette = new List<ColorContainer>();
		for (int i = 0; i < 4; i++)
			palette.Add(new ColorContainer(10, 20, 30, 90f, 90f, 35, i, "Color" + i, false, i % 2 == 1, false));
		var picker = new ColorOrderPicker();
		picker.Initialize(palette);

		var handedOut = new List<ColorContainer>();
		for (int i = 0; i < 4; i++)
		{
			ColorContainer next = picker.GetNextUnusedColor(ColorOrderPicker.ForceTeamSide.none);
			Assert.DoesNotContain(next, handedOut);
			picker.takeColor(next);
			handedOut.Add(next);
		}
		// All four entries are taken by now, so the picker answers null.
		Assert.Null(picker.GetNextUnusedColor(ColorOrderPicker.ForceTeamSide.none));

		picker.returnColor(palette[2], false);
		picker.returnColor(palette[3], false);
		// Entry 3 has the flag set and entry 2 does not, so forcing left yields entry 3 and
		// forcing right yields entry 2.
		Assert.Same(palette[3], picker.GetNextUnusedColor(ColorOrderPicker.ForceTeamSide.left));
		Assert.Same(palette[2], picker.GetNextUnusedColor(ColorOrderPicker.ForceTeamSide.right));
	}

	[Fact]
	public void ADensityLookupBetweenTunedScalesIsKeptAndFoundAgain()
	{
		DensityAndAliasingChooser goals = DensityAndAliasingChooser.GetGoalChooser();
		// Assert.Same checks reference identity, so a repeated lookup must return the stored
		// object, not a fresh one.
		Assert.Same(goals.getBestDensityAndAliasingDataFor(10.123456f), goals.getBestDensityAndAliasingDataFor(10.123456f));
	}

	[Fact]
	public void StoreAnswersUnpaidAndTeamModesAdCheckFollowsItOnAMobilePlatform()
	{
		var store = new GameObject("InAppPurchaseManager").AddComponent<InAppPurchaseManager>();
		store.Initialize();
		try
		{
			Assert.False(AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported());
			// The check was false before this switch and is true after it while nothing is bought.
			Application.platform = RuntimePlatform.Android;
			store.BuyRemoveAllAds();
			store.RestorePurchases();
			Assert.False(store.GetRemoveAllAdsPurchased());
			Assert.True(AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported());

			store.SetRemoveAllAdsPurchasedForTest(true);
			Assert.False(AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported());
		}
		finally
		{
			// Restores the platform and flag so later tests start from the default state.
			Application.platform = RuntimePlatform.LinuxPlayer;
			store.SetRemoveAllAdsPurchasedForTest(false);
		}
	}
}
